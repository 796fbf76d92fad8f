/*
 * Carries one FLC result: optional major and minor strain limits, a geometry in whole millimetres,
 * an enabled flag and a required description. AggregatedFlcData adds optional standard deviations
 * for both strains that only this assembly can set, and both constructors are internal.
 */
using System;

namespace EvraRen.Domain.FlcAnalysis.ProjectAggregation
{
    public class FlcData
    {
        internal FlcData(double? e1Max, double? e2Max, int geometryMm, bool enabled, FlcDataDescription description)
        {
            E1Max = e1Max;
            E2Min = e2Max;
            GeometryMm = geometryMm;
            // A null description throws here, so every instance has one.
            Description = description ?? throw new ArgumentNullException(nameof(description));
            Enabled = enabled;
        }

        public double? E1Max { get; }

        public double? E2Min { get; }

        public int GeometryMm { get; set; }

        public FlcDataDescription Description { get; }

        public bool Enabled { get; set; }
    }

    public class AggregatedFlcData : FlcData
    {
        internal AggregatedFlcData(double? e1Max, double? e2Max, int geometryMm, bool enabled, FlcDataDescription description)
            : base(e1Max, e2Max, geometryMm, enabled, description)
        {
        }

        public double? StdDevE1 { get; internal set; }

        public double? StdDevE2 { get; internal set; }
    }
}
