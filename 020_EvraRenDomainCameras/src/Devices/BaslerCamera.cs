/*
 * Drives a camera through the Basler pylon API. On open it sets up chunk data, pixel format and
 * transport, and it switches between free-run, external-trigger, master-output and
 * software-trigger modes. It can also drive a lights output line, and it turns each grabbed image
 * into a frame event. Every sync change goes through ThrowWhenSyncCannotBeChanged, so it must
 * happen while the camera is open and not running. OpenCamera attaches the grab handlers that
 * CloseCamera removes, and Camera_CameraOpened sets the chunk flags and tick frequency that
 * StreamGrabber_ImageGrabbed reads to fill in frame numbers and camera timestamps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Basler.Pylon;
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Extensions;
using EvraRen.Utilities;
using DomainTools = EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices
{
    #region BaslerCamera

    /// <summary>
    /// Camera name prefixes ("boA", "a2A", "acA") select different chunk, pin and GPIO rules in
    /// several methods below.
    /// </summary>
    internal sealed class BaslerCamera : BaslerCameraBase, IHardwareSynchronizable, ISoftwareSynchronizable
    {
        /// <summary>
        /// AllowLightControl decides both whether the lights feature is offered and whether the
        /// lights line may be claimed for sync.
        /// </summary>
        private readonly BaslerCameraParameters _parameters;

        /// <summary>
        /// Lights are driven by UserOutput2 routed onto Line3, and sync setup refuses Line3 when
        /// light control is allowed.
        /// </summary>
        private static readonly string LightsUserOutput = PLCamera.UserOutputSelector.UserOutput2;
        private static readonly string LightsLine = PLCamera.LineSelector.Line3;

        /// <summary>
        /// Local count of callbacks received while requests continue; it is the frame number
        /// whenever no counter chunk is readable.
        /// </summary>
        private int _frameCount;
        /// <summary>
        /// Last logged grab error code, starting at 0; a repeat of the same code is not logged
        /// again.
        /// </summary>
        private int _lastErrorCode;

        /// <summary>
        /// Set in Camera_CameraOpened from the chunks the camera accepted; ImageGrabbed reads only
        /// the chunks whose flag is true.
        /// </summary>
        private bool _timestampChunkAvailable;
        private bool _framecounterChunkAvailable;
        private bool _counterValueChunkAvailable;
        /// <summary>
        /// Ticks per second of the timestamp chunk, used to turn ticks into seconds.
        /// </summary>
        private double _timestampTickFrequency;

        /// <summary>
        /// Maps connector pin numbers to lines for general cameras, e.g. pin 3 gives Line4; pins
        /// outside 1–4 fall back differently in each sync method.
        /// </summary>
        private readonly Dictionary<int, string> _pinNumberToLineStringMapper =
            new Dictionary<int, string>
            {
                { 1, PLCamera.LineSelector.Line3 },
                { 2, PLCamera.LineSelector.Line1 },
                { 3, PLCamera.LineSelector.Line4 },
                { 4, PLCamera.LineSelector.Line2 },
            };

        /// <summary>
        /// Overrides the first map on cameras whose name starts with "a2A", e.g. pin 5 gives Line3.
        /// </summary>
        private readonly Dictionary<int, string> _pinNumberToLineStringMapper2 =
            new Dictionary<int, string>
            {
                { 2, PLCamera.LineSelector.Line1 },
                { 4, PLCamera.LineSelector.Line2 },
                { 5, PLCamera.LineSelector.Line3 }
            };

        /// <summary>
        /// Lines that can switch between input and output on "acA" cameras; gpioLines2 holds them
        /// for all other cameras.
        /// </summary>
        private readonly System.Collections.Generic.List<string> gpioLines =
            new System.Collections.Generic.List<string> { PLCamera.LineSelector.Line3, PLCamera.LineSelector.Line4 };

        private readonly System.Collections.Generic.List<string> gpioLines2 =
            new System.Collections.Generic.List<string> { PLCamera.LineSelector.Line2, PLCamera.LineSelector.Line3 };

        /// <summary>
        /// Fallback trigger input used when the slave pin has no mapping.
        /// </summary>
        private static readonly string optoCoupledLine = PLCamera.LineSelector.Line1;

        internal BaslerCamera(ICameraInfo cameraInfo, BaslerCameraParameters parameters)
            : base(cameraInfo)
        {
            _parameters = parameters;
        }

        public override CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get
            {
                // The Lights flag is added only when the parameters allow light control.
                if (!_parameters.AllowLightControl)
                    return base.SupportedFeaturesWhenOpen;
                return base.SupportedFeaturesWhenOpen | CameraSupportedFeature.Lights;
            }
        }

        public override bool LightsEnabled
        {
            get
            {
                // Reading first selects UserOutput2; if that selection fails the result is false
                // and the value is not read.
                return Camera.Parameters[PLCamera.UserOutputSelector].TrySetValue(LightsUserOutput) &&
                       Camera.Parameters[PLCamera.UserOutputValue].GetValue();
            }
            set
            {
                // Each step selects the entry that the next parameter write applies to, so the
                // order matters. A failure to select the line or the user output stops early with
                // a warning, while later failures only warn.
                if (!Camera.Parameters[PLCamera.LineSelector].TrySetValue(LightsLine))
                {
                    Log.Warn($"Failed to set {LightsLine} as {PLCamera.LineSelector}!");
                    return;
                }

                if (!Camera.Parameters[PLCamera.UserOutputSelector].TrySetValue(LightsUserOutput))
                {
                    Log.Warn($"Failed to set {LightsUserOutput} as {PLCamera.UserOutputSelector}!");
                    return;
                }

                // A bidirectional line must be switched to output before its source can drive the
                // lights.
                if (IsLineBothInputAndOutput(LightsLine))
                {
                    Camera.Parameters[PLCamera.LineMode].TrySetValue(PLCamera.LineMode.Output);
                }

                if (!Camera.Parameters[PLCamera.LineSource].TrySetValue(LightsUserOutput))
                {
                    Log.Warn($"Failed to set {LightsUserOutput} as {PLCamera.LineSource}!");
                }

                if (!Camera.Parameters[PLCamera.UserOutputValue].TrySetValue(value))
                {
                    Log.Warn($"Failed to set {value} as {PLCamera.UserOutputValue}!");
                }
            }
        }

        protected override void OnRequestStart()
        {
            try
            {
                // When requests are not yet continuing the camera is opened or reopened and
                // grabbing started; otherwise grabbing is only restarted.
                if (!ContinueCameraRequests)
                {
                    // Normal first start: a closed, connected camera that is not reconnecting is
                    // opened, and grabbing starts on pylon's own grab thread.
                    if (!Camera.IsOpen && !IsReconnecting && Camera.IsConnected)
                    {
                        Camera.Open();
                        ContinueCameraRequests = true;
                        IsRunning = true;
                        Camera.StreamGrabber.Start(GrabStrategy.OneByOne, GrabLoop.ProvidedByStreamGrabber);
                    }
                    else if (!ContinueCameraRequests || IsReconnecting)
                    {
                        // Otherwise the camera is closed and reopened, then the handler is removed
                        // and re-added so that it is attached exactly once.
                        if (Camera.IsOpen)
                        {
                            Camera.Close();
                        }

                        if (!Camera.IsOpen)
                        {
                            Camera.Open();
                        }

                        ContinueCameraRequests = true;
                        IsRunning = true;
                        Camera.StreamGrabber.ImageGrabbed -= StreamGrabber_ImageGrabbed;
                        Camera.StreamGrabber.ImageGrabbed += StreamGrabber_ImageGrabbed;
                        Camera.StreamGrabber.Start(GrabStrategy.OneByOne, GrabLoop.ProvidedByStreamGrabber);
                    }
                    else if (!IsReconnecting && !Camera.IsConnected)
                    {
                        string methodName = MethodBase.GetCurrentMethod().Name;
                        this.TryReconnectCamera(methodName);
                    }
                }
                else
                {
                    // During reconnection the image handler is detached right after starting, so
                    // no frames are delivered until it is attached again.
                    IsRunning = true;
                    Camera.StreamGrabber.Start(GrabStrategy.OneByOne, GrabLoop.ProvidedByStreamGrabber);

                    if (IsReconnecting || !ContinueCameraRequests)
                    {
                        Camera.StreamGrabber.ImageGrabbed -= StreamGrabber_ImageGrabbed;
                    }
                }
            }
            catch
            {
                // Any exception while starting hands over to reconnection, tagged with the name
                // "OnRequestStart".
                string methodName = MethodBase.GetCurrentMethod().Name;
                this.TryReconnectCamera(methodName);
            }
        }

        protected override void OnRequestStop()
        {
            // While reconnecting the grabber is not stopped; the disconnect check runs instead,
            // and IsRunning keeps its value.
            if (!IsReconnecting)
            {
                Camera.StreamGrabber.Stop();
                IsRunning = false;
            }
            else
            {
                string methodName = MethodBase.GetCurrentMethod().Name;
                this.CheckIfCameraWasDisconnected(methodName);
            }

            // Detaching here keeps frames from arriving once requests stop or reconnection begins.
            if (IsReconnecting || !ContinueCameraRequests)
            {
                Camera.StreamGrabber.ImageGrabbed -= StreamGrabber_ImageGrabbed;
            }
        }

        public override void OpenCamera()
        {
            base.OpenCamera();
            // Handlers are attached only after the base open returns, and CloseCamera removes
            // them.
            Camera.StreamGrabber.ImageGrabbed += StreamGrabber_ImageGrabbed;
            Camera.StreamGrabber.GrabStopped += StreamGrabber_GrabStopped;
        }

        public override void CloseCamera()
        {
            // Handlers are removed and chunk mode and lights switched off before the base close,
            // while the device is still open for these writes.
            Camera.StreamGrabber.ImageGrabbed -= StreamGrabber_ImageGrabbed;
            Camera.StreamGrabber.GrabStopped -= StreamGrabber_GrabStopped;
            Camera.Parameters[PLCamera.ChunkModeActive].TrySetValue(false);
            if (_parameters.AllowLightControl)
            {
                LightsEnabled = false;
            }

            base.CloseCamera();
        }

        protected override void Camera_CameraOpened(object sender, EventArgs e)
        {
            base.Camera_CameraOpened(sender, e);

            // Unreadable sensor size parameters give 0, so MaxFrameSize becomes 0x0.
            var width = (int)Camera.Parameters[PLCamera.SensorWidth].GetValueOrDefault(0);
            var height = (int)Camera.Parameters[PLCamera.SensorHeight].GetValueOrDefault(0);
            MaxFrameSize = new Size(width, height);
            // Mono8 stores one byte per pixel, which the width*height copy in ImageGrabbed relies
            // on.
            Camera.Parameters[PLCamera.PixelFormat].TrySetValue(PLCamera.PixelFormat.Mono8);

            // Chunk mode is required, except on cameras whose name starts with "boA", which carry
            // on without chunks.
            if (!Camera.Parameters[PLCamera.ChunkModeActive].TrySetValue(true))
            {
                if (!DeviceCameraInfo.CameraName.StartsWith("boA"))
                    throw new InvalidOperationException("The camera doesn't support chunk features");
            }
            else
            {
                _timestampChunkAvailable = Camera.Parameters[PLCamera.ChunkSelector].TrySetValue(PLCamera.ChunkSelector.Timestamp);
                if (_timestampChunkAvailable)
                {
                    Camera.Parameters[PLCamera.ChunkEnable].SetValue(true);
                    // If the tick frequency is unreadable, 1,000,000,000 ticks per second is
                    // assumed.
                    _timestampTickFrequency = Camera.Parameters[PLCamera.GevTimestampTickFrequency].GetValueOrDefault(1000000000);
                }

                // Only one frame-number chunk is enabled, tried in the order Framecounter,
                // FrameID, CounterValue. FrameID sets no flag, so ImageGrabbed then uses the local
                // count.
                if (Camera.Parameters[PLCamera.ChunkSelector].TrySetValue(PLCamera.ChunkSelector.Framecounter))
                {
                    Camera.Parameters[PLCamera.ChunkEnable].SetValue(true);
                    _framecounterChunkAvailable = true;
                }
                else if (Camera.Parameters[PLCamera.ChunkSelector].TrySetValue(PLCamera.ChunkSelector.FrameID))
                {
                    Camera.Parameters[PLCamera.ChunkEnable].SetValue(true);
                }
                else if (Camera.Parameters[PLCamera.ChunkSelector].TrySetValue(PLCamera.ChunkSelector.CounterValue))
                {
                    Camera.Parameters[PLCamera.ChunkEnable].SetValue(true);
                    // Counter1 counts FrameStart events, so its chunk value serves as a frame
                    // number.
                    Camera.Parameters[PLCamera.CounterSelector].SetValue(PLCamera.CounterSelector.Counter1);
                    Camera.Parameters[PLCamera.CounterEventSource].SetValue(PLCamera.CounterEventSource.FrameStart);
                    _counterValueChunkAvailable = true;
                }
            }

            // Frame burst triggering is switched off where it exists, so acquisition does not wait
            // for a burst trigger.
            if (Camera.Parameters[PLCamera.TriggerSelector].TrySetValue(PLCamera.TriggerSelector.FrameBurstStart))
            {
                Camera.Parameters[PLCamera.TriggerMode].TrySetValue(PLCamera.TriggerMode.Off);
            }

            Camera.Parameters[PLCamera.CenterX].TrySetValue(false);
            Camera.Parameters[PLCamera.CenterY].TrySetValue(false);

            // Nearest correction rounds each request to the closest value the device accepts
            // instead of failing.
            Camera.Parameters[PLCamera.GevSCPSPacketSize].TrySetValue(1500, IntegerValueCorrection.Nearest);
            Camera.Parameters[PLCameraInstance.MaxNumBuffer].TrySetValue(5, IntegerValueCorrection.Nearest);
        }

        #region IHardwareSynchronizable Members

        /// <summary>
        /// Bus sync is not among these modes, so SetFwBusSyncOn always throws.
        /// </summary>
        public CameraSyncMode SupportedSyncModes => CameraSyncMode.ExternalTrigger | CameraSyncMode.MasterSlave;

        public void SetFwBusSyncOn(bool broadcast)
        {
            throw new InvalidOperationException("Device does not support this synchronization mode.");
        }

        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            // Triggers are reset first, so the master free-runs while its exposure signal drives
            // the output line.
            ThrowWhenSyncCannotBeChanged();
            SetSyncOff();

            // Unmapped pins use Line2. On "a2A" cameras the second map overrides only the pins it
            // contains, so pin 1 keeps Line3 from the first map.
            string line = "";
            if (_pinNumberToLineStringMapper.ContainsKey(masterPars.PinNumber))
                line = this._pinNumberToLineStringMapper[masterPars.PinNumber];
            else
                line = PLCamera.LineSelector.Line2;

            if (DeviceCameraInfo.CameraName.StartsWith("a2A"))
            {
                if (this._pinNumberToLineStringMapper2.ContainsKey(masterPars.PinNumber))
                    line = this._pinNumberToLineStringMapper2[masterPars.PinNumber];
            }

            // The lights check runs before the Out1 substitution below, so a pin mapped to Line3
            // is refused even on cameras that offer Out1.
            if (_parameters.AllowLightControl)
            {
                if (line == LightsLine)
                    throw new NotSupportedException(LightsLine + " is reserved for the control of lights!");
            }

            // Cameras with a dedicated Out1 line always use it, whatever pin was requested.
            line = Camera.Parameters[PLCamera.LineSelector].CanSetValue(PLCamera.LineSelector.Out1)
                ? PLCamera.LineSelector.Out1
                : line;
            if (Camera.Parameters[PLCamera.LineSelector].TrySetValue(line))
            {
                if (IsLineBothInputAndOutput(line))
                {
                    Camera.Parameters[PLCamera.LineMode].TrySetValue(PLCamera.LineMode.Output);
                }

                // ExposureActive makes the line follow the exposure, and a true PinPolarity
                // inverts it.
                Camera.Parameters[PLCamera.LineSource].TrySetValue(PLCamera.LineSource.ExposureActive);
                Camera.Parameters[PLCamera.LineInverter].TrySetValue(masterPars.PinPolarity);
            }
        }

        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            // Same trigger setup as external sync, with the frame rate limit switched off
            // afterwards.
            SetExternalSyncOn(slavePars);

            // disable Acquisition Frame Rate, because it is not supported when external trigger is on
            Camera.Parameters[PLCamera.AcquisitionFrameRateEnable].TrySetValue(false);
        }

        public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            // Unlike SetMasterSyncOn, no SetSyncOff runs first, so acquisition-start triggering is
            // left as it was.
            ThrowWhenSyncCannotBeChanged();

            // Unmapped pins use the opto-coupled Line1. On "a2A" cameras any pin outside the
            // second map also falls back to Line1, e.g. pin 3 gives Line1 rather than Line4.
            string line = "";
            if (_pinNumberToLineStringMapper.ContainsKey(slavePars.InputPinNumber))
                line = _pinNumberToLineStringMapper[slavePars.InputPinNumber];
            else
                line = optoCoupledLine;

            if (DeviceCameraInfo.CameraName.StartsWith("a2A"))
            {
                if (_pinNumberToLineStringMapper2.ContainsKey(slavePars.InputPinNumber))
                    line = _pinNumberToLineStringMapper2[slavePars.InputPinNumber];
                else
                    line = optoCoupledLine;
            }

            if (_parameters.AllowLightControl)
            {
                if (line == LightsLine)
                    throw new NotSupportedException(LightsLine + " is reserved for the control of lights!");
            }

            // Only bidirectional lines are switched to input; for any other line the short-circuit
            // leaves the selector untouched.
            if (IsLineBothInputAndOutput(line) && Camera.Parameters[PLCamera.LineSelector].TrySetValue(line))
            {
                Camera.Parameters[PLCamera.LineMode].TrySetValue(PLCamera.LineMode.Input);
            }

            // Each frame then waits for the chosen edge on the selected line.
            if (Camera.Parameters[PLCamera.TriggerSelector].TrySetValue(PLCamera.TriggerSelector.FrameStart))
            {
                Camera.Parameters[PLCamera.TriggerMode].TrySetValue(PLCamera.TriggerMode.On);
                Camera.Parameters[PLCamera.TriggerSource].TrySetValue(line);
                Camera.Parameters[PLCamera.TriggerActivation].TrySetValue(
                    slavePars.RisingNotFalling ? PLCamera.TriggerActivation.RisingEdge : PLCamera.TriggerActivation.FallingEdge);
            }
        }

        public void SetSyncOff()
        {
            // Each trigger kind is turned off on its own, because a camera may accept only one of
            // the selectors.
            ThrowWhenSyncCannotBeChanged();

            if (Camera.Parameters[PLCamera.TriggerSelector].TrySetValue(PLCamera.TriggerSelector.AcquisitionStart))
            {
                Camera.Parameters[PLCamera.TriggerMode].TrySetValue(PLCamera.TriggerMode.Off);
            }

            if (Camera.Parameters[PLCamera.TriggerSelector].TrySetValue(PLCamera.TriggerSelector.FrameStart))
            {
                Camera.Parameters[PLCamera.TriggerMode].TrySetValue(PLCamera.TriggerMode.Off);
            }

            // Re-enables the frame rate limit that SetSlaveSyncOn switched off.
            Camera.Parameters[PLCamera.AcquisitionFrameRateEnable].TrySetValue(true);
        }

        private void ThrowWhenSyncCannotBeChanged()
        {
            // Sync may only change on an open camera that is not grabbing; otherwise
            // InvalidOperationException is thrown.
            if (!IsOpen || IsRunning)
            {
                throw new InvalidOperationException("Camera must be open and not running to set synchronization.");
            }
        }

        #endregion

        #region ISoftwareSynchronizable Members

        /// <summary>
        /// The camera name prefix decides which lines are GPIO: "acA" cameras use Line3 and Line4,
        /// all others Line2 and Line3.
        /// </summary>
        private bool IsLineBothInputAndOutput(string line)
        {
            if (DeviceCameraInfo.CameraName.StartsWith("acA"))
            {
                if (!gpioLines.Contains(line))
                    return false;
                return true;
            }

            if (!gpioLines2.Contains(line))
                return false;

            return true;
        }

        /// <summary>
        /// Arms an acquisition-start trigger fired from software, so each GenerateSoftwareTrigger
        /// call starts one acquisition of acquisitionFrameCount frames. A count the camera rejects
        /// only logs a warning.
        /// </summary>
        public void SetSoftwareSync(int acquisitionFrameCount)
        {
            ThrowWhenSyncCannotBeChanged();

            if (Camera.Parameters[PLCamera.TriggerSelector].TrySetValue(PLCamera.TriggerSelector.AcquisitionStart))
            {
                Camera.Parameters[PLCamera.TriggerMode].TrySetValue(PLCamera.TriggerMode.On);
                Camera.Parameters[PLCamera.TriggerSource].TrySetValue(PLCamera.TriggerSource.Software);
                if (!Camera.Parameters[PLCamera.AcquisitionFrameCount].TrySetValue(acquisitionFrameCount))
                {
                    Log.Warn("AcquisitionFrameCount of camera software trigger is out of range.");
                }
            }
        }

        public void GenerateSoftwareTrigger()
        {
            Camera.ExecuteSoftwareTrigger();
        }

        #endregion

        #region Frame grabbing

        private void StreamGrabber_ImageGrabbed(object sender, ImageGrabbedEventArgs e)
        {
            // Frames arriving while requests are stopped or during reconnection are dropped
            // without being counted.
            if (!ContinueCameraRequests || IsReconnecting)
                return;

            // Host wall-clock and performance-counter times are taken first, as close to arrival
            // as possible.
            DateTime time = DateTime.Now;
            double timestamp = DomainTools.PerfCounter.Instance.Seconds;
            // The local count advances before the IsRunning check, so frames dropped while not
            // running still raise it.
            _frameCount++;

            if (!IsRunning)
                return;

            IGrabResult grabResult = e.GrabResult;

            if (grabResult.GrabSucceeded)
            {
                int frameCount = _frameCount;
                // A readable chunk counter replaces the local count, with Framecounter taking
                // priority over CounterValue; either value is cast to int.
                if (_framecounterChunkAvailable  &&
                    grabResult.ChunkData[PLChunkData.ChunkFramecounter].IsReadable)
                {
                    frameCount = (int)grabResult.ChunkData[PLChunkData.ChunkFramecounter].GetValue();
                }
                else if (_counterValueChunkAvailable &&
                         grabResult.ChunkData[PLChunkData.ChunkCounterValue].IsReadable)
                {
                    frameCount = (int)grabResult.ChunkData[PLChunkData.ChunkCounterValue].GetValue();
                }

                double? cameraTimestamp = null;
                if (_timestampChunkAvailable &&
                    grabResult.ChunkData[PLChunkData.ChunkTimestamp].IsReadable)
                {
                    // Ticks divided by ticks per second give seconds: 2,500,000,000 ticks at
                    // 1,000,000,000 per second is 2.5 s. Without the chunk the value stays null.
                    cameraTimestamp = grabResult.ChunkData[PLChunkData.ChunkTimestamp].GetValue() / _timestampTickFrequency;
                }
                var frameInfo = new CameraFrameInfo(frameCount, time, timestamp, cameraTimestamp);
                int width = grabResult.Width;
                int height = grabResult.Height;
                byte[] buffer = (byte[])grabResult.PixelData;

                // With one byte per pixel, a 1920x1200 frame copies 2,304,000 bytes into the
                // counted buffer, and the using releases this reference after the event is fired.
                using (CountedRef<CameraFrameData> data = CameraFrameData.CreateCountedRef(width, height, false))
                {
                    Array.Copy(buffer, data.Value.Data, width * height);
                    PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, data));
                }
            }
            else if (_lastErrorCode != grabResult.ErrorCode)
            {
                // Only a change of error code is logged, so a run of identical errors produces one
                // entry.
                Log.Error($"Basler camera - a grab error occurred: {grabResult.ErrorCode} {grabResult.ErrorDescription}");
                _lastErrorCode = grabResult.ErrorCode;
            }
        }

        private void StreamGrabber_GrabStopped(object sender, GrabStopEventArgs e)
        {
            // Stops requested by the user are not logged; a stop for any other reason is reported
            // as an error.
            if (e.Reason != GrabStopReason.UserRequest)
                Log.Error($"Basler camera - a grab error occurred: {e.ErrorMessage}");
        }

        #endregion
    }

    #endregion BaslerCamera
}
