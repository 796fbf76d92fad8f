/*
 * Declares the tester domain's shared value types: DigiGauge stop codes, a DigiGauge sample record
 * and several enums whose members carry description attributes for display through
 * DescriptionEnumConverter. Most LocalizedDescription keys, such as "precise3V" or "bridgeHalf",
 * match property names in the TesterTypes resource class.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    public enum DigiGaugeStopMode
    {
        /// <summary>
        /// Char literals serve as the underlying int values, so casting a member to char gives back
        /// its letter, for example (char)DigiGaugeStopMode.Flush is 'F'.
        /// </summary>
        Immediately = 'H', 
        Flush  = 'F'
    }

    public struct DigiGaugeSample
    {
        public int Channel;
        public double NormalizedValue;
        public ulong TimestampUs;
    }

    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum ExcitationSource
    {
        [Description("DAC 1")]
        Dac1 = 0,
        
        [Description("DAC 2")]
        Dac2 = 1,

        [LocalizedDescription("precise3V")]
        Precise3V = 2,

        [LocalizedDescription("precise5V")]
        Precise5V = 3,
    }

    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum BridgeConfiguration
    {
        [LocalizedDescription("bridgeFull")]
        FullBridge = 0,

        /// <summary>
        /// The values are not contiguous (0, 16, 17, 18, 20). An integer cast such as
        /// (BridgeConfiguration)19 gives an unnamed value instead of failing.
        /// </summary>
        [LocalizedDescription("bridgeHalf")]
        HalfBridge = 16,

        [LocalizedDescription("bridgeQuarter120R")]
        QuarterBridge120R = 17,

        [LocalizedDescription("bridgeQuarter350R")]
        QuarterBridge350R = 18,

        [LocalizedDescription("bridgeQuarter1000R")]
        QuarterBridge1000R = 20,
    }

    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum GaugeType
    {
        [LocalizedDescription("strainGaugeMicroStrain")]
        StrainGaugeMicroStrain = 0, // microstrain (µε)

        [LocalizedDescription("strainGaugePercentage")]
        StrainGaugePercentage = 1, // percentage (%)

        [LocalizedDescription("generalGauge")]
        General = 2,
    }
    
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum AnalogCalibrationValue
    {
        [LocalizedDescription("analogCalibrationMinValue")]
        Minimum = 0,
        
        /// <summary>
        /// This member uses a plain, unlocalized Description of "0". Its ordinal is 1, so the
        /// enum's numbers do not equal the calibration values they name.
        /// </summary>
        [Description("0")]
        Zero = 1,
        
        [LocalizedDescription("analogCalibrationMaxValue")]
        Maximum = 2,
    }
    
    public enum AnalogOutputDevice
    {
        /// <summary>
        /// Because NonSpecified is -1, the default value 0 of this enum is Mcc, not NonSpecified.
        /// </summary>
        NonSpecified = -1,
        Mcc = 0,
        Advantech = 1,
        DigiGauge = 2,
    }
    
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum DInSensorType
    {
        /// <summary>
        /// Here NonSpecified is 0, so it is the default value. With [DataContract] on the enum,
        /// only members marked [EnumMember] can be serialized.
        /// </summary>
        [EnumMember]
        NonSpecified = 0,

        [EnumMember]
        [Description("In 1")]
        In1 = 1,
        
        [EnumMember]
        [Description("In 2")]
        In2 = 2,
    }
}
