using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Class for testing machine channel supervision parameters.
    /// </summary>
    [DataContract]
    public class TestingMachineChannelSupervision : MemberwiseEqualityAndClonableObject
    {
        #region constructors and initial values

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestingMachineChannelSupervision()
        {
            // Both conditions are created here even when disabled, so their settings are kept when
            // supervision is toggled on or off.
            Enabled = false;
            AdditionalCondEnabled = false;
            TerminationCondition = new TestingMachineChannelSupervisionParams();
            AdditionalCondition = new TestingMachineChannelSupervisionParams();
        }

        #endregion //constructors and initial values

        #region data members (exported)

        /// <summary>
        /// Gets or sets a value indicating whether channel supervision is enabled.
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether additional condition is enabled.
        /// </summary>
        [DataMember]
        public bool AdditionalCondEnabled { get; set; }

        /// <summary>
        /// Gets or sets termination condition.
        /// </summary>
        [DataMember]
        public TestingMachineChannelSupervisionParams TerminationCondition { get; set; }

        /// <summary>
        /// Gets or sets additional condition.
        /// </summary>
        [DataMember]
        public TestingMachineChannelSupervisionParams AdditionalCondition { get; set; }

        /// <summary>
        /// As with the cycle parameters, the constructor does not run on deserialization, so
        /// missing conditions are recreated here instead of being left null.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // some fields may be null in saved presets
            if (TerminationCondition == null)
            {
                TerminationCondition = new TestingMachineChannelSupervisionParams();
            }

            if (AdditionalCondition == null)
            {
                AdditionalCondition = new TestingMachineChannelSupervisionParams();
            }
        }

        #endregion //data members (exported)
    }
}
