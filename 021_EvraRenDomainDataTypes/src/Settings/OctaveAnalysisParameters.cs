/*
 * Holds the octave-band analysis bounds (first nominal center, maximum allowed center and octave
 * fraction), serialized through the private fields. The setters require first to lie between 0 and
 * the maximum, inclusive, and fraction to be at least 1. Because each center is checked against
 * the other, the order of assignments matters. SetDefaults runs both from the constructor and
 * before deserialization, and it assigns the maximum first. The data-contract serializer then
 * writes the fields directly, bypassing these checks.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class OctaveAnalysisParameters : MemberwiseEqualityAndClonableObject
    {
        [DataMember(Name = "FirstNominalCenter")]
        private double _firstNominalCenter;
        [DataMember(Name = "MaxAllowedCenter")]
        private double _maxAllowedCenter;
        [DataMember(Name = "OctaveFraction")]
        private int _octaveFraction;

        public OctaveAnalysisParameters()
        {
            SetDefaults(new StreamingContext());
        }

        [LocalizedDisplayName(ResourceType.Settings, "firstNominalCenter")]
        [LocalizedDescription(ResourceType.Settings, "firstNominalCenterDesc")]
        public double FirstNominalCenter
        {
            get { return _firstNominalCenter; }
            set {
                // With a maximum of 20000, the values 25000 and -1 both throw, while 20000 itself
                // is accepted.
                if (value < 0.0 || value > _maxAllowedCenter) {
                    throw new ArgumentException("Value must be positive and lower that of maximum allowed center.");
                }
                _firstNominalCenter = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "maxAllowedCenter")]
        [LocalizedDescription(ResourceType.Settings, "maxAllowedCenterDesc")]
        public double MaxAllowedCenter
        {
            get { return _maxAllowedCenter; }
            set {
                // A value equal to the first center is accepted; only a strictly lower one throws.
                if (value < _firstNominalCenter) {
                    throw new ArgumentException("Value must be higher than that of first nominal center.");
                }
                _maxAllowedCenter = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "octaveFraction")]
        [LocalizedDescription(ResourceType.Settings, "octaveFractionDesc")]
        public int OctaveFraction
        {
            get { return _octaveFraction; }
            set {
                if (value < 1) {
                    throw new ArgumentOutOfRangeException(Properties.Settings.octaveFraction, Properties.Settings.valueLargerThanZeroMsg);
                }
                _octaveFraction = value;
            }
        }

        [OnDeserializing]
        void SetDefaults(StreamingContext context)
        {
            // The maximum must be set before the first center. Both fields start at 0, so
            // assigning FirstNominalCenter = 10 first would fail against a maximum of 0.
            MaxAllowedCenter = 20000.0;
            FirstNominalCenter = 10;
            OctaveFraction = 1;
        }
    }
}
