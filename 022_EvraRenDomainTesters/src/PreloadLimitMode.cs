/*
 * Preload limit setting serialized as ACTIVE or NOT_ACTIVE; its numeric values are 0 and 2, with
 * no member at 1.
 */
using System.Runtime.Serialization;
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum PreloadLimitMode
    {
        [EnumMember(Value = "ACTIVE")]
        Active,

        [EnumMember(Value = "NOT_ACTIVE")]
        NotActive = 2
    }
}
