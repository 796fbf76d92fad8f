using System;
using System.Drawing;

namespace EvraRen.Domain.Cameras.Tools
{
    public class AutoExposureComputer
    {
        public const double IdealIntensity = 130;
        // Never update the amount if the timestamp increases less than this between calls
        private const double MinimalTimestampUpdateIntervalSec = 0.5;
        // Promise that we will never output higher number than this
        // (you always should set this value noticably lower than unit's max, since IDS uEye online calib fails)
        private const double MaxAllowedExposureMs = 1000;

        private readonly double _maxExposureMs;
        private readonly double _minExposureMs;

        /// <summary>
        /// Starting at MinValue lets the first call with any finite timestamp pass the interval
        /// check.
        /// </summary>
        private double _lastTimestampSec = double.MinValue;

        public AutoExposureComputer(double minExposureMs, double maxExposureMs)
        {
            _minExposureMs = minExposureMs;
            // The upper bound never exceeds MaxAllowedExposureMs, whatever the caller passes.
            _maxExposureMs = Math.Min(maxExposureMs, MaxAllowedExposureMs);
        }

        public double? ComputeNewExposure(double timestampSec, CameraFrameData frameData, Rectangle? aoi, double currentExposureMs)
        {
            // Allow new recalibration only once per update interval
            if (timestampSec < _lastTimestampSec + MinimalTimestampUpdateIntervalSec)
            {
                return null;
            }
            // Only accepted calls move the window; rejected calls leave it unchanged.
            _lastTimestampSec = timestampSec;

            var result = ComputeNewExposureInternal(frameData, aoi, currentExposureMs);
            return Math.Min(Math.Max(result, _minExposureMs), _maxExposureMs);
        }

        private static double ComputeNewExposureInternal(CameraFrameData frameData, Rectangle? aoi, double currentExposureMs)
        {
            if (aoi == null || aoi.Value.IsEmpty)  // Will automatically compute on the whole frame
                aoi = new Rectangle(0, 0, frameData.Width, frameData.Height);

            var intensitySum = 0.0;
            var intensityCount = 0;
            // Both loops clip the region to the frame, so negative or oversized rectangles only
            // read pixels that exist.
            for (var y = Math.Max(0, aoi.Value.Y); y < Math.Min(aoi.Value.Y + aoi.Value.Height, frameData.Height); ++y)
            {
                // Data is read row-major with one value per pixel and a row stride equal to Width.
                var yOffset = y * frameData.Width;
                for (var x = Math.Max(0, aoi.Value.X); x < Math.Min(aoi.Value.X + aoi.Value.Width, frameData.Width); ++x)
                {
                    intensitySum += frameData.Data[yOffset + x];
                    ++intensityCount;
                }
            }

            if (intensityCount == 0)
                return currentExposureMs;  // No pixels to measure, keep the current exposure
            var averageIntensity = intensitySum / intensityCount;
            // Handle the total dead case
            if (averageIntensity < 1.0)
            {
                // A frame averaging below 1 gives no usable ratio, so exposure jumps a hundredfold
                // and the caller's clamp caps it.
                return currentExposureMs * 100; // Increase the exposure anyway
            }

            // Exposure scales in proportion to brightness, so 10 ms at an average of 65 becomes 10
            // * 130 / 65 = 20 ms.
            return currentExposureMs * IdealIntensity / averageIntensity;
        }
    }
}
