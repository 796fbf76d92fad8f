/*
 * Holds the alarm settings for one graph series: two thresholds, three colours and display flags.
 * The property setters reject a colour equal to another alarm colour and a threshold equal to the
 * other threshold. SetDefaults fills in a valid starting set in the main constructor and before
 * deserialization. Colours and thresholds are persisted through their backing fields, so stored
 * values are written without passing the setter checks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
    using EvraRen.Domain.DataTypes.Properties;

    [DataContract]
    public class VisualAlarmParameters : MemberwiseEqualityAndClonableObject
    {
        #region Fields
        [DataMember(Name = "AlarmingValueThreshold")]
        double _alarmingValueThreshold;
        [DataMember(Name = "CriticalValueThreshold")]
        double _criticalValueThreshold;
        [DataMember(Name = "NormalValueColor")]
        private Color _normalValueColor;
        [DataMember(Name = "AlarmingValueColor")]
        private Color _alarmingValueColor;
        [DataMember(Name = "CriticalValueColor")]
        private Color _criticalValueColor;
        #endregion

        #region Construction

        /// <summary>
        /// Ctor needed for clone(), please don't use it otherwise
        /// </summary>
        [Obsolete("This ctor is here just because of cloning, use the other one instead!")]
        public VisualAlarmParameters() { }

        /// <summary>
        /// Sets defaults after the identifier. This gives the state that
        /// GraphDataVisualAlarmStorage compares against to spot an untouched entry.
        /// </summary>
        public VisualAlarmParameters(GraphDataSeriesIdentifier seriesIdentifier)
        {
            SeriesIdentifier = seriesIdentifier;
            SetDefaults(default(StreamingContext));
        }
        #endregion

        #region Properties

        [Browsable(false)]
        [DataMember]
        public GraphDataSeriesIdentifier SeriesIdentifier { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "showInCameraDisplays")]
        [LocalizedDescription(ResourceType.Settings, "showInCameraDisplaysDesc")]
        [DataMember]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool ShowInCameraDisplays { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "alarmEnabled")]
        [LocalizedDescription(ResourceType.Settings, "alarmEnabledDesc")]
        [DataMember]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool AlarmEnabled { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "normalValueColor")]
        [LocalizedDescription(ResourceType.Settings, "normalValueColorDesc")]
        public Color NormalValueColor
        {
            get => _normalValueColor;
            set
            {
                // Colours are compared with the current values of the other two. Changing several
                // at once needs an order in which no step makes two colours equal; for example,
                // swapping Normal and Critical needs a third colour in between.
                if (value == AlarmingValueColor || value == CriticalValueColor)
                    throw new ArgumentException(Settings.alarmColorsWarning, Settings.normalValueColor);
                _normalValueColor = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "alarmingValueThreshold")]
        [LocalizedDescription(ResourceType.Settings, "alarmingValueThresholdDesc")]
        public double AlarmingValueThreshold
        {
            get => _alarmingValueThreshold;
            set
            {
                // Math.Abs(...) < double.Epsilon is true only when the two doubles are exactly
                // equal, since distinct doubles differ by at least double.Epsilon, so 0.05 against
                // 0.0500001 is accepted. Either threshold may be the larger one, and GetColor
                // reads that order as the alarm direction.
                if (Math.Abs(value - CriticalValueThreshold) < double.Epsilon)
                    throw new ArgumentException(Settings.thresholdValuesWarning, Settings.alarmingValueThreshold);
                _alarmingValueThreshold = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "alarmingValueColor")]
        [LocalizedDescription(ResourceType.Settings, "alarmingValueColorDesc")]
        public Color AlarmingValueColor
        {
            get => _alarmingValueColor;
            set
            {
                if (value == NormalValueColor || value == CriticalValueColor)
                    throw new ArgumentException(Settings.alarmColorsWarning, Settings.alarmingValueColor);
                _alarmingValueColor = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "criticalValueThreshold")]
        [LocalizedDescription(ResourceType.Settings, "criticalValueThresholdDesc")]
        public double CriticalValueThreshold
        {
            get => _criticalValueThreshold;
            set
            {
                if (Math.Abs(value - AlarmingValueThreshold) < double.Epsilon)
                    throw new ArgumentException(Settings.thresholdValuesWarning, Settings.criticalValueThreshold);
                _criticalValueThreshold = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "criticalValueColor")]
        [LocalizedDescription(ResourceType.Settings, "criticalValueColorDesc")]
        public Color CriticalValueColor
        {
            get => _criticalValueColor;
            set
            {
                if (value == NormalValueColor || value == AlarmingValueColor)
                    throw new ArgumentException(Settings.alarmColorsWarning, Settings.criticalValueColor);
                _criticalValueColor = value;
            }
        }

        /// <summary>
        /// Not a DataMember, so it is not persisted and is false on a deserialized instance.
        /// </summary>
        [Browsable(false)]
        public bool PlaySounds { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Runs before stored members are read, so any member missing from the data keeps these
        /// defaults. Each setter checks against values already set, starting from zeroed thresholds
        /// and empty colours. Each new value differs from what is already there, for example 0.05
        /// against a critical of 0, then 0.09 against 0.05, so no check throws.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            NormalValueColor = Color.LimeGreen;

            AlarmingValueThreshold = 0.05;
            AlarmingValueColor = Color.Orange;

            CriticalValueThreshold = 0.09;
            CriticalValueColor = Color.Red;
        }

        #endregion
    }
}
