/*
 * Chooses the comparison for a trigger value; the displayed text is the operator symbol itself.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Triggers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum ValueComparisonType
    {
        [EnumMember]
        [Description(">=")]
        GreaterOrEqual = 0,

        [EnumMember]
        [Description("<=")]
        LesserOrEqual = 1
    }
}
