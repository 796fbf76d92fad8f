/*
 * Selects how the 3D tensor is computed; several members override their serialized text with
 * EnumMember values, so stored data uses those strings rather than the member names.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum Tensor3DComputationMethod
    {
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "computationMethodFullUsingConstantVolume")]
        FullUsingConstantVolume,

        /// <summary>
        /// Written as "XYPlane", not "XyPlane", so the member can be renamed freely but the Value
        /// string must stay as it is.
        /// </summary>
        [EnumMember(Value = "XYPlane")]
        [LocalizedDescription(ResourceType.Settings, "computationMethodXYPlane")]
        XyPlane,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "computationMethodLocalSurface")]
        LocalSurface,
        /// <summary>
        /// These short Value strings are what the serializer writes and reads for the five members;
        /// each must stay unique.
        /// </summary>
        [EnumMember(Value = "NTC")] NoTensorComputation,
        [EnumMember(Value = "PCO")] PhiComputationOnly,
        [EnumMember(Value = "POTC")] PhiOmegaThetaComputation,
        [EnumMember(Value = "PPIS")] PrincipalPlaneInSurface,
        [EnumMember(Value = "UX")] UsingXyz,
    }
}
