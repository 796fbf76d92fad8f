/*
 * Chooses between a single spectrum and Welch's method for vibrography, with SingleSpectrum as the
 * zero default.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum VibrographyComputationMethod
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographySingleSpectrumDesc")]
        SingleSpectrum,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "vibrographyWelchsMethodDesc")]
        WelchsMethod,
    }
}
