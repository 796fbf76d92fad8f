/*
 * Selects the correlation method; the numbers are fixed explicitly, while serialization writes the
 * names and display text comes from Settings resource keys.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{

    /// <summary>
    /// Type of correlation method. Mapped onto corresponding methods in DigitalImageCorrelation.dll
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CorrelationMethod
    {
        /// <summary>
        /// Zero is the default value of an uninitialized field of this type, so unset settings read
        /// as Standard.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationMethodStandard")]
        Standard = 0,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationMethodIlluminationRobust")]
        IlluminationRobust = 1,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlationMethodFullyRobust")]
        FullyRobust = 2,
    }

}
