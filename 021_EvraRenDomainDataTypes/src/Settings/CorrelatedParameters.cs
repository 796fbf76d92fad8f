/*
 * Names the combinations of correlated parameters as bit sets, where each value is the OR of
 * single-bit flags rather than a sequential number. Serialization writes the member name through
 * the data contract, and the registered DescriptionEnumConverter reads the Settings resource keys.
 * Values marked not browsable stay valid in stored data but are hidden from designers and property
 * grids.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Values represent combinations of enabled bits
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CorrelatedParameters
    {
        /// <summary>
        /// TranslateX is bit 2 (value 4). It appears in every combination below except
        /// ScaleYAndTranslateY and ShearYAndTranslateY.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersTranslateX")]
        TranslateX = 1 << 2,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersTranslateY")]
        TranslateY = 1 << 5, // 32
        /// <summary>
        /// 4 | 32 = 36.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersTranslate")]
        Translate = TranslateX | TranslateY,

        /// <summary>
        /// 1 | 4 = 5; bit 0 appears in every ScaleX value and in ScaleAndTranslate.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersScaleXTranslateX")]
        ScaleXAndTranslateX = (1 << 0) | (1 << 2), // 1 4
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersScaleYTranslateY")]
        ScaleYAndTranslateY = (1 << 4) | (1 << 5), // 16 32
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersScaleXTranslate")]
        ScaleXAndTranslateAll = (1 << 0) | (1 << 2) | (1 << 5), // 1 4 32
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersScaleYTranslate")]
        ScaleYAndTranslateAll = (1 << 2) | (1 << 4) | (1 << 5), // 4 16 32
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersScaleTranslate")]
        ScaleAndTranslate = (1 << 0) | (1 << 2) | (1 << 4) | (1 << 5), // 1 4 16 32

        /// <summary>
        /// Bit 1 (2) appears only here and in the two full sets, so 2 | 4 = 6.
        /// </summary>
        [EnumMember]
        [Browsable(false)] // special case of Affine, deformations are not correlated properly
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersShearXTranslateX")]
        ShearXAndTranslateX = (1 << 1) | (1 << 2), // 2 4
        /// <summary>
        /// Bit 3 (8) appears only here and in the two full sets, so 8 | 32 = 40.
        /// </summary>
        [EnumMember]
        [Browsable(false)] // special case of Affine, deformations are not correlated properly
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersShearYTranslateY")]
        ShearYAndTranslateY = (1 << 3) | (1 << 5), // 8 32

        /// <summary>
        /// (1 &lt;&lt; 6) - 1 = 63, bits 0 through 5, so it contains every combination above.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersAffine")]
        FullAffine = (1 << 6) - 1,

        /// <summary>
        /// (1 &lt;&lt; 8) - 1 = 255 adds bits 6 and 7 to FullAffine; no other member uses them.
        /// </summary>
        [EnumMember]
        [Browsable(false)]
        [LocalizedDescription(ResourceType.Settings, "correlatedParametersPerspective")]
        FullPerspective = (1 << 8) - 1,
    }

}
