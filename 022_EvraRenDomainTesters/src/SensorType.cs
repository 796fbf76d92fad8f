/*
 * Sensor identifiers for data-contract serialization and localized display. The numeric values run
 * from 0 to 7 in declaration order.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SensorType
    {
        [EnumMember]
        // In mm
        [LocalizedDescription("positionMm")]
        PositionMm,

        /// <summary>
        /// ForceN goes on the wire as LoadN, so the serialized name differs from the member name.
        /// </summary>
        [EnumMember(Value = "LoadN")]
        // In Newton
        [LocalizedDescription("forceN")]
        ForceN,

        [EnumMember]
        // In mm
        [LocalizedDescription("extensionMm")]
        ExtensionMm,

        /// <summary>
        /// Numbering continues from ExtensionMm at 2, which makes Sensor3 equal to 3 and Sensor7
        /// equal to 7.
        /// </summary>
        [EnumMember]
        [LocalizedDescription("sensor3")]
        Sensor3,

        [EnumMember]
        [LocalizedDescription("sensor4")]
        Sensor4,

        [EnumMember]
        [LocalizedDescription("sensor5")]
        Sensor5,

        [EnumMember]
        [LocalizedDescription("sensor6")]
        Sensor6,

        [EnumMember]
        [LocalizedDescription("sensor7")]
        Sensor7,
    }
}
