/*
 * Flags enum naming the ways graph data can be selected. Each member is a single bit, so
 * selections combine with bitwise OR and are tested with a mask. The converter displays members
 * through their Description or LocalizedDescription text.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [Flags]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    [DataContract]
    public enum GraphDataSelectorType
    {
        /// <summary>
        /// None is the only value with no EnumMember, so it is not part of the data contract. Its
        /// description is empty.
        /// </summary>
        [Description("")] None = 0,
        /// <summary>
        /// The description is the bare format placeholder "{0}", so the displayed text depends on
        /// the argument whoever formats it supplies.
        /// </summary>
        [EnumMember] [Description("{0}")] StressSource = 1,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "point")] Point = 2,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "longestGauge")] LongestGauge = 4,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "totalOverSections")] TotalOverSections = 8,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "profile")] Profile = 16,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "section")] Section = 32,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "shortestSection")] SectionShortest = 64,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "longestSection")] SectionLongest = 128,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "allSections")] SectionsAll = 256,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "average")] Average = 512,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "averageInSector")] AverageInSector = 1024,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "minimum")] Minimum = 2048,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "minimumInSector")] MinimumInSector = 4096,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "maximum")] Maximum = 8192,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "maximumInSector")] MaximumInSector = 16384,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "median")] Median = 32768,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "medianInSector")] MedianInSector = 65536,
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "standardDeviation")] StandardDeviation = 131072,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "standardDeviationInSector")]
        StandardDeviationInSector = 262144,
        /// <summary>
        /// From here on, members have no description attribute, unlike those above. Values keep
        /// doubling, up to 268435456 (2^28), which stays within the int range.
        /// </summary>
        [EnumMember] A1 = 524288,
        [EnumMember] CustomProbe = 1048576,
        [EnumMember] FilteredValueWindowed = 2097152,
        [EnumMember] GridScalar = 4194304,
        [EnumMember] Measured = 8388608,
        [EnumMember] StatsGlobal = 16777216,
        [EnumMember] StatsSubset = 33554432,
        [EnumMember] StrainPoint = 67108864,
        [EnumMember] VectorColorMap = 134217728,
        [EnumMember] VectorGlobal = 268435456,
    }
}
