/*
 * Wraps a Spinnaker managed camera as a CameraBase device that exposes exposure, gain, frame rate
 * and area of interest, and can be switched between free running, external trigger and master
 * strobe output. OpenCamera must run first: it initialises the camera, sets its nodes, turns on
 * the timestamp chunk where it can, and registers a PointGreyImageEventListener. While running,
 * the listener drops incomplete or empty images, converts good ones to Mono8 and raises
 * ImageCaptured; the camera copies each of these into a frame buffer and posts it onward. A
 * chunk-data error instead starts a background thread that restarts acquisition with chunk mode
 * off, and _chunkModeLock keeps that thread and OnRequestStop from overlapping. Nodes are checked
 * through CheckNodeAvailable, which either throws NotSupportedException or logs a warning,
 * depending on the caller.
 */
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace EvraRen.Domain.Cameras.Devices
{
    sealed class PgrSpinnakerCamera : CameraBase, IHardwareSynchronizable
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        readonly IManagedCamera _camera;
        PointGreyImageEventListener _imageEventListener;
        /// <summary>
        /// Background thread started by ImageEventListener_ChunkDataInvalid to restart acquisition
        /// without chunks; null when none is pending. It is read and swapped only under
        /// _chunkModeLock.
        /// </summary>
        Thread _chunkModeDisableThread;
        readonly object _chunkModeLock = new object();
        /// <summary>
        /// Counts frames posted while running, starting from 1, and is used as the frame number in
        /// CameraFrameInfo.
        /// </summary>
        int _frameCount;
        /// <summary>
        /// Holds the frame rate while the camera is externally triggered and the frame-rate node is
        /// not both readable and writable; GetFps and SetFpsToCamera then use this value instead of
        /// the node, and SetSyncOff writes it back.
        /// </summary>
        DecimalValueAndRange? _proxyFps;
        /// <summary>
        /// Output line set up by SetMasterSyncOn, so that ResetOutputParameters knows which line to
        /// return to plain output mode; null when no strobe line is set.
        /// </summary>
        LineSelectorEnums? _outputLine;

        internal PgrSpinnakerCamera(IManagedCamera camera)
        {
            _camera = camera;
        }

        protected override void OnRequestStart()
        {
            _camera.BeginAcquisition();
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            // IsRunning is cleared first so that ImageEventListener_ChunkDataInvalid, which checks
            // it under the lock, cannot start a new restart thread from here on.
            IsRunning = false;
            Thread chunkModeDisableThread;
            lock (_chunkModeLock)
            {
                chunkModeDisableThread = _chunkModeDisableThread;
                _chunkModeDisableThread = null;
            }
            if (chunkModeDisableThread != null)
            {
                // The join happens outside the lock so that image callbacks needing the lock are
                // not held up while the wait lasts; EndAcquisition then runs only after any
                // restart thread has finished.
                chunkModeDisableThread.Join();
            }
            _camera.EndAcquisition();
        }

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                var modelName = string.Empty;
                // The model name is optional here: if the node cannot be read, a warning is logged
                // and the name stays empty instead of throwing.
                if (CheckNodeAvailable(_camera.TLDevice.DeviceModelName, nameof(_camera.TLDevice.DeviceModelName),
                    true, false, false))
                {
                    modelName = _camera.TLDevice.DeviceModelName.Value;
                }
                return new DeviceCameraInfo(ActiveCameraDeviceBrandType.PointGreySpinnaker, _camera.TLDevice.DeviceSerialNumber, true, modelName, false, 0m);
            }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenOpen =>
            CameraSupportedFeature.ShutterMs | CameraSupportedFeature.GainIso |
            CameraSupportedFeature.AoiPosition | CameraSupportedFeature.AutoShutter |
            CameraSupportedFeature.AutoFunctionAoi;

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                // The node holds exposure in microseconds and is scaled by 0.001 to milliseconds,
                // so a node value of 15000 reads as 15 ms.
                CheckNodeAvailable(_camera.ExposureTime, nameof(_camera.ExposureTime), true, false, true);
                return new DecimalValueAndRange
                {
                    Minimum = (decimal)(_camera.ExposureTime.Min * 0.001),
                    Maximum = (decimal)(_camera.ExposureTime.Max * 0.001),
                    Value = (decimal)(_camera.ExposureTime.Value * 0.001)
                };
            }
            set
            {
                CheckNodeAvailable(_camera.ExposureTime, nameof(_camera.ExposureTime), false, true, true);
                // The inverse scaling is applied before clamping, so 20 ms becomes 20000 and is
                // then limited to the node's Min and Max range.
                SetValueSafely(_camera.ExposureTime, (double)value.Value * 1000d);
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }

        public override DecimalValueAndRange GainIso
        {
            get
            {
                CheckNodeAvailable(_camera.Gain, nameof(_camera.Gain), true, false, true);
                return new DecimalValueAndRange
                {
                    Minimum = (decimal)_camera.Gain.Min,
                    Maximum = (decimal)_camera.Gain.Max,
                    Value = (decimal)_camera.Gain.Value
                };
            }
            set
            {
                CheckNodeAvailable(_camera.Gain, nameof(_camera.Gain), false, true, true);
                // Only Value is used from the incoming range; Minimum and Maximum are ignored and
                // the value is clamped to the node's own limits.
                SetValueSafely(_camera.Gain, (double)value.Value);
                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }

        protected override bool CanSetFpsWhileRunning => false;

        protected override DecimalValueAndRange GetFps()
        {
            // While externally triggered with no usable frame-rate node, the stored proxy is
            // returned, so callers still see the last set rate.
            if (_proxyFps.HasValue)
            {
                return _proxyFps.Value;
            }

            CheckNodeAvailable(_camera.AcquisitionFrameRate, nameof(_camera.AcquisitionFrameRate), true, false, true);
            return new DecimalValueAndRange
            {
                Minimum = (decimal)_camera.AcquisitionFrameRate.Min,
                Maximum = (decimal)_camera.AcquisitionFrameRate.Max,
                Value = (decimal)_camera.AcquisitionFrameRate.Value
            };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            if (!_proxyFps.HasValue)
            {
                CheckNodeAvailable(_camera.AcquisitionFrameRate, nameof(_camera.AcquisitionFrameRate), false, true, true);
                SetValueSafely(_camera.AcquisitionFrameRate, (double)fps);
            }
            else
            {
                // In proxy mode only the stored Value changes, and the range kept is the one
                // captured in SetExternalSyncOn; the camera is not touched until SetSyncOff.
                _proxyFps = new DecimalValueAndRange
                {
                    Value = fps,
                    Minimum = _proxyFps.Value.Minimum,
                    Maximum = _proxyFps.Value.Maximum
                };
            }
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        public override Rectangle Aoi
        {
            get 
            {
                CheckNodeAvailable(_camera.OffsetX, nameof(_camera.OffsetX), true, false, true);
                CheckNodeAvailable(_camera.OffsetY, nameof(_camera.OffsetY), true, false, true);
                CheckNodeAvailable(_camera.Width, nameof(_camera.Width), true, false, true);
                CheckNodeAvailable(_camera.Height, nameof(_camera.Height), true, false, true);

                return new Rectangle(
                    (int)_camera.OffsetX.Value,
                    (int)_camera.OffsetY.Value,
                    (int)_camera.Width.Value,
                    (int)_camera.Height.Value);
            }
            set 
            {
                // The size and offset nodes are changed one after another below, which the code
                // allows only while acquisition is stopped.
                if (IsRunning)
                    throw new NotSupportedException("Cannot set AOI property, camera is running.");

                CheckNodeAvailable(_camera.OffsetX, nameof(_camera.OffsetX), false, true, true);
                CheckNodeAvailable(_camera.OffsetY, nameof(_camera.OffsetY), false, true, true);
                CheckNodeAvailable(_camera.Width, nameof(_camera.Width), false, true, true);
                CheckNodeAvailable(_camera.Height, nameof(_camera.Height), false, true, true);
                var offsetXIncrement = (int)_camera.OffsetX.Increment;
                var offsetYIncrement = (int)_camera.OffsetY.Increment;
                var widthIncrement = (int)_camera.Width.Increment;
                var heightIncrement = (int)_camera.Height.Increment;
                // Offsets are rounded down and sizes rounded up to their node increments. For
                // example, X 105 with increment 4 gives 104, and width 101 with increment 16 gives
                // (101+15)/16*16 = 112.
                var rectUpdate = new Rectangle(
                        value.X / offsetXIncrement * offsetXIncrement,
                        value.Y / offsetYIncrement * offsetYIncrement,
                        (value.Width + widthIncrement - 1) / widthIncrement * widthIncrement,
                        (value.Height + heightIncrement - 1) / heightIncrement * heightIncrement);
                // If rounding up pushes the rectangle past the sensor limit in MaxFrameSize, one
                // increment is taken back, e.g. 104+112 > 200 cuts the width to 96. This relies on
                // MaxFrameSize having been set in OpenCamera.
                if (rectUpdate.X + rectUpdate.Width > MaxFrameSize.Width)
                {
                    rectUpdate.Width -= widthIncrement;
                }
                if (rectUpdate.Y + rectUpdate.Height > MaxFrameSize.Height)
                {
                    rectUpdate.Height -= heightIncrement;
                }
                // The offsets are zeroed before the size is written so that the old offsets do not
                // limit the new width and height. The new offsets are written last so that the old
                // size does not limit them.
                _camera.OffsetX.Value = 0;
                _camera.OffsetY.Value = 0;
                _camera.Width.Value = rectUpdate.Width;
                _camera.Height.Value = rectUpdate.Height;
                _camera.OffsetX.Value = rectUpdate.X;
                _camera.OffsetY.Value = rectUpdate.Y;

                FirePropertyChanged(LiveCameraPropertyName.Aoi);
            }
        }

        private static void SetValueSafely(IFloat valueNode, double value)
        {
            // The value is clamped to the node's current range before it is written, so 50 with a
            // range of 0 to 48 writes 48.
            var clippedValue = Math.Min(Math.Max(value, valueNode.Min), valueNode.Max);
            valueNode.Value = clippedValue;
        }

        public override bool IsOpen => _camera.IsInitialized();

        public override void OpenCamera()
        {
            if (IsOpen)
            {
                throw new IOException("Camera device is already open!");
            }

            // Init must come before any node access. SetSyncOff must follow it, because it throws
            // unless IsOpen is already true, and it leaves trigger mode off and clears any
            // leftover proxy rate or output line.
            _camera.Init();

            SetSyncOff();

            // The setup nodes below are optional: each one that is missing or not writable logs a
            // warning and is skipped, so opening still succeeds on models that lack it.
            if (CheckNodeAvailable(_camera.AcquisitionMode, nameof(_camera.AcquisitionMode), false, true, false))
            {
                _camera.AcquisitionMode.Value = AcquisitionModeEnums.Continuous.ToString();
            }
            if (CheckNodeAvailable(_camera.ExposureAuto, nameof(_camera.ExposureAuto), false, true, false))
            {
                _camera.ExposureAuto.Value = ExposureAutoEnums.Off.ToString();
            }
            if (CheckNodeAvailable(_camera.ExposureMode, nameof(_camera.ExposureMode), false, true, false))
            {
                _camera.ExposureMode.Value = ExposureModeEnums.Timed.ToString();
            }
            if (CheckNodeAvailable(_camera.GainAuto, nameof(_camera.GainAuto), false, true, false))
            {
                _camera.GainAuto.Value = GainAutoEnums.Off.ToString();
            }
            GainIso = new DecimalValueAndRange { Value = 0 }; // required for some reason
            var nodeMap = _camera.GetNodeMap();
            var acquisitionFramRateAutoEnum = nodeMap.GetNode<IEnum>("AcquisitionFrameRateAuto");
            if (CheckNodeAvailable(acquisitionFramRateAutoEnum, "AcquisitionFrameRateAuto", false, true, false))
            {
                acquisitionFramRateAutoEnum.Value = "Off";
            }
            // The dedicated property is tried first, and the node map is searched by name only
            // when that property is null.
            var acquisitionFrameRateEnabledBool = _camera.AcquisitionFrameRateEnable ?? nodeMap.GetNode<IBool>("AcquisitionFrameRateEnabled");
            if (CheckNodeAvailable(acquisitionFrameRateEnabledBool, "AcquisitionFrameRateEnabled", false, true, false))
            {
                acquisitionFrameRateEnabledBool.Value = true;
            }
            if (CheckNodeAvailable(_camera.PixelFormat, nameof(_camera.PixelFormat), false, true, false))
            {
                _camera.PixelFormat.Value = PixelFormatEnums.Mono8.ToString();
            }

            if (CheckNodeAvailable(_camera.ChunkModeActive, nameof(_camera.ChunkModeActive), false, true, false))
            {
                _camera.ChunkModeActive.Value = true;
            }
            var timestampAvailable = false;
            var timestampChunkStr = ChunkSelectorEnums.Timestamp.ToString();
            // The Timestamp chunk is turned on only when the selector lists a readable, available
            // Timestamp entry and ChunkEnable is writable; otherwise timestampAvailable stays
            // false and frames get a null camera timestamp.
            if (CheckNodeAvailable(_camera.ChunkSelector, nameof(_camera.ChunkSelector), true, true, false)
                && _camera.ChunkSelector.Entries.Any(item => item.IsAvailable && item.IsReadable && item.Symbolic == timestampChunkStr))
            {
                _camera.ChunkSelector.Value = timestampChunkStr;
                if (CheckNodeAvailable(_camera.ChunkEnable, nameof(_camera.ChunkEnable), false, true, false))
                {
                    _camera.ChunkEnable.Value = true;
                    timestampAvailable = true;
                }
            }

            if (CheckNodeAvailable(_camera.WidthMax, nameof(_camera.WidthMax), true, false, false) &&
                CheckNodeAvailable(_camera.HeightMax, nameof(_camera.HeightMax), true, false, false))
            {
                MaxFrameSize = new Size((int)_camera.WidthMax.Value, (int)_camera.HeightMax.Value);
            }

            // The listener is created only after chunk setup, because it needs to know whether
            // image timestamps are valid.
            _imageEventListener = new PointGreyImageEventListener(timestampAvailable);
            _imageEventListener.ChunkDataInvalid += ImageEventListener_ChunkDataInvalid;
            _imageEventListener.ImageCaptured += ImageEventListener_ImageCaptured;
            _camera.RegisterEventHandler(_imageEventListener);
        }

        public override void CloseCamera()
        {
            // These steps undo the event registration done in OpenCamera, so CloseCamera assumes
            // OpenCamera succeeded and _imageEventListener is set.
            _imageEventListener.ChunkDataInvalid -= ImageEventListener_ChunkDataInvalid;
            _imageEventListener.ImageCaptured -= ImageEventListener_ImageCaptured;
            _camera.UnregisterEventHandler(_imageEventListener);

            if (CheckNodeAvailable(_camera.ExposureAuto, nameof(_camera.ExposureAuto), false, true, false))
            {
                // Automatic exposure is turned back to continuous before DeInit, in place of the
                // Off setting made at open.
                _camera.ExposureAuto.Value = ExposureAutoEnums.Continuous.ToString();
            }
            _camera.DeInit();
        }

        public CameraSyncMode SupportedSyncModes => CameraSyncMode.ExternalTrigger | CameraSyncMode.MasterSlave;

        public void SetFwBusSyncOn(bool broadcast)
        {
            throw new InvalidOperationException("Device does not support this synchronization mode.");
        }

        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            ThrowWhenSyncCannotBeChanged();
            // SetSyncOff first clears any earlier trigger, proxy rate and output line, so master
            // mode starts from a free-running state.
            SetSyncOff();

            // set master trigger behavior
            CheckNodeAvailable(_camera.LineSelector, nameof(_camera.LineSelector), false, true, true);
            // Pin numbers 1 to 4 select Line0 to Line3; any other pin number keeps the default
            // Line1.
            var lineSelector = LineSelectorEnums.Line1;
            switch (masterPars.PinNumber)
            {
                case 1:
                    lineSelector = LineSelectorEnums.Line0;
                    break;
                case 2:
                    lineSelector = LineSelectorEnums.Line1;
                    break;
                case 3:
                    lineSelector = LineSelectorEnums.Line2;
                    break;
                case 4:
                    lineSelector = LineSelectorEnums.Line3;
                    break;
            }
            _camera.LineSelector.Value = lineSelector.ToString();
            CheckNodeAvailable(_camera.LineMode, nameof(_camera.LineMode), false, true, true);
            // Strobe mode is used when the LineMode node offers it; otherwise the line is set to
            // plain output.
            _camera.LineMode.Value = _camera.LineMode.Entries.Any(item => (string)item == "Strobe") ? "Strobe" : LineModeEnums.Output.ToString();
            // The line is stored so that ResetOutputParameters can return it to output mode later.
            _outputLine = lineSelector;
            CheckNodeAvailable(_camera.LineSource, nameof(_camera.LineSource), false, true, true);
            _camera.LineSource.Value = LineSourceEnums.ExposureActive.ToString();
            if (CheckNodeAvailable(_camera.LineInverter, nameof(_camera.LineInverter), false, true, false))
            {
                _camera.LineInverter.Value = masterPars.PinPolarity;
            }
            var strobeEnabledBool = _camera.GetNodeMap().GetNode<IBool>("StrobeEnabled");
            if (strobeEnabledBool != null && strobeEnabledBool.IsWritable)
            {
                strobeEnabledBool.Value = true;
            }
            // Only for models whose name contains "BFLY", the V3_3Enable node is switched on;
            // ResetOutputParameters switches it off again.
            if (_camera.TLDevice.DeviceModelName.Value.Contains("BFLY"))
            {
                if (CheckNodeAvailable(_camera.V3_3Enable, nameof(_camera.V3_3Enable), false, true, false))
                    _camera.V3_3Enable.Value = true;
            }
        }

        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            // Slave mode uses exactly the same settings as external trigger mode.
            SetExternalSyncOn(slavePars);
        }

        public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            ThrowWhenSyncCannotBeChanged();
            // The frame rate is read before the trigger settings change, so that the value can be
            // kept as a proxy below.
            var fps = Fps;

            // set slave trigger behavior
            CheckNodeAvailable(_camera.TriggerSelector, nameof(_camera.TriggerSelector), false, true, true);
            _camera.TriggerSelector.Value = TriggerSelectorEnums.FrameStart.ToString();
            CheckNodeAvailable(_camera.TriggerMode, nameof(_camera.TriggerMode), false, true, true);
            _camera.TriggerMode.Value = TriggerModeEnums.On.ToString();
            CheckNodeAvailable(_camera.TriggerSource, nameof(_camera.TriggerSource), false, true, true);
            // Input pins 1 to 4 are cast straight to the trigger source enum, and any other number
            // falls back to 1.
            var triggerSource = (TriggerSourceEnums)(slavePars.InputPinNumber > 0 && slavePars.InputPinNumber < 5 ? slavePars.InputPinNumber : 1);
            _camera.TriggerSource.Value = triggerSource.ToString();
            CheckNodeAvailable(_camera.TriggerActivation, nameof(_camera.TriggerActivation), false, true, true);
            _camera.TriggerActivation.Value = slavePars.RisingNotFalling ? TriggerActivationEnums.RisingEdge.ToString() : TriggerActivationEnums.FallingEdge.ToString();
            CheckNodeAvailable(_camera.TriggerOverlap, nameof(_camera.TriggerOverlap), false, true, true);
            _camera.TriggerOverlap.Value = TriggerOverlapEnums.ReadOut.ToString();

            // When the frame-rate node is not both readable and writable under trigger mode, the
            // rate read earlier becomes the proxy that GetFps returns.
            if (!_camera.AcquisitionFrameRate.IsReadable || !_camera.AcquisitionFrameRate.IsWritable)
            {
                _proxyFps = fps;
            }
        }

        public void SetSyncOff()
        {
            ThrowWhenSyncCannotBeChanged();
            // Unlike most checks here, TriggerMode must be both readable and writable, or the call
            // throws.
            CheckNodeAvailable(_camera.TriggerMode, nameof(_camera.TriggerMode), true, true, true);
            _camera.TriggerMode.Value = TriggerModeEnums.Off.ToString();
            if (_proxyFps.HasValue)
            {
                var fps = _proxyFps.Value;
                // The proxy is cleared before Fps is assigned, so that SetFpsToCamera takes the
                // path that writes the saved rate to the camera node.
                _proxyFps = null;
                Fps = fps;
            }
            ResetOutputParameters();
        }

        private void ResetOutputParameters()
        {
            if (!_outputLine.HasValue)
            {
                return;
            }

            // If the line selector cannot be written, the stored line is still dropped, so the
            // reset is not retried on the next call.
            if (!CheckNodeAvailable(_camera.LineSelector, nameof(_camera.LineSelector), false, true, false))
            {
                _outputLine = null;
                return;
            }

            _camera.LineSelector.Value = _outputLine.ToString();
            if (CheckNodeAvailable(_camera.LineMode, nameof(_camera.LineMode), false, true, false))
            {
                _camera.LineMode.Value = LineModeEnums.Output.ToString();
            }
            _outputLine = null;
            if (_camera.TLDevice.DeviceModelName.Value.Contains("BFLY"))
            {
                if (CheckNodeAvailable(_camera.V3_3Enable, nameof(_camera.V3_3Enable), false, true, false))
                    _camera.V3_3Enable.Value = false;
            }
        }

        /// <summary>
        /// Guards every sync change: trigger and line nodes are set only while the camera is open
        /// and acquisition is stopped.
        /// </summary>
        private void ThrowWhenSyncCannotBeChanged()
        {
            if (!IsOpen || IsRunning)
            {
                throw new InvalidOperationException("Camera must be open and not running.");
            }
        }

        private void ImageEventListener_ChunkDataInvalid(object sender, EventArgs e)
        {
            // This runs on the image event callback. Stopping and restarting acquisition from that
            // callback thread is avoided by doing it on a separate thread. Only one such thread
            // runs at a time, and none starts once a stop is requested. OnRequestStop joins
            // this thread before calling EndAcquisition, so the two do not overlap.
            lock (_chunkModeLock)
            {
                // A new thread is not started after a stop has been requested, or while an earlier
                // restart thread is still alive, so repeated invalid-chunk images cause at most
                // one restart at a time.
                if (!IsRunning || (_chunkModeDisableThread != null && _chunkModeDisableThread.IsAlive))
                {
                    return;
                }
                _chunkModeDisableThread = new Thread(DisableChunkMode);
                _chunkModeDisableThread.Start();
            }
        }

        private void DisableChunkMode()
        {
            // Acquisition is stopped, chunk mode is switched off, and acquisition is started
            // again; later images then carry no chunk data to fail.
            _camera.EndAcquisition();
            if (CheckNodeAvailable(_camera.ChunkModeActive, nameof(_camera.ChunkModeActive), false, true, true))
            {
                _camera.ChunkModeActive.Value = false;
            }
            _camera.BeginAcquisition();
        }

        private void ImageEventListener_ImageCaptured(object sender, PointGreyImageEventArgs e)
        {
            // Both clocks are sampled on entry, before any other work, so the host timestamps stay
            // as close to the arrival time as possible.
            var pc = PerfCounter.Instance.Seconds;
            var now = DateTime.Now;
            if (!IsRunning)
                return;

            _frameCount++;
            var frameInfo = new CameraFrameInfo(_frameCount, now, pc, e.Timestamp);
            // One byte per pixel is copied, which matches the Mono8 data the listener hands over.
            // The copy must finish here, because the listener disposes the converted image once
            // the event returns; the using block then releases this method's counted reference
            // after the frame is posted.
            using (var cntRefFrame = CameraFrameData.CreateCountedRef((int)e.Image.Width, (int)e.Image.Height, false))
            {
                Marshal.Copy(e.Image.DataPtr, cntRefFrame.Value.Data, 0, cntRefFrame.Value.Width * cntRefFrame.Value.Height);
                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, cntRefFrame));
            }
        }

        protected override void Release()
        {
            // Disposes the underlying camera object; it is not used after this.
            _camera.Dispose();
        }

        private bool CheckNodeAvailable(INode node, string nodeName, bool checkReadable, bool checkWritable,
            bool throwOnFailure)
        {
            // A node fails the check when it is null, or when a check that was asked for (readable
            // or writable) does not hold.
            if (node == null || (checkReadable && !node.IsReadable) || (checkWritable && !node.IsWritable))
            {
                var message = FormatErrorMessage(nodeName, checkReadable, checkWritable);
                // Required nodes throw NotSupportedException; optional ones log a warning and
                // return false, so the caller can skip them.
                if (throwOnFailure)
                {
                    throw new NotSupportedException(message);
                }
                Log.Warn(message);
                return false;
            }
            return true;
        }

        private static string FormatErrorMessage(string nodeName, bool notReadable, bool notWritable)
        {
            // The suffixes follow the checks that were asked for. A write-only check gives "... is
            // not available or not writable!".
            var message = $"PointGrey Spinnaker camera: {nodeName} is not available";
            if (notReadable)
            {
                message += " or not readable";
            }
            if (notWritable)
            {
                message += " or not writable";
            }
            message += "!";
            return message;
        }
    }

    /// <summary>
    /// Carries one converted image and its camera timestamp in seconds, or null when the timestamp
    /// chunk is off.
    /// </summary>
    internal class PointGreyImageEventArgs : EventArgs
    {
        public PointGreyImageEventArgs(double? timestamp, IManagedImage image)
        {
            Timestamp = timestamp;
            Image = image;
        }

        public double? Timestamp { get; }
        public IManagedImage Image { get; }
    }

    internal class PointGreyImageEventListener : ManagedImageEventHandler
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly bool _timestampAvailable;

        public PointGreyImageEventListener(bool timestampAvailable)
        {
            _timestampAvailable = timestampAvailable;
        }

        /// <summary>
        /// Spinnaker calls this for each acquired image. The finally block releases the image on
        /// every path, including early returns and exceptions from handlers.
        /// </summary>
        protected override void OnImageEvent(ManagedImage image)
        {
            try
            {
                if (image.IsIncomplete)
                {
                    Log.Warn($"PointGrey camera: Image incomplete with image status {image.ImageStatus}!");
                    // Only a chunk-data-invalid status raises ChunkDataInvalid; other incomplete
                    // images are just logged and dropped.
                    if (image.ImageStatus == ImageStatus.CHUNK_DATA_INVALID)
                    {
                        ChunkDataInvalid?.Invoke(this, EventArgs.Empty);
                    }
                    return;
                }

                if (image.Width == 0 || image.Height == 0)
                {
                    Log.Warn("PointGrey camera: The retrieved image is empty!");
                    return;
                }

                // The camera timestamp is divided by 1e9 to convert nanoseconds to seconds, e.g.
                // 2500000000 becomes 2.5.
                double? timestamp = _timestampAvailable ? (double?)(image.TimeStamp / 1e9) : null;
                using (var hostMem = new ManagedImage())
                {
                    // The image is converted to Mono8 in a separate host buffer that exists only
                    // for the duration of the event call, so subscribers must copy the data before
                    // they return.
                    image.ConvertToBitmapSource(PixelFormatEnums.Mono8, hostMem, ColorProcessingAlgorithm.HQ_LINEAR);
                    ImageCaptured?.Invoke(this, new PointGreyImageEventArgs(timestamp, hostMem));
                }
            }
            finally
            {
                image.Release();
            }
        }

        public event EventHandler ChunkDataInvalid;

        public event EventHandler<PointGreyImageEventArgs> ImageCaptured;
    }
}
