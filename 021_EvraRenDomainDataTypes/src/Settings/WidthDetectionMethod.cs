/*
 * Chooses width detection by edge (0, the default) or by correlation (1).
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum WidthDetectionMethod
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodEdge")]
        Edge,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodCorrelation")]
        Correlation,
    }
}
