using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Parameters for color scale.
    /// </summary>
    [DataContract]
    public class ColorScaleParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Read only from older files and converted in OnDeserialized; null in memory otherwise.
        /// </summary>
        [DataMember(Name = "MinResolutionPercent", EmitDefaultValue = false)]
        private RangeF _legacyMinResolutionPercent;

        [DataMember(Name = "LevelCount")]
        private int _levelCount;
        [DataMember(Name = "HueRange")]
        private float _hueRange;

        public ColorScaleParameters()
        {
            //because it's a data contract deserialized parameterless constructor is not called
            SetDefaults(new StreamingContext());
        }

        /// <summary>
        /// Gets or sets the number of colors in the scale
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "levelCount")]
        [LocalizedDescription(ResourceType.Settings, "levelCountDesc")]
        public int LevelCount
        {
            get { return _levelCount; }
            set
            {
                // Zero colors would leave the scale empty, so only positive counts are accepted.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.levelCount,
                        Properties.Settings.valueLargerThanZeroMsg);
                }
                _levelCount = value;
            }
        }

        /// <summary>
        /// Gets or sets hue range of color scale (in degrees). May be 0-360.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "hueRange")]
        [LocalizedDescription(ResourceType.Settings, "hueRangeDesc")]
        public float HueRange
        {
            get { return _hueRange; }
            set
            {
                // Hue is in degrees; both 0 and 360 are allowed.
                if (value < 0.0f || value > 360.0f)
                {
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.hueRange,
                        string.Format(Properties.Settings.valueInRangeMsg, 0, 360));
                }
                _hueRange = value;
            }
        }

        /// <summary>
        /// Gets or sets root mean square deviation unit is pixels.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "minResolutionPx")]
        [LocalizedDescription(ResourceType.Settings, "minResolutionPxDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RangeF MinResolutionPx { get; set; }

        /// <summary>
        /// Gets or sets root mean square deviation unit is mm in 3D.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "minResolutionMmIn3d")]
        [LocalizedDescription(ResourceType.Settings, "minResolutionMmIn3dDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RangeF MinResolutionMmIn3D { get; set; }

        /// <summary>
        /// Gets or sets root mean square deviation unit is non-fundamental.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "minResolutionOther")]
        [LocalizedDescription(ResourceType.Settings, "minResolutionOtherDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RangeF MinResolutionOther { get; set; }

        /// <summary>
        /// Gets or sets the whether the colors in the color scale should be in reverse order.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "reverseColors")]
        [LocalizedDescription(ResourceType.Settings, "reverseColorsDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool ReverseColors { get; set; }

        /// <summary>
        /// The serializer creates the object without running the constructor, so defaults must be
        /// set here, before members are read; any value present in the file then overwrites them.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            // These values apply to clean data only and are changed when 
            // they're read from the disk, so we should set defaults in
            // OnDeserializing
            LevelCount = 100;
            // Assigned through the properties, so the defaults must stay within their checks:
            // LevelCount above zero, HueRange within 0 to 360.
            HueRange = 240;
            MinResolutionPx = new RangeF(-5, 5);
            MinResolutionMmIn3D = new RangeF(-0.1f, 0.1f);
            MinResolutionOther = new RangeF(-0.005f, 0.005f);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Only files written in the old format carry MinResolutionPercent; otherwise the field
            // stays null and the range set by SetDefaults or read from the file is kept.
            if (_legacyMinResolutionPercent != null)
            {
                MinResolutionOther = _legacyMinResolutionPercent;
                // Legacy files stored these bounds as percentages; scaling by 0.01 turns them into
                // fractions, e.g. a saved range of -0.5..0.5 becomes -0.005..0.005, matching the
                // default.
                MinResolutionOther.Min *= 0.01f;
                MinResolutionOther.Max *= 0.01f;

                // Cleared so the legacy value is not written back; with EmitDefaultValue false a
                // null field is left out of the serialized output.
                _legacyMinResolutionPercent = null;
            }
        }
    }
}
