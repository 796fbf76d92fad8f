/*
 * Settings for one analog input: a channel number and a min/max input range, each labelled and
 * described from localized resources by key.
 */
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// class for analog input channel parameters.
    /// </summary>
    public class AnalogInputChannel : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AnalogInputChannel()
        {
            // -1 is the default channel number; AnalogInputParameters replaces it with 0 only for
            // the load channel.
            ChannelNumber = -1;
            // The input range defaults to 0.0 to 5.0.
            MinInputValue = 0.0;
            MaxInputValue = 5.0;
        }

        [LocalizedDisplayName("analogInputChannelNumber")]
        [LocalizedDescription("analogInputChannelNumberDesc")]
        public int ChannelNumber { get; set; }

        [LocalizedDisplayName("minInputValue")]
        [LocalizedDescription("minInputValueDesc")]
        public double MinInputValue { get; set; }

        [LocalizedDisplayName("maxInputValue")]
        [LocalizedDescription("maxInputValueDesc")]
        public double MaxInputValue { get; set; }
    }
}
