/*
 * Tracks a line probe after correlation. The base manager follows the line's two endpoints, and
 * this class adds the line's angle against its reference line. Each recompute measures that angle
 * in radians and in degrees and stores it in the shared Values and Averages tables. It then passes
 * both to two derivative computers, which turn successive angles and timestamps into angular
 * velocities. Only the averages table is handed to the output probe.
 */
using System.Collections.Generic;
using EvraRen.Domain.Computation.Regression;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationLineManager : PostCorrelationPrimitiveManager<ReferenceLineProbe, DeformedLineProbe>
    {
        /// <summary>
        /// Line reference probe data in millimeter coordinates.
        /// </summary>
        private readonly DeformedLineProbe _referencePrimitiveDataMm;

        /// <summary>
        /// Each angle unit gets its own derivative computer, so the degree velocity comes from
        /// degree angles rather than being converted, and each computer keeps its own history
        /// between frames.
        /// </summary>
        private readonly SimpleDerivativesComputer _angleDerivativesComputerRad;
        private readonly SimpleDerivativesComputer _angleDerivativesComputerDeg;

        internal PostCorrelationLineManager(ReferenceLineProbe primitiveInfo, DeformedLineProbe referencePrimitiveDataMm,
            IMeasuredData measuredData)
            : base(GetPositions(referencePrimitiveDataMm), primitiveInfo.AllSupportedGraphDataValues, measuredData)
        {
            _referencePrimitiveDataMm = referencePrimitiveDataMm;
            // Both computers are seeded with a zero angle at the construction timestamp, so the
            // first velocity is measured from an unrotated line.
            _angleDerivativesComputerRad = new SimpleDerivativesComputer(new double?[] { 0 }, GraphDataValueType.Angle, GraphDataValueType.AngularVelocity, measuredData.ComputationTimestampSeconds, false);
            _angleDerivativesComputerDeg = new SimpleDerivativesComputer(new double?[] { 0 }, GraphDataValueType.AngleDeg, GraphDataValueType.AngularVelocityDeg, measuredData.ComputationTimestampSeconds, false);
        }

        /// <summary>
        /// The start-then-end order fixes which tracked position belongs to which endpoint.
        /// ExtractPositions uses the same helper, so reference and tracked position lists line up
        /// index by index.
        /// </summary>
        private static IReadOnlyList<DoublePoint> GetPositions(DeformedLineProbe probe)
        {
            return new[] { probe.Line.StartPoint, probe.Line.EndPoint};
        }

        protected override IReadOnlyList<DoublePoint> ExtractPositions(DeformedLineProbe computedPrimitiveMm)
        {
            return GetPositions(computedPrimitiveMm);
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedLineProbe computedPrimitiveMm)
        {
            return null;
        }

        protected override void UpdateReferenceInfo(ReferenceLineProbe referenceInfo, TableOfRanges localRanges)
        {
        }

        protected override void UpdateData(DeformedLineProbe primitive, TableOfVectors vectors)
        {
            // The probe receives the averages table, not the per-point values table.
            primitive.Values = Averages;
        }

        protected override void RecomputeOtherValues(DeformedLineProbe primitive, IMeasuredData measuredData)
        {
            // The angle is that of the tracked line relative to the reference line kept from
            // construction. It may be null, and a null flows through to every table below.
            var angleRad = primitive.Line.AngleRadTo(_referencePrimitiveDataMm.Line, true);
            var angle = new double?[] { angleRad };
            // When the radian angle is null, the degree entry is null as well instead of being
            // converted.
            var angle2D = new[] { angleRad.HasValue ? UnitConverter.RadToDeg(angleRad.Value) : null as double? };

            Values.Add(GraphDataValueType.Angle, angle);
            Averages.Add(GraphDataValueType.Angle, angle[0]);

            Values.Add(GraphDataValueType.AngleDeg, angle2D);
            Averages.Add(GraphDataValueType.AngleDeg, angle2D[0]);

            // The derivatives are added into the same Values and Averages tables, next to the
            // angle entries written just above.
            _angleDerivativesComputerRad.RecomputeDerivatives(angle, measuredData.ComputationTimestampSeconds, Values, Averages);
            _angleDerivativesComputerDeg.RecomputeDerivatives(angle2D, measuredData.ComputationTimestampSeconds, Values, Averages);
        }
    }
}
