/*
 * Soft-loop setting serialized under upper snake case names such as MIN_AND_MAX_VALUE.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SoftLoopMode
    {
        [EnumMember(Value = "OFF")]
        [LocalizedDescription("softLoopModeOff")]
        Off,

        /// <summary>
        /// The values jump from Off at 0 to 3, 4 and 5, so casting the integer 1 or 2 gives no
        /// named member.
        /// </summary>
        [EnumMember(Value = "MIN_VALUE")]
        [LocalizedDescription("softLoopModeMinValue")]
        MinValue = 3,

        [EnumMember(Value = "MAX_VALUE")]
        [LocalizedDescription("softLoopModeMaxValue")]
        MaxValue = 4,

        [EnumMember(Value = "MIN_AND_MAX_VALUE")]
        [LocalizedDescription("softLoopModeMinAndMaxValue")]
        MinAndMaxValue = 5
    }
}
