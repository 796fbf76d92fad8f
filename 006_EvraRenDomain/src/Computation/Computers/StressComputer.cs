/*
 * Derives named forces from the testing machine sensor and from force gauges, then converts each
 * force into a stress for every stressable cross-section. Compute builds one stress list per
 * reference cross-section and stores it on the matching stress-computable primitive of the
 * deformed data. UpdateReference instead sets every such primitive to a zero entry per force
 * gauge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Computes the stresses of the stress computable primitives from the measured forces.
    /// </summary>
    internal static class StressComputer
    {
        internal static void Compute(ReferenceTrackedData referenceInfo, RealTrackedData data, IMeasuredData measuredData)
        {
            if (referenceInfo == null)
            {
                throw new ArgumentNullException("referenceInfo");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (measuredData == null)
            {
                throw new ArgumentNullException("measuredData");
            }

            // The testing machine force, when present, comes first, followed by the gauge forces
            // in gauge order, so every primitive receives the same ordered list of names.
            var generalForces = new List<ValueNamePair>();
            if (measuredData.TestingMachineSensorData.HasValue)
            {
                generalForces.Add(GetTestingMachineForce(measuredData));
            }

            generalForces.AddRange(GetForceGaugeForces(referenceInfo, data));

            IStressComputable[] primitives = data.GetPrimitivesOfType<IStressComputable>();
            var refCrossSections = referenceInfo.GetPrimitivesOfType<IStressableLine>().ToArray();
            // Reference cross-sections and deformed primitives are paired by position, so both
            // lists are expected to have the same order and at least as many primitives as
            // cross-sections.
            for (var i = 0; i < refCrossSections.Length; i++)
            {
                var stresses = new List<ValueNamePair>();

                foreach (ValueNamePair item in generalForces)
                {
                    // The same force is divided by each cross-section's own area, so one force
                    // yields a different stress per primitive.
                    var stress = MeasuredData.ComputeStress(refCrossSections[i].CrossSectionArea, item.Value);
                    stresses.Add(new ValueNamePair()
                    {
                        Name = item.Name,
                        Value = stress,
                    });
                }

                primitives[i].SetStressValues(stresses.ToArray());
            }
        }

        internal static void UpdateReference(ReferenceTrackedData referenceInfo, RealTrackedData data)
        {
            if (referenceInfo == null)
            {
                throw new ArgumentNullException("referenceInfo");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            ReferenceForceGauge[] forceGauges = referenceInfo.GetForceGauges();

            var resetEntries = new List<ValueNamePair>();
            // The reset list holds only gauge entries and no testing machine entry, even when
            // sensor data exists.
            resetEntries.AddRange(forceGauges.Select(item => new ValueNamePair()
            {
                Name = item.Name,
                Value = 0,
            }));

            // this makes sure that all primitivies with a stress behaviour will be at 0 again.
            foreach (IStressComputable item in data.GetPrimitivesOfType<IStressComputable>())
            {
                item.SetStressValues(resetEntries.ToArray());
            }
        }


        /// <summary>
        /// Gets the force exerted by force gauges.
        /// </summary>
        private static ValueNamePair[] GetForceGaugeForces(ReferenceTrackedData refInfo, RealTrackedData data)
        {
            DeformedForceGauge[] deformedGauges = data.GetForceGauges();
            ReferenceForceGauge[] referenceGauges = refInfo.GetForceGauges();

            var result = new List<ValueNamePair>();
            for (int i = 0; i < deformedGauges.Length; i++)
            {
                ReferenceForceGauge referenceGauge = referenceGauges[i];
                if (deformedGauges[i].Line.IsValid && referenceGauge.Line.IsValid)
                {
                    // The force is stiffness times elongation. For example, a stiffness of 200, a
                    // deformed length of 10.5 and a reference length of 10 give 200 × 0.5 = 100.
                    var deltaLength = deformedGauges[i].Line.Length - referenceGauge.Line.Length;
                    var force = referenceGauge.Stiffness * deltaLength;

                    result.Add(new ValueNamePair
                    {
                        Name = referenceGauge.Name,
                        Value = force,
                    });
                }
                else
                {
                    // An invalid line in either state still produces a named entry, but without a
                    // value, so the list keeps one entry per gauge.
                    result.Add(new ValueNamePair
                    {
                        Name = referenceGauge.Name,
                    });
                }
            }

            return result.ToArray();
        }

        private static ValueNamePair GetTestingMachineForce(IMeasuredData measuredData)
        {
            // This entry carries only the force, with no name set.
            return new ValueNamePair()
            {
                Value = measuredData.TestingMachineSensorData?.ForceN,
            };
        }

    }
}
