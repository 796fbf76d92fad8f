/*
 * Selects the interpolation type for the correlation kernel, with explicit numbers that are part
 * of the type's values and serialized by member name.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Type of interpolation used in the DIC kernel
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CorrelationInterpolation
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "interpolationLinear")]
        Linear = 1,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "interpolationCubic")]
        Cubic  = 2,	
        /// <summary>
        /// Numbers skip 3, so an integer 3 cast to this type has no named member; keep the existing
        /// numbers when adding entries.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "interpolationLanczos")]
        Lanczos = 4,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "interpolationBSpline")]
        BSpline = 5,
    }
}
