/*
 * Chooses the mesh layout; Orthogonal is 0 and so the default.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum MeshType
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "meshTypeOrthogonal")]
        Orthogonal,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "meshTypeEquilateral")]
        Equilateral
    }
}
