/*
 * Drives a side panel of stereo calibration and coordinate-system controls. It forwards clicks and
 * check changes to a lazily created presenter and takes state back from it. The constructor wires
 * events and hides controls the license does not allow. Reinitialize, which must run before any
 * handler fires, creates the presenter and resets visibility from the scene type and the license.
 * The presenter pushes calibration, checkbox and extensometer state through methods that run on
 * the UI via Link, and each ends in UpdateControlsEnabled, which derives the enabled state of four
 * controls.
 */
using System;
using System.Windows.Forms;

using FontMercury.Sharp;

using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Panels;

public partial class StereoSceneSetupPanel : UserControl, IStereoSceneSetupPanelView
{
    /// <summary>
    /// State pushed in by the presenter; UpdateControlsEnabled combines these flags with the
    /// checkbox states.
    /// </summary>
    private bool _stereoCameraCalibrated;
    private bool _customPointsActive;
    private bool _extensometerCalibrationActive;
    private bool _extensometerCalibrationAllowed;

    /// <summary>
    /// Assigned only in Reinitialize, so every handler reading .Value needs Reinitialize to have
    /// run first.
    /// </summary>
    private Lazy<StereoSceneSetupPanelPresenter> _presenter;
    private ICursorManager _cursorManager;

    public StereoSceneSetupPanel()
    {
        InitializeComponent();
        // Designer hosting stops after building the layout, skipping event wiring and the license
        // lookup.
        if (FormExtensions.IsInDesignMode())
        {
            return;
        }

        RegisterUiEvents();
        SetGuiBasedOnLicense();
    }

    private void RegisterUiEvents()
    {
        _stereoCameraCalibration.Click += (s, e) => Link.RunEventHandler(_presenter.Value.CalibrateCamera);
        _stereoCameraCalibrationForLargeObjects.Click += (s, e) => Link.RunEventHandler(_presenter.Value.CalibrateCameraForLargeObjects);

        _customCoordSystem.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
        {
            _presenter.Value.EnableCoordinateSystem = _customCoordSystem.Checked;
            UpdateControlsEnabled();
        });

        _motionRemoval.CheckedChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.MotionRemoval = _motionRemoval.Checked);
        _detectCoordSystem.Click += (s, e) => Link.RunEventHandler(() =>
        {
            // If detection succeeds, motion removal is unchecked; when it was checked, its
            // CheckedChanged handler then sends false to the presenter.
            bool success = _presenter.Value.DetectCoordSystemFromCalibrationGrid();
            if (success)
            {
                _motionRemoval.Checked = false;
            }
        });

        _loadCalibrationBtn.Click += (s, e) => Link.RunEventHandler(() =>
        {
            if (_openCalibrationFileDialog.ShowDialog() == DialogResult.OK)
            {
                _presenter.Value.LoadCalibrationFile(_openCalibrationFileDialog.FileName);
            }
        });

        _unloadCalibrationBtn.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.UnloadCalibration());
    }

    private void SetGuiBasedOnLicense()
    {
        ILicenseMapper mapper = RegistrationManager.Instance.CurrentMapper;
        _extensometerCalibrationAllowed = mapper.GetFeatureBool(LicensedFeature.Extensometer);

        // &= can only hide, so a control the designer left hidden stays hidden whatever the
        // license says.
        _stereoCameraCalibrationForLargeObjects.Visible &= mapper.GetFeatureBool(LicensedFeature.LargeScene);
        _motionRemoval.Visible &= mapper.GetFeatureBool(LicensedFeature.StereoSceneAlignment);

        _loadCalibrationBtn.Visible &= _extensometerCalibrationAllowed;
        _unloadCalibrationBtn.Visible &= _extensometerCalibrationAllowed;
    }

    public ICursorManager CursorManager => _cursorManager ??= new CursorManager(this);

    public WindowId Id { get; set; }

    public IUserInterfaceLink Link { get; set; }

    public bool VetoWindowClose { get; set; }

    bool IView.Enabled
    {
        get => Enabled;
        set => Enabled = value;
    }

    public void Reinitialize(IPresenterFactory factory)
    {
        _presenter = factory.CreatePresenter<StereoSceneSetupPanelPresenter>();
        bool isSceneConfig = Id.SceneType == SceneGroupConfigType.SceneConfig;
        var mapper = RegistrationManager.Instance.CurrentMapper;
        _extensometerCalibrationAllowed = mapper.GetFeatureBool(LicensedFeature.Extensometer);

        // Visibility is assigned outright here, so a control hidden earlier can reappear. For
        // example, LargeScene licensed but a non-SceneConfig Id still hides this button.
        _stereoCameraCalibrationForLargeObjects.Visible = isSceneConfig && mapper.GetFeatureBool(LicensedFeature.LargeScene);

        _toolStripSeparator1.Visible =
            _customCoordSystem.Visible = isSceneConfig;
        _motionRemoval.Visible = isSceneConfig && mapper.GetFeatureBool(LicensedFeature.StereoSceneAlignment);
        _detectCoordSystem.Visible = isSceneConfig;

        _loadCalibrationBtn.Visible = _extensometerCalibrationAllowed;
        _unloadCalibrationBtn.Visible = _extensometerCalibrationAllowed;
    }

    public void ReleaseResources()
    {
    }

    public bool StereoCameraCalibrated
    {
        // With no Link set, the value is dropped and the stored flag keeps its old value.
        set => Link?.RunBlocking(() =>
        {
            _stereoCameraCalibrated = value;
            UpdateControlsEnabled();
        });
    }

    public void SetStateOfControls(bool customCoordSystemChecked, bool motionRemovalChecked, bool customPointsActive)
    {
        Link?.RunBlocking(() =>
        {
            // Setting Checked raises CheckedChanged when the value differs, and those handlers
            // write the same value back to the presenter.
            _customCoordSystem.Checked = customCoordSystemChecked;
            _motionRemoval.Checked = motionRemovalChecked;
            _customPointsActive = customPointsActive;
            UpdateControlsEnabled();
        });
    }

    public void SetExtensometerCalibrationActive(bool calibrationProject, bool active)
    {
        // Without the extensometer license, the active flag stays false and the load/unload
        // buttons keep the hidden state Reinitialize gave them.
        if (!_extensometerCalibrationAllowed)
        {
            return;
        }

        Link?.RunBlocking(() =>
        {
            // A calibration project never counts as active and hides both buttons. Otherwise
            // active=true shows only Unload, and active=false shows only Load.
            _extensometerCalibrationActive = !calibrationProject && active;
            UpdateControlsEnabled();

            _loadCalibrationBtn.Visible = !calibrationProject && !active;
            _unloadCalibrationBtn.Visible = !calibrationProject && active;
        });
    }

    private void UpdateControlsEnabled()
    {
        // Example: calibrated, extensometer inactive and custom unchecked enables this checkbox
        // but disables motion removal and detection until it is checked.
        _customCoordSystem.Enabled = _stereoCameraCalibrated && !_extensometerCalibrationActive;
        _motionRemoval.Enabled = _customCoordSystem.Checked && _stereoCameraCalibrated && !_customPointsActive && !_extensometerCalibrationActive;
        _detectCoordSystem.Enabled = _customCoordSystem.Checked && _stereoCameraCalibrated && !_customPointsActive && !_extensometerCalibrationActive;

        // Load depends only on calibration, not on the extensometer or custom-point flags.
        _loadCalibrationBtn.Enabled = _stereoCameraCalibrated;
    }
}
