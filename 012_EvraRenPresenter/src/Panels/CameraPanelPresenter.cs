/*
 * Connects the camera panel view to the scene's live camera, the test manager and two hardware
 * devices, a USB relay and a laser pointer. Opening the window finds the devices, enables the view
 * only when a scene camera exists, subscribes to camera, sync and test-manager events, and then
 * pushes initial state. Closing the window detaches the same handlers. Two refresh paths feed the
 * view: UpdateAllCameraProperties sends parameter values in a DTO, and
 * UpdateUiControlsIfLiveCameraExists sends enable and disable states built from feature flags,
 * running state and the shared _isTestRunning flag. Public setters pass view input straight to the
 * scene camera.
 */
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Domain.HwDevices.LaserPointer;
using EvraRen.Domain.HwDevices.UsbRelay;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Panel presenter for one view, with its scene camera reached through SceneCameraOrNull, which
    /// may be null when no camera is configured.
    /// </summary>
    public class CameraPanelPresenter : SingleViewSceneProjectPresenter<ICameraPanelView>
    {
        #region Fields

        /// <summary>
        /// Set by the test-state callbacks from starting until stopped and passed to the view so it
        /// can lock controls during a test or recompute.
        /// </summary>
        private bool _isTestRunning = false;
        /// <summary>
        /// Looked up only in OnWindowOpen, so UpdateUiControlsIfLiveCameraExists and
        /// TurnLightsOnOff rely on the window having been opened first.
        /// </summary>
        private IUsbRelay _usbRelay;

        #endregion

        #region Static Fields

        /// <summary>
        /// Logger named after the declaring type, so this class's messages can be filtered by class
        /// name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so instances are created only through a derived type.
        /// </summary>
        protected CameraPanelPresenter(EvraRenApplicationUiServices appServices,
            ICameraPanelView view)
            : base(appServices, view)
        {
        }

        #endregion

        #region IWindowPresenter Methods

        /// <summary>
        /// Disables the UI first, so that with no scene camera the panel stays disabled and no
        /// handlers are attached.
        /// </summary>
        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            View.EnableUi(false);

            _usbRelay = AppUiServices.DeviceManager.FindDeviceOfType<IUsbRelay>();

            var laserPointer = AppUiServices.DeviceManager.FindDeviceOfType<ILaserPointer>();
            // The laser toggle is enabled only when EnsureConnected returns true at open time; it
            // is not rechecked here later.
            View.EnableTurningLaserOnOff(laserPointer.EnsureConnected());

            if (SceneCameraOrNull != null)
            {
                View.EnableUi(true);
                SceneCameraOrNull.StartingOrStopping += SceneCamera_StartingOrStopping;
                SceneCameraOrNull.PropertyChanged += SceneCamera_PropertyChanged;
                ProjectStorage.CameraSet.SyncedCameras.SyncStateChanged += SyncedCameras_SyncStateChanged;
                // These four subscriptions must match the four removals in OnWindowClose, or
                // handlers would keep firing after the window closes.
                TestManager.CameraParametersRequested += TestManager_CameraParametersRequested;

                // Pushes values and control states now instead of waiting for the first camera or
                // sync event.
                UpdateAllCameraProperties();
                UpdateUiControlsIfLiveCameraExists();
            }
        }

        /// <summary>
        /// Detaches handlers before the base close runs, and only when a scene camera exists, as in
        /// OnWindowOpen.
        /// </summary>
        protected override void OnWindowClose()
        {
            if (SceneCameraOrNull != null)
            {
                View.EnableUi(false);
                SceneCameraOrNull.StartingOrStopping -= SceneCamera_StartingOrStopping;
                SceneCameraOrNull.PropertyChanged -= SceneCamera_PropertyChanged;
                ProjectStorage.CameraSet.SyncedCameras.SyncStateChanged -= SyncedCameras_SyncStateChanged;
                TestManager.CameraParametersRequested -= TestManager_CameraParametersRequested;
            }

            base.OnWindowClose();
        }

        /// <summary>
        /// Only the two starting states are handled; every other state passes through after the
        /// base call.
        /// </summary>
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    // A recomputation counts as running too, so the controls stay locked until
                    // the matching stopped state clears the flag.
                    _isTestRunning = true;
                    UpdateUiControlsIfLiveCameraExists();
                    break;
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    // The end of a recomputation releases the controls the same way the end of a
                    // test does.
                    _isTestRunning = false;
                    UpdateUiControlsIfLiveCameraExists();
                    break;
            }
        }

        /// <summary>
        /// When player or save-video work starts, all cameras are stopped and the panel is locked.
        /// When it ends, the panel is unlocked only if a scene camera exists; the cameras are not
        /// restarted.
        /// </summary>
        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
            base.OnApplicationStateChanging(state);

            switch (state)
            {
                case UiTestManager.WorkflowState.PlayerStarting:
                case UiTestManager.WorkflowState.SaveVideoStarting:
                    StopCamera();
                    View.EnableUi(false);
                    break;
                case UiTestManager.WorkflowState.PlayerStopped:
                case UiTestManager.WorkflowState.SaveVideoStopped:
                    View.EnableUi(SceneCameraOrNull != null);
                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Requires a non-null scene camera with at least one camera, since aois[0] and Min need a
        /// non-empty sequence.
        /// </summary>
        private CameraPropertiesDto GetCameraProperties()
        {
            CameraSupportedFeature cameraSupportedFeatures = SceneCameraOrNull.SupportedFeaturesWhenOpen;

            // Calculate common AOI for all cameras to be able to properly recalculate FPS values
            Size[] aois = SceneCameraOrNull.Cameras.Select(item => item.Aoi.Size).ToArray();
            // If the cameras' AOIs are 640x480 and 640x480 the common AOI is 640x480; with 640x480
            // and 320x240 it becomes Size.Empty.
            Size commonAoiOrEmpty = aois.All(item => item == aois[0]) ? aois[0] : Size.Empty;

            // We need MaxCommonSize in case this is a mult. img. scene so we can manually
            // use MaxPossible size to do a rudimentary calculation for the UI only.
            Size maxSceneCommonSize = new Size(
                SceneCameraOrNull.Cameras.Min(camera => camera.MaxFrameSize.Width),
                SceneCameraOrNull.Cameras.Min(camera => camera.MaxFrameSize.Height));

            // MaxCommonSize takes the width and height minima separately, so 1920x1080 and
            // 2048x1024 give 1920x1024, which may match no single camera.
            CameraPropertiesDto dto = new CameraPropertiesDto();

            // A feature the open camera does not support is sent as the type's default value
            // instead of being read from the camera.
            dto.ShutterMs = cameraSupportedFeatures.HasFlag(CameraSupportedFeature.ShutterMs)
                ? SceneCameraOrNull.ShutterMs
                : default(DecimalValueAndRange);

            dto.GainIso = cameraSupportedFeatures.HasFlag(CameraSupportedFeature.GainIso)
                ? SceneCameraOrNull.GainIso
                : default(DecimalValueAndRange);

            // Fps is read without a feature check, unlike shutter, gain and high SNR.
            dto.Fps = SceneCameraOrNull.Fps;

            dto.HighSnr = cameraSupportedFeatures.HasFlag(CameraSupportedFeature.HighSnr)
                ? SceneCameraOrNull.HighSnr
                : default(DecimalValueAndRangeItems);

            dto.CommonAoiOrEmpty = commonAoiOrEmpty;
            dto.MaxCommonSize = maxSceneCommonSize;
            // True when any one camera in the scene is a high-speed camera.
            dto.IsHighSpeed = SceneCameraOrNull.Cameras.Any(item => item is IHighSpeedCamera);

            return dto;
        }

        /// <summary>
        /// Called from the property-changed and sync handlers, which may fire while no scene camera
        /// is set, hence the guard.
        /// </summary>
        private void UpdateAllCameraProperties()
        {
            if (SceneCameraOrNull == null)
            {
                return;
            }

            CameraPropertiesDto dto = GetCameraProperties();
            View.SetCameraProperties(dto);
        }

        private void UpdateUiControlsIfLiveCameraExists()
        {
            if (SceneCameraOrNull == null)
            {
                return;
            }

            // A running camera uses its running feature set and an idle one uses its open feature
            // set, so controls can differ between the two states.
            var selectedCameraFeatures = SceneCameraOrNull.IsRunning
                ? SceneCameraOrNull.SupportedFeaturesWhenRunning
                : SceneCameraOrNull.SupportedFeaturesWhenOpen;

            // USB relay hardware support flag
            if (_usbRelay.IsOpen)
            {
                // An open relay adds the Lights flag, so the light button can be enabled even when
                // the camera itself has no light control.
                selectedCameraFeatures |= CameraSupportedFeature.Lights;
            }

            // Compute flags
            bool isAutoShutterFeatureSupported = SceneCameraOrNull.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoShutter);
            // Auto-shutter and auto-gain support are always read from the open feature set,
            // whatever the running state, and count only when supported and turned on.
            bool autoShutterEnabled = isAutoShutterFeatureSupported && SceneCameraOrNull.AutoShutterEnabled;

            bool isAutoGainFeatureSupported = SceneCameraOrNull.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoGain);
            bool autoGainEnabled = isAutoGainFeatureSupported && SceneCameraOrNull.AutoGainEnabled;

            View.SetRunCameraButtonChecked(SceneCameraOrNull.IsRunning);
            View.EnableDisableCameraControls(selectedCameraFeatures,
                                             SceneCameraOrNull.IsRunning,
                                             _isTestRunning,
                                             autoShutterEnabled,
                                             autoGainEnabled);
        }

        #endregion

        #region ICameraPanelPresenter Methods

        /// <summary>
        /// Only Value is set on the new object, so the range fields keep their defaults. All the
        /// setters below need a non-null scene camera.
        /// </summary>
        public void SetShutterMs(decimal value)
        {
            SceneCameraOrNull.ShutterMs = new DecimalValueAndRange {Value = value};
        }

        public void SetGainIso(decimal value)
        {
            SceneCameraOrNull.GainIso = new DecimalValueAndRange {Value = value};
        }

        public void SetHighSnr(decimal value)
        {
            SceneCameraOrNull.HighSnr = new DecimalValueAndRangeItems {Value = value};
        }

        public void SetFps(decimal value)
        {
            SceneCameraOrNull.Fps = new DecimalValueAndRange {Value = value};
        }

        public void SetAutoShutterEnabled(bool value)
        {
            SceneCameraOrNull.AutoShutterEnabled = value;
        }

        public void SetAutoGainEnabled(bool value)
        {
            SceneCameraOrNull.AutoGainEnabled = value;
        }

        public void ShowConfigDialog()
        {
            SceneCameraOrNull.ShowConfigDialog();
        }

        /// <summary>
        /// Routed through the test manager, which starts all cameras, not only the scene camera.
        /// </summary>
        public void StartCamera()
        {
            TestManager.StartAllCameras();
        }

        public void StopCamera()
        {
            TestManager.StopAllCameras();
        }

        /// <summary>
        /// Prefers the relay: when it is open, GetStateOfAllOutputs returns one state and all
        /// outputs are set to its inverse. Otherwise the camera's own light flag is inverted.
        /// </summary>
        public void TurnLightsOnOff()
        {
            try
            {
                if (_usbRelay.IsOpen)
                {
                    var state = _usbRelay.GetStateOfAllOutputs();
                    _usbRelay.SetStateToAllOutputs(!state);
                }
                else
                {
                    SceneCameraOrNull.LightsEnabled = !SceneCameraOrNull.LightsEnabled;
                }
            }
            catch (UsbRelayException ex)
            {
                Log.Warn("USB relay communication failed while toggling lights (likely disconnected).", ex);
                MessageReporter.ReportWarning(PresenterBaseStrings.lightsControlFailedUsbRelayDisconnected, ex.Message);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("USB relay communication error while toggling lights.", ex);
                MessageReporter.ReportWarning(PresenterBaseStrings.lightsControlFailedUsbRelayDisconnected, ex.Message);
            }
            catch (System.IO.IOException ex)
            {
                Log.Warn("I/O error while toggling lights (USB relay likely disconnected).", ex);
                MessageReporter.ReportWarning(PresenterBaseStrings.lightsControlFailedUsbRelayDisconnected, ex.Message);
            }
            catch (NotSupportedException ex)
            {
                Log.Warn("Current camera does not support light control and no USB relay is connected.", ex);
                MessageReporter.ReportWarning(PresenterBaseStrings.lightsControlNotSupported, ex.Message);
            }
        }

        /// <summary>
        /// The laser is looked up again on each call, and nothing happens if EnsureConnected
        /// returns false.
        /// </summary>
        public void TurnLaserOnOff()
        {
            ILaserPointer laserPointer = AppUiServices.DeviceManager.FindDeviceOfType<ILaserPointer>();

            if (laserPointer.EnsureConnected())
            {
                if (laserPointer.IsTurnedOn)
                {
                    laserPointer.TurnOff();
                }
                else
                {
                    laserPointer.TurnOn();
                }
            }
        }

        #endregion

        #region Event Handlers

        private void SceneCamera_StartingOrStopping(object sender, EventArgs e)
        {
            UpdateUiControlsIfLiveCameraExists();
        }

        /// <summary>
        /// The property name is ignored, and every value is re-sent on any change.
        /// </summary>
        private void SceneCamera_PropertyChanged(object sender, LiveCameraPropertyName name)
        {
            UpdateAllCameraProperties();
        }

        /// <summary>
        /// A sync change can alter both which controls apply and their values, so both refreshes
        /// run.
        /// </summary>
        private void SyncedCameras_SyncStateChanged(object sender, EventArgs e)
        {
            UpdateUiControlsIfLiveCameraExists();
            UpdateAllCameraProperties();
        }

        /// <summary>
        /// Handles API commands by exact uppercase match. SceneId and CameraId select cameras by
        /// position through ElementAt, which throws ArgumentOutOfRangeException when either is out
        /// of range. These cameras come from PropertyCameras, which may not be the scene camera.
        /// </summary>
        private void TestManager_CameraParametersRequested(object sender, CameraParametersRequestedEventArgs e)
        {
            switch (e.Command)
            {
                case "SHUTTERMS":
                {
                    var camera = ProjectStorage.CameraSet.PropertyCameras.ElementAt(e.SceneId).Cameras.ElementAt(e.CameraId);
                    // No UI refresh follows here; the view updates only if the camera raises
                    // PropertyChanged.
                    camera.ShutterMs = new DecimalValueAndRange { Value = e.Value };
                }
                    break;
                case "AUTOSHUTTER":
                {
                    var camera = ProjectStorage.CameraSet.PropertyCameras.ElementAt(e.SceneId).Cameras.ElementAt(e.CameraId);
                    // A value of 1 enables auto shutter and any other value disables it, then
                    // control states refresh because the auto flag changes which controls apply.
                    camera.AutoShutterEnabled = e.Value == 1;
                    UpdateUiControlsIfLiveCameraExists();
                }
                    break;
                case "LIVECAMERA":
                    // A value of 1 starts all cameras and any other value stops them.
                    if (e.Value == 1)
                    {
                        StartCamera();
                    }
                    else
                    {
                        StopCamera();
                    }
                    UpdateUiControlsIfLiveCameraExists();
                    break;
                default:
                    // Unknown commands are only logged at Info level, and the caller gets no
                    // error.
                    Log.Info($"API: Command {e.Command} is not valid for SETCAMERAPARAMETERS API call!");
                    break;
            }
        }

        #endregion
    }
}
