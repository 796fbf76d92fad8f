/*
 * Up or down direction, serialized under its member names, with each description given as a
 * localization key.
 */
using System.Runtime.Serialization;
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum MoveDirection
    {
        [EnumMember]
        [LocalizedDescription("up")]
        Up,

        [EnumMember]
        [LocalizedDescription("down")]
        Down
    }
}
