/*
 * Lists the four speed choices of the unified correlation settings; numbers rise from Fastest at 0
 * to Slow at 3.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Correlation speed selection in unified DIC settings
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CorrelationSpeed
    {
        /// <summary>
        /// Fastest is 0 and therefore the default of an unset field.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationSpeedFastest")]
        Fastest = 0,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationSpeedFast")]
        Fast = 1,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationSpeedNormal")]
        Normal = 2,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationSpeedSlow")]
        Slow = 3,
    }
}
