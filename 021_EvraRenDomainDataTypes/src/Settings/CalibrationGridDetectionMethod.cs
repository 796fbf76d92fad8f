/*
 * Serializable calibration-grid detection choices, each described through a Settings key.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CalibrationGridDetectionMethod
    {
        /// <summary>
        /// The serialized name is Fast, not FastSimple, and AccurateSimple below is written as
        /// Accurate; the Complex variants keep their member names, so stored data must use these
        /// exact strings.
        /// </summary>
        [EnumMember(Value = "Fast")]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodFastSimple")]
        FastSimple,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodFastComplex")]
        FastComplex,

        [EnumMember(Value = "Accurate")]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodAccurateSimple")]
        AccurateSimple,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodAccurateComplex")]
        AccurateComplex
    }
}
