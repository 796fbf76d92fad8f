/*
 * Sweep mode choices serialized in upper snake case and numbered 0 to 4 in declaration order.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SweepMode
    {
        [EnumMember(Value = "OFF")]
        [LocalizedDescription("sweepModeOff")]
        Off,

        [EnumMember(Value = "LINEAR")]
        [LocalizedDescription("sweepModeLinear")]
        Linear,

        [EnumMember(Value = "LOGARITHMIC")]
        [LocalizedDescription("sweepModeLogarithmic")]
        Logarithmic,

        /// <summary>
        /// The StartEnd members are separate values rather than flags combined with Linear or
        /// Logarithmic: LinearStartEnd is 3 and LogarithmicStartEnd is 4.
        /// </summary>
        [EnumMember(Value = "LINEAR_START_END")]
        [LocalizedDescription("sweepModeLinearStartEnd")]
        LinearStartEnd,

        [EnumMember(Value = "LOGARITHMIC_START_END")]
        [LocalizedDescription("sweepModeLogarithmicStartEnd")]
        LogarithmicStartEnd
    }
}
