/*
 * Hosts an OpenGL 2D canvas that shows merged camera images, layered with overlays for measurement
 * primitives, a 2D coordinate system, caliper lines, a result-area field, per-camera focus masks
 * and a trial watermark, with an icon toolbar beside it. Reinitialize must run first: it picks a
 * mono or stereo presenter from the window's scene type and resets the overlays for the camera
 * count. Toolbar toggles go to the presenter and the canvas, and canvas property changes flow back
 * into the toolbar. The presenter pushes state in through the public Set/Show/Init methods, most
 * of which run their work through Link.RunBlocking. In 2D (mono) scenes the vertical flip is
 * inverted and rotate left/right are swapped between what the toolbar shows and what the canvas
 * gets.
 */
using FontMercury.Sharp;
using log4net;
using EvraRen.LicenseManager;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Panels;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvasBase;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.HUDs;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Base.Panels
{
    using System.Collections.Generic;

    public class MergedGLCanvasPanel : UserControl, IMergedGLCanvasPanelView
    {
        /// <summary>
        /// Assigned only in Reinitialize; every toolbar handler that reads _presenter.Value depends
        /// on Reinitialize having run before the user can click.
        /// </summary>
        private Lazy<MergedGLCanvasPresenter> _presenter;
        private readonly MergedImageOverlay _mergedImageOverlay;
        private readonly ResultingAreaOverlay _resultingAreaOverlay;
        private readonly CoordinateSystem2DOverlay _coordinateSystem2DOverlay;
        private readonly CaliperLinesOverlay _caliperLinesOverlay;
        private readonly ScaleCaliperLinesOverlay _scaleCaliperLinesOverlay;
        /// <summary>
        /// Created in the constructor and sized per camera in Reinitialize (zero cameras for stereo
        /// scenes); disposed in ReleaseResources.
        /// </summary>
        private PerCameraFocusMaskGroup _focusMaskGroup;
        /// <summary>
        /// True when the window's scene type is mono. It controls which tools are visible and the
        /// inverted flip and swapped rotation between the checkboxes and the canvas.
        /// </summary>
        private bool _is2D;
        /// <summary>
        /// These three cursor flags are combined by UpdateCustomCursor in a fixed priority order,
        /// so more than one may be true at once.
        /// </summary>
        private bool _interactivityUnavailableCursor;
        private bool _primitivesAddedCursor;
        private bool _addingDisabledCursor;
        /// <summary>
        /// Chooses which one of the save-video and stop-video buttons UpdateVisibilityOfTools
        /// shows.
        /// </summary>
        private bool _stopVideoVisible;
        private ICursorManager _cursorManager;
        /// <summary>
        /// Kept so Reinitialize can reapply the calibration state after it resets the camera status
        /// of the primitive overlays.
        /// </summary>
        private bool _isCameraCalibrated;
        /// <summary>
        /// Overlays that get the same broadcasts (camera status, reference data, interactivity,
        /// template size); the coordinate system, caliper and result-area overlays are kept apart
        /// because they receive different calls.
        /// </summary>
        private readonly List<PrimitivesOverlayBase> _allPrimitivesOverlays = new List<PrimitivesOverlayBase>();
        /// <summary>
        /// Remembered so the metrology button is enabled only while this is true and the
        /// coordinate-system checkbox is checked; see IsCoordinateSystemBtnChecked and
        /// SetMetrologyToolEnabled.
        /// </summary>
        private bool _metrologyToolEnabled = true;

        private IContainer components;
        private IconCheckBox _showCoordSystem;
        private IconCheckBox _showMetrologyTool;
        private IconButton _fitToWindow;
        private IconButton _zoomOneToOne;
        private IconCheckBox _invertColors;
        private IconCheckBox _showClippings;
        private IconCheckBox _flipHorizontally;
        private IconCheckBox _flipVertically;
        private IconCheckBox _rotateLeft;
        private IconCheckBox _rotateRight;
        private IconCheckBox _hideLabels;
        private IconCheckBox _hideProbes;
        private IconCheckBox _focusTool;
        private IconButton _copyToClipboard;
        private IconButton _saveImageAs;
        private IconButton _saveVideoSequence;
        private IconButton _stopVideoSequence;
        private IconCheckBox _clipBackground;
        private SaveFileDialog _saveAs;
        private OpenGLCanvas2D _openGLCanvas;
        private TableLayoutPanel tableLayoutPanel1;
        private Label _coordinateSystemWarningLabel;
        private FlowLayoutPanel _menuPanel;
        private ToolTip toolTip1;

        public MergedGLCanvasPanel()
        {
            InitializeComponent();
            // In the designer, construction stops after the controls are built, so no GL context,
            // overlays or license subscription exist and the readonly overlay fields stay null.
            if (FormExtensions.IsInDesignMode())
                return;
            var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // The GL context is created before any overlay is built, since every overlay below is
            // constructed against this canvas.
            _openGLCanvas.InitGL(systemSettings.DebuggingParameters.UseOpenGlDebugContext);
            _openGLCanvas.FitToWindow();
            // From here on, each handler and setter calls RefreshWindow explicitly after it
            // changes something visible.
            _openGLCanvas.AutoRefresh = false;

            _mergedImageOverlay = new MergedImageOverlay(_openGLCanvas);
            // Keeps the invert and clippings checkboxes in step when the overlay's properties
            // change from outside; the checkbox handlers then write the same values back to the
            // overlay.
            _mergedImageOverlay.PropertyChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _invertColors.Checked = _mergedImageOverlay.Inverted;
                _showClippings.Checked = _mergedImageOverlay.Clippings;
                _openGLCanvas.RefreshWindow();
            });
            _resultingAreaOverlay = new ResultingAreaOverlay(_openGLCanvas);
            
            // Surfaces and strain gauges are added before the probe overlays, so they receive each
            // ForEach broadcast first.
            var surfacesOverlay = new SurfacesOverlay(_openGLCanvas);
            _allPrimitivesOverlays.Add(surfacesOverlay);

            var strainGaugesOverlay = new StrainGaugesOverlay(_openGLCanvas);
            _allPrimitivesOverlays.Add(strainGaugesOverlay);

            // Display only: manipulation and selection are off, and its content comes from
            // SetCoordinateSystem2D (index 0).
            _coordinateSystem2DOverlay = new CoordinateSystem2DOverlay(_openGLCanvas, false)
                                             { ManipulationAndSelectionEnabled = false };
            
            var pointProbesOverlay = new PointProbesOverlay(_openGLCanvas);

            var calProbesOverlay = new CalibrationProbesOverlay(_openGLCanvas);

            var calLinesOverlay = new CalibrationLinesOverlay(_openGLCanvas);

            var thermProbesOverlay = new ThermalProbesOverlay(_openGLCanvas);
            
            var lineProbesOverlay = new LineProbesOverlay(_openGLCanvas);
    
            var chainProbesOverlay = new ChainProbesOverlay(_openGLCanvas);

            var polylineProbesOverlay = new PolylineProbesOverlay(_openGLCanvas);
            
            var forceGaugesOverlay = new ForceGaugesOverlay(_openGLCanvas);
            
            var pointGroupsOverlay = new PointGroupsOverlay(_openGLCanvas);
            
            _allPrimitivesOverlays.Add(pointProbesOverlay);
            _allPrimitivesOverlays.Add(calProbesOverlay);
            _allPrimitivesOverlays.Add(calLinesOverlay);
            _allPrimitivesOverlays.Add(thermProbesOverlay);
            _allPrimitivesOverlays.Add(lineProbesOverlay);
            _allPrimitivesOverlays.Add(chainProbesOverlay);
            _allPrimitivesOverlays.Add(polylineProbesOverlay);
            _allPrimitivesOverlays.Add(forceGaugesOverlay);
            _allPrimitivesOverlays.Add(pointGroupsOverlay);

            _caliperLinesOverlay = new CaliperLinesOverlay(_openGLCanvas);
            _scaleCaliperLinesOverlay = new ScaleCaliperLinesOverlay(_openGLCanvas);
            _focusMaskGroup = new PerCameraFocusMaskGroup(_openGLCanvas);

            // Visibility is fixed from the license designation at construction; this class does
            // not update the watermark afterwards.
            var trialMessage = new MessageHud(_openGLCanvas, false)
                                   {
                                       Message = "Trial",
                                       FontEmSize = 240,
                                       FontStyle = FontStyle.Italic,
                                       Transparency = 0.75f,
                                       Visible = RegistrationManager.Instance.CurrentLicense.LicenseDesignation == LicenseDesignation.Trial,
                                   };
            _openGLCanvas.RegisterOverlay(trialMessage);
            _openGLCanvas.RegisterEvents();

            // Handlers are wired only after every overlay exists, because they reference them
            // directly.
            RegisterUiEvents();
            // Unsubscribed in ReleaseResources; until then a change in UI access reruns tool
            // visibility and closes overlay context menus.
            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;
        }

        public void SetCameraCalibrated(bool calibrated)
        {
            // The stored value lets Reinitialize reapply it; here it is pushed to each primitive
            // overlay at once.
            _isCameraCalibrated = calibrated;
            _allPrimitivesOverlays.ForEach(item => item.SetCameraCalibrated(calibrated));
        }

        private void RegisterUiEvents()
        {
            // The presenter can refuse the change; when SetCoordSystemShown returns false the
            // checkbox is flipped back so it matches the state the presenter kept.
            _showCoordSystem.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (!_presenter.Value.SetCoordSystemShown(_showCoordSystem.Checked))
                    _showCoordSystem.Checked = !_showCoordSystem.Checked;
            });

            // Same refusal pattern as the coordinate-system toggle: a false result reverts the
            // checkbox.
            _showMetrologyTool.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (!_presenter.Value.SetMetrologyToolShown(_showMetrologyTool.Checked))
                    _showMetrologyTool.Checked = !_showMetrologyTool.Checked;
            });

            _fitToWindow.Click += (s, e) => Link.RunEventHandler(() =>
            {
                _openGLCanvas.FitToWindow();
                _openGLCanvas.RefreshWindow();
            });
            _zoomOneToOne.Click += (s, e) => Link.RunEventHandler(() =>
            {
                _openGLCanvas.SetZoomOneToOne();
                _openGLCanvas.RefreshWindow();
            });
            _invertColors.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _mergedImageOverlay.Inverted = _invertColors.Checked;
                _openGLCanvas.RefreshWindow();
            });
            _showClippings.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _mergedImageOverlay.Clippings = _showClippings.Checked;
                _openGLCanvas.RefreshWindow();
            });
            // The presenter gets the value the user sees; the canvas gets it inverted in 2D.
            // Example: in a mono scene, unchecking the box sets canvas FlipVertically to true; in
            // stereo it sets false.
            _flipVertically.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SetFlipV(_flipVertically.Checked);
                _openGLCanvas.FlipVertically = _is2D ? !_flipVertically.Checked : _flipVertically.Checked;
                _openGLCanvas.RefreshWindow();
            });
            _flipHorizontally.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SetFlipH(_flipHorizontally.Checked);
                _openGLCanvas.FlipHorizontally = _flipHorizontally.Checked;
                _openGLCanvas.RefreshWindow();
            });
            // In 2D, "rotate left" drives the canvas RotateRight flag (and "rotate right" drives
            // RotateLeft below); stereo scenes map them directly. The presenter always receives
            // the checkbox value.
            _rotateLeft.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SetRotateL(_rotateLeft.Checked);
                if (_is2D)
                    _openGLCanvas.RotateRight = _rotateLeft.Checked;
                else
                    _openGLCanvas.RotateLeft = _rotateLeft.Checked;
                _openGLCanvas.RefreshWindow();
            });
            _rotateRight.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SetRotateR(_rotateRight.Checked);
                if (_is2D)
                    _openGLCanvas.RotateLeft = _rotateRight.Checked;
                else
                    _openGLCanvas.RotateRight = _rotateRight.Checked;
                _openGLCanvas.RefreshWindow();
            });
            _hideLabels.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SetLabelsHidden(_hideLabels.Checked);
                _openGLCanvas.HideLabels = _hideLabels.Checked;
                _openGLCanvas.RefreshWindow();
            });
            // Hiding is purely a canvas setting; only when probes are shown again is the presenter
            // asked to show all probes.
            _hideProbes.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _openGLCanvas.HideComponentOverlays = _hideProbes.Checked;
                _openGLCanvas.RefreshWindow();
                if (!_hideProbes.Checked)
                    _presenter.Value.ShowAllProbes();
            });

            // Masks are recomputed from the presenter's focused pixels only when the tool is
            // turned on; turning it off just hides them.
            _focusTool.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _focusMaskGroup.SetVisible(_focusTool.Checked);
                if (_focusTool.Checked)
                    _focusMaskGroup.RefreshMasks(f => _presenter.Value.GetFocusedPixels(f));
                _openGLCanvas.RefreshWindow();
            });

            // AcquireDisplayedImage returns null when no Link is set, so the copy is skipped.
            // Passing true keeps the data on the clipboard after the application exits, and the
            // bitmap is disposed afterwards.
            _copyToClipboard.Click += (s, e) => Link.RunEventHandler(() =>
            {
                using (var bitmap = AcquireDisplayedImage(true))
                    if (bitmap != null)
                        Clipboard.SetDataObject(bitmap, true);
            });

            // Nothing is captured if the dialog is cancelled; the bitmap is disposed by the using
            // block even when Save throws.
            _saveImageAs.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_saveAs.ShowDialog() != DialogResult.OK)
                    return;
                using (var bitmap = AcquireDisplayedImage(true))
                {
                    if (bitmap == null) return;
                    bitmap.Save(_saveAs.FileName);
                }
            });

            _saveVideoSequence.Click += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SaveVideoSequence();
            });

            _stopVideoSequence.Click += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.StopVideoSequence();
            });

            _clipBackground.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _openGLCanvas.ClipBackground = _clipBackground.Checked;
            });

            // Mirrors canvas state back into the toolbar with the same 2D mapping. In 2D, if the
            // rotation checkboxes disagree with the swapped canvas flags, both canvas flags are
            // toggled. Example: boxes both unchecked, canvas sets RotateLeft=true; the right box
            // (false) differs from RotateLeft (true), so the canvas becomes RotateLeft=false,
            // RotateRight=true, and the "rotate left" box is then checked.
            _openGLCanvas.PropertyChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _flipVertically.Checked = _is2D ? !_openGLCanvas.FlipVertically : _openGLCanvas.FlipVertically;
                _flipHorizontally.Checked = _openGLCanvas.FlipHorizontally;
                if (_is2D)
                {
                    if (_rotateLeft.Checked != _openGLCanvas.RotateRight || _rotateRight.Checked != _openGLCanvas.RotateLeft)
                    {
                        _openGLCanvas.RotateLeft = !_openGLCanvas.RotateLeft;
                        _openGLCanvas.RotateRight = !_openGLCanvas.RotateRight;
                    }
                }
                _rotateLeft.Checked = _is2D ? _openGLCanvas.RotateRight : _openGLCanvas.RotateLeft;
                _rotateRight.Checked = _is2D ? _openGLCanvas.RotateLeft : _openGLCanvas.RotateRight;
                _hideLabels.Checked = _openGLCanvas.HideLabels;
                _hideProbes.Checked = _openGLCanvas.HideComponentOverlays;
            });

            // A right-click on the canvas tells the presenter to uncheck its reference-data
            // modifiers.
            _openGLCanvas.MouseUp += (s, e) => Link.RunEventHandler(() =>
            {
                if (Link == null)
                    return;
                if (e.Button == MouseButtons.Right)
                    _presenter.Value.UncheckRefDataModifiers();
            });            
        }

        /// <summary>
        /// Layout is suspended so all visibility changes produce a single relayout.
        /// </summary>
        private void UpdateVisibilityOfTools()
        {
            SuspendLayout();
            // Tools are hidden only when the license restricts UI access and the settings also ask
            // to hide the camera tools panel.
            bool hideCameraTools = RegistrationManager.Instance.IsUiAccessRestricted &&
                                   Settings.Default.SystemParameters.RestrictedAccessParameters.HideCameraToolsPanel;
            // Coordinate-system, metrology and focus tools exist only for 2D scenes.
            _showCoordSystem.Visible = _is2D && !hideCameraTools;
            _showMetrologyTool.Visible = _is2D && !hideCameraTools;
            _focusTool.Visible = _is2D && !hideCameraTools;
            _fitToWindow.Visible = !hideCameraTools;
            _zoomOneToOne.Visible = !hideCameraTools;
            _invertColors.Visible = !hideCameraTools;
            _showClippings.Visible = !hideCameraTools;
            _flipHorizontally.Visible = !hideCameraTools;
            _flipVertically.Visible = !hideCameraTools;
            _rotateLeft.Visible = !hideCameraTools;
            _rotateRight.Visible = !hideCameraTools;
            _hideLabels.Visible = !hideCameraTools;
            _hideProbes.Visible = !hideCameraTools;
            _copyToClipboard.Visible = !hideCameraTools;
            _saveImageAs.Visible = !hideCameraTools;
            // Exactly one of the two video buttons is shown, chosen by _stopVideoVisible, unless
            // all tools are hidden.
            _saveVideoSequence.Visible = !_stopVideoVisible && !hideCameraTools;
            _stopVideoSequence.Visible = _stopVideoVisible && !hideCameraTools;
            _clipBackground.Visible = !hideCameraTools;

            ResumeLayout();
        }

        void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfTools();
            // Open context menus of the primitive overlays are removed so actions the new access
            // level forbids cannot be reached through them.
            _allPrimitivesOverlays.ForEach(item => item.RemoveContextMenuIfAny());
        }

        /// <summary>
        /// Created on first access and cached for later calls.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Explicit interface member mapping the view's Enabled onto the control's own Enabled.
        /// </summary>
        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            _is2D = Id.SceneType.IsMono();
            // An existing presenter from the factory is reused; only when there is none is a mono
            // or stereo presenter created, matching the scene type.
            if (_is2D)
                _presenter = factory.GetPresenter<MergedGLCanvasPresenter>() ??
                             factory.CreatePresenter<MergedGLCanvasMonoPresenter, MergedGLCanvasPresenter>();
            else
                _presenter = factory.GetPresenter<MergedGLCanvasPresenter>() ??
                             factory.CreatePresenter<MergedGLCanvasStereoPresenter, MergedGLCanvasPresenter>();

            UpdateVisibilityOfTools();

            _mergedImageOverlay.Clear();
            // Mono scenes show one image per camera, stereo scenes a single merged image. Example:
            // CameraCount 3 gives 3 in mono and 1 in stereo, and 0 stays 0, in which case
            // SetCameraCount is skipped and the overlay stays cleared.
            var cameraCount = Id.CameraCount > 0 ? _is2D ? Id.CameraCount : 1 : 0;
            if (Id.CameraCount > 0)
                _mergedImageOverlay.SetCameraCount(cameraCount);

            // Focus masks exist only for 2D scenes; the tool is unchecked on every
            // reinitialization.
            _focusMaskGroup.Reinitialize(_is2D ? cameraCount : 0);
            _focusTool.Checked = false;

            // Cleared here and set again when SetCoordinateSystem2D receives index 0.
            _coordinateSystem2DOverlay.SetCoordinateSystem(null);

            // Width is supported only for OnePairStereoPhotoweld scenes; conversions only for mono
            // scenes, the same test as _is2D.
            bool isWidthSupported = Id.SceneType == SceneGroupConfigType.OnePairStereoPhotoweld;
            bool areConversionsSupported = Id.SceneType.IsMono();
            _resultingAreaOverlay.ReinitCameraStatus(_is2D);
            _allPrimitivesOverlays.ForEach(
                item => item.ReinitCameraStatus(_is2D, isWidthSupported, areConversionsSupported));
            // Calibration is reapplied after ReinitCameraStatus so the stored state takes effect
            // on the freshly reset overlays.
            _allPrimitivesOverlays.ForEach(item => item.SetCameraCalibrated(_isCameraCalibrated));
            _caliperLinesOverlay.ReinitCameraStatus(_is2D, isWidthSupported, areConversionsSupported);
            _scaleCaliperLinesOverlay.ReinitCameraStatus(_is2D, isWidthSupported, areConversionsSupported);
        }

        public void ReleaseResources()
        {
            // Overlays are disposed before the canvas they were built on, and the license event is
            // unsubscribed last.
            _allPrimitivesOverlays.ForEach(item => item.Dispose());
            _resultingAreaOverlay.Dispose();
            _focusMaskGroup?.Dispose();
            _openGLCanvas.Dispose();
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }

        public void RefreshCanvas()
        {
            _openGLCanvas.RefreshWindow();
        }

        public void UncheckRefDataModifiers()
        {
            // With no Link set, nothing runs.
            Link?.RunBlocking(_presenter.Value.UncheckRefDataModifiers);
        }

        public void AdvanceFrame(int frameOffset)
        {
            Link?.RunBlocking(() => _presenter.Value.AdvanceFrame(frameOffset));
        }

        /// <summary>
        /// Shows or hides the whole toolbar column.
        /// </summary>
        [DefaultValue(true)]
        public bool ToolStripVisible
        {
            get { return _menuPanel.Visible; }
            set { _menuPanel.Visible = value; }
        }

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCoordinateSystemBtnEnabled
        {
            get { return _showCoordSystem.Enabled; }
            // The setter is marshalled through Link while the getter reads the control directly.
            set { Link?.RunBlocking(() => _showCoordSystem.Enabled = value); }
        }

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCoordinateSystemBtnChecked
        {
            get { return _showCoordSystem.Checked; }
            set
            {
                // Checking also recomputes the metrology button: it is enabled only when the
                // coordinate system is shown and the metrology tool is enabled. Example: value
                // true with _metrologyToolEnabled false leaves it disabled.
                Link?.RunBlocking(() =>
                {
                    _showCoordSystem.Checked = value;
                    _showMetrologyTool.Enabled = value && _metrologyToolEnabled;
                });
            }
        }

        [DefaultValue(true)]
        public bool ProbeSelectionEnabled { get; set; } = true;

        /// <summary>
        /// Write-only. false sets the AppStarting cursor, which outranks the others in
        /// UpdateCustomCursor, and turns off interaction on every interactive overlay.
        /// </summary>
        public bool OverlayInteractivityEnabled
        {
            set
            {
                Link?.RunBlocking(() =>
                {
                    _interactivityUnavailableCursor = !value;
                    UpdateCustomCursor();
                    _allPrimitivesOverlays.ForEach(item => item.InteractivityEnabled = value);
                    _resultingAreaOverlay.InteractivityEnabled = value;
                    _caliperLinesOverlay.InteractivityEnabled = value;
                    _scaleCaliperLinesOverlay.InteractivityEnabled = value;
                });
            }
        }

        /// <summary>
        /// Cross cursor when primitives were added here; No cursor only when they were added in
        /// another display and not here. Canvas events are disabled in either case. Example:
        /// (false, true) gives No and disables events.
        /// </summary>
        public void SetPrimitivesAdded(bool addedHere, bool addedInOtherDisplays)
        {
            Link?.RunBlocking(() =>
                                  {
                                      _primitivesAddedCursor = addedHere;
                                      _addingDisabledCursor = !addedHere & addedInOtherDisplays;
                                      UpdateCustomCursor();
                                      _openGLCanvas.EventHandlingDisabled = addedHere | addedInOtherDisplays;
                                  });
        }

        /// <summary>
        /// Can only turn hiding on from here: if the canvas already hides overlays, value false
        /// still leaves the box checked.
        /// </summary>
        public void SetProbesHidden(bool value)
        {
            Link?.RunBlocking(() =>
                                  {
                                      _hideProbes.Checked = value || _openGLCanvas.HideComponentOverlays;
                                  });
        }

        public void SetInvertColors(bool value)
        {
            Link?.RunBlocking(() =>
            {
                _invertColors.Checked = value;
                _openGLCanvas.RefreshWindow();
            });
        }

        public void SetClippings(bool value)
        {
            Link?.RunBlocking(() =>
            {
                _showClippings.Checked = value;
                _openGLCanvas.RefreshWindow();
            });
        }

        /// <summary>
        /// Stored first so IsCoordinateSystemBtnChecked can later combine it with the
        /// coordinate-system state.
        /// </summary>
        public void SetMetrologyToolEnabled(bool value)
        {
            Link?.RunBlocking(() =>
            {
                _metrologyToolEnabled = value;
                _showMetrologyTool.Enabled = value && _showCoordSystem.Checked;
            });
        }

        /// <summary>
        /// Disabling also unchecks the tool and hides the masks; enabling leaves it unchecked.
        /// </summary>
        public void SetFocusToolEnabled(bool value)
        {
            Link?.RunBlocking(() =>
            {
                _focusTool.Enabled = value;
                if (!value)
                {
                    _focusTool.Checked = false;
                    _focusMaskGroup.SetVisible(false);
                }
            });
        }

        public void SetVideoSavingEnabled(bool value)
        {
            Link?.RunBlocking(() =>
            {
                _saveVideoSequence.Enabled = value;
            });
        }

        public void SetStopVideoVisible(bool visible)
        {
            Link?.RunBlocking(() =>
            {
                _stopVideoVisible = visible;
                UpdateVisibilityOfTools();
            });
        }

        /// <summary>
        /// Each primitive overlay gets both sizes before a single refresh. ShowDeformedTrackedData
        /// clears them again for non-reference data.
        /// </summary>
        public void SetTemplateSize(Size templateSize, Size widthTemplateSize)
        {
            foreach (var overlay in _allPrimitivesOverlays)
            {
                overlay.TemplateSize = templateSize;
                overlay.WidthTemplateSize = widthTemplateSize;
            }
            _openGLCanvas.RefreshWindow();
        }

        public void SetVectorMultiplier(float vectorMultiplier, bool refreshCanvas)
        {
            Link?.RunBlocking(() =>
            {
                _openGLCanvas.VectorMultiplier = vectorMultiplier;
                if (refreshCanvas)
                _openGLCanvas.RefreshWindow();
            });
        }

        /// <summary>
        /// The colour array is converted into a texture atlas; only the result-area overlay uses
        /// it.
        /// </summary>
        public void SetColorScheme(uint[] colorScale)
        {
            Link?.RunBlocking(() =>
            {
                var colorScaleAtlas = OpenGLCanvasHelper.GetColorScaleTexture(colorScale);
                _resultingAreaOverlay.SetColorScale(colorScaleAtlas);
            });
        }

        /// <summary>
        /// Checkboxes receive the values as stored, while the canvas receives them with the 2D
        /// inversion and swap. Example: in 2D, FlippedV false sets canvas FlipVertically true, and
        /// RotatedL true sets canvas RotateRight true with the "rotate left" box checked.
        /// </summary>
        public void RestoreCameraParameters(CameraUiParameters cameraParams)
        {
            Link?.RunBlocking(() =>
            {
                _openGLCanvas.FlipVertically = _is2D ? !cameraParams.FlippedV : cameraParams.FlippedV;
                _flipVertically.Checked = cameraParams.FlippedV;
                _openGLCanvas.FlipHorizontally = _flipHorizontally.Checked = cameraParams.FlippedH;
                // left/right differs only in two-dimensional projection
                _openGLCanvas.RotateLeft = _is2D ? cameraParams.RotatedR : cameraParams.RotatedL;
                _rotateLeft.Checked = cameraParams.RotatedL;
                _openGLCanvas.RotateRight = _is2D ? cameraParams.RotatedL : cameraParams.RotatedR;
                _rotateRight.Checked = cameraParams.RotatedR;
                _openGLCanvas.HideLabels = _hideLabels.Checked = cameraParams.LabelsHidden;
            });
        }

        /// <summary>
        /// Each primitive overlay gets the whole array, but the result-area overlay uses only the
        /// first element, so callers must pass at least one.
        /// </summary>
        public void InitReferenceData(params ReferenceTrackedData[] trackedDataPx)
        {
            Link?.RunBlocking(() =>
            {
                _allPrimitivesOverlays.ForEach(item => item.ReinitReferenceData(trackedDataPx));
                _resultingAreaOverlay.ReinitReferenceData(trackedDataPx[0]);
            });
        }

        public void InitMeasuringData(ReferenceTrackedData measuringDataPx)
        {
            Link?.RunBlocking(() => { _caliperLinesOverlay.ReinitReferenceData(measuringDataPx); });
        }

        /// <summary>
        /// Index 0 is the primary coordinate system: it sets the template orientation, the
        /// displayed axes, the metrology state and the warning label. Every index updates the focus
        /// masks, and the image mapping when mappingChanged.
        /// </summary>
        public void SetCoordinateSystem2D(int index, CoordinateSystem2D coordSystem, bool mappingChanged, bool refreshCanvas)
        {
            Link?.RunBlocking(() =>
            {
                // Taken before any update so the refresh test below also fires when the
                // coordinate-system overlay has just been hidden.
                var visibility = _coordinateSystem2DOverlay.Visible;
                if (index == 0)
                {
                    // Unit X-axis direction scaled by the px-to-mm ratio, with Y negated for the
                    // canvas. Example: Point0 (0,0), PointX (0,10), ratio 0.5 gives (0,1)*0.5 and
                    // an orientation of (0,-0.5).
                    var normFromCoordSystem = (coordSystem.PointXPx - coordSystem.Point0Px).GetNormalized() *
                                              coordSystem.PxToMmRatio;
                    _openGLCanvas.TemplateOrientation = new PointF((float)normFromCoordSystem.X, -(float)normFromCoordSystem.Y);
                    _coordinateSystem2DOverlay.SetCoordinateSystem(coordSystem);
                    _showMetrologyTool.Checked = coordSystem.MetrologyToolShown;
                    // The warning shows only for coordinate systems that are not user-defined in
                    // OnePairWeldMapping scenes.
                    _coordinateSystemWarningLabel.Visible = !coordSystem.UserDefined &&
                                                            Id.SceneType == SceneGroupConfigType.OnePairWeldMapping;
                }

                if (mappingChanged)
                    _mergedImageOverlay.UpdateCoordinateSystem(index, coordSystem);
                _focusMaskGroup.SetCoordinateSystem(index, coordSystem);
                // Redraws when asked and either the mapping changed or the merged image is visible
                // while the coordinate-system overlay was or is visible.
                if (refreshCanvas && (mappingChanged || (_mergedImageOverlay.Visible && (visibility || _coordinateSystem2DOverlay.Visible))))
                    _openGLCanvas.RefreshWindow();
            });
        }

        public void SetCameraFrameData(CameraFrameData[] frames)
        {
            var presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            // Subpixel mode follows the metrology settings but is forced off for stereo scenes.
            var subpixelModeEnabled = presentationSettings.MetrologyToolParameters.SubpixelModeEnabled && !Id.SceneType.IsStereo();
            _openGLCanvas.SubpixelModeEnabled = subpixelModeEnabled;
            // A null frame yields Size.Empty, so resolutions stay index-aligned with frames; each
            // frame's index is passed as its camera index.
            var resolutions = frames
                .Select(frame => frame != null ? new Size(frame.Width, frame.Height) : Size.Empty)
                .ToArray();
            _mergedImageOverlay.FrameResolutions = resolutions;
            frames.ForEach((item, id) => _mergedImageOverlay.UpdateDisplayedImage(id, item));
            _focusMaskGroup.SetFrames(frames, resolutions);
            // Masks are recomputed for the new frames only while the focus tool is on.
            if (_focusTool.Checked)
                _focusMaskGroup.RefreshMasks(f => _presenter.Value.GetFocusedPixels(f));
            _coordinateSystem2DOverlay.SetCanvasMetrics(_mergedImageOverlay.TopLeft, _mergedImageOverlay.Size);
            // Adding primitives and copying or saving the image are possible only while the merged
            // image overlay is visible.
            _allPrimitivesOverlays.ForEach(item => item.SetPrimitiveEntryEnabled(_mergedImageOverlay.Visible));
            _caliperLinesOverlay.SetPrimitiveEntryEnabled(_mergedImageOverlay.Visible);
            _scaleCaliperLinesOverlay.SetPrimitiveEntryEnabled(_mergedImageOverlay.Visible);
            _copyToClipboard.Enabled = _saveImageAs.Enabled = _mergedImageOverlay.Visible;
        }

        public void ShowReferenceTrackedData(ReferenceTrackedData trackedDataPx, GraphFrameData graphDataMm)
        {
            // Reference data is shown fully opaque and editable, with selection following
            // ProbeSelectionEnabled; the result-area field is hidden.
            foreach (var overlay in _allPrimitivesOverlays)
            {
                overlay.ManipulationEnabled = true;
                overlay.SelectionEnabled = ProbeSelectionEnabled;
                overlay.SetTransparency(false);
                overlay.SetTrackedData(trackedDataPx, graphDataMm);
            }
            _resultingAreaOverlay.Visible = false;
        }

        public void ShowDeformedTrackedData(DeformedTrackedData trackedDataPxOrMm, GraphFrameData graphDataMm, bool isReference)
        {
            // deformed data not relative to original pixels
            if (!isReference)
                foreach (var overlay in _allPrimitivesOverlays)
                {
                    overlay.TemplateSize = Size.Empty;
                    overlay.WidthTemplateSize = Size.Empty;
                }
            // Manipulation is allowed only on reference data. Null data makes overlays transparent
            // and redraws their existing renderables; new data is applied only when both the
            // tracked and graph data are non-null.
            foreach (var overlay in _allPrimitivesOverlays)
            {
                overlay.ManipulationEnabled = isReference;
                overlay.SelectionEnabled = ProbeSelectionEnabled;
                overlay.SetTransparency(trackedDataPxOrMm == null);
                if (trackedDataPxOrMm != null && graphDataMm != null)
                    overlay.SetTrackedData(trackedDataPxOrMm, graphDataMm);
                else
                    overlay.UpdateRenderables();
            }
            _resultingAreaOverlay.SetTransparencyEnabled(trackedDataPxOrMm == null);
            // The result field shows only for non-reference data that carries full-field results.
            _resultingAreaOverlay.Visible = trackedDataPxOrMm != null &&
                                            trackedDataPxOrMm.FullfieldResultsAvailable &&
                                            !isReference;

            if (trackedDataPxOrMm != null)
                _resultingAreaOverlay.SetTrackedData(trackedDataPxOrMm);
            else
                _resultingAreaOverlay.UpdateRenderables();
        }

        public void ShowMeasuringData(IRenderableTrackedData measuringDataPxOrMm, GraphFrameData graphDataMm,
            bool refreshCanvas)
        {
            Link?.RunBlocking(() =>
            {
                // Both caliper overlays receive the same data before the optional refresh.
                _caliperLinesOverlay.SetTrackedData(measuringDataPxOrMm, graphDataMm);
                _scaleCaliperLinesOverlay.SetTrackedData(measuringDataPxOrMm, graphDataMm);
                if (refreshCanvas)
                    _openGLCanvas.RefreshWindow();
            });
        }

        public void ResetScaleRange()
        {
            Link?.RunBlocking(() => _resultingAreaOverlay.ResetColorScale());
        }

        /// <summary>
        /// Size of the area the canvas reports as captured.
        /// </summary>
        public Size GetDisplayedImageSize => _openGLCanvas.GetCapturedAoi().Size;

        /// <summary>
        /// Returns null when no Link is set, since the capture never runs. The caller owns the
        /// bitmap and must dispose it, as the toolbar handlers do.
        /// </summary>
        public Bitmap AcquireDisplayedImage(bool includeAlphaChannelToRgb)
        {
            Bitmap image = null;
            Link?.RunBlocking(() =>
                                  {
                                      image = _openGLCanvas.GetDisplayedImage(includeAlphaChannelToRgb);
                                  });
            return image;
        }

        /// <summary>
        /// Priority runs from unavailable interactivity (AppStarting), to primitives added here
        /// (Cross), to adding disabled (No), then the canvas's own cursor. Example: unavailable and
        /// added both true gives AppStarting.
        /// </summary>
        private void UpdateCustomCursor()
        {
            if (_interactivityUnavailableCursor)
                _openGLCanvas.ReplaceCursor(Cursors.AppStarting);
            else if (_primitivesAddedCursor)
                _openGLCanvas.ReplaceCursor(Cursors.Cross);
            else if (_addingDisabledCursor)
                _openGLCanvas.ReplaceCursor(Cursors.No);
            else
                _openGLCanvas.RestoreAutoCursor();
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip; the canvas and overlays are released separately in
            // ReleaseResources.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shared toolbar checkbox styling; name must match the resource key prefix, since both the
        /// layout resources and the "&lt;name&gt;.ToolTip" text are looked up with it.
        /// </summary>
        private void SetUpCheckBox(ComponentResourceManager resources, IconCheckBox checkBox, string name, int iconChar)
        {
            resources.ApplyResources(checkBox, name);
            checkBox.DisabledTextColor = Color.DarkGray;
            checkBox.IconChar = (IconChar)iconChar;
            checkBox.IconColor = Color.Black;
            checkBox.IconFont = IconFont.Auto;
            checkBox.IconSize = 30;
            checkBox.Name = name;
            checkBox.RealText = "";
            checkBox.Tag = "CanvasButton";
            toolTip1.SetToolTip(checkBox, resources.GetString(name + ".ToolTip"));
        }

        /// <summary>
        /// Button counterpart of SetUpCheckBox, without the disabled text colour.
        /// </summary>
        private void SetUpButton(ComponentResourceManager resources, IconButton button, string name, int iconChar)
        {
            resources.ApplyResources(button, name);
            button.IconChar = (IconChar)iconChar;
            button.IconColor = Color.Black;
            button.IconFont = IconFont.Auto;
            button.IconSize = 30;
            button.Name = name;
            button.RealText = "";
            button.Tag = "CanvasButton";
            toolTip1.SetToolTip(button, resources.GetString(name + ".ToolTip"));
        }

        /// <summary>
        /// Builds the toolbar and canvas: the coordinate-system checkbox is set up inline because
        /// it alone starts checked, the others go through the helpers, and the canvas sits in
        /// column 1 beside the menu panel in column 0. AutoRefresh starts true here, and the
        /// constructor turns it off after InitGL.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MergedGLCanvasPanel));
            _showCoordSystem = new IconCheckBox();
            _showMetrologyTool = new IconCheckBox();
            _fitToWindow = new IconButton();
            _zoomOneToOne = new IconButton();
            _invertColors = new IconCheckBox();
            _showClippings = new IconCheckBox();
            _flipHorizontally = new IconCheckBox();
            _flipVertically = new IconCheckBox();
            _rotateLeft = new IconCheckBox();
            _rotateRight = new IconCheckBox();
            _hideLabels = new IconCheckBox();
            _hideProbes = new IconCheckBox();
            _focusTool = new IconCheckBox();
            _copyToClipboard = new IconButton();
            _saveImageAs = new IconButton();
            _saveVideoSequence = new IconButton();
            _stopVideoSequence = new IconButton();
            _clipBackground = new IconCheckBox();
            _saveAs = new SaveFileDialog();
            _openGLCanvas = new OpenGLCanvas2D();
            tableLayoutPanel1 = new TableLayoutPanel();
            _coordinateSystemWarningLabel = new Label();
            _menuPanel = new FlowLayoutPanel();
            toolTip1 = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            _menuPanel.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(_showCoordSystem, "_showCoordSystem");
            _showCoordSystem.Checked = true;
            _showCoordSystem.CheckState = CheckState.Checked;
            _showCoordSystem.DisabledTextColor = Color.DarkGray;
            _showCoordSystem.IconChar = (IconChar)59693;
            _showCoordSystem.IconColor = Color.Black;
            _showCoordSystem.IconFont = IconFont.Auto;
            _showCoordSystem.IconSize = 30;
            _showCoordSystem.Name = "_showCoordSystem";
            _showCoordSystem.RealText = "";
            _showCoordSystem.Tag = "CanvasButton";
            toolTip1.SetToolTip(_showCoordSystem, resources.GetString("_showCoordSystem.ToolTip"));

            SetUpCheckBox(resources, _showMetrologyTool, "_showMetrologyTool", 59774);
            SetUpButton(resources, _fitToWindow, "_fitToWindow", 59729);
            SetUpButton(resources, _zoomOneToOne, "_zoomOneToOne", 59648);
            SetUpCheckBox(resources, _invertColors, "_invertColors", 59757);
            SetUpCheckBox(resources, _showClippings, "_showClippings", 59755);
            SetUpCheckBox(resources, _flipHorizontally, "_flipHorizontally", 59730);
            SetUpCheckBox(resources, _flipVertically, "_flipVertically", 59731);
            SetUpCheckBox(resources, _rotateLeft, "_rotateLeft", 59805);
            SetUpCheckBox(resources, _rotateRight, "_rotateRight", 59806);
            SetUpCheckBox(resources, _hideLabels, "_hideLabels", 59797);
            SetUpCheckBox(resources, _hideProbes, "_hideProbes", 59863);
            SetUpCheckBox(resources, _focusTool, "_focusTool", 59732);
            SetUpButton(resources, _copyToClipboard, "_copyToClipboard", 59694);
            SetUpButton(resources, _saveImageAs, "_saveImageAs", 59811);
            SetUpButton(resources, _saveVideoSequence, "_saveVideoSequence", 59681);
            SetUpButton(resources, _stopVideoSequence, "_stopVideoSequence", 59826);
            SetUpCheckBox(resources, _clipBackground, "_clipBackground", 59657);

            _saveAs.DefaultExt = "png";
            resources.ApplyResources(_saveAs, "_saveAs");
            _saveAs.RestoreDirectory = true;

            _openGLCanvas.AutoRefresh = true;
            _openGLCanvas.BackgroundColor = Color.DarkGray;
            _openGLCanvas.BorderRelativeSize = 0.01f;
            _openGLCanvas.ClipBackground = false;
            _openGLCanvas.Cursor = Cursors.Hand;
            resources.ApplyResources(_openGLCanvas, "_openGLCanvas");
            _openGLCanvas.EventHandlingDisabled = false;
            _openGLCanvas.FlipHorizontally = false;
            _openGLCanvas.FlipVertically = false;
            _openGLCanvas.HideComponentOverlays = false;
            _openGLCanvas.HideLabels = false;
            _openGLCanvas.MultisamplingEnabled = false;
            _openGLCanvas.Name = "_openGLCanvas";
            _openGLCanvas.RotateLeft = false;
            _openGLCanvas.RotateRight = false;
            _openGLCanvas.SubpixelModeEnabled = false;
            _openGLCanvas.TabStop = false;
            _openGLCanvas.TemplateOrientation = (PointF)resources.GetObject("_openGLCanvas.TemplateOrientation");
            _openGLCanvas.VectorMultiplier = 1f;

            _menuPanel.Controls.Add(_showCoordSystem);
            _menuPanel.Controls.Add(_showMetrologyTool);
            _menuPanel.Controls.Add(_fitToWindow);
            _menuPanel.Controls.Add(_zoomOneToOne);
            _menuPanel.Controls.Add(_invertColors);
            _menuPanel.Controls.Add(_showClippings);
            _menuPanel.Controls.Add(_flipHorizontally);
            _menuPanel.Controls.Add(_flipVertically);
            _menuPanel.Controls.Add(_rotateLeft);
            _menuPanel.Controls.Add(_rotateRight);
            _menuPanel.Controls.Add(_hideLabels);
            _menuPanel.Controls.Add(_hideProbes);
            _menuPanel.Controls.Add(_focusTool);
            _menuPanel.Controls.Add(_copyToClipboard);
            _menuPanel.Controls.Add(_saveImageAs);
            _menuPanel.Controls.Add(_saveVideoSequence);
            _menuPanel.Controls.Add(_stopVideoSequence);
            _menuPanel.Controls.Add(_clipBackground);
            resources.ApplyResources(_menuPanel, "_menuPanel");
            _menuPanel.Name = "_menuPanel";

            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_openGLCanvas, 1, 0);
            tableLayoutPanel1.Controls.Add(_menuPanel, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";

            resources.ApplyResources(_coordinateSystemWarningLabel, "_coordinateSystemWarningLabel");
            _coordinateSystemWarningLabel.AutoEllipsis = true;
            _coordinateSystemWarningLabel.BackColor = SystemColors.Control;
            _coordinateSystemWarningLabel.ForeColor = Color.Red;
            _coordinateSystemWarningLabel.Name = "_coordinateSystemWarningLabel";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_coordinateSystemWarningLabel);
            Controls.Add(tableLayoutPanel1);
            Name = "MergedGLCanvasPanel";
            tableLayoutPanel1.ResumeLayout(false);
            _menuPanel.ResumeLayout(false);
            _menuPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
