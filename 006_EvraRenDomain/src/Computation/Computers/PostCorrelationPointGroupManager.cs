/*
 * Tracks a group of points and derives one position and a rotation angle for the whole group. In
 * ExtractPositions, a deformation is fitted that maps the reference points onto the tracked
 * points. That deformation is applied to the reference position to give the new position, and its
 * rotation is recorded, unwrapped against the previous frame. RecomputeOtherValues reads the
 * AngleRadians written there, publishes it in radians and degrees, and feeds both units to
 * derivative computers for angular velocities. The output receives only the averages.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using Point2 = Sobriety.Geometry.Point2<float>;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationPointGroupManager : PostCorrelationPrimitiveManager<ReferencePointGroup, DeformedPointGroup>
    {
        /// <summary>
        /// Reference point group data in millimeter coordinates.
        /// </summary>
        private readonly DeformedPointGroup _referencePrimitiveDataMm;

        private readonly SimpleDerivativesComputer _angleDerivativesComputerRad;
        private readonly SimpleDerivativesComputer _angleDerivativesComputerDeg;
        /// <summary>
        /// Holds the unwrapped angle from the last successful frame, starting at zero. This lets
        /// the angle keep counting past plus or minus pi across full turns.
        /// </summary>
        private double _lastKnownAngle;

        internal PostCorrelationPointGroupManager(ReferencePointGroup primitiveInfo,
            DeformedPointGroup referencePrimitiveDataMm, IMeasuredData measuredData)
            : base(new[] { referencePrimitiveDataMm.Position },
                primitiveInfo.AllSupportedGraphDataValues, measuredData)
        {
            _referencePrimitiveDataMm = referencePrimitiveDataMm;
            _angleDerivativesComputerRad = new SimpleDerivativesComputer(new double?[] { 0 }, GraphDataValueType.Angle, GraphDataValueType.AngularVelocity, measuredData.ComputationTimestampSeconds, false);
            _angleDerivativesComputerDeg = new SimpleDerivativesComputer(new double?[] { 0 }, GraphDataValueType.AngleDeg, GraphDataValueType.AngularVelocityDeg, measuredData.ComputationTimestampSeconds, false);
        }

        protected override IReadOnlyList<DoublePoint> ExtractPositions(DeformedPointGroup computedPrimitiveMm)
        {
            // An invalid reference position, or any invalid point in either set, returns a single
            // invalid position. In that case the primitive's position and angle and
            // _lastKnownAngle are left unchanged.
            if (!_referencePrimitiveDataMm.Position.IsValid ||
                _referencePrimitiveDataMm.Points.Any(d => !d.IsValid) ||
                computedPrimitiveMm.Points.Any(d => !d.IsValid))
            {
                // Handle invalid values
                return new[] { DoublePoint.Invalid };
            }

            // The transformation is fitted in the XY plane from the reference points to the
            // tracked points. The resulting transformation maps any reference-frame point into the
            // current frame.
            var transformation = DeformationComputer.ComputeInXY(_referencePrimitiveDataMm.Points.ToArrayOfPoint3(), computedPrimitiveMm.Points.ToArrayOfPoint3(), new DeformationComputationParams());
            var computedPosition = transformation * _referencePrimitiveDataMm.Position.ToPoint2F();
            computedPrimitiveMm.Position = new DoublePoint(computedPosition);
            var angle = DeformationAnalyzer.ComputeSurfaceRotation(transformation);

            // This adds the whole number of turns that brings the new angle nearest to the last
            // one. For example, a last angle of 3.1 and a new one of -3.1 give minTurns of about
            // 0.99, which rounds to 1, so the stored angle is about 3.18 instead of jumping by 2
            // pi.
            var minTurns = (_lastKnownAngle - angle) / (2 * System.Math.PI);
            // The unwrapped angle is written to the primitive and also kept for the next frame's
            // unwrapping.
            computedPrimitiveMm.AngleRadians = (_lastKnownAngle) = angle + System.Math.Round(minTurns) * 2 * System.Math.PI;

            return new[] { computedPrimitiveMm.Position };
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedPointGroup computedPrimitiveMm)
        {
            return null;
        }

        protected override void UpdateReferenceInfo(ReferencePointGroup referenceInfo, TableOfRanges localRanges)
        {
        }

        protected override void UpdateData(DeformedPointGroup primitive, TableOfVectors vectors)
        {
            // The point group receives the averages table, not the per-point values table.
            primitive.Values = Averages;
        }

        protected override void RecomputeOtherValues(DeformedPointGroup primitive, IMeasuredData measuredData)
        {
            var angleRad = primitive.AngleRadians;
            var angle = new double?[] { angleRad };
            // When the radian angle is null, the degree entry is null as well.
            var angle2D = new [] { angleRad.HasValue ? UnitConverter.RadToDeg(angleRad.Value) : null as double? };

            Values.Add(GraphDataValueType.Angle, angle);
            Averages.Add(GraphDataValueType.Angle, angle[0]);

            Values.Add(GraphDataValueType.AngleDeg, angle2D);
            Averages.Add(GraphDataValueType.AngleDeg, angle2D[0]);

            // Each computer differentiates against its own previous sample, so the radian and
            // degree velocities are kept separately.
            _angleDerivativesComputerRad.RecomputeDerivatives(angle, measuredData.ComputationTimestampSeconds, Values, Averages);
            _angleDerivativesComputerDeg.RecomputeDerivatives(angle2D, measuredData.ComputationTimestampSeconds, Values, Averages);
        }
    }
}
