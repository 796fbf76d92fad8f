/*
 * Chooses how a polygon is entered, numbered implicitly from VertexByVertex at 0.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum PolygonInputMethod
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "polygonInputVertexByVertex")]
        VertexByVertex,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "polygonInputDiscreteCircle")]
        DiscreteCircle,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "polygonInputDiscreteRectangle")]
        DiscreteRectangle,
        /// <summary>
        /// MouseGrid is number 3 and is serialized by name.
        /// </summary>
        [EnumMember] MouseGrid,
    }
}
