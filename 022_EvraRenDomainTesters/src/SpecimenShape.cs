/*
 * Specimen shape choices serialized under their member names. Each member has a localized
 * description, but unlike most of its sibling enums this one has no DescriptionEnumConverter.
 */
using EvraRen.Utilities;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    public enum SpecimenShape
    {
        [EnumMember]
        [LocalizedDescription("specimenShapeRectangular")]
        Rectangular,

        [EnumMember]
        [LocalizedDescription("specimenShapeCircular")]
        Circular,

        [EnumMember]
        [LocalizedDescription("specimenShapeTube")]
        Tube,

        [EnumMember]
        [LocalizedDescription("specimenShapeCustom")]
        Custom,
    }
}
