/*
 * Estimates a crack tip from strain values on a deformed grid. The estimator is built once from
 * the reference probe: its axis start is the initial tip, its normalized axis vector is the growth
 * direction, and its strain threshold is used as given. That estimator is reused for every grid.
 */
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.Computation.Trackers
{
    internal sealed class CtCrackDetector
    {
        private readonly CrackEstimator _estimator;

        public CtCrackDetector(ReferenceCrackProbe refProbe)
        {
            var tip = refProbe.Axis.StartPoint.ToPoint2();
            var direction = refProbe.Axis.Vector.GetNormalized().ToPoint2();
            var threshold = refProbe.CrackStrainThreshold;

            _estimator = new CrackEstimator(tip, direction, threshold);
        }

        public DoublePoint DetectCrack(DeformedGridArea defArea)
        {
            var points = defArea.GridPoints.Select(item => item.ToNullablePoint2F()).ToArray();
            // Missing grain-strain values become 0 so the strain array stays index-aligned with
            // the grid points.
            var strains = defArea.Values.Get(Domain.DataTypes.GraphData.GraphDataValueType.GrainStrain).Select(item => item ?? default).ToArray();
            var tip = _estimator.Estimate(points, strains);
            return tip == null ? DoublePoint.Invalid : new DoublePoint(tip.Value);
        }
    }
}
