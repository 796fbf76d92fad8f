/*
 * Serializable crack detection methods with explicit values 0 to 9, so each member's number stays
 * fixed regardless of order; DescriptionEnumConverter presents them through their descriptions.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CrackDetectionMethod
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "crackDetectionMethodDcb")]
        DoubleCantileverBeam = 0,
        
        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "crackDetectionMethodCt")]
        CompactTension = 1,
        /// <summary>
        /// From here on, members carry only EnumMember and no localized description key.
        /// </summary>
        [EnumMember] Automatic = 2,
        [EnumMember] ByCustomPointsInMillimeters = 3,
        [EnumMember] CrackTracking = 4,
        [EnumMember] CtStrainField = 5,
        [EnumMember] DcbEdgeDisplacement = 6,
        [EnumMember] DcbFracture = 7,
        [EnumMember] FullDicTipDetection = 8,
        [EnumMember] Linear = 9,
    }
}
