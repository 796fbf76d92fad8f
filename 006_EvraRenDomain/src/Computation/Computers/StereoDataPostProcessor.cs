/*
 * Produces stereo scene data. Each left and right image point pair is triangulated to a 3D
 * location in mm, converted into the configured coordinate system, and passed through the base
 * class's calibration and filter. The constructor does this once for the initial image data,
 * treating it as a finished batch, and sets up post-correlation and stress data. Process repeats
 * the steps for each new pair of image data. The coordinate system reference is copied on
 * construction and released in Dispose.
 */
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Scene data computer for stereo data.
    /// </summary>
    internal class StereoDataPostProcessor : SceneDataComputer, ISceneDataPostProcessor, IDisposable
    {
        private readonly CountedRef<CoordinateSystem3D> _coordSystem3D;
        private readonly StereoTriangulator _stereoTriangulator;

        public StereoDataPostProcessor(
            ReferenceTrackedData referenceInfo, ImageTrackedData leftComputedImageData,
            ImageTrackedData rightComputedImageData, CountedRef<CoordinateSystem3D> coordSystem3D,
            CalibrationInfo cameraCalibration, MeasuredData measuredData, IPointFilter pointFilter,
            IMeasurementCalibration measurementCalibration) :
            base(referenceInfo, pointFilter, measurementCalibration)
        {
            if (leftComputedImageData == null)
            {
                throw new ArgumentNullException("leftComputedImageData");
            }
            if (rightComputedImageData == null)
            {
                throw new ArgumentNullException("rightComputedImageData");
            }
            if (coordSystem3D == null)
            {
                throw new ArgumentNullException("coordSystem3D");
            }
            if (measuredData == null)
            {
                throw new ArgumentNullException("measuredData");
            }
            // The copy belongs to this object and is disposed in Dispose.
            _coordSystem3D = coordSystem3D.Copy();
            // An enabled coordinate system without custom points is marked fixed on the copy.
            if (_coordSystem3D.Value.IsEnabled && (_coordSystem3D.Value.CustomPoints == null))
            {
                _coordSystem3D.Value.IsFixed = true;
            }
            _stereoTriangulator = new StereoTriangulator(cameraCalibration);
            // The order matters: scene data must exist before the post-correlation computer is
            // created from it, and stress values come last from the updated data. Passing true as
            // batchFinished lets a batching point filter produce output straight away.
            ReinitializeSceneData(GetPointsMmFromImageData(leftComputedImageData,
                rightComputedImageData), measuredData.ComputationTimestampSeconds, true);
            InitializePostCorrelationComputer(measuredData, true, null);
            UpdateComputedPostCorrelationData(leftComputedImageData, rightComputedImageData);
            UpdateStressValues(measuredData);
        }

        /// <summary>
        /// Gets the points in mm from image data.
        /// </summary>
        /// <param name="leftImageData">The left image data.</param>
        /// <param name="rightImageData">The right image data.</param>
        /// <returns>Array of points in mm.</returns>
        private DoublePoint[] GetPointsMmFromImageData(DeformedTrackedData leftImageData,
            DeformedTrackedData rightImageData)
        {
            // Point i of the left data and point i of the right data are triangulated as one
            // stereo pair, so both must list the points in the same order.
            DoublePoint[] leftErrorPoints = leftImageData.GetAllPoints(false);
            DoublePoint[] rightErrorPoints = rightImageData.GetAllPoints(false);
            DoublePoint[] computedLocationsMm =
                _stereoTriangulator.Triangulate(new DoublePoint[][]{leftErrorPoints, rightErrorPoints});
            return _coordSystem3D.Value.Convert(computedLocationsMm);
        }

        public void Process(IList<ImageTrackedData> computedImageData, MeasuredData measuredData, bool batchFinished)
        {
            // Exactly two non-null image data entries are required, with the left one at index 0
            // and the right one at index 1.
            if ((computedImageData == null) || (computedImageData.Any(item => item == null)) || (computedImageData.Count != 2))
            {
                throw new ArgumentException("computedImageData");
            }
            ImageTrackedData leftImageData = computedImageData[0];
            ImageTrackedData rightImageData = computedImageData[1];
            ReinitializeSceneData(GetPointsMmFromImageData(leftImageData, rightImageData),
                measuredData.ComputationTimestampSeconds, batchFinished);
            // Recompute takes the place of the constructor's initialization step. It runs with the
            // new scene data before the image data is reapplied and the stresses are updated.
            RecomputePostCorrelationData(measuredData);
            UpdateComputedPostCorrelationData(leftImageData, rightImageData);
            UpdateStressValues(measuredData);
        }

        public void Dispose()
        {
            _coordSystem3D.Dispose();
        }
    }
}
