/*
 * Selects whether incremental correlation is off, manual or automatic, with Off as the zero
 * default.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum IncrementalCorrelationMode
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "incrementalCorrelationModeOff")]
        Off = 0,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "incrementalCorrelationModeManual")]
        Manual = 1,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "incrementalCorrelationModeAuto")]
        Auto = 2,
    }
}
