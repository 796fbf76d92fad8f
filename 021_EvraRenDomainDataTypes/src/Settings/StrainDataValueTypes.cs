/*
 * Chooses whether strain is shown as a plain ratio (0, the default) or as a percentage (1).
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum StrainDataValueTypes
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "strainDataNonDimensionalValueType")]
        NonDimensional = 0,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "strainDataPercentageValueType")]
        Percentage = 1,
    }
}
