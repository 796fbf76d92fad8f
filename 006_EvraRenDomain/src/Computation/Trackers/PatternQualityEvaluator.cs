/*
 * Rates how well image patterns at marker positions suit correlation tracking, using the latest
 * frame set through SetFrame. The single-position overload and the array overload both take a
 * local frame copy and pass it to one static evaluator. The static evaluator checks settings and
 * bounds, then asks the correlation library for a quality grade. The array overload takes a
 * majority vote over the grades. Each overload returns null when evaluation is switched off or
 * there is no frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Misc;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Quality = DigitalImageCorrelation.PatternAnalyzer.Quality;

namespace EvraRen.Domain.Computation.Trackers
{
    internal class PatternQualityEvaluator : IPatternQualityEvaluator, IDisposable
    {
        private readonly ThreadSafeFrameProvider _frameProvider = new ThreadSafeFrameProvider();

        public void Dispose()
        {
            _frameProvider.Dispose();
        }

        public Quality? EvaluateMarkerTemplate(DoublePoint position, Size templateSize, bool isWidthMarker, bool isInStereo)
        {
            using (var frame = _frameProvider.GetLocalFrameCopy())
            {
                return EvaluateMarkerTemplate(position, templateSize, isWidthMarker, isInStereo, frame.GetValueOrNull());
            }
        }

        public Quality? EvaluateMarkerTemplate(DoublePoint[] positions, Size templateSize, bool areInStereo)
        {
            using (var frame = _frameProvider.GetLocalFrameCopy())
            {
                var settings = SettingsLocator.Instance.GetSettings<DataTypes.Settings.ComputationSettings>();

                // Quality evaluation switched off, no frame, or no positions all give null rather
                // than a default grade.
                if (!settings.CorrelationParameters.EvaluatePatternQuality || frame == null ||  positions == null || positions.Length == 0)
                {
                    return null;
                }

                // Counts start at zero for each grade, so a position whose evaluation returns null
                // adds no vote.
                var votes = new Dictionary<Quality, int>() { { Quality.Bad, 0 }, { Quality.Medium, 0 }, { Quality.Good, 0 }, { Quality.Perfect, 0 } };

                foreach (var position in positions)
                {
                    var quality = EvaluateMarkerTemplate(position, templateSize, false, areInStereo, frame.GetValueOrNull());
                    if (quality.HasValue)
                    {
                        // WingedButReal votes are merged into Perfect.
                        votes[quality.Value == Quality.WingedButReal ? Quality.Perfect : quality.Value]++;
                    }
                }

                var bestQuality = Quality.Medium;
                var maxCount = 0;
                foreach (var quality in votes)
                {
                    // Only a strictly larger count replaces the current winner, so on a tie the
                    // first grade met while enumerating stays.
                    if (quality.Value > maxCount)
                    {
                        bestQuality = quality.Key;
                        maxCount = quality.Value;
                    }
                }

                // Returns null when no position produced a grade, for example when every position
                // is too close to the frame border.
                if (maxCount == 0)
                {
                    return null;
                }
                return bestQuality;
            }
        }
        
        public void SetFrame(CountedRef<CameraFrameData> frame)
        {
            _frameProvider.SetFrame(frame);
        }

        /// <summary>
        /// Returns null if evaluation is off, there is no frame, the position is invalid, or a full
        /// template size on either side of the position leaves the frame. For a 20 px wide
        /// template, X must be between 20 and the frame width minus 20.
        /// </summary>
        private static Quality? EvaluateMarkerTemplate(DoublePoint position, Size templateSize, bool isWidthMarker,
            bool isInStereo, CameraFrameData frame)
        {
            var settings = SettingsLocator.Instance.GetSettings<DataTypes.Settings.ComputationSettings>();    

            if (!settings.CorrelationParameters.EvaluatePatternQuality || frame == null || !position.IsValid ||
                position.X - templateSize.Width < 0 || position.X + templateSize.Width > frame.Width ||
                position.Y - templateSize.Height < 0 || position.Y + templateSize.Height > frame.Height)
            {
                return null;
            }

            // Width markers use the width-measurement correlation options; other markers use the
            // in-time tracking options.
            var options = isWidthMarker
                ? settings.WidthMeasurementParameters.WidthCorrelationParameters.ToDicOptions()
                : settings.CorrelationParameters.GetInTimeDicCorrelationOptions();
            options.TemplateSize = templateSize.ToTemplateSize();

            var quality = PatternAnalyzer.EstimateQuality(frame.GetDicImage(), position.ToPoint2(), options);

            // In stereo, the position is also rated with the between-camera options, and the lower
            // of the two grades by enum order is kept.
            if (isInStereo)
            {
                var options2 = settings.CorrelationParameters.GetBetweenCamerasDicCorrelationOptions();
                var quality2 = PatternAnalyzer.EstimateQuality(frame.GetDicImage(), position.ToPoint2(), options2);

                if (quality2 < quality)
                {
                    quality = quality2;
                }
            }

            return quality;
        }
    }
}
