/*
 * Supervision mode serialized as BELOW, ABOVE, PERCENT_MAX or PERCENT_MIN, each with a localized
 * description.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SupervisionMode
    {
        [EnumMember(Value = "BELOW")]
        [LocalizedDescription("supervisionModeBelow")]
        Below,

        [EnumMember(Value = "ABOVE")]
        [LocalizedDescription("supervisionModeAbove")]
        Above,

        /// <summary>
        /// Members are numbered 0 to 3 in declaration order, so reordering them changes any integer
        /// conversion.
        /// </summary>
        [EnumMember(Value = "PERCENT_MAX")]
        [LocalizedDescription("supervisionModePercentMax")]
        PercentMax,

        [EnumMember(Value = "PERCENT_MIN")]
        [LocalizedDescription("supervisionModePercentMin")]
        PercentMin
    }
}
