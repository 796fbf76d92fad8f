/*
 * On or off superposition switch, serialized as OFF or ON, with Off at 0 and On at 1.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SuperpositionMode
    {
        [EnumMember(Value = "OFF")]
        [LocalizedDescription("superpositionModeOff")]
        Off,

        [EnumMember(Value = "ON")]
        [LocalizedDescription("superpositionModeOn")]
        On
    }
}
