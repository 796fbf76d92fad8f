/*
 * Chooses how a section is selected, numbered implicitly from AbsoluteLength at 0 with Settings
 * resource keys for display.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SectionSelectionMode
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "selectionModeAbsLength")]
        AbsoluteLength,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "selectionModeRelative")]
        RelativeChange,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "selectionModeAbsChange")]
        AbsoluteChange,
    }
}
