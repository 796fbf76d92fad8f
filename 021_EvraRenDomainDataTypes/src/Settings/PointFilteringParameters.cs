/*
 * Holds the settings for smoothing tracked points: filter type, time window size, and whether only
 * valid samples are filtered. SetDefaults supplies the defaults, both from the constructor and
 * before a file is read. After reading, an obsolete filter type is turned into Disabled.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class PointFilteringParameters : MemberwiseEqualityAndClonableObject
    {
        private const double DefaultFilteredTimeWindowSize = 2;

        /// <summary>
        /// The field itself is the data member, so on load the stored number is written straight
        /// in, without the setter's greater-than-zero check; the property has no DataMember of its
        /// own.
        /// </summary>
        [DataMember(Name = "FilteredTimeWindowSize")]
        private double _filteredTimeWindowSize;

        public PointFilteringParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "filterType")]
        [LocalizedDescription(ResourceType.Settings, "filterTypeDesc")]
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public FilterType FilterType { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "filteredTimeWindowSize")]
        [LocalizedDescription(ResourceType.Settings, "filteredTimeWindowSizeDesc")]
        public double FilteredTimeWindowSize
        {
            get => _filteredTimeWindowSize;
            set
            {
                // Zero is rejected along with negatives, and the exception carries localized texts
                // from the settings resources.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(Properties.Settings.filteredTimeWindowSize,
                        Properties.Settings.valueLargerThanZeroMsg);
                }
               
                _filteredTimeWindowSize = value;
            }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "filterOnlyValidSamples")]
        [LocalizedDescription(ResourceType.Settings, "filterOnlyValidSamplesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool FilterOnlyValidSamples { get; set; }

        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            // Goes through the setter, so the default of 2 must stay above zero. FilterType is not
            // set here and keeps the enum's zero value.
            FilteredTimeWindowSize = DefaultFilteredTimeWindowSize;
            FilterOnlyValidSamples = true;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (FilterType.IsEnumObsolete())
            {
                FilterType = FilterType.Disabled;
            }
        }
    }
}
