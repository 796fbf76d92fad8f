using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Class for testing machine cycle superposition parameters.
    /// </summary>
    [DataContract]
    public class TestingMachineCycleSuperposition : MemberwiseEqualityAndClonableObject
    {
        #region constructors and initial values

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestingMachineCycleSuperposition()
        {
            // A new superposition is off, so its Frequency and Amplitude stay at 0 until a mode is
            // chosen.
            Mode = SuperpositionMode.Off;
        }

        #endregion //constructors and initial values

        #region data members (exported)

        /// <summary>
        /// Gets or sets superposition mode.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("superpositionCycleMode")]
        [LocalizedDescription("superpositionCycleModeDesc")]
        public SuperpositionMode Mode { get; set; }

        /// <summary>
        /// Gets or sets superposition frequency.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("superpositionCycleFrequency")]
        [LocalizedDescription("superpositionCycleFrequencyDesc")]
        public double Frequency { get; set; }

        /// <summary>
        /// Gets or sets superposition amplitude.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("superpositionCycleAmplitude")]
        [LocalizedDescription("superpositionCycleAmplitudeDesc")]
        public double Amplitude { get; set; }

        #endregion //data members (exported)
    }
}
