using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Master camera synchronization parameters.
    /// </summary>
    public class MasterCameraTriggerParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterCameraTriggerParameters"/> class.
        /// </summary>
        public MasterCameraTriggerParameters()
        {
            // The defaults are the first pin, polarity false and a 50% duty cycle; the duty cycle
            // has no range check.
            PinNumber = 0;
            PinPolarity = false;
            PwmDutyCyclePercent = 50;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Gets or sets Pin Number of NI Device.
        /// </summary>
        /// <value>Pin Number from 0 (first pin).</value>
        [Browsable(false),
        LocalizedDisplayName("outputPinNumber"),
        LocalizedDescription("outputPinNumberDesc")]
        public int PinNumber { get; set; }

        /// <summary>
        /// Gets or sets Pin Polarity.
        /// </summary>
        /// <value>Pin polarity.</value>
        [Browsable(false),
        LocalizedDisplayName("outputPinPolarity"),
        LocalizedDescription("outputPinPolarityDesc"),
        TypeConverter(typeof(InvertedNotInvertedBooleanConverter))]
        public bool PinPolarity { get; set; }


        /// <summary>
        /// Gets or sets PWM duty cycle of the output signal.
        /// </summary>
        /// <value>Cycle specified in percents (higher priority value is Active High signal).</value>
        [LocalizedDisplayName("pwmDutyCyclePercent"),
        LocalizedDescription("pwmDutyCyclePercentDesc")]
        public double PwmDutyCyclePercent { get; set; }
        #endregion
    }
}
