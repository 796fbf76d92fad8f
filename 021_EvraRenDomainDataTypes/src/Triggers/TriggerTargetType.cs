/*
 * Chooses the trigger target; Fps uses a fixed literal description while SavingInterval uses a
 * DataTypes resource key.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Triggers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum TriggerTargetType
    {
        [EnumMember]
        [Description("FPS")]
        Fps = 0,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "savingInterval")]
        SavingInterval = 1
    }
}
