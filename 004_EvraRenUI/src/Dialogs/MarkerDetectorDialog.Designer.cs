using System;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs {
    public partial class MarkerDetectorDialog : Form,  IMarkerDetectorView {
        #region Init

        public MarkerDetectorDialog() {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = _acceptButton;
            CancelButton = _cancelButton;

            InitComboboxes();
            InitTooltips();
            RegisterUiEvents();

            ColorSetupFactory.SetFormColorSettings(this);
        }
        public MarkerDetectionParameters ModalData { get; set; }
        public EnhancedDialogResult ShowModal() {
            return (EnhancedDialogResult)ShowDialog();
        }

        private void InitComboboxes() {
            _markerType.DataSource = Enum.GetValues(typeof(MarkerDetectorType));
            _autoPair.DataSource = Enum.GetValues(typeof(AutoPairingType));
            _lineDirection.DataSource = Enum.GetValues(typeof(Direction));
            _edgeDirection.DataSource = Enum.GetValues(typeof(Direction));
        }
        private void InitTooltips() {
            var presetData = new ComputationSettings().MarkerDetectionParameters;
            _toolTip.SetToolTip(_markerType, presetData.GetPropertyDescription( nameof(presetData.Type)));
            _toolTip.SetToolTip(_autoPair, presetData.GetPropertyDescription(nameof(presetData.AutoPair)));
            _toolTip.SetToolTip(_lineDirection, presetData.LineOptions.GetPropertyDescription(nameof(presetData.LineOptions.Direction)));
            _toolTip.SetToolTip(_lineCount, presetData.LineOptions.GetPropertyDescription(nameof(presetData.LineOptions.Count)));
            _toolTip.SetToolTip(_edgeDirection, presetData.EdgeOptions.GetPropertyDescription(nameof(presetData.EdgeOptions.Direction)));
            _toolTip.SetToolTip(_edgeBeforeCount, presetData.EdgeOptions.GetPropertyDescription(nameof(presetData.EdgeOptions.BeforeCenterCount)));
            _toolTip.SetToolTip(_edgeAfterCount, presetData.EdgeOptions.GetPropertyDescription(nameof(presetData.EdgeOptions.AfterCenterCount)));
        }
        private void RegisterUiEvents() {
            _markerType.SelectedIndexChanged += (s, e) => SetVisibility(MarkerType);
        }


        private void SetVisibility(MarkerDetectorType type) {
            switch (type) {
                case MarkerDetectorType.LineMax: {
                    _lineDirectionLabel.Visible = _lineDirection.Visible = _lineCountLabel.Visible = _lineCount.Visible = true;
                    _edgeDirectionLabel.Visible = _edgeDirection.Visible = _edgeCountLabel.Visible = false;
                    _edgeCountBeforeLabel.Visible = _edgeBeforeCount.Visible = _edgeCountAfterLabel.Visible = _edgeAfterCount.Visible = false;
                    break;
                }
                case MarkerDetectorType.EdgeMax: {
                    _lineDirectionLabel.Visible = _lineDirection.Visible = _lineCountLabel.Visible = _lineCount.Visible = false;
                    _edgeDirectionLabel.Visible = _edgeDirection.Visible = _edgeCountLabel.Visible = true;
                    _edgeCountBeforeLabel.Visible = _edgeBeforeCount.Visible = _edgeCountAfterLabel.Visible = _edgeAfterCount.Visible = true;
                    break;
                }
                default: {
                    _lineDirectionLabel.Visible = _lineDirection.Visible = _lineCountLabel.Visible = _lineCount.Visible = false;
                    _edgeDirectionLabel.Visible = _edgeDirection.Visible = _edgeCountLabel.Visible = false;
                    _edgeCountBeforeLabel.Visible = _edgeBeforeCount.Visible = _edgeCountAfterLabel.Visible = _edgeAfterCount.Visible = false;
                    break;
                }
            }
        }
        #endregion

        #region IView

        #region IWindowView

        private ICursorManager _cursorManager;
        public ICursorManager CursorManager =>
            _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }
        public void Reinitialize(IPresenterFactory factory) {
            factory.CreatePresenter<MarkerDetectorPresenter>();
        }
        public void ReleaseResources() {
        }
        #endregion
        #endregion

        #region View prop

        public MarkerDetectorType MarkerType {
            get => (MarkerDetectorType)_markerType.SelectedItem;
            set {
                _markerType.SelectedItem = value;
                if (_markerType.SelectedItem == null) _markerType.SelectedIndex = 0;
                SetVisibility(MarkerType);
            }
        }
        public AutoPairingType AutoPair {
            get => (AutoPairingType)_autoPair.SelectedItem;
            set => _autoPair.SelectedItem = value;
        }
        public Direction LineDirection {
            get => (Direction)_lineDirection.SelectedItem;
            set => _lineDirection.SelectedItem = value;
        }

        public int LineCount {
            get => (int)_lineCount.Value;
            set => _lineCount.SetValueSafely(value);
        }

        public Direction EdgeDirection {
            get => (Direction)_edgeDirection.SelectedItem;
            set => _edgeDirection.SelectedItem = value;
        }

        public int EdgeBeforeCount {
            get => (int)_edgeBeforeCount.Value;
            set => _edgeBeforeCount.SetValueSafely(value);
        }

        public int EdgeAfterCount {
            get => (int)_edgeAfterCount.Value;
            set => _edgeAfterCount.SetValueSafely(value);
        }
        #endregion
    }
}
