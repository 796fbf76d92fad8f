/*
 * Serializable auto-pairing choices, each with a Settings description key shown through
 * DescriptionEnumConverter; the members are unnumbered, so their values follow declaration order.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum AutoPairingType
    {
        /// <summary>
        /// Off is first, so it has value 0 and is the default of an unset field; reordering the
        /// members changes every value.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "pairingTypeOff")]
        Off,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "pairingTypeShortest")]
        Shortest,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "pairingTypeOptimal")]
        Optimal,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "pairingTypeLongest")]
        Longest,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "pairingTypeRandom")]
        Random
    }
}
