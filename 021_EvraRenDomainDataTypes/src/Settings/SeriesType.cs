/*
 * Series types use 1, 2 and 4 with no zero member, so default(SeriesType) is an unnamed 0; unlike
 * most settings enums here it registers no type converter.
 */
using EvraRen.Utilities;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Localization and convenience type
    /// </summary>
    [DataContract]
    public enum SeriesType
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "seriesTypePoint")]
        Point = 1,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "seriesTypeLine")]
        Line = 2,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "seriesTypeSpline")]
        Spline = 4,
    }
}
