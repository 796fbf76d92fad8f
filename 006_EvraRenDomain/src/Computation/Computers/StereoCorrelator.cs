/*
 * Finds where points seen by one camera appear in another camera's frame by digital image
 * correlation. Each camera has a frame provider that SetFrame fills. Correlate takes local copies
 * of a source and a destination frame, builds a correlator over the source points with the current
 * options and optional template polygons, and runs it against the destination image with per-point
 * transform estimates. ProcessResults then turns each correlation result or fallback estimate into
 * a destination point and a next estimate, clamping points that have no valid estimate into the
 * frame. Options come from the global computation settings and can be reread with
 * UpdateParameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using DigitalImageCorrelation;
using Sobriety.Geometry;
using EvraRen.Utilities;
using EvraRen.Domain.Misc;
using CorrelationOptions = DigitalImageCorrelation.CorrelationOptions;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Stereo correlator.
    /// </summary>
    internal class StereoCorrelator : IDisposable
    {
        /// <summary>
        /// One provider per camera index, created in the constructor; the valid index range for
        /// SetFrame and the source index of Correlate come from this array's length.
        /// </summary>
        private readonly ThreadSafeFrameProvider[] _frameProviders;
        /// <summary>
        /// Replaced in the constructor by UpdateParameters, so these default options are not the
        /// ones used for correlation.
        /// </summary>
        private CorrelationOptions _correlationParameters = new CorrelationOptions();

        public StereoCorrelator(int cameraCount, Size? customTemplateSize)
        {
            _frameProviders = new ThreadSafeFrameProvider[cameraCount];
            for (int i = 0; i < cameraCount; i++)
            {
                _frameProviders[i] = new ThreadSafeFrameProvider();
            }
            UpdateParameters(customTemplateSize);
        }

        /// <summary>
        /// Sets the current frame according to the camera index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="frame">The frame.</param>
        public void SetFrame(int index, CountedRef<Cameras.CameraFrameData> frame)
        {
            // Rejects indices outside the camera count before storing the frame.
            if ((index < 0) || (index >= _frameProviders.Length))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            _frameProviders[index].SetFrame(frame);
        }

        /// <summary>
        /// Updates parameters of the correlator.
        /// </summary>
        /// <param name="customTemplateSize">Size of the custom template.</param>
        public void UpdateParameters(Size? customTemplateSize)
        {
            // Reads the between-cameras options from the computation settings on each call, so a
            // later call picks up changed settings; a custom template size overrides the
            // configured one.
            ComputationSettings settings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
            _correlationParameters = settings.CorrelationParameters.GetBetweenCamerasDicCorrelationOptions();
            if (customTemplateSize != null)
            {
                _correlationParameters.TemplateSize = ((Size)customTemplateSize).ToTemplateSize();
            }
        }

        /// <summary>
        /// Correlates the specified points.
        /// </summary>
        /// <param name="sourcePoints">The source points.</param>
        /// <param name="includedTemplateBoundaries">The included template boundaries (null for whole frame).</param>
        /// <param name="excludedTemplateBoundaries">The excluded template boundaries.</param>
        /// <returns>
        /// New points of reference or default points if information is missing.
        /// </returns>
        public DoublePoint[] Correlate(int sourceFrameIndex, int destinationFrameIndex, 
            IReadOnlyList<DoublePoint> sourcePoints, IReadOnlyList<PerspectiveTransformMatrix?> estimates, 
            DoublePoint[][] includedTemplateBoundaries, DoublePoint[][] excludedTemplateBoundaries, 
            out PerspectiveTransformMatrix?[] newEstimates)
        {
            // The source index must be in range, and the points and estimates must be non-null
            // lists of equal length, since they are paired by index.
            if ((sourceFrameIndex < 0) || (sourceFrameIndex >= _frameProviders.Length))
            {
                throw new ArgumentOutOfRangeException("sourceFrameIndex");
            }
            if (sourcePoints == null)
            {
                throw new ArgumentNullException("sourcePoints");
            }
            if (estimates == null)
            {
                throw new ArgumentNullException("estimates");
            }
            if (sourcePoints.Count != estimates.Count)
            {
                throw new ArgumentException("Lengths of sourcePoints and estimates must match!");
            }
            ThreadSafeFrameProvider sourceFrameProvider = _frameProviders[sourceFrameIndex];
            ThreadSafeFrameProvider destinationFrameProvider = _frameProviders[destinationFrameIndex];
            // With a missing frame or no points, no correlation runs: the points array holds
            // default values and every new estimate is null.
            if (sourceFrameProvider.FrameIsNull || destinationFrameProvider.FrameIsNull || sourcePoints.Count == 0)
            {
                newEstimates = new PerspectiveTransformMatrix?[estimates.Count];
                return new DoublePoint[sourcePoints.Count];
            }
            Polygons polygons = null;
            // Template polygons are built only when included boundaries are given; missing
            // excluded boundaries become an empty set so the polygons can still be constructed.
            if (includedTemplateBoundaries != null)
            {
                Point2<int>[][] included = includedTemplateBoundaries.Select(item => item.ToArrayOfPoint2I()).ToArray();
                Point2<int>[][] excluded = (excludedTemplateBoundaries == null) ? null : excludedTemplateBoundaries.Select(item => item.ToArrayOfPoint2I()).ToArray();
                if (excluded == null)
                {
                    excluded = new Point2<int>[0][];
                }
                polygons = new Polygons(included, excluded);
            }
            // Works on local frame copies, each disposed together with the correlator when the
            // block ends.
            using (CountedRef<Cameras.CameraFrameData> sourceFrameData = sourceFrameProvider.GetLocalFrameCopy())
            using (CountedRef<Cameras.CameraFrameData> destFrameData = destinationFrameProvider.GetLocalFrameCopy())
            using (Correlator2D correlator = new Correlator2D(sourceFrameData.Value.GetDicImage(), sourcePoints.ToArrayOfPoint2(), _correlationParameters, polygons))
            {
                // Estimates are converted in input order, so result i belongs to source point i.
                Transformation2D[] estimatesArray = estimates.Select(item => item.ToDicTransformation(true)).ToArray();
                CorrelatedTransformation[] results = correlator.Compute(destFrameData.Value.GetDicImage(), estimatesArray);
                return ProcessResults(results, sourcePoints, estimates, destFrameData.Value.Size, out newEstimates);
            }
        }

        /// <summary>
        /// Processes the results of correlation.
        /// </summary>
        /// <param name="correlatedTransforms">The correlated transforms.</param>
        /// <param name="inputPoints">The input points.</param>
        /// <param name="estimates">The correlation estimates.</param>
        /// <returns>Points that have a new estimate assigned.</returns>
        private DoublePoint[] ProcessResults(
            IReadOnlyList<CorrelatedTransformation> correlatedTransforms, 
            IReadOnlyList<DoublePoint> inputPoints, 
            IReadOnlyList<PerspectiveTransformMatrix?> estimates,
            Size destinationFrameSize,
            out PerspectiveTransformMatrix?[] newEstimates)
        {
            if (correlatedTransforms == null)
            {
                throw new ArgumentNullException("correlatedTransforms");
            }
            if (inputPoints == null)
            {
                throw new ArgumentNullException("inputPoints");
            }
            if (estimates == null)
            {
                throw new ArgumentNullException("estimates");
            }
            if (correlatedTransforms.Count != inputPoints.Count)
            {
                throw new ArgumentException("Lengths of correlatedTransforms and inputPoints must match!");
            }
            if (inputPoints.Count != estimates.Count)
            {
                throw new ArgumentException("Lengths of inputPoints and estimates must match!");
            }
            int count = inputPoints.Count;
            DoublePoint[] ret = new DoublePoint[count];
            newEstimates = new PerspectiveTransformMatrix?[count];
            // Each point takes one of three cases. A correlation result maps the point and becomes
            // the next estimate. Otherwise, a prior estimate maps the point and is passed on
            // invalidated. Otherwise, the input point is kept and its next estimate stays null.
            for (int i = 0; i < count; i++)
            {
                CorrelatedTransformation transform = correlatedTransforms[i];
                PerspectiveTransformMatrix? estimate = estimates[i];
                if ((transform?.Value) != null)
                {
                    ret[i] = new DoublePoint(transform.Value * inputPoints[i].ToPoint2());
                    newEstimates[i] = new PerspectiveTransformMatrix(transform.Value);
                }
                else
                {
                    if (estimate != null)
                    {
                        ret[i] = estimate.Value.MapPoint(inputPoints[i]);
                        newEstimates[i] = estimate.Value.Invalidate();
                    }
                    else
                    {
                        ret[i] = inputPoints[i];
                    }
                }
                // Points without a valid next estimate are clamped into the destination frame;
                // with width 640, x of -3 becomes 0 and x of 700 becomes 639. This also covers
                // correlation results whose matrix is not valid.
                if (newEstimates[i] == null || (!newEstimates[i].Value.IsValid))
                {
                    ret[i] = new DoublePoint(
                        Math.Min(Math.Max(ret[i].X, 0), destinationFrameSize.Width - 1),
                        Math.Min(Math.Max(ret[i].Y, 0), destinationFrameSize.Height - 1));
                }
            }
            return ret;
        }

        public void Dispose()
        {
            // Disposes each camera's frame provider.
            _frameProviders.ForEach(item => item.Dispose());
        }
    }
}
