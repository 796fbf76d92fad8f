/*
 * Lists the filter choices, numbered 0 to 7, with Disabled as the zero value.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum FilterType
    {
        /// <summary>
        /// Zero is the default of an unset field, so filtering starts out disabled.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeDisabled")]
        Disabled = 0,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeAveraging")]
        Averaging = 1,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeGaussianSmoothing")]
        GaussianSmoothing = 2,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeBatchesAveraging")]
        BatchesAveraging = 3,
        /// <summary>
        /// The three polynomial fits are numbered 4, 5 and 6 in increasing order.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeLinearPolynomialFit")]
        LinearPolynomialFit = 4,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeQuadraticPolynomialFit")]
        QuadraticPolynomialFit = 5,
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "filterTypeCubicPolynomialFit")]
        CubicPolynomialFit = 6,
        /// <summary>
        /// Declared on one line with only EnumMember, so it is serialized by name like the others.
        /// </summary>
        [EnumMember] AllPoints = 7,
    }
}
