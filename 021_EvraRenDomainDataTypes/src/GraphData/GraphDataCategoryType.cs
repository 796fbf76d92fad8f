/*
 * Flags enum of graph data categories, serialized as short codes such as "rel" or "E" and
 * displayed through a description converter. Each member is a distinct bit, so categories combine
 * with bitwise OR.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [Flags]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    [DataContract(Name = "GDCT")]
    public enum GraphDataCategoryType
    {
        /// <summary>
        /// None is 1 rather than 0, so it is a bit of its own and can be combined with other
        /// categories. A value of 0 matches no member.
        /// </summary>
        [EnumMember(Value = "non")] [LocalizedDescription(ResourceType.DataTypes, "none")]
        None = 1,

        [EnumMember(Value = "rel")] [LocalizedDescription(ResourceType.DataTypes, "relative")]
        Relative = 2,

        [EnumMember(Value = "abs")] [LocalizedDescription(ResourceType.DataTypes, "absolute")]
        Absolute = 4,

        [EnumMember(Value = "str")] [LocalizedDescription(ResourceType.DataTypes, "strain")]
        Strain = 8,
        [EnumMember(Value = "E")] Expressions = 16,
        [EnumMember(Value = "G")] Generic = 32,
    }
}
