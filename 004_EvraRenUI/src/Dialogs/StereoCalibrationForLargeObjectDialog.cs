using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Calibrations;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Panels;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Builds the stereo calibration of a large object's scene from the two cameras' mono calibrations: the user
    /// marks (or detects) reference points on the left image, which are found on the right one too, gives their 3D
    /// positions, and the stereo calibration computed from them is applied to the scene.
    /// </summary>
    public class StereoCalibrationForLargeObjectDialog : Form, IStereoCalibrationForLargeObjectView
    {
        private readonly CalibrationGLCanvasPanel _leftPanel;
        private readonly CalibrationGLCanvasPanel _rightPanel;
        private readonly Button _loadLeftBtn;
        private readonly Button _loadRightBtn;
        private readonly CheckBox _addByClickChk;
        private readonly Button _detectBtn;
        private readonly Button _detectionSettingsBtn;
        private readonly Button _clearBtn;
        private readonly Button _specifyPositionsBtn;
        private readonly Button _calibrateBtn;
        private readonly OpenFileDialog _openCalibrationDialog;
        /// <summary>
        /// Set by Reinitialize. Every event handler reads .Value, so Reinitialize must run before
        /// the user can click anything.
        /// </summary>
        private Lazy<StereoCalibrationForLargeObjectPresenter> _presenter;
        private Lazy<CalibrationGLCanvasPanelPresenter> _canvasPresenter;
        private MonoCameraCalibration _leftCalibration;
        private MonoCameraCalibration _rightCalibration;
        private IReadOnlyList<NameCoordinatesPair> _objectPoints;
        private ICursorManager _cursorManager;

        public StereoCalibrationForLargeObjectDialog()
        {
            _leftPanel = new CalibrationGLCanvasPanel { Dock = DockStyle.Fill, Name = "_leftPanel" };
            _rightPanel = new CalibrationGLCanvasPanel { Dock = DockStyle.Fill, Name = "_rightPanel" };
            var canvases = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            canvases.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            canvases.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            canvases.Controls.Add(_leftPanel, 0, 0);
            canvases.Controls.Add(_rightPanel, 1, 0);

            _loadLeftBtn = new Button { AutoSize = true };
            _loadRightBtn = new Button { AutoSize = true };
            _addByClickChk = new CheckBox { Text = UiStrings.addMarkersByClick, Appearance = Appearance.Button, AutoSize = true };
            _detectBtn = new Button { Text = UiStrings.detectMarkers, AutoSize = true };
            _detectionSettingsBtn = new Button { Text = UiStrings.detectionSettings, AutoSize = true };
            _clearBtn = new Button { Text = UiStrings.clearMarkers, AutoSize = true };
            _specifyPositionsBtn = new Button { Text = UiStrings.specify3dPointPositions, AutoSize = true };
            _calibrateBtn = new Button { Text = UiStrings.calibrateAndApply, AutoSize = true };
            var closeBtn = new Button { Text = UiStrings.cancelStr, AutoSize = true, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[]
            {
                _loadLeftBtn, _loadRightBtn, _addByClickChk, _detectBtn, _detectionSettingsBtn, _clearBtn, _specifyPositionsBtn,
                _calibrateBtn, closeBtn
            });
            Controls.Add(canvases);
            Controls.Add(buttons);
            _openCalibrationDialog = new OpenFileDialog { Filter = UiStrings.calibrationFileFilter };

            Text = UiStrings.stereoCalibrationForLargeObjectTitle;
            ClientSize = new Size(1000, 560);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = closeBtn;
            // Runs before any load, so both load buttons start with the not-loaded text.
            UpdateCalibrationButtons();

            // In the designer there is no link or presenter, so events and colors are left out.
            if (FormExtensions.IsInDesignMode()) return;

            RegisterUiEvents();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void RegisterUiEvents()
        {
            _loadLeftBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // A cancelled or failed load returns null, and the previously loaded calibration
                // stays in use.
                _leftCalibration = LoadCalibration(_loadLeftBtn) ?? _leftCalibration;
                UpdateCalibrationButtons();
            });
            _loadRightBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                _rightCalibration = LoadCalibration(_loadRightBtn) ?? _rightCalibration;
                UpdateCalibrationButtons();
            });
            _addByClickChk.CheckedChanged += (s, e) =>
                Link.RunEventHandler(() => _canvasPresenter.Value.ActivateAddingMarkerByClick(_addByClickChk.Checked));
            _detectBtn.Click += (s, e) => Link.RunEventHandler(() => _canvasPresenter.Value.DetectMarkers());
            _detectionSettingsBtn.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.ModifyDetectionSettings());
            _clearBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (MessageBox.Show(this, UiStrings.clearAllWarningStr, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _canvasPresenter.Value.ClearAllMarkers();
                    // The 3D positions are keyed by marker name. They are dropped with the markers
                    // so they can't pair with markers added later.
                    _objectPoints = null;
                }
            });
            // A null answer (for example a cancelled entry) keeps the positions given before.
            _specifyPositionsBtn.Click += (s, e) => Link.RunEventHandler(() =>
                _objectPoints = _presenter.Value.SpecifiyProbe3DPositions(_canvasPresenter.Value.GetMarkerNames()) ?? _objectPoints);
            _calibrateBtn.Click += (s, e) => Link.RunEventHandler(Calibrate);
        }

        /// <summary>
        /// The mono calibration from the file the user picks (its name kept in the button's tag), or null.
        /// </summary>
        private MonoCameraCalibration LoadCalibration(Button button)
        {
            if (_openCalibrationDialog.ShowDialog(this) != DialogResult.OK)
                return null;

            var calibration = _presenter.Value.LoadMonoCalibration(_openCalibrationDialog.FileName);
            // The file name goes into the tag only on success. The button text then names the file
            // of the calibration in use, even after a failed load.
            if (calibration != null)
                button.Tag = _openCalibrationDialog.FileName;
            return calibration;
        }

        private void UpdateCalibrationButtons()
        {
            // The tag is null until a load succeeds, but then the calibration is null too, so only
            // the not-loaded text shows.
            _loadLeftBtn.Text = $"{UiStrings.loadLeftCalibration} ({(_leftCalibration != null ? Path.GetFileName(_loadLeftBtn.Tag as string) : UiStrings.notLoadedStr)})";
            _loadRightBtn.Text = $"{UiStrings.loadRightCalibration} ({(_rightCalibration != null ? Path.GetFileName(_loadRightBtn.Tag as string) : UiStrings.notLoadedStr)})";
        }

        /// <summary>
        /// Pairs each point with a 3D position with its image position on both cameras (by name) and applies the
        /// stereo calibration computed from them; the presenter reports what is missing.
        /// </summary>
        private void Calibrate()
        {
            // With no positions given yet the pairs are empty, and GetStereoCalib reports the
            // shortage.
            var objectPoints = _objectPoints ?? Array.Empty<NameCoordinatesPair>();
            // ToDictionary throws on a repeated name, so marker names must be unique on each
            // canvas.
            var leftPoints = _leftPanel.GetMarkerNameCoordinatePairs().ToDictionary(item => item.Name);
            var rightPoints = _rightPanel.GetMarkerNameCoordinatePairs().ToDictionary(item => item.Name);
            // A point is used only if it has a 3D position and a marker of the same name on both
            // canvases. For example, positions A, B, C, left markers A, C and right markers A, B,
            // C give the pairs A and C.
            var pairs = objectPoints.Where(item => leftPoints.ContainsKey(item.Name) && rightPoints.ContainsKey(item.Name)).ToArray();

            // All three arrays follow the order of pairs, so index i is the same point on the left
            // image, the right image and in 3D.
            var calibration = _presenter.Value.GetStereoCalib(_leftCalibration, _rightCalibration,
                pairs.Select(item => leftPoints[item.Name].Coordinates.ToPoint2F()).ToArray(),
                pairs.Select(item => rightPoints[item.Name].Coordinates.ToPoint2F()).ToArray(),
                pairs.Select(item => item.Coordinates.ToPoint3F()).ToArray());
            // On null the dialog stays open so the user can complete the input.
            if (calibration == null)
                return;

            _presenter.Value.ApplyStereoCalib(calibration);
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The cast keeps the numeric value of the DialogResult.
        /// </summary>
        public EnhancedDialogResult ShowModal() => (EnhancedDialogResult)ShowDialog();

        #region IView Members

        public ICursorManager CursorManager => _cursorManager ??= new CursorManager(this);

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<StereoCalibrationForLargeObjectPresenter>();
            // The canvas panels, initialized before the window, created the presenter of both canvases.
            _canvasPresenter = factory.GetPresenter<CalibrationGLCanvasPanelPresenter>();
        }

        public void ReleaseResources()
        {
        }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        void IWindowView.Close() => Close();

        void IWindowView.Hide() => Hide();

        void IWindowView.Activate() => Activate();

        #endregion
    }
}
