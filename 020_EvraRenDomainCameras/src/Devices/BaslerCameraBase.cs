/*
 * Wraps a Basler pylon Camera as a CameraBase device and exposes exposure, gain, frame rate and
 * area of interest as properties that read and write camera parameters. Each accessor first checks
 * ContinueCameraRequests, and any exception goes to CheckIfCameraWasDisconnected, so failed reads
 * return zero values instead of throwing. Parameter names are picked by comparing the camera's
 * SFNC version with 2.0.0; older cameras get the "Abs" and "Raw" variants. OpenCamera subscribes
 * Camera_CameraOpened before opening so acquisition setup runs during the open, and CloseCamera
 * unsubscribes it. IsReconnecting and _retryReconnect are shared flags that control
 * TryReconnectCamera's blocking dialog loop.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Basler.Pylon;
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Properties;
using LiveCameraProps = EvraRen.Domain.Cameras.Properties.LiveCamera;

namespace EvraRen.Domain.Cameras.Devices
{
    internal abstract class BaslerCameraBase : CameraBase
    {
        /// <summary>
        /// Computed once in the constructor and never refreshed, so DeviceCameraInfo reports
        /// accessibility as it was at construction.
        /// </summary>
        private readonly bool _isAvailable;
        /// <summary>
        /// True only while TryReconnectCamera's dialog loop runs; Camera_CameraOpened checks it so
        /// the camera is still configured during a reconnect even when ContinueCameraRequests is
        /// false.
        /// </summary>
        protected bool IsReconnecting;
        /// <summary>
        /// Static, so one logger named after BaslerCameraBase is shared by every derived camera
        /// class.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected BaslerCameraBase(ICameraInfo cameraInfo)
        {
            if (cameraInfo == null)
                throw new ArgumentNullException("cameraInfo");

            // A camera reporting DeviceAccessibilityInfo.Unknown can still be connected and used,
            // so it is treated as available.

            DeviceAccessibilityInfo cameraAccessibilityInfo = CameraFinder.GetDeviceAccessibilityInfo(cameraInfo);
            _isAvailable = cameraAccessibilityInfo == DeviceAccessibilityInfo.Ok || cameraAccessibilityInfo == DeviceAccessibilityInfo.Unknown;

            CameraInfo = cameraInfo;
            // The Camera is only created here, not opened; OpenCamera does the opening.
            Camera = new Camera(cameraInfo);
        }

        protected ICameraInfo CameraInfo { get; }

        public override bool IsConnected
        {
            get { return Camera.IsConnected; }
        }

        protected Camera Camera { get; }

        /// <summary>
        /// Threshold for the parameter-name switch: a version of 2.0.0 or higher selects names such
        /// as ExposureTime, and anything lower selects ExposureTimeAbs.
        /// </summary>
        private static readonly Version Sfnc200 = new Version(2, 0, 0);

        private Version SfncVersion
        {
            get
            {
                try
                {
                    return Camera.GetSfncVersion();
                }
                catch
                {
                    // Inside a property getter the method name is "get_SfncVersion", which is what
                    // gets logged if the camera turns out to be disconnected.
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                    // 0.0.0 is below Sfnc200, so a failed version query falls back to the older
                    // parameter names.
                    return new Version(0, 0, 0);
                }
            }
        }

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                // Model name and serial number come from the device info passed to the
                // constructor, not from the opened camera.
                string deviceName = CameraInfo[CameraInfoKey.ModelName];
                string deviceId = CameraInfo[CameraInfoKey.SerialNumber];
                return new DeviceCameraInfo(ActiveCameraDeviceBrandType.Basler, deviceId, _isAvailable, deviceName, false, 0);
            }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenOpen => CameraSupportedFeature.ShutterMs | CameraSupportedFeature.GainIso | CameraSupportedFeature.AoiPosition | CameraSupportedFeature.AutoShutter | CameraSupportedFeature.AutoFunctionAoi;

        public override bool IsOpen
        {
            get
            {
                try
                {
                    return Camera.IsOpen;
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                    // A failed query counts as closed after the disconnect check has run.
                    return false;
                }
            }
        }

        /// <summary>
        /// Cleared by Cancel, or by an already open camera, to end the reconnect loop; reset to
        /// true after the loop so the next call can prompt again.
        /// </summary>
        private bool _retryReconnect = true;
        /// <summary>
        /// Runs only when no reconnect is already in progress. It stops running and loops an
        /// OK/Cancel dialog until the camera reports connected or retrying is cleared. Any
        /// exception is logged with the caller's methodName and rethrown as BaslerCameraException.
        /// </summary>
        protected void TryReconnectCamera(string methodName)
        {
            try
            {
                if (!IsReconnecting && _retryReconnect)
                {
                    IsReconnecting = true;

                    IsRunning = false;

                    do
                    {
                        DialogResult dialogResult = MessageBox.Show(
                                        LiveCameraProps.reconnectCameraAndRepeatMeasurementStr,
                                        LiveCameraProps.baslerCameraConnectionErrorStr,
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Information);

                        if (dialogResult == DialogResult.OK)
                        {
                            // Blocks the calling thread for three seconds before RequestStart.
                            Thread.Sleep(3000);
                            RequestStart();
                        }
                        else if (dialogResult == DialogResult.Cancel)
                        {
                            // Both flags are cleared before the disconnect check, so a
                            // still-disconnected camera is disabled and the loop ends.
                            _retryReconnect = false;
                            IsReconnecting = false;

                            var methodNameInLog = MethodBase.GetCurrentMethod().Name;
                            CheckIfCameraWasDisconnected(methodNameInLog);
                        }
                        else if (IsOpen)
                        {
                            _retryReconnect = false;
                        }
                    }
                    while (!IsConnected && _retryReconnect);
                    IsReconnecting = false;
                    _retryReconnect = true;
                }
            }
            catch
            {
                Log.Error("Basler camera - failed to reconnect - " + methodName);
                throw new BaslerCameraException("Basler camera - failed to reconnect camera.");
            }
        }

        /// <summary>
        /// ContinueCameraRequests works as a one-shot latch: the first call clears it, raises
        /// CameraWasDisconnected, shows the warning and logs. Later calls only set IsRunning to
        /// false. Because every accessor checks the latch, reads then return zeros and writes are
        /// skipped.
        /// </summary>
        protected void DisableCameraAfterDisconnect(string methodName)
        {
            IsRunning = false;
            if (ContinueCameraRequests)
            {
                ContinueCameraRequests = false;
                CameraWasDisconnected();
                MessageBox.Show(
                    LiveCameraProps.cameraDisconectedStr,
                    LiveCameraProps.warningStr,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                Log.Error($"Basler camera - disabled because the following method failed to execute: {methodName}");
            }
        }

        /// <summary>
        /// Exceptions thrown while the camera is still connected cause no further action here, so
        /// the callers' catch blocks end with no other effect.
        /// </summary>
        protected void CheckIfCameraWasDisconnected(string methodName)
        {
            if (!IsConnected)
                DisableCameraAfterDisconnect(methodName);
        }

        #region ShutterMs
        private FloatName ShutterMsParamName
        {
            // For example, a camera reporting SFNC 2.0.0 uses ExposureTime, and one reporting 1.x
            // uses ExposureTimeAbs.
            get => SfncVersion >= Sfnc200
                ? PLCamera.ExposureTime
                : PLCamera.ExposureTimeAbs;
        }

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                try
                {
                    if (ContinueCameraRequests)
                    {
                        // Shutter values are exposed in milliseconds, so each raw value is scaled
                        // by 0.001; for example, 10000 becomes 10 ms.
                        double min = Camera.Parameters[ShutterMsParamName].GetMinimum() * .001;
                        double max = Camera.Parameters[ShutterMsParamName].GetMaximum() * .001;
                        // GetValueOrDefault(0) yields 0 when the parameter cannot be read.
                        double val = Camera.Parameters[ShutterMsParamName].GetValueOrDefault(0) * .001;
                        return new DecimalValueAndRange { Minimum = (decimal)min, Maximum = (decimal)max, Value = (decimal)val };
                    }
                    // Requests are disabled, so an all-zero range is returned without touching the
                    // camera.
                    return new DecimalValueAndRange { Minimum = (decimal)0, Maximum = (decimal)0, Value = (decimal)0 };
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                    return new DecimalValueAndRange { Minimum = (decimal)0, Maximum = (decimal)0, Value = (decimal)0 };
                }
            }
            set
            {
                try
                {
                    if (ContinueCameraRequests)
                    {
                        // This is the inverse of the getter's scaling: 12.5 ms is written as
                        // 12500. TrySetValue's result is ignored, so the change notification below
                        // fires whether or not the write was applied.
                        Camera.Parameters[ShutterMsParamName].TrySetValue(((double)value.Value) * 1000);
                        FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
                    }
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                }
            }
        }
        #endregion

        #region GainIso
        public override DecimalValueAndRange GainIso
        {
            get
            {
                try
                {
                    if (ContinueCameraRequests)
                    {
                        // Gain is exposed as a position within the parameter's range, so the
                        // bounds are fixed at 0 and 100; a gain halfway through its range reads as
                        // 50.
                        double val = SfncVersion >= Sfnc200
                            ? Camera.Parameters[PLCamera.Gain].GetValuePercentOfRange()
                            : Camera.Parameters[PLCamera.GainRaw].GetValuePercentOfRange();

                        return new DecimalValueAndRange { Minimum = 0, Maximum = 100, Value = (decimal)val };
                    }
                    return new DecimalValueAndRange { Minimum = (decimal)0, Maximum = (decimal)0, Value = (decimal)0 };
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                    return new DecimalValueAndRange { Minimum = (decimal)0, Maximum = (decimal)0, Value = (decimal)0 };
                }
            }
            set
            {
                try
                {
                    if (ContinueCameraRequests)
                    {
                        if (SfncVersion >= Sfnc200)
                        {
                            // The incoming value is read as a percentage of the gain range,
                            // matching the getter.
                            Camera.Parameters[PLCamera.Gain].TrySetValuePercentOfRange(((double)value.Value));
                        }
                        else
                        {
                            Camera.Parameters[PLCamera.GainRaw].TrySetValuePercentOfRange(((double)value.Value));
                        }
                        FirePropertyChanged(LiveCameraPropertyName.GainIso);
                    }
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                }
            }
        }
        #endregion

        #region Fps
        /// <summary>
        /// Settable target frame rate; GetFps takes its minimum and maximum from here.
        /// </summary>
        private FloatName FpsParamName
        {
            get => SfncVersion >= Sfnc200
                ? PLCamera.AcquisitionFrameRate
                : PLCamera.AcquisitionFrameRateAbs;
        }

        /// <summary>
        /// Frame rate the camera reports it actually achieves; GetFps takes its value from here,
        /// not from the target.
        /// </summary>
        private FloatName FpsResultParamName
        {
            get => SfncVersion >= Sfnc200
                ? PLCamera.ResultingFrameRate
                : PLCamera.ResultingFrameRateAbs;
        }
        #endregion

        #region AOI
        public override Rectangle Aoi
        {
            get
            {
                try
                {
                    if (ContinueCameraRequests)
                    {
                        // Offsets and size are cast to int; unreadable parameters become 0.
                        var x = (int)Camera.Parameters[PLCamera.OffsetX].GetValueOrDefault(0);
                        var y = (int)Camera.Parameters[PLCamera.OffsetY].GetValueOrDefault(0);
                        var w = (int)Camera.Parameters[PLCamera.Width].GetValueOrDefault(0);
                        var h = (int)Camera.Parameters[PLCamera.Height].GetValueOrDefault(0);

                        return new Rectangle(x, y, w, h);
                    }
                    return new Rectangle(0, 0, 0, 0);
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                    return new Rectangle(0, 0, 0, 0);
                }
            }
            set
            {
                try
                {
                    if (IsRunning)
                    {
                        // This exception is caught by the setter's own catch, which only runs the
                        // disconnect check, so a running camera keeps its AOI and the caller sees
                        // no error.
                        throw new BaslerCameraException("Cannot set AOI property, camera is running.");
                    }

                    if (ContinueCameraRequests)
                    {
                        // Offsets are reset first because the allowed width and height shrink as
                        // the offsets grow. For example, on a 2000-pixel sensor with OffsetX 1000,
                        // a new width of 1500 would not fit until OffsetX returns to its minimum.
                        // The requested offsets are applied after the size.
                        Camera.Parameters[PLCamera.OffsetX].TrySetToMinimum();
                        Camera.Parameters[PLCamera.OffsetY].TrySetToMinimum();

                        Camera.Parameters[PLCamera.Width].TrySetValue(value.Width);
                        Camera.Parameters[PLCamera.Height].TrySetValue(value.Height);

                        Camera.Parameters[PLCamera.OffsetX].TrySetValue(value.X);
                        Camera.Parameters[PLCamera.OffsetY].TrySetValue(value.Y);

                        FirePropertyChanged(LiveCameraPropertyName.Aoi);
                    }
                }
                catch
                {
                    var methodName = MethodBase.GetCurrentMethod().Name;
                    CheckIfCameraWasDisconnected(methodName);
                }
            }
        }
        #endregion

        /// <summary>
        /// Reports that the frame rate may not be changed while acquisition is running.
        /// </summary>
        protected override bool CanSetFpsWhileRunning { get { return false; } }

        protected override DecimalValueAndRange GetFps()
        {
            try
            {
                if (ContinueCameraRequests)
                {
                    double min = Camera.Parameters[FpsParamName].GetMinimum();
                    double max = Camera.Parameters[FpsParamName].GetMaximum();
                    // The value is the resulting rate, so it can differ from the last value
                    // written through SetFpsToCamera.
                    double val = Camera.Parameters[FpsResultParamName].GetValueOrDefault(0);

                    return new DecimalValueAndRange { Minimum = (decimal)min, Maximum = (decimal)max, Value = (decimal)val };
                }
                return new DecimalValueAndRange { Minimum = 0, Maximum = 0, Value = 0 };
            }
            catch
            {
                var methodName = MethodBase.GetCurrentMethod().Name;
                CheckIfCameraWasDisconnected(methodName);
                return new DecimalValueAndRange { Minimum = 0, Maximum = 0, Value = 0 };
            }
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            try
            {
                if (ContinueCameraRequests)
                {
                    // The decimal is narrowed to float; an out-of-range value makes TrySetValue
                    // fail, and the notification still fires.
                    Camera.Parameters[FpsParamName].TrySetValue((float)fps);
                    FirePropertyChanged(LiveCameraPropertyName.Fps);
                }
            }
            catch
            {
                var methodName = MethodBase.GetCurrentMethod().Name;
                CheckIfCameraWasDisconnected(methodName);
            }
        }

        public override void OpenCamera()
        {
            // Opening twice is refused before the handler is subscribed, so it is not attached a
            // second time.
            if (IsOpen)
                throw new BaslerCameraException("Camera device is already open.");

            try
            {
                // Subscribed before Open so Camera_CameraOpened runs as part of opening. Open
                // failures are only logged, and the handler stays subscribed.
                Camera.CameraOpened += Camera_CameraOpened;
                Camera.Open();
            }
            catch (Exception ex)
            {
                Log.Error("Failed to open Basler Camera. Exception: " + ex.Message);
            }
        }

        public override void CloseCamera()
        {
            try
            {
                // The handler is removed only after Close succeeds; any failure surfaces as
                // BaslerCameraException.
                Camera.Close();
                Camera.CameraOpened -= Camera_CameraOpened;
            }
            catch
            {
                throw new BaslerCameraException("Failed to close Basler camera device.");
            }
        }

        /// <summary>
        /// Sets up continuous acquisition, turns off triggering and automatic exposure and gain,
        /// and enables the frame-rate setting, so that the manual shutter, gain and frame-rate
        /// values apply. Each step uses TrySetValue, so parameters the camera lacks are skipped.
        /// </summary>
        protected virtual void Camera_CameraOpened(object sender, EventArgs e)
        {
            try
            {
                // IsReconnecting lets the setup run during a reconnect even after requests were
                // disabled.
                if (ContinueCameraRequests || IsReconnecting)
                {
                    // Configure for Continuous Acquisition
                    Configuration.AcquireContinuous(sender, e);

                    // Turn off camera's internal hardware trigger (if possible)
                    if (Camera.Parameters[PLCamera.TriggerSelector].TrySetValue(PLCamera.TriggerSelector.AcquisitionStart))
                    {
                        // Trigger mode is changed only if AcquisitionStart could be selected as
                        // the trigger.
                        Camera.Parameters[PLCamera.TriggerMode].TrySetValue(PLCamera.TriggerMode.Off);
                    }

                    // Disable Auto-Exposure (if possible)
                    Camera.Parameters[PLCamera.ExposureAuto].TrySetValue(PLCamera.ExposureAuto.Off);

                    // Disable Auto-Gain (if possible)
                    Camera.Parameters[PLCamera.GainAuto].TrySetValue(PLCamera.GainAuto.Off);

                    // Select AnalogAll (if possible)
                    Camera.Parameters[PLCamera.GainSelector].TrySetValue(PLCamera.GainSelector.All);

                    Camera.Parameters[PLCamera.AcquisitionFrameRateEnable].TrySetValue(true);
                }
            }
            catch
            {
                var methodName = MethodBase.GetCurrentMethod().Name;
                CheckIfCameraWasDisconnected(methodName);
            }
        }

        protected override void Release()
        {
            // Disposes the pylon Camera; derived classes that override Release without calling it
            // leave it undisposed.
            Camera.Dispose();
        }
    }
}
