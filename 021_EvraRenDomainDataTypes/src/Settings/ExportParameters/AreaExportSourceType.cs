/*
 * Chooses which part of the recorded range an area export reads: all of it, a selection or one
 * marked slice.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    /// <summary>
    /// Numbers are implicit (0, 1, 2) by declaration order, so reordering changes the numbers but
    /// not the serialized names.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum AreaExportSourceType
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeEntireRange")]
        EntireRange,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeSelectedRange")]
        SelectedRange,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeMarkedSlice")]
        MarkedSlice,
    }
}
