/*
 * Lists the vibrography window functions, numbered implicitly from RectangularWindow at 0 to
 * FlatTopWindow at 5, each with a Settings resource key for display.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum VibrographyWindowFunctionType
    {
        /// <summary>
        /// Zero is the default of an unset field, so the rectangular window applies unless another
        /// is chosen.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyRectangularWindow")]
        RectangularWindow,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyHannWindow")]
        HannWindow,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyHammingWindow")]
        HammingWindow,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyTukeyWindow")]
        TukeyWindow,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyBlackmanWindow")]
        BlackmanWindow,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyFlatTopWindow")]
        FlatTopWindow,
    }
}
