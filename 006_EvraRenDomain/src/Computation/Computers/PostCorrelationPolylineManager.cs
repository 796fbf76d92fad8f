/*
 * Computes a radius of curvature for a polyline probe, but only when the probe's selected values
 * include NormalRedialDisplacement. Each recompute fits a sphere by least squares to all of the
 * polyline's points and keeps the fitted radius. The image and real update calls both copy that
 * single stored radius onto the probe they receive. The constructor runs a first fit on the
 * reference polyline.
 */
using System;
using System.Linq;
using EvraRen.Domain.Computation.Regression;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationPolylineManager : IPostCorrelationPrimitiveManager
    {
        private readonly bool _computeRadius;
        /// <summary>
        /// Holds whatever NullableRadius returned, so it can be null. It also stays null when the
        /// radius is not requested.
        /// </summary>
        private double? _radiusOfCurvature;

        public PostCorrelationPolylineManager(ReferencePrimitiveBase primitiveInfo,
            DeformedPolylineProbe referencePolylineMm)
        {
            _computeRadius = primitiveInfo.SelectedValueTypes.Contains(GraphDataValueType.NormalRedialDisplacement);
            Recompute(referencePolylineMm);
        }

        void IPostCorrelationPrimitiveManager.Recompute(DeformedPrimitiveBase computedPrimitiveMm, IMeasuredData measuredData)
        {
            Recompute((DeformedPolylineProbe)computedPrimitiveMm);
        }

        public void UpdateReferenceInfo(ReferencePrimitiveBase referenceInfo)
        {
        }

        public void UpdateImageData(DeformedPrimitiveBase imageData, IMmToPxConverter vectorConverter)
        {
            UpdateData((DeformedPolylineProbe)imageData);
        }

        public void UpdateRealData(DeformedPrimitiveBase realData)
        {
            UpdateData((DeformedPolylineProbe)realData);
        }

        private void Recompute(DeformedPolylineProbe computedPolylineMm)
        {
            // When the radius is not requested, no fit runs and later updates write the unchanged
            // field onto the probe.
            if (!_computeRadius)
            {
                return;
            }

            var points = computedPolylineMm.GetAllPoints();
            // The error-to-radius ratio limit is read from settings on every recompute and passed
            // to the fit.
            var maximalAverageErrorToRadiusRatio = SettingsLocator.Instance
                .GetSettings<ComputationSettings>().FullFieldMeasurementParameters
                .MaximalSphereFitAverageErrorToRadiusRatio;
            var fit = LeastSquaresMethods.FastApproximatedLeastSquaresSphereFit(points, maximalAverageErrorToRadiusRatio, true);
            _radiusOfCurvature = fit.NullableRadius;
        }

        private void UpdateData(DeformedPolylineProbe polylineProbe)
        {
            polylineProbe.RadiusOfCurvature = _radiusOfCurvature;
        }
    }
}
