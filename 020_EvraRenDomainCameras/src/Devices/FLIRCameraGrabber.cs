/*
 * Runs a background loop that grabs frames from a thermal camera and turns each one into an 8-bit
 * grey image in FrameData, with frame number and timestamps published alongside.
 * SetTemperatureRange must be called before StartGrabLoop, which starts DoRunnerJob on the base
 * runner's worker; StopGrabLoop interrupts it and waits for it to finish. A non-degenerate range
 * maps each pixel's temperature linearly between its bounds. A range whose Min equals Max switches
 * to automatic contrast, which stretches the raw adjusted data between histogram cut points. The
 * output buffer, temperature buffer and histogram are reused between frames and reallocated only
 * when the pixel count changes.
 */
using System;
using EvraRen.Utilities;
using log4net;
using tc.cam.net;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices
{
    class FLIRCameraGrabber : BackgroundRunner
    {
        public FLIRCameraGrabber(tc.cam.net.Camera camera)
            : base("FLIRCameraGrabber", false)
        {
            _camera = camera;
        }

        public int FrameNumber { get; private set; }

        public DateTime TimestampDateTime { get; private set; }
        public double ComputerTimeSeconds { get; private set; }
        public double TimestampSeconds { get; private set; }

        public Byte[] FrameData { get; private set; }

        public void SetTemperatureRange(RangeD tempRange)
        {
            _tempRange = tempRange;
        }

        public void StartGrabLoop()
        {
            if (_tempRange == null)
                throw new InvalidOperationException("Please set temperature range first!");

            StartAsync();
        }

        public void StopGrabLoop()
        {
            InterruptJob(waitToFinish: true);
        }

        protected override void DoRunnerJob()
        {
            // Repeated grab failures log one warning; _grabFailed is cleared by the next
            // successful grab, so a later failure warns again.
            while (!InterruptRequested)
            {
                if (!_camera.GrabFrame())
                {
                    if (!_grabFailed)
                    {
                        Log.Warn("FLIR camera grabber: GrabFrame() failed!");
                        _grabFailed = true;
                    }
                    continue;
                }

                _grabFailed = false;

                // The bounds are read once per frame so every pixel of one frame is scaled with
                // the same pair.
                Double tMin = _tempRange.Min;
                Double tMax = _tempRange.Max;

                ComputerTimeSeconds = PerfCounter.Instance.Seconds;

                FrameInfo info = _camera.GetFrameInfo(0);

                FrameNumber = (int)info.frame;

                TimestampDateTime = new DateTime(info.time.Year, info.time.Month, info.time.Day,
                                                 info.time.Hour, info.time.Minute, info.time.Second,
                                                 info.time.Millisecond);

                // Seconds since the start of the year: for 3 February 01:00:00.5, Day contributes
                // 2 × 86400, Hour 3600, Millisecond 0.5, and the month loop below adds January's
                // 31 days.
                TimestampSeconds = info.time.Microsecond * 1E-6 +
                                   info.time.Millisecond * 1E-3 +
                                   info.time.Second +
                                   info.time.Minute * 60 +
                                   info.time.Hour * 3600 +
                                   (info.time.Day - 1) * 86400;

                for (int m = 1; m < info.time.Month; ++m)
                    TimestampSeconds += DateTime.DaysInMonth(info.time.Year, m) * 86400;

                // Equal bounds, within Single.Epsilon, would divide by zero in ProcessFinalData
                // and select automatic contrast instead.
                if (Math.Abs(tMin - tMax) > Single.Epsilon)
                {
                    ProcessFinalData(tMin, tMax);
                }
                else
                {
                    // A frame without 16-bit adjusted data is skipped, and no progress is reported
                    // for it.
                    if (!(_camera.Adjusted is UInt16[]))
                        continue;

                    ProcessAdjustedData();
                }
                ReportIdentifiedProgress(0.0);
            }
        }

        /// <summary>
        /// Clips about 0.03 % of pixels at each end of the histogram and stretches the rest to
        /// 0..255. For 307200 pixels the threshold is 92. If the cuts give min 1000 and max 2020,
        /// the multiplier is 0.25, and a pixel of 1500 becomes 125.
        /// </summary>
        private void ProcessAdjustedData()
        {
            ushort minValue = 0;
            ushort maxValue = 65535;

            // The histogram has one bin per ushort value, so any data[i] is a valid index.
            for (int i = 0; i < 65536; ++i)
                _hist[i] = 0;

            var data = (UInt16[])_camera.Adjusted;
            for (int i = 0; i < data.Length; ++i)
                _hist[data[i]]++;

            uint threshold = (uint)(data.Length * 0.0003);
            ulong sum = 0;

            for (int i = 0; i < 65535; ++i)
            {
                sum += _hist[i];
                if (sum > threshold)
                {
                    // The low cut is the bin after the one where the running count first exceeds
                    // the threshold. If no bin qualifies, it stays 0.
                    minValue = (ushort)(i + 1);
                    break;
                }
            }

            sum = 0;
            for (int i = 65535; i > 0; --i)
            {
                sum += _hist[i];
                if (sum > threshold)
                {
                    // If the low and high cuts meet, maxValue - minValue can be zero or negative,
                    // and the multiplier is then set to zero.
                    maxValue = (ushort)(i - 1);
                    break;
                }
            }

            double multiplier = maxValue > minValue ? byte.MaxValue / (double)(maxValue - minValue) : 0.0;
            if (FrameData == null || FrameData.Length != data.Length)
                FrameData = new byte[data.Length];
            for (int i = 0; i < data.Length; ++i)
                FrameData[i] = (byte)((Math.Min(Math.Max(minValue, data[i]), maxValue) - minValue) * multiplier);
        }

        /// <summary>
        /// Converts temperature to grey linearly, clamped to 0..255. With tMin 20 and tMax 40, a
        /// pixel at 30 gives 127.5 and is stored as 127.
        /// </summary>
        private void ProcessFinalData(double tMin, double tMax)
        {
            GetTempDataFromFinal();

            if (FrameData == null || FrameData.Length != _tempData.Length)
                FrameData = new byte[_tempData.Length];

            for (int i = 0; i < _tempData.Length; ++i)
            {
                double pixelValue = byte.MaxValue * (_tempData[i] - tMin) / (tMax - tMin);
                pixelValue = Math.Min(Math.Max(pixelValue, byte.MinValue), byte.MaxValue);
                FrameData[i] = (byte)pixelValue;
            }
        }

        /// <summary>
        /// Copies the camera's final image into a double buffer whatever its numeric element type.
        /// An element type not listed leaves the buffer as it was.
        /// </summary>
        private void GetTempDataFromFinal()
        {
            if (_tempData == null || _tempData.Length != _camera.Final.Length)
                _tempData = new double[_camera.Final.Length];

            switch (_camera.Final)
            {
                case sbyte[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case byte[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case Int16[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case UInt16[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case Int32[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case UInt32[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case Int64[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case UInt64[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case float[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
                case double[] data:
                    for (int i = 0; i < _camera.Final.Length; ++i)
                        _tempData[i] = data[i];
                    break;
            }
        }

        private readonly Camera _camera;
        private bool _grabFailed = false;

        private double[] _tempData;
        private RangeD _tempRange;
        /// <summary>
        /// Reused by every automatic-contrast frame, which zeroes it before counting.
        /// </summary>
        private readonly uint[] _hist = new uint[65536];

        private readonly static ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
