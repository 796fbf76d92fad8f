using System;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public partial class ScenePointTracker
    {
        /// <summary>
        /// Tracker of the points of each camera's reference, in that camera (and, with estimates, in the next one).
        /// The points are numbered camera after camera. Creating it searches nothing, so there is nothing to cancel.
        /// </summary>
        unsafe public static ScenePointTracker Create(PointMapper pointMapper, SceneTrackingOptions options, SceneTrackingReference[] references, CancellationToken cancellationToken)
        {
            if (pointMapper == null) throw new ArgumentNullException(nameof(pointMapper));
            if (options == null) throw new ArgumentNullException(nameof(options));
            if (references == null) throw new ArgumentNullException(nameof(references));
            if (references.Length != pointMapper.NumberOfCameras)
                throw new ArgumentException("One reference is needed for each camera of the point mapper.", nameof(references));

            TemplateSize template = options.SequenceCorrelationOptions.TemplateSize;
            return new ScenePointTracker(dic.IScenePointTracker.CreateSequence(
                pointMapper.Native,
                references.Select(item => item.Image.Matrix).ToArray(),
                references.Select(item => item.Points).ToArray(),
                references.Select(item => item.EstimatesToNextCamera?.Select(ToArray).ToArray()).ToArray(),
                options.FirstAndLastCameraShareView,
                template.Width,
                template.Height,
                options.GetAreas()));
        }

        /// <summary>
        /// Tracker of points of the left image, found in the right image at their estimates (a null estimate: left only).
        /// </summary>
        unsafe public static ScenePointTracker CreateStereo(DicImage leftImage, DicImage rightImage, Point2<float>[] points, Point2<float>?[] rightEstimates, SceneTrackingOptions options, PointMapper pointMapper)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (rightEstimates == null) throw new ArgumentNullException(nameof(rightEstimates));
            if (options == null) throw new ArgumentNullException(nameof(options));
            if (pointMapper == null) throw new ArgumentNullException(nameof(pointMapper));
            if (points.Length != rightEstimates.Length)
                throw new ArgumentException("One estimate is needed for each point.", nameof(rightEstimates));

            TemplateSize template = options.SequenceCorrelationOptions.TemplateSize;
            return new ScenePointTracker(dic.IScenePointTracker.CreateStereo(
                pointMapper.Native, leftImage.Matrix, rightImage.Matrix, points, rightEstimates, template.Width, template.Height, options.GetAreas()));
        }

        /// <summary>
        /// Tracker of the dividers of the gauge line, projected into each camera's reference image.
        /// </summary>
        unsafe public static ScenePointTracker CreateTensileTestingTracker(TensileTrackingOptions options, PointMapper pointMapper, DicImage[] images, DividedLine dividedLine)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            if (pointMapper == null) throw new ArgumentNullException(nameof(pointMapper));
            if (images == null) throw new ArgumentNullException(nameof(images));
            if (dividedLine == null) throw new ArgumentNullException(nameof(dividedLine));

            TemplateSize template = options.SceneOptions.SequenceCorrelationOptions.TemplateSize;
            return new ScenePointTracker(dic.IScenePointTracker.CreateTensile(
                pointMapper.Native, images.Select(item => item.Matrix).ToArray(), dividedLine.Points,
                options.TrackerParams?.RelativeRequiredSections ?? 0, template.Width, template.Height));
        }

        /// <summary>
        /// Finds the points in the next images (one per camera); a cancelled step leaves the points it did not reach as they were.
        /// </summary>
        unsafe public void ComputeNext(DicImage[] images, CancellationToken cancellationToken)
        {
            if (images == null) throw new ArgumentNullException(nameof(images));
            GetNative()->ComputeNext(images.Select(item => item.Matrix).ToArray(), () => cancellationToken != null && cancellationToken.IsCancellationRequested);
        }

        /// <summary>Scene positions of the points; null where a point is lost.</summary>
        unsafe public Point3<double>?[] GetCurrentPositions()
        {
            return GetNative()->GetCurrentPositions();
        }

        /// <summary>Standard deviations of the scene positions.</summary>
        unsafe public Point3<double>[] GetCurrentPositionsDeviations()
        {
            return GetNative()->GetCurrentPositionsDeviations();
        }

        /// <summary>Image positions of the points in the camera; null where a point is lost.</summary>
        unsafe public Point2<float>?[] GetCurrentImagePositions(uint camera)
        {
            return GetNative()->GetCurrentImagePositions((int)camera);
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.IScenePointTracker* native = this.m_native;
            if (native != null)
                Utils.delete_DigitalImageCorrelation_ScenePointTracker_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }

        private static double[] ToArray(Transformation2D transformation)
        {
            return transformation == null
                ? null
                : Enumerable.Range(0, 9).Select(i => transformation.Get(i / 3, i % 3)).ToArray();
        }
    }
}
