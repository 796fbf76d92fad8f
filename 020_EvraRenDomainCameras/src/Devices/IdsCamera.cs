/*
 * Drives an IDS uEye camera through the uEye SDK and exposes it as a CameraBase device that
 * delivers 8-bit mono frames, exposure, gain, frame rate, AOI and hardware sync settings.
 * OpenCamera initialises the device and buffers and may start a background thread that measures
 * the optimal pixel clock. While that thread runs, start, stop, trigger and AOI requests are only
 * recorded, and the thread applies them when it finishes. Each frame event copies the newest SDK
 * buffer into a counted frame and passes it on. A single lock orders all SDK access between the
 * frame handler, the control methods and the pixel clock thread.
 */
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using uEye;
using uEye.Defines;
using uEye.Defines.IO;
using uEye.Types;

namespace EvraRen.Domain.Cameras.Devices {
    /// <summary>
    /// Driver for IDS cameras.
    /// </summary>
    internal sealed class IdsCamera : CameraBase, IHardwareSynchronizable {
        /// <summary>
        /// SDK camera handle owned by this instance; Init in OpenCamera and Exit in CloseCamera
        /// bound its usable lifetime.
        /// </summary>
        private readonly Camera _camera = new Camera();
        private readonly CameraInformation _camInfo;
        private readonly IDSCameraParameters _idsCameraParameters;
        /// <summary>
        /// Guards SDK calls that touch acquisition, trigger, AOI or image memory, so the frame
        /// handler never reads a buffer while the pixel clock thread or the AOI setter changes or
        /// reallocates memory.
        /// </summary>
        private readonly object _pixelClockLock = new object();
        /// <summary>
        /// Start/stop intent, kept so InitPixelClock can resume capture if a start arrived while it
        /// was running.
        /// </summary>
        private bool _captureRequested;
        /// <summary>
        /// Trigger mode the caller last asked for; InitPixelClock sets the trigger Off during
        /// measurement and writes this value back afterwards.
        /// </summary>
        private TriggerMode _requestedTriggerMode = TriggerMode.Continuous;
        /// <summary>
        /// While true, Capture, Stop and Trigger.Set are skipped and only the requested state is
        /// stored; it is read and written only under _pixelClockLock.
        /// </summary>
        private bool _pixelClockInitInProgress;
        /// <summary>
        /// PWM output chosen by SetMasterSyncOn; it is written to the hardware only in
        /// OnRequestStart and switched off again in OnRequestStop.
        /// </summary>
        private PwmMode _activePwmMode = PwmMode.Off;
        /// <summary>
        /// Duty cycle as a fraction, not a percent: 50% becomes 0.5 after clipping and rounding in
        /// SetMasterSyncOn.
        /// </summary>
        private double _activePwmDutyCycle;
        /// <summary>
        /// Frame rate the caller set before sync was enabled; while it has a value, GetFps reports
        /// it and SetFpsToCamera only updates it, so SetSyncOff can restore it.
        /// </summary>
        private decimal? _preSynchronizationFps;
        private Thread _pixelClockInitThread;
        /// <summary>
        /// AOI to re-apply after pixel clock initialisation; Rectangle.Empty means the full frame
        /// and nothing to re-apply.
        /// </summary>
        private Rectangle _requestedAoi;
        /// <summary>
        /// Cleared on the first failed temperature read, so a camera that cannot report temperature
        /// is polled only once per session.
        /// </summary>
        private bool _temperatureStatusSupported;
        private TemperatureStatus _lastTemperatureStatus;
        /// <summary>
        /// Only stores the device description and settings; no SDK call is made until OpenCamera.
        /// </summary>
        internal IdsCamera(CameraInformation info, IDSCameraParameters idsCameraParameters) {
            _camInfo = info;
            _idsCameraParameters = idsCameraParameters;
        }
        /// <summary>
        /// The timestamp is taken before any SDK work so the host time is as close as possible to
        /// when the event arrived. Frames that arrive after a stop request are dropped by the
        /// IsRunning check.
        /// </summary>
        void Camera_EventFrame(object sender, EventArgs e) {
            // theoretically possible race condition, see Camera_EventFrame() in IDS driver sample
            // in practice it is not a very likely scenario (it would be more relevant in a very performant application)
            var time = PerfCounter.Instance.Seconds;
            if(!IsRunning) {
                return;
            }
            // A warning is logged only when the status differs from the last one seen, not on
            // every frame.
            if(_temperatureStatusSupported) {
                var status = _camera.Device.Feature.Temperature.Status.Get(out var temperatureStatus);
                if(status == Status.SUCCESS) {
                    if(temperatureStatus != _lastTemperatureStatus) {
                        Log.Warn($"IDSCamera: Temperature status has changed to {temperatureStatus}!");
                        _lastTemperatureStatus = temperatureStatus;
                    }
                } else {
                    Log.Warn($"IDSCamera: Temperature.Status.Get() failed! ({status})");
                    _temperatureStatusSupported = false;
                }
            }
            // Declared outside the try so the finally can release this method's reference even
            // when an SDK call throws half way through.
            CountedRef<CameraFrameData> frameData = null;
            try {
                CameraFrameInfo info;
                // The whole buffer access sequence runs under the lock, so it cannot overlap with
                // ReallocateMemory in the AOI setter or with the pixel clock thread.
                lock(_pixelClockLock) {
                    // NOTE: GetActive() method of IDS SDK obtains the last captured frame, that was not yet
                    // locked (but was not yet unlocked yet as well).
                    var status = _camera.Memory.GetActive(out int memId);
                    if(status != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Memory.GetActive() failed!", status);
                    }
                    // A failed Lock is only logged and the copy still goes ahead.
                    status = _camera.Memory.Lock(memId);
                    if(status != Status.SUCCESS) {
                        Log.Error($"IDSCamera: Memory.Lock() failed! {status}");
                    }
                    status = _camera.Information.GetImageInfo(memId, out ImageInfo imageInfo);
                    if(status != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: GetImageInfo() failed!", status);
                    }
                    // Example: a TimestampTick of 123,456,789 gives 12.3456789 s.
                    var camTimestamp = imageInfo.TimestampTick / 10_000_000.0; // convert from timestamp tick (units of 100 ns) to s
                    info = new CameraFrameInfo((int)imageInfo.FrameNumber, imageInfo.TimestampSystem, time, camTimestamp);
                    var width = imageInfo.ImageSize.Width;
                    var height = imageInfo.ImageSize.Height;
                    status = _camera.Memory.ToIntPtr(memId, out var imageData); // since mono image => no difference between RAM and PHY pixel formats
                    if(status != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Memory.ToIntPtr() failed!", status);
                    }
                    // Mono8 stores one byte per pixel, so width * height bytes are copied: a 1280
                    // by 1024 frame copies 1,310,720 bytes.
                    frameData = CameraFrameData.CreateCountedRef(width, height, false);
                    Marshal.Copy(imageData, frameData.Value.Data, 0, width * height);
                    // Unlocking after the copy hands the buffer back to the SDK for reuse; the
                    // frame from now on owns its own copy of the pixels.
                    status = _camera.Memory.Unlock(memId);
                    if(status != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Memory.Unlock() failed!", status);
                    }
                }
                // The event fires outside the lock, so slow subscribers do not hold up SDK calls
                // on other threads.
                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(info, frameData));
            } finally {
                // Releases only this method's reference; subscribers that want to keep the frame
                // must take their own reference from the counted object.
                frameData.DisposeIfValid();
            }
        }
        protected override void Release() {
            // nothing to do in the base release
        }
        /// <summary>
        /// The trigger and GPIO states read here are used only for the log line at the end, because
        /// the camera reports no error for a bad mode once it is running.
        /// </summary>
        protected override void OnRequestStart() {
            // IDS cameras cannot signal invalid trigger mode and invalid GPIO one/two modes when the camera is running
            var status = _camera.Trigger.Get(out var triggerMode);
            if(status != Status.SUCCESS) {
                Log.Warn("IDSCamera: Trigger.Get() failed! " + status);
            }
            var gpioOneStatus = _camera.IO.Gpio.GetConfiguration(GPIO.One, out var _, out var gpioOneMode, out var __);
            if(gpioOneStatus != Status.SUCCESS) {
                Log.Warn("IDSCamera: Gpio.GetConfiguration() failed! " + gpioOneStatus);
            }
            var gpioTwoStatus = _camera.IO.Gpio.GetConfiguration(GPIO.Two, out var ___, out var gpioTwoMode, out var ____);
            if(gpioTwoStatus != Status.SUCCESS) {
                Log.Warn("IDSCamera: Gpio.GetConfiguration() failed! " + gpioTwoStatus);
            }
            // The PWM mode chosen by SetMasterSyncOn is written to the hardware only at start. If
            // that fails, the mode falls back to Off, so GetFps and SetFpsToCamera go back to the
            // normal frame rate path.
            if(_activePwmMode != PwmMode.Off) {
                var pwmStatus = _camera.IO.Pwm.SetMode(_activePwmMode);
                if(pwmStatus != Status.SUCCESS) {
                    Log.Warn($"IDSCamera: Pwm.SetMode() failed! ({pwmStatus})");
                    _activePwmMode = PwmMode.Off;
                }
            }
            // If the pixel clock thread is still running, only the request is recorded, and
            // InitPixelClock calls Capture once it finishes.
            lock(_pixelClockLock) {
                _captureRequested = true;
                if(!_pixelClockInitInProgress) {
                    var captureStatus = _camera.Acquisition.Capture();
                    if(captureStatus != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Capture() failed!", captureStatus);
                    }
                }
            }
            if(status == Status.SUCCESS && gpioOneStatus == Status.SUCCESS && gpioTwoStatus == Status.SUCCESS) {
                Log.Info($"IDSCamera: Requested start in trigger mode {triggerMode} with GPIO One set to {gpioOneMode} and GPIO Two set to {gpioTwoMode}. PWM mode is set to {_activePwmMode}");
            }
            // Set last, so Camera_EventFrame delivers frames only after capture has been
            // requested.
            IsRunning = true;
        }
        protected override void OnRequestStop() {
            // PWM output is switched off before acquisition stops; a failure here throws before
            // the stop is attempted.
            if(_activePwmMode != PwmMode.Off) {
                var status = _camera.IO.Pwm.SetMode(PwmMode.Off);
                if(status != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Pwm.SetMode() failed!", status);
                }
            }
            lock(_pixelClockLock) {
                _captureRequested = false;
                if(!_pixelClockInitInProgress) {
                    // Stop() fails after the first start-stop sequence, unless 1s delay is made between runs
                    Status result;
                    // Up to five Stop attempts with a one second wait after each of the first four
                    // failures; the fifth failure throws, so a stop can block for about four
                    // seconds.
                    int attempt = 0;
                    do {
                        result = _camera.Acquisition.Stop();
                        ++attempt;
                        if(result != Status.SUCCESS) {
                            if(attempt < 5) {
                                Log.Warn($"IDSCamera: Stop() failed! ({result})");
                                Thread.Sleep(1000);
                            } else {
                                throw new IdsCameraException("IDSCamera: Stop() failed!", result);
                            }
                        }
                    } while(result != Status.SUCCESS);
                }
            }
            IsRunning = false;
        }
        /// <summary>
        /// The device counts as available when the SDK does not report it in use; the last two
        /// arguments are fixed.
        /// </summary>
        public override DeviceCameraInfo DeviceCameraInfo => new DeviceCameraInfo(ActiveCameraDeviceBrandType.IDS,
                                                                                    _camInfo.SerialNumber, !_camInfo.InUse, _camInfo.Model, false, decimal.Zero);
        /// <summary>
        /// Built fresh on each read: AOI position, auto shutter and auto-function AOI are always
        /// reported, while shutter and gain are added only when the SDK reports exposure support
        /// and a master hardware gain.
        /// </summary>
        private CameraSupportedFeature SupportedFeatures {
            get {
                CameraSupportedFeature supportedFeature = CameraSupportedFeature.AoiPosition |
                                                          CameraSupportedFeature.AutoShutter |
                                                          CameraSupportedFeature.AutoFunctionAoi;
                if(_camera.Timing.Exposure.Supported) {
                    supportedFeature |= CameraSupportedFeature.ShutterMs;
                }
                var status = _camera.Gain.Hardware.GetSupported(out bool master, out bool red, out bool green, out bool blue);
                if(status != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Gain.Hardware.GetSupported() failed!", status);
                }
                if(master) {
                    supportedFeature |= CameraSupportedFeature.GainIso;
                }
                return supportedFeature;
            }
        }
        /// <summary>
        /// The same feature set is reported whether the camera is only open or also running.
        /// </summary>
        public override CameraSupportedFeature SupportedFeaturesWhenRunning => SupportedFeatures;
        public override CameraSupportedFeature SupportedFeaturesWhenOpen => SupportedFeatures;
        public override DecimalValueAndRange ShutterMs {
            get {
                // Value and range come straight from the SDK and are converted from double to
                // decimal.
                var result = _camera.Timing.Exposure.Get(out double exposure);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Exposure.Get() failed!", result);
                }
                result = _camera.Timing.Exposure.GetRange(out Range<double> exposureRange);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Exposure.GetRange() failed!", result);
                }
                return new DecimalValueAndRange {
                    Value = (decimal)exposure,
                    Minimum = (decimal)exposureRange.Minimum,
                    Maximum = (decimal)exposureRange.Maximum
                };
            }
            set {
                // Any range check is left to the SDK, and a rejected value throws.
                var result = _camera.Timing.Exposure.Set((double)value.Value);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Exposure.Set() failed!", result);
                }
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }
        public override DecimalValueAndRange GainIso {
            get {
                // some cameras have digital gain master with 0 to 100 range, some have analog gain with 0 to 1024 range
                var result = _camera.Gain.Hardware.Scaled.GetMaster(out int gain);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Gain.Hardware.Scaled.GetMaster() failed!", result);
                }
                return new DecimalValueAndRange {
                    Value = gain,
                    Minimum = 0,
                    Maximum = 100
                };
            }
            set {
                // The decimal is cast to int, which truncates, so 42.7 is sent as 42.
                var result = _camera.Gain.Hardware.Scaled.SetMaster((int)value.Value);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Gain.Hardware.Scaled.SetMaster() failed!", result);
                }
                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }
        protected override bool CanSetFpsWhileRunning => true;
        /// <summary>
        /// In normal mode, the value is the SDK frame rate, or the saved pre-sync rate while sync
        /// is active. The maximum is scaled by MaximumFPSLimitPercent: a 100 fps maximum with 80
        /// percent gives 80. In PWM master mode, the value and range are the PWM frequency and its
        /// range, with no percent limit applied.
        /// </summary>
        protected override DecimalValueAndRange GetFps() {
            double framerate;
            Range<double> framerateRange;
            if(_activePwmMode == PwmMode.Off) {
                Status result;
                if(!_preSynchronizationFps.HasValue) {
                    result = _camera.Timing.Framerate.Get(out framerate);
                    if(result != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Framerate.Get() failed!", result);
                    }
                } else {
                    framerate = (double)_preSynchronizationFps.Value;
                }
                result = _camera.Timing.Framerate.GetFrameRateRange(out framerateRange);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Framerate.GetFrameRateRange() failed!", result);
                }
                framerateRange.Maximum *= _idsCameraParameters.MaximumFPSLimitPercent * 0.01;
            } else {
                var result = _camera.IO.Pwm.GetParams(out framerate, out var _);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Pwm.GetParams() failed!", result);
                }
                result = _camera.IO.Pwm.GetFrequencyRange(out framerateRange);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Pwm.GetFrequencyRange() failed!", result);
                }
            }
            return new DecimalValueAndRange {
                Value = (decimal)framerate,
                Minimum = (decimal)framerateRange.Minimum,
                Maximum = (decimal)framerateRange.Maximum
            };
        }
        /// <summary>
        /// While sync is active without PWM, the camera frame rate is left at its sync value and
        /// the new rate is only saved in _preSynchronizationFps for SetSyncOff to restore. Failures
        /// are logged, not thrown.
        /// </summary>
        protected override void SetFpsToCamera(decimal fps) {
            if(_activePwmMode == PwmMode.Off) {
                if(!_preSynchronizationFps.HasValue) {
                    var status = _camera.Timing.Framerate.Set((double)fps);
                    if(status != Status.SUCCESS) {
                        Log.Warn($"IDSCamera: Framerate.Set({fps}) failed! ({status})");
                    }
                }
            } else {
                // In PWM master mode the frame rate is the PWM frequency, so the stored duty cycle
                // is sent again with the new frequency.
                var status = _camera.IO.Pwm.SetParams((double)fps, _activePwmDutyCycle);
                if(status != Status.SUCCESS) {
                    Log.Warn($"IDSCamera: Pwm.SetParams() failed! ({status})");
                }
            }
            if(_preSynchronizationFps.HasValue) {
                _preSynchronizationFps = fps;
            }
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }
        public override Rectangle Aoi {
            get {
                var result = _camera.Size.AOI.Get(out Rectangle aoi);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: AOI.Get() failed!", result);
                }
                return aoi;
            }
            set {
                // Position and size are rounded down to the SDK increments and the size is raised
                // to the minimum. Example: width 1001 with increment 4 becomes 1000. Width 2 with
                // increment 4 and minimum 16 first becomes 0 and then 16.
                var result = _camera.Size.AOI.GetPosRange(out Range<int> xRange, out Range<int> yRange);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: AOI.GetPosRange() failed!", result);
                }
                result = _camera.Size.AOI.GetSizeRange(out Range<int> widthRange, out Range<int> heightRange);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: AOI.GetSizeRange() failed!", result);
                }
                // NOTE: so far cameras used for material calibration have x and y increment = 1, width and height increment = 4
                value.X = (value.X / xRange.Increment) * xRange.Increment;
                value.Y = (value.Y / yRange.Increment) * yRange.Increment;
                value.Width = (value.Width / widthRange.Increment) * widthRange.Increment;
                value.Width = Math.Max(widthRange.Minimum, value.Width);
                value.Height = (value.Height / heightRange.Increment) * heightRange.Increment;
                value.Height = Math.Max(heightRange.Minimum, value.Height);
                // keep in mind that the camera object needs to be unlocked, when the memory is reallocated
                lock(_pixelClockLock) {
                    // A full-frame AOI is stored as Empty, so InitPixelClock leaves the AOI alone
                    // in that case.
                    _requestedAoi = value != MaxAoi ? value : Rectangle.Empty; // this is used to re-apply the AOI after the optimal pixel clock is calcualted
                    result = _camera.Size.AOI.Set(value);
                    if(result != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: AOI.Set() failed!", result);
                    }
                    // Buffers are reallocated after every AOI change, so the buffer size matches
                    // the new AOI before the next frame is read.
                    ReallocateMemory();
                }
                FirePropertyChanged(LiveCameraPropertyName.Aoi);
            }
        }
        /// <summary>
        /// Frees every buffer the SDK lists and then allocates again for the current AOI. Callers
        /// hold _pixelClockLock, so the frame handler cannot use a buffer while it is freed.
        /// </summary>
        private void ReallocateMemory() {
            // this operation is considered relatively slow, so it's better to call it as rarely as possible
            var result = _camera.Memory.GetList(out int[] memIds);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Memory.GetList() failed!", result);
            }
            result = _camera.Memory.Free(memIds);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Memory.Free() failed!", result);
            }
            result = _camera.Memory.Allocate();
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Memory.Allocate() failed!", result);
            }
        }
        public override bool IsOpen => _camera.IsOpened;
        /// <summary>
        /// Order matters: Init, Mono8 pixel format, first buffer allocation, reading the full
        /// sensor size, disabling the software auto functions, limiting the frame rate, checking
        /// temperature support, starting the pixel clock thread and, last, attaching the frame
        /// handler.
        /// </summary>
        public override void OpenCamera() {
            if(IsOpen) {
                throw new InvalidOperationException("Camera device is already open.");
            }
            // The DeviceEnumeration.UseDeviceID flag makes the SDK read the number as a device ID.
            var result = _camera.Init((int)_camInfo.DeviceID | (int)DeviceEnumeration.UseDeviceID);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Init() failed!", result);
            }
            // grayscale mono 8-bit
            result = _camera.PixelFormat.Set(ColorMode.Mono8);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: PixelFormat.Set() failed!", result);
            }
            // set resultion  for camera memory
            result = _camera.Memory.Allocate();
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Memory.Allocate() failed!", result);
            }
            result = _camera.Size.AOI.GetOriginal(out var rect);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: AOI.GetOriginal() failed!", result);
            }
            // The original, unreduced AOI is taken as the largest frame size the device can
            // deliver.
            MaxFrameSize = new Size(rect.Width, rect.Height);
            // disable automatics
            if(_camera.AutoFeatures.Software.Framerate.Supported) {
                result = _camera.AutoFeatures.Software.Framerate.SetEnable(false);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: AutoFunctions.Software.Framerate.SetEnable() failed!", result);
                }
            }
            if(_camera.AutoFeatures.Software.Gain.Supported) {
                result = _camera.AutoFeatures.Software.Gain.SetEnable(false);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: AutoFunctions.Software.Gain.SetEnable() failed!", result);
                }
            }
            if(_camera.AutoFeatures.Software.Shutter.Supported) {
                result = _camera.AutoFeatures.Software.Shutter.SetEnable(false);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: AutoFunctions.Software.Shutter.SetEnable() failed!", result);
                }
            }
            // If the current frame rate is above the percent-limited maximum, it is lowered to
            // that maximum before the pixel clock is measured.
            var maxFramerateRange = GetFps();
            if(maxFramerateRange.Maximum < maxFramerateRange.Value) { // we do that the optimal pixel clock may potentially be larger
                SetFpsToCamera(maxFramerateRange.Maximum);
            }
            _temperatureStatusSupported = _camera.Device.Feature.Temperature.Status.Supported;
            if(!_temperatureStatusSupported) {
                Log.Warn("IDSCamera: Temperature status readout is not supported!");
            }
            // The measurement runs on its own thread so OpenCamera returns at once; the
            // _pixelClockInitInProgress flag makes the other methods defer their SDK calls until
            // it is done.
            if(_idsCameraParameters.UseOptimalPixelClock) {
                _pixelClockInitThread = new Thread(InitPixelClock);
                _pixelClockInitThread.Start();
            }
            // adding this event handler after the start of the pixel clock init thread to prevent access to camera object
            // during the camera operations executed by this thread
            _camera.EventFrame += Camera_EventFrame;
        }
        /// <summary>
        /// The pixel clock thread is joined first, so Exit never runs while it still uses the
        /// camera; the handler is detached after Exit.
        /// </summary>
        public override void CloseCamera() {
            if(_pixelClockInitThread != null) {
                _pixelClockInitThread.Join();
                _pixelClockInitThread = null;
            }
            var result = _camera.Exit();
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Exit() failed!", result);
            }
            _camera.EventFrame -= Camera_EventFrame;
        }
        /// <summary>
        /// Runs on the thread started by OpenCamera. The trigger is turned Off and the in-progress
        /// flag is raised under the lock. The slow measurement then runs outside the lock, and the
        /// deferred AOI, trigger and capture requests are applied under the lock at the end.
        /// </summary>
        private void InitPixelClock() {
            // this operation stops the acquisition, reinitializes the memory
            lock(_pixelClockLock) {
                _camera.Trigger.Set(TriggerMode.Off);
                _pixelClockInitInProgress = true;
            }
            Log.Info("IDSCamera: Initializing optimal pixel clock...");
            // The period sets how long the SDK spends testing pixel clock values; both results it
            // returns are ignored.
            var result = _camera.Timing.Optimal(_idsCameraParameters.PixelClockTestingPeriodMs, out var _,
                                                out var _);
            if(result == Status.SUCCESS) {
                Log.Info("IDSCamera: Optimal pixel clock initialized successfully.");
            } else if(result == Status.NOT_SUPPORTED) {
                // for whatever reason Optimal() method is not supported on some models (such as usbgs34lxm_5_1)
                // this should fallback to the pixel clock equal to 10 MHz, unless that value is over the highest
                // supported value on a particular model (one case seen: usbxp1ml)
                result = _camera.Timing.PixelClock.GetRange(out var pcRange);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Timing.PixelClock.GetRange() failed!", result);
                }
                // The configured fallback is clamped into the supported range. Example: 10 MHz
                // with a range of 5 to 43 stays 10, and a list of 5, 7, 12 and 20 then selects 12.
                var pixelClockClipped =
                    Math.Min(Math.Max(_idsCameraParameters.FallbackPixelClockMHz, pcRange.Minimum), pcRange.Maximum);
                result = _camera.Timing.PixelClock.GetList(out var pixelClockList);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Timing.PixelClock.GetList() failed!", result);
                }
                // Picks the smallest list entry at or above the clipped value, whatever the order
                // of the list, and Min throws if there is no such entry.
                result = _camera.Timing.PixelClock.Set(pixelClockList.Where(value => pixelClockClipped <= value).Min());
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Timing.PixelClock.Set() failed!", result);
                }
                Log.Info("IDSCamera: Optimal pixel clock is not supported, using a fallback value instead.");
            } else {
                throw new IdsCameraException("IDSCamera: Optimal() failed!", result);
            }
            // Clearing the flag and applying the stored requests happen in one locked step, so a
            // start, stop or sync change cannot land between them and be lost.
            lock(_pixelClockLock) {
                _pixelClockInitInProgress = false;
                if(!_requestedAoi.IsEmpty) {
                    result = _camera.Size.AOI.Set(_requestedAoi);
                    if(result != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: AOI.Set() failed!", result);
                    }
                }
                result = _camera.Trigger.Set(_requestedTriggerMode);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Trigger.Set() failed!", result);
                }
                if(_captureRequested) {
                    result = _camera.Acquisition.Capture();
                    if(result != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Capture() failed!", result);
                    }
                }
                Log.Info($"IDSCamera: Acquisition parameters restored (AOI = {(_requestedAoi.IsEmpty ? "default" : _requestedAoi.ToString())}, trigger mode = {_requestedTriggerMode}).");
            }
            // Raised because measuring the pixel clock can change the frame rate limits.
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }
        /// <summary>
        /// External trigger is always reported; master/slave is added when the SDK reports any PWM
        /// support.
        /// </summary>
        public CameraSyncMode SupportedSyncModes {
            get {
                CameraSyncMode modes = CameraSyncMode.ExternalTrigger;
                var result = _camera.IO.Pwm.GetSupported(out var pwmSupported);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Pwm.GetSupported() failed!", result);
                }
                if(pwmSupported != 0) {
                    modes |= CameraSyncMode.MasterSlave;
                }
                return modes;
            }
        }
        /// <summary>
        /// This sync mode is never supported here, so every call throws.
        /// </summary>
        public void SetFwBusSyncOn(bool broadcast) {
            throw new InvalidOperationException("Device does not support this synchronization mode.");
        }
        /// <summary>
        /// Slave setup runs first, which turns PWM off and saves the caller's frame rate in
        /// _preSynchronizationFps. Pin 1 or 2 selects that GPIO as the PWM output, and any other
        /// pin number selects the exposure signal. The PWM mode itself reaches the hardware only in
        /// OnRequestStart.
        /// </summary>
        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars) {
            SetSlaveSyncOn(slavePars);
            switch(masterPars.PinNumber) {
                case 1: _activePwmMode = PwmMode.GPIO1; break;
                case 2: _activePwmMode = PwmMode.GPIO2; break;
                default: _activePwmMode = PwmMode.ExposureSignal; break;
            }
            var result = _camera.IO.Pwm.GetFrequencyRange(out var freqRange);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Pwm.GetFrequencyRange() failed!", result);
            }
            // The saved frame rate becomes the PWM frequency, clamped to the range and rounded to
            // the increment. Example: 30 fps with a range of 1 to 25 and increment 0.5 gives 25.
            var freqClipped = Math.Min(Math.Max((double)_preSynchronizationFps, freqRange.Minimum), freqRange.Maximum);
            freqClipped = Math.Round(freqClipped / freqRange.Increment) * freqRange.Increment;
            result = _camera.IO.Pwm.GetDutyCycleRange(out var cycleRange);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Pwm.GetDutyCycleRange() failed!", result);
            }
            // The percent becomes a fraction, is clamped, and is rounded to the increment; 50
            // percent with increment 0.01 stays 0.5.
            _activePwmDutyCycle = masterPars.PwmDutyCyclePercent / 100.0;
            _activePwmDutyCycle = Math.Min(Math.Max(_activePwmDutyCycle, cycleRange.Minimum), cycleRange.Maximum);
            _activePwmDutyCycle = Math.Round(_activePwmDutyCycle / cycleRange.Increment) * cycleRange.Increment;
            result = _camera.IO.Pwm.SetParams(freqClipped, _activePwmDutyCycle);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Pwm.SetParams() failed!", result);
            }
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }
        /// <summary>
        /// Slave sync is set up exactly like external trigger sync.
        /// </summary>
        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars) {
            SetExternalSyncOn(slavePars);
        }
        /// <summary>
        /// Allowed only while the camera is open and not running. The method sets the
        /// edge-triggered mode, frees both GPIOs, routes the chosen input pin to trigger input and
        /// turns PWM off. It then caps the frame rate on the first call only.
        /// </summary>
        public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars) {
            ThrowWhenSyncCannotBeChanged();
            lock(_pixelClockLock) {
                // The RisingNotFalling flag selects a low-to-high or a high-to-low edge, combined
                // with continuous mode.
                _requestedTriggerMode = slavePars.RisingNotFalling ? TriggerMode.Continuous | TriggerMode.Lo_Hi : TriggerMode.Continuous | TriggerMode.Hi_Lo;
                if(!_pixelClockInitInProgress) {
                    var result = _camera.Trigger.Set(_requestedTriggerMode);
                    if(result != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Trigger.Set() failed!", result);
                    }
                }
            }
            ResetExternalTrigger(GPIO.One);
            ResetExternalTrigger(GPIO.Two);
            if(slavePars.InputPinNumber > 0) {
                // Pin numbers outside 1 to 6 fall back to GPIO One, and 0 or below configures no
                // pin.
                var gpio = GetGpioFromNumber(slavePars.InputPinNumber, GPIO.One);
                var result = _camera.IO.Gpio.SetConfiguration(gpio, GPIOConfiguration.TriggerInput);
                if(result != Status.SUCCESS) {
                    Log.Warn($"IDSCamera: Gpio.SetConfiguration() failed! ({result})");
                }
            }
            ResetPwmMode();
            // On the first sync call only, the frame rate is lowered to
            // SynchronizationFpsLimitPercent of the maximum and the previous rate is saved.
            // Example: maximum 80, limit 50 percent, previous 30 fps: the camera runs at 40, and
            // 30 is saved and reported. Later sync calls keep the saved rate.
            if(!_preSynchronizationFps.HasValue) {
                var fpsRange = GetFps();
                SetFpsToCamera(fpsRange.Maximum * ((decimal)_idsCameraParameters.SynchronizationFpsLimitPercent / 100.0m));
                _preSynchronizationFps = fpsRange.Value;
            }
        }
        /// <summary>
        /// Undoes the sync setup: continuous trigger, both GPIOs freed, PWM off, and then the saved
        /// frame rate restored.
        /// </summary>
        public void SetSyncOff() {
            ThrowWhenSyncCannotBeChanged();
            lock(_pixelClockLock) {
                _requestedTriggerMode = TriggerMode.Continuous;
                if(!_pixelClockInitInProgress) {
                    var result = _camera.Trigger.Set(_requestedTriggerMode);
                    if(result != Status.SUCCESS) {
                        throw new IdsCameraException("IDSCamera: Trigger.Set() failed!", result);
                    }
                }
            }
            ResetExternalTrigger(GPIO.One);
            ResetExternalTrigger(GPIO.Two);
            ResetPwmMode();
            if(_preSynchronizationFps.HasValue) {
                var framerate = _preSynchronizationFps.Value;
                // The saved rate is cleared before SetFpsToCamera so that the call writes the rate
                // to the camera instead of saving it again.
                _preSynchronizationFps = null;
                SetFpsToCamera(framerate);
                FirePropertyChanged(LiveCameraPropertyName.Fps);
            }
        }
        /// <summary>
        /// Sync changes touch the trigger and GPIO setup, so they are accepted only while the
        /// camera is open and not capturing.
        /// </summary>
        private void ThrowWhenSyncCannotBeChanged() {
            if(!IsOpen || IsRunning) {
                throw new InvalidOperationException("Camera must be open and not running.");
            }
        }
        /// <summary>
        /// Maps pin numbers 1 to 6 onto the SDK GPIO values; any other number returns the given
        /// default.
        /// </summary>
        private static GPIO GetGpioFromNumber(int number, GPIO defaultGpio) {
            switch(number) {
                case 1: return GPIO.One;
                case 2: return GPIO.Two;
                case 3: return GPIO.Three;
                case 4: return GPIO.Four;
                case 5: return GPIO.Five;
                case 6: return GPIO.Six;
                default: return defaultGpio;
            }
        }
        private void ResetExternalTrigger(GPIO gpio) {
            // some camera models can freeze the acquisition last captured frame, if external trigger
            // by Gpio is not reset properly (e.g. UI-3160CP without this fix), so we reset it always
            var result = _camera.IO.Gpio.GetConfiguration(gpio, out var supported, out var mode, out var _);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Gpio.GetConfiguration() failed!", result);
            }
            // Only a GPIO that can act as an input and is currently configured as a trigger input
            // is switched back to a plain input; others are left as they are.
            if(supported.HasFlag(GPIOConfiguration.Input) && mode == GPIOConfiguration.TriggerInput) {
                result = _camera.IO.Gpio.SetConfiguration(gpio, GPIOConfiguration.Input);
                if(result != Status.SUCCESS) {
                    throw new IdsCameraException("IDSCamera: Gpio.SetConfiguration() failed!", result);
                }
            }
        }
        /// <summary>
        /// On cameras without PWM support this returns without any SDK call and leaves
        /// _activePwmMode unchanged.
        /// </summary>
        private void ResetPwmMode() {
            if(!SupportedSyncModes.HasFlag(CameraSyncMode.MasterSlave)) { // nothing to do in this case
                return;
            }
            var result = _camera.IO.Pwm.SetMode(PwmMode.Off);
            if(result != Status.SUCCESS) {
                throw new IdsCameraException("IDSCamera: Pwm.SetMode() failed!", result);
            }
            _activePwmMode = PwmMode.Off;
        }
        /// <summary>
        /// Shared logger for all instances, named after this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
