/*
 * Lists the tensor kinds available for selection. Each member serializes under its own name
 * through the data contract. All but NoDeformation also carry a localized display text, looked up
 * by key in the DataTypes resources.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes
{
    [DataContract]
    public enum EnhancedTensorType
    {
        /// <summary>
        /// Members take implicit values from 0 upward in declaration order, so a
        /// default-initialized field reads as RightCauchyGreen, and inserting or reordering members
        /// changes their integer values.
        /// </summary>
        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeRightCauchyGreen")]
        RightCauchyGreen,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeLeftCauchyGreen")]
        LeftCauchyGreen,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeFinger")]
        Finger,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeLagrangianFinite")]
        LagrangianFinite,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeEulerianAlmansiFinite")]
        EulerianAlmansiFinite,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeBiot")]
        Biot,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeTrue")]
        True,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeAlmansi")]
        Almansi,

        [EnumMember] [LocalizedDescription(ResourceType.DataTypes, "tensorTypeNone")]
        None,
        /// <summary>
        /// NoDeformation has no LocalizedDescription, so it is the only member without a localized
        /// display text.
        /// </summary>
        [EnumMember] NoDeformation,
    }
}
