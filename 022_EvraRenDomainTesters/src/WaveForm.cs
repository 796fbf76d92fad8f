/*
 * Waveform choices for data-contract serialization. Sine is -1 and goes on the wire under its
 * member name. The other members run from Cosine at 0 to Pulse at 5 and use upper snake case names
 * on the wire.
 */
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum WaveForm
    {
        /// <summary>
        /// Because Sine is -1, default(WaveForm) is Cosine, not Sine.
        /// </summary>
        [EnumMember]
        [LocalizedDescription("waveFormSine")]
        Sine = -1,

        [EnumMember(Value = "COSINE")]
        [LocalizedDescription("waveFormCosine")]
        Cosine = 0,

        [EnumMember(Value = "TRIANGLE")]
        [LocalizedDescription("waveFormTriangle")]
        Triangle = 1,

        [EnumMember(Value = "RECTANGLE")]
        [LocalizedDescription("waveFormRectangle")]
        Rectangle = 2,

        [EnumMember(Value = "SAW_TOOTH")]
        [LocalizedDescription("waveFormSawTooth")]
        SawTooth = 3,

        [EnumMember(Value = "SAW_TOOTH_INV")]
        [LocalizedDescription("waveFormSawToothInv")]
        SawToothInv = 4,

        [EnumMember(Value = "PULSE")]
        [LocalizedDescription("waveFormPulse")]
        Pulse = 5
    }
}
