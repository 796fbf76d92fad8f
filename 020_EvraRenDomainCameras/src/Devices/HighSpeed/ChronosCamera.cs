/*
 * Drives a networked high-speed camera through static CronosCameraAPI calls keyed by the camera's
 * IP address. Live preview comes from ChronosCameraGrabber, which pipes the camera's RTSP stream
 * through an ffmpeg process and reports each decoded frame to a handler that raises the new-frame
 * event. The constructor probes the model, serial number and sensor limits, OpenCamera creates the
 * grabber, and start and stop requests drive it. High-speed capture runs as ReadyCameraRecording,
 * then TriggerCameraRecording, then RetrieveHsFrame or DownloadToSmb, with
 * FramesOffsetForTriggerWhileRecording shifting requested frame numbers into the camera buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using DomainTools = EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    public sealed class ChronosCamera : CameraBase, IHardwareSynchronizable, IHighSpeedCamera
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only Grabber_IdentifiedProgressChanged increments it, once per non-null grabber frame,
        /// even while IsRunning is false; it becomes the frame number in CameraFrameInfo.
        /// </summary>
        private int _frameCount;  // this is done because memorised counter in camera may count all images from its start, but might be here used multiple times...
        private ChronosCameraGrabber _grabber;
        /// <summary>
        /// Reset to 0 by ReadyCameraRecording, set by RecordCheckerThread once recording ends, and
        /// added to frame indexes in RetrieveHsFrame and DownloadToSmb.
        /// </summary>
        public long FramesOffsetForTriggerWhileRecording = 0; // imagesOffset for trigger

        private string Ip { get; set; }
        public string Name { get; set; }

        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public bool Exists { get; set; }

        private Thread ReadyCameraRecordingThread { get; set; }
        private Thread TriggerCameraRecordingThread { get; set; }

        private int _sequenceLength = 0;
        private int _preTriggerLength = 0;
        private long _sequenceLengthMs = 0;
        private decimal FpsActual { get; set; }
        private decimal ExposureValActual { get; set; }
        private decimal GainActual { get; set; }
        /// <summary>
        /// Lower bound applied by both GetFps and SetFpsToCamera.
        /// </summary>
        public static readonly decimal _fpsMinimmum = 60;

        /// <summary>
        /// Each _lastValidReturned_ field keeps the last non-negative API reading for its value; a
        /// negative reading is replaced by this cache, which starts at 0.
        /// </summary>
        private decimal _lastValidReturned_maximalFps = 0;
        private decimal _lastValidReturned_actualFps = 0;
        private decimal _lastValidReturned_actualNormalizedExposure = 0;
        private decimal _lastValidReturned_maximalExposure = 0;
        private decimal _lastValidReturned_minimalExposure = 0;

        /// <summary>
        /// Sensor geometry read once in the constructor; the Aoi setter rounds sizes and offsets
        /// down to the increments and clamps them to these bounds.
        /// </summary>
        private readonly int _sensorHIncrement;
        private readonly int _sensorVIncrement;
        private readonly int _sensorVMax;
        private readonly int _sensorVMin;
        private readonly int _sensorHMax;
        private readonly int _sensorHMin;
        /// <summary>
        /// Filled only by the Aoi getter; OnRequestStart passes its size to the grabber, so it
        /// stays an empty rectangle until the getter has been read.
        /// </summary>
        private Rectangle _lastValidReturned_aoi = new Rectangle();

        /// <summary>
        /// Gain range used by the GainIso getter as its reported limits and by the setter for
        /// clamping.
        /// </summary>
        private readonly decimal _sensorMinGain = 1;
        private readonly decimal _sensorMaxGain;
        private decimal _lastValidReturned_currentGain = 0;

        List<Tuple<int, int, decimal>> _resolutions = new List<Tuple<int, int, decimal>>();

        ChronosShowDialogMethod _showDialogMethod;

        /// <summary>
        /// When the model or serial number query returns null, Exists stays false, Name keeps the
        /// invalid text, and the sensor limits, gain range and starting FPS, exposure and gain are
        /// never read or set.
        /// </summary>
        public ChronosCamera(string ip, ChronosShowDialogMethod showDialogMethod, ChronosCameraParameters chronosCameraParameters)
        {
            Log.Info($"Initialization of Chronos camera on ip: '{ip}'");

            _showDialogMethod = showDialogMethod;

            Ip = ip;
            Name = "Invalid Chronos camera on ip: " + ip;
            Exists = false;

            Model = CronosCameraAPI.GetModel(Ip);
            if (Model == null) return;

            SerialNumber = CronosCameraAPI.GetSerialNumber(Ip);
            if (SerialNumber == null) return;

            Exists = true;

            Name = Model + " | ID: " + SerialNumber + " | IP: x" +
                   Ip.Substring(Ip.Length - 4);

            var cameraMaxFrames = CronosCameraAPI.GetCameraMaxFrames(Ip);
            // A non-positive frame count from the camera falls back to 1000.
            this.MaxSequenceLength = cameraMaxFrames > 0 ? cameraMaxFrames : 1000;

            _sensorHIncrement = CronosCameraAPI.GetSensorHIncrement(ip);
            _sensorVIncrement = CronosCameraAPI.GetSensorVIncrement(ip);
            _sensorVMax = CronosCameraAPI.GetSensorVMax(ip);
            _sensorVMin = CronosCameraAPI.GetSensorVMin(ip);
            _sensorHMax = CronosCameraAPI.GetSensorHMax(ip);
            _sensorHMin = CronosCameraAPI.GetSensorHMin(ip);

            _sensorMaxGain = (decimal)CronosCameraAPI.GetSensorMaxGain(ip);

            // Starting values re-sent by SetFpsToCamera and the Aoi setter and used by
            // ReadyCameraRecording until the camera reports or is given others.
            FpsActual = 60;
            ExposureValActual = 0.5m;
            GainActual = _sensorMinGain;
        }

        public override void ShowConfigDialog()
        {
            // The dialog receives the current size and FPS; a null result changes nothing.
            var ret = _showDialogMethod(new CameraResolutionParameters(Aoi.Width, Aoi.Height, FpsActual), Model, SerialNumber);
            if (ret != null)
            {
                int width = ret.Width; int height = ret.Height;

                // Centres the chosen size on the sensor, e.g. a width of 640 on a maximum of 1280
                // starts at x 320; the Aoi setter then rounds and clamps it.
                int xInitial = (_sensorHMax - width) / 2;
                int yInitial = (_sensorVMax - height) / 2;
                
                this.Aoi = new Rectangle(xInitial, yInitial, width, height);

                // Runs after the AOI change, so the maximal FPS it reads from the camera is taken
                // with the new AOI in place.
                SetFpsToCamera(ret.Fps);
            }
        }

        /// <summary>
        /// Throws if already open. The grabber is created here but only starts in OnRequestStart,
        /// and the AOI is reset to the full frame the camera reports, passing through the Aoi
        /// setter's rounding and grabber update.
        /// </summary>
        public override void OpenCamera() {
            if (this.IsOpen) {
                throw new InvalidOperationException("Camera device is already open!");
            }

            _grabber = new ChronosCameraGrabber(Ip);
            _grabber.IdentifiedProgressChanged += Grabber_IdentifiedProgressChanged;

            this.MaxFrameSize = CronosCameraAPI.GetMaxFrameSize(Ip);
            this.Aoi = new Rectangle(0, 0, this.MaxFrameSize.Width, this.MaxFrameSize.Height);
            this.IsOpen = true;
        }

        /// <summary>
        /// Decodes an encoded image from the camera into a new frame holding an RGB copy of 3 bytes
        /// per pixel and a one-byte-per-pixel greyscale plane; the caller receives the new
        /// reference.
        /// </summary>
        private CountedRef<CameraFrameData> ByteImageToCountedRef(byte[] image)
        {
            using (var ms = new System.IO.MemoryStream(image)) {
                using (var bmp = new System.Drawing.Bitmap(ms)) {
                    int width = bmp.Width;
                    int height = bmp.Height;

                    var result = CameraFrameData.CreateCountedRef(width, height, withRgb: true);

                    var bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), 
                                        System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);
                    try {
                        var image0 = new AForge.Imaging.UnmanagedImage(bmpData);
                        System.Runtime.InteropServices.Marshal.Copy(image0.ImageData, result.Value.RgbData,
                                            0, width * height * 3);
                        
                        // A luma-weighted greyscale of the locked pixels fills Data.
                        var imageGrey = new AForge.Imaging.Filters.Grayscale(0.299, 0.587, 0.113).Apply(image0);
                        System.Runtime.InteropServices.Marshal.Copy(imageGrey.ImageData, result.Value.Data, 
                                            0, width * height);
                    }
                    finally {
                        // Unlocking in finally releases the bitmap lock even when a copy throws.
                        bmp.UnlockBits(bmpData);
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Runs on the grabber's reading task once per complete frame; the wall-clock and
        /// performance-counter timestamps are taken before any check.
        /// </summary>
        private void Grabber_IdentifiedProgressChanged(object sender, IdentifiedProgressEventArgs e)
        {
            var dt = DateTime.Now;
            var tt = DomainTools.PerfCounter.Instance.Seconds;

            if (_grabber.CurrentFrame == null) return;
            _frameCount++;

            if (!IsRunning) return;  // do not run event while closing camera...

            var info = new CameraFrameInfo(_frameCount, dt, tt);
            var frame = _grabber.CurrentFrame;

            this.PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(info, frame));
            // Released only after the event call returns.
            frame.DisposeIfValid();
        }

        /// <summary>
        /// Throws if not open; drops the grabber so the next OpenCamera builds a fresh one.
        /// </summary>
        public override void CloseCamera()
        {
            if (!this.IsOpen)
                throw new InvalidOperationException("Camera device is not open!");

            if (_grabber != null)
            {
                _grabber.Dispose();
                _grabber = null;
            }

            this.IsOpen = false;
        }

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get {
                return new DeviceCameraInfo(
                    ActiveCameraDeviceBrandType.Chronos, SerialNumber, true, Name, false, 0);
            }
        }

        /// <summary>
        /// Reports that FPS may be changed while the camera is running.
        /// </summary>
        protected override bool CanSetFpsWhileRunning => true;

        /// <summary>
        /// The same feature set applies whether the camera is open or running.
        /// </summary>
        public override CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get { return SupportedFeaturesWhenRunning; }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenRunning {
            get
            {
                return CameraSupportedFeature.ShutterMs
                     | CameraSupportedFeature.GainIso
                     | CameraSupportedFeature.ConfigurationDialog
                     | CameraSupportedFeature.AoiPosition
                     ;
            }
        }

        /// <summary>
        /// Negative readings fall back to the cached values; a zero reading leaves Value or Maximum
        /// at the DecimalValueAndRange default, and Minimum is always _fpsMinimmum. Only a non-zero
        /// actual FPS updates FpsActual.
        /// </summary>
        protected override DecimalValueAndRange GetFps() {
            DecimalValueAndRange result = new DecimalValueAndRange();

            var actualFps = CronosCameraAPI.GetActualFps(Ip);
            var maximalFps = CronosCameraAPI.GetMaximalFps(Ip);

            if (actualFps < 0) actualFps = _lastValidReturned_actualFps;
            else _lastValidReturned_actualFps = actualFps;

            if (maximalFps < 0) maximalFps = _lastValidReturned_maximalFps;
            else _lastValidReturned_maximalFps = maximalFps;

            if (actualFps != 0) {
                result.Value = actualFps;
                FpsActual = actualFps;
            }

            if (maximalFps != 0) {
                result.Maximum = maximalFps;
            }

            result.Minimum = _fpsMinimmum;

            return result;
        }

        /// <summary>
        /// Clamps into the range from _fpsMinimmum to the camera maximum, e.g. 30 becomes 60, and
        /// 5000 with a maximum of 4000 becomes 4000; a negative maximum with no cached value gives
        /// a cap of 0 and so sends 0.
        /// </summary>
        protected override void SetFpsToCamera(decimal fps) {
            var maxFps = CronosCameraAPI.GetMaximalFps(Ip);
            if (maxFps < 0) maxFps = _lastValidReturned_maximalFps;
            else _lastValidReturned_maximalFps = maxFps;

            decimal fpsValue = Math.Min(Math.Max(fps, _fpsMinimmum), maxFps);

            CronosCameraAPI.SetFps(Ip, fpsValue);
            FpsActual = fpsValue;

            // Re-sends the last known exposure, normalised against the exposure range read after
            // the FPS change.
            ShutterMs = new DecimalValueAndRange { Value = ExposureValActual };

            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        /// <summary>
        /// The camera reports exposure as a fraction between its minimum and maximum; the getter
        /// scales both readings down by 1,000,000 and interpolates, e.g. fraction 0.5 with readings
        /// 10 and 1010 gives 0.5 × (0.00101 − 0.00001) + 0.00001 = 0.00051.
        /// </summary>
        public override DecimalValueAndRange ShutterMs {
            get {
                var actualExposure = CronosCameraAPI.GetActualNormalizedExposure(Ip);
                var maximalExposure = CronosCameraAPI.GetMaximalExposure(Ip);       // exposure time in microseconds (µs)
                var minimalExposure = CronosCameraAPI.GetMinimalExposure(Ip);

                if (actualExposure < 0) actualExposure = _lastValidReturned_actualNormalizedExposure;
                else _lastValidReturned_actualNormalizedExposure = actualExposure;

                if (maximalExposure < 0) maximalExposure = _lastValidReturned_maximalExposure;
                else _lastValidReturned_maximalExposure = maximalExposure;

                if (minimalExposure < 0) minimalExposure = _lastValidReturned_minimalExposure;
                else _lastValidReturned_minimalExposure = minimalExposure;

                maximalExposure /= 1000000; // convert into milliseconds
                minimalExposure /= 1000000; // convert into milliseconds

                decimal exposureActualValue = actualExposure * (maximalExposure - minimalExposure) + minimalExposure;
                // Cached so SetFpsToCamera and the Aoi setter can send it back.
                ExposureValActual = exposureActualValue;

                return new DecimalValueAndRange {
                    Value = exposureActualValue, Minimum = minimalExposure, Maximum = maximalExposure
                };
            }

            // Scales the request by 1,000,000, subtracts the minimum reading, divides by the
            // maximum reading and clamps the result to 0..1 before sending.
            set {
                var maximalExposure = CronosCameraAPI.GetMaximalExposure(Ip);       // exposure time in microseconds (µs)
                var minimalExposure = CronosCameraAPI.GetMinimalExposure(Ip);

                if (maximalExposure < 0) maximalExposure = _lastValidReturned_maximalExposure;
                else _lastValidReturned_maximalExposure = maximalExposure;

                if (minimalExposure < 0) minimalExposure = _lastValidReturned_minimalExposure;
                else _lastValidReturned_minimalExposure = minimalExposure;

                // Keeps the requested value even when the normalised value is clamped below.
                ExposureValActual = value.Value;

                decimal val = (value.Value * 1000000);  // hodnotu exposure z milliu do mikro pro camera API
                val = (val - minimalExposure) / maximalExposure;
                val = Math.Min(1, Math.Max(0.0m, val));

                CronosCameraAPI.SetNormalizedExposure(Ip, val);
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }

        /// <summary>
        /// A negative reading falls back to the cached gain; GainActual changes only here, not in
        /// the setter.
        /// </summary>
        public override DecimalValueAndRange GainIso {
            get {

                var gain = CronosCameraAPI.GetCurrentGain(Ip);
                if (gain < 0) gain = _lastValidReturned_currentGain;
                else _lastValidReturned_currentGain = gain;

                GainActual = gain;

                return new DecimalValueAndRange {
                    Value = gain, Minimum = _sensorMinGain, Maximum = _sensorMaxGain
                };
            }

            set {
                // Clamps the request into the sensor gain range before sending it.
                var proposedGain = Math.Min(_sensorMaxGain, Math.Max(_sensorMinGain, value.Value));
                CronosCameraAPI.SetCurrentGain(Ip, proposedGain);

                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }

        /// <summary>
        /// A negative width marks a failed read, and the last valid rectangle is returned instead.
        /// </summary>
        public override Rectangle Aoi { 
            get {

                var aoi = CronosCameraAPI.GetAoi(Ip);

                if (aoi.Width < 0) aoi = _lastValidReturned_aoi;
                else _lastValidReturned_aoi = aoi;

                return aoi;
            }
            set {
                // Sizes are rounded down to the sensor increment, then clamped, e.g. width 650
                // with increment 16 and range 192–1280 gives 640. Offsets are rounded down the
                // same way and capped so the AOI fits, e.g. X 700 with width 640 on a 1280 sensor
                // gives min(688, 640) = 640.
                var xNew = Math.Max(Math.Min((value.Width / _sensorHIncrement) * _sensorHIncrement, _sensorHMax), _sensorHMin); // width
                var yNew = Math.Max(Math.Min((value.Height / _sensorVIncrement) * _sensorVIncrement, _sensorVMax), _sensorVMin);   // height

                var xNewOffset = Math.Min(((value.X / _sensorHIncrement) * _sensorHIncrement), _sensorHMax-xNew); // width
                var yNewOffset = Math.Min(((value.Y / _sensorVIncrement) * _sensorVIncrement), _sensorVMax-yNew);

                Rectangle aoi = new Rectangle { Width = xNew, Height = yNew, Y = xNewOffset, X = yNewOffset };
                CronosCameraAPI.SetAoi(Ip, aoi);
                // FPS, gain and exposure are re-sent from the cached values after the geometry
                // change.
                CronosCameraAPI.SetFps(Ip, FpsActual);
                CronosCameraAPI.SetCurrentGain(Ip, GainActual);
                ShutterMs = new DecimalValueAndRange { Value = ExposureValActual };

                // Frame capacity is re-read after the AOI change, with the same fallback to 1000
                // as the constructor.
                var cameraMaxFrames = CronosCameraAPI.GetCameraMaxFrames(Ip);
                this.MaxSequenceLength = cameraMaxFrames > 0 ? cameraMaxFrames : 1000;

                // Restarts the reader only if it is running, since the raw frame size depends on
                // width and height.
                _grabber.UpdateFrameResolution(xNew, yNew);

                FirePropertyChanged(LiveCameraPropertyName.Aoi);
            }
        }

        /// <summary>
        /// Camera live output starts before the grabber connects; until IsRunning is set, the frame
        /// handler counts frames without raising events.
        /// </summary>
        protected override void OnRequestStart()
        {
            CronosCameraAPI.StartLiveDisplay(Ip);
            _grabber.Start(_lastValidReturned_aoi.Width, _lastValidReturned_aoi.Height);
            IsRunning = true;
        }

        /// <summary>
        /// Stop throws if the grabber is not running.
        /// </summary>
        protected override void OnRequestStop()
        {
            _grabber.Stop();
            IsRunning = false;
        }

        protected override void Release() {
            if (ReadyCameraRecordingThread != null  && ReadyCameraRecordingThread.IsAlive) {
                ReadyCameraRecordingThread.Abort();  // control when finished disposing at controller...
            }
            if (TriggerCameraRecordingThread != null && TriggerCameraRecordingThread.IsAlive) {
                TriggerCameraRecordingThread.Abort();  // control when finished disposing at controller...
            }
        }

        /// <summary>
        /// No hardware sync mode is offered, and every sync setter except SetSyncOff throws
        /// NotImplementedException.
        /// </summary>
        public CameraSyncMode SupportedSyncModes => CameraSyncMode.None;

        public void SetFwBusSyncOn(bool broadcast) {
            throw new NotImplementedException();
        }

        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars) {
            throw new NotImplementedException();
        }

        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars) {
            throw new NotImplementedException();
        }

        public void SetExternalSyncOn(SlaveCameraTriggerParameters extPars) {
            throw new NotImplementedException();
        }

        public void SetSyncOff() { }

        /// <summary>
        /// Frame capacity of the camera, set at construction and after each AOI change.
        /// </summary>
        public int MaxSequenceLength { get; set; }

        /// <summary>
        /// Arms recording: stores the lengths, derives the trigger delay, ends earlier helper
        /// threads, starts camera recording and starts a thread that waits for the recording to
        /// end.
        /// </summary>
        public void ReadyCameraRecording(int sequenceLength, int preTriggerLength)
        {
            long frameRate = (long)FpsActual;
            FramesOffsetForTriggerWhileRecording = 0;

            _sequenceLength = sequenceLength;
            _preTriggerLength = preTriggerLength;

            // FPS is truncated to whole frames, e.g. 1000 frames at 500 fps gives a 2000 ms delay.
            _sequenceLengthMs = 1000 * sequenceLength / frameRate;
            
            if (ReadyCameraRecordingThread != null && ReadyCameraRecordingThread.IsAlive) {
                ReadyCameraRecordingThread.Abort();  // control when finished disposing at controller...
            }
            if (TriggerCameraRecordingThread != null && TriggerCameraRecordingThread.IsAlive) {
                TriggerCameraRecordingThread.Abort();  // control when finished disposing at controller...
            }

            CronosCameraAPI.StartRecording(Ip);
            ReadyCameraRecordingThread = new Thread(RecordCheckerThread);
            ReadyCameraRecordingThread.Start();
        }

        public bool ShadingSupported { get { return false; } }

        /// <summary>
        /// Returns at once; the thread waits the delay set by ReadyCameraRecording, then stops
        /// camera recording.
        /// </summary>
        public void TriggerCameraRecording() {

            if (TriggerCameraRecordingThread != null && TriggerCameraRecordingThread.IsAlive) {
                TriggerCameraRecordingThread.Abort();  // control when finished disposing at controller...
            }

            TriggerCameraRecordingThread = new Thread(TriggerThread);
            TriggerCameraRecordingThread.Start();
        }

        public void CancelCameraRecording() {
             CronosCameraAPI.StopRecording(Ip);
        }

        /// <summary>
        /// Switches to playback, seeks to the requested index shifted by the trigger offset and
        /// fetches that frame as an encoded image, e.g. with an offset of 200, frame 0 reads buffer
        /// position 200.
        /// </summary>
        public CountedRef<CameraFrameData> RetrieveHsFrame(int frameNum)
        {
            CronosCameraAPI.StartPlayback(Ip);
            int frameNumber = frameNum + (int) FramesOffsetForTriggerWhileRecording;
            CronosCameraAPI.SetPlaybackPosition(Ip, frameNumber);
            var image = CronosCameraAPI.ChronosRequest(Ip, CronosCameraAPI.ChronosGetRequestsTypes.GetFrame);
            return ByteImageToCountedRef(image); 
        }

        /// <summary>
        /// Blocks until the camera reports that recording ended and how many frames it holds. Only
        /// the last pre-trigger plus sequence frames stay addressable: 5000 frames with 500
        /// pre-trigger and 1000 sequence give an offset of 3500 and report 1500, while 800 frames
        /// give an offset of 0 and report 800.
        /// </summary>
        private void RecordCheckerThread() {

            var frames = CronosCameraAPI.WaitForRecordingEnd(Ip);
            int framesToCalculate = _preTriggerLength + _sequenceLength;
            FramesOffsetForTriggerWhileRecording = Math.Max(frames-framesToCalculate, 0);
            long framesShifted = frames - FramesOffsetForTriggerWhileRecording;

            FramesExposed?.Invoke(this, new FramesExposedEventArgs((int)framesShifted));
        }

        private void TriggerThread() {
            // Waits the delay computed by ReadyCameraRecording, so that method must run first.
            Thread.Sleep((int)_sequenceLengthMs);
            CancelCameraRecording();
        }

        public event EventHandler<FramesExposedEventArgs> FramesExposed;

        /// <summary>
        /// Written by the checker thread and read through IsDownloaded.
        /// </summary>
        private bool _downloaded = false;
        private void DownloadReportThread() { _downloaded = CronosCameraAPI.WaitForFileSaveEnd(Ip); }

        /// <summary>
        /// Starts the checker before requesting the copy; the count is inclusive, e.g. frames 10 to
        /// 19 send 10 frames starting at 10 plus the trigger offset.
        /// </summary>
        public void DownloadToSmb(int startFrame, int endFrame, string fileName)
        {
            _downloaded = false;
            Thread downReportChecker = new Thread(DownloadReportThread); downReportChecker.Start();
            CronosCameraAPI.StartDownloadToSmb(Ip, startFrame + (int)FramesOffsetForTriggerWhileRecording, endFrame-startFrame+1, fileName);
        }

        public bool IsDownloaded { get { return _downloaded; } }

        public int PlaybackPosition { get { return CronosCameraAPI.GetPlaybackPosition(Ip); } }
    }

    /// <summary>
    /// Background runner whose own job only idles until interrupted, while frames are read in a
    /// separate task started by StartFFmpeg.
    /// </summary>
    internal class ChronosCameraGrabber : BackgroundRunner
    {
        /// <summary>
        /// Together these end a reading loop: each StartFFmpeg takes a new generation number, so a
        /// loop from an earlier start exits on its next check even after _stop is set back to
        /// false.
        /// </summary>
        bool _stop;
        volatile int _generation;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string Ip { get; set; }

        /// <summary>
        /// Replaced by each complete frame and read by the camera's progress handler.
        /// </summary>
        public CountedRef<CameraFrameData> CurrentFrame { get; private set; }
        
        readonly System.Diagnostics.Stopwatch _frameRefreshStopwatch = new System.Diagnostics.Stopwatch();

        public ChronosCameraGrabber(string ip) : 
            base("ChronosCameraGrabber", false)
        {
            Ip = ip;
            _frameRefreshStopwatch.Start();
        }

        public void UpdateFrameResolution(int width, int height) {

            if (IsTaskRunning) {
                this.Stop();
                this.Start(width, height);
            }
        }

        /// <summary>
        /// Being async void, it returns at its first await, so Start does not wait for the reading
        /// task.
        /// </summary>
        private async void StartFFmpeg(string url, int width, int height) {


            // For 640 × 480 this is 460800 bytes per frame.
            int rawFrameSize = width * height * 3 / 2; // YUV 4:2:0 format (12 bits per pixel)

            _stop = false;
            int generation = ++_generation;

            await Task.Run(() => {
                // Quotes in the URL are escaped; ffmpeg writes raw yuv420p frames at 10 per second
                // to standard output.
                using (System.Diagnostics.Process ffmpeg = new System.Diagnostics.Process {
                           StartInfo = {
                               FileName = "ffmpeg",
                               Arguments = $"-i \"{url.Replace("\"", "\\\"")}\" -r 10 -f image2pipe -pix_fmt yuv420p -vcodec rawvideo -",
                               RedirectStandardOutput = true,
                               UseShellExecute = false,
                               CreateNoWindow = true
                           }
                       }) {
                    ffmpeg.Start();

                    byte[] frameBuffer = new byte[rawFrameSize];

                    while (true) {
                        int bytesRead = 0;
                        // Fills one frame by repeated reads, since a pipe read can return fewer
                        // bytes than requested.
                        while (bytesRead < rawFrameSize) {

                            if (_stop || generation != _generation) break;
                            int result = ffmpeg.StandardOutput.BaseStream.Read(frameBuffer, bytesRead, rawFrameSize - bytesRead);
                            if (result == 0)
                                break; // Stream ended
                            bytesRead += result;
                        }
                        
                        if (_stop || generation != _generation) return;

                        // A full buffer becomes a frame and a progress report; a partial buffer
                        // means the stream ended mid-frame and is logged; zero bytes ends the
                        // loop.
                        if (bytesRead == rawFrameSize) {
                            var frame = CronosCameraAPI.ConvertFrameToCountedRef(frameBuffer, width, height);
                        
                            CurrentFrame = frame;
                            this.ReportIdentifiedProgress(0);
                        } else if (bytesRead > 0) {
                            Console.WriteLine($"Partial frame received: {bytesRead} bytes");
                        } else {
                            break;
                        }
                    }

                    Console.WriteLine("Stream ended.");
                }
            });
        }

        /// <summary>
        /// Throws if already running; starts the base runner, then the ffmpeg reader on the
        /// camera's RTSP address.
        /// </summary>
        public void Start(int width, int height)
        {
            if (this.IsTaskRunning) {
                throw new InvalidOperationException("Grabbing is already running.");
            }

            base.StartAsync();
            StartFFmpeg("rtsp://" + Ip + "/", width, height);
        }

        /// <summary>
        /// Throws if not running; sets the flag checked by the reading loop, then interrupts the
        /// runner.
        /// </summary>
        public void Stop()
        {
            if (!this.IsTaskRunning) {
                throw new InvalidOperationException("Grabber is not running.");
            }

            _stop = true;
            this.InterruptJob(true);
        }

        /// <summary>
        /// Only waits, checking for an interrupt every 100 ms.
        /// </summary>
        protected override void DoRunnerJob()
        {
            while (!this.InterruptRequested) {
                Thread.Sleep(100);
            }
        }
    }
}
