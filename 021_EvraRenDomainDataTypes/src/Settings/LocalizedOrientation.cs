/*
 * Gives the two orientations fixed numbers and Settings resource keys for display.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Localizes Orientation enumeration
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum LocalizedOrientation
    {
        /// <summary>
        /// Horizontal is 1 and Vertical is 0, so the default of an unset field is Vertical despite
        /// the declaration order.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "orientationHorizontal")]
        Horizontal = 1,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "orientationVertical")]
        Vertical = 0,
    }
}
