using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Class for testing machine cycle sweep parameters.
    /// </summary>
    [DataContract]
    public class TestingMachineCycleSweep : MemberwiseEqualityAndClonableObject
    {
        #region constructors and initial values

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestingMachineCycleSweep()
        {
            // A new sweep is off, so the End, Time and Count values stay unused until a mode is
            // chosen.
            Mode = SweepMode.Off;
        }

        #endregion //constructors and initial values

        #region data members (exported)

        /// <summary>
        /// Gets or sets sweep mode.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepCycleMode")]
        [LocalizedDescription("sweepCycleModeDesc")]
        public SweepMode Mode { get; set; }

        /// <summary>
        /// Gets or sets sweep end value.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepCycleEnd")]
        [LocalizedDescription("sweepCycleEndDesc")]
        public double End { get; set; }

        /// <summary>
        /// Gets or sets sweep end time.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepCycleTime")]
        [LocalizedDescription("sweepCycleTimeDesc")]
        public double Time { get; set; }

        /// <summary>
        /// Gets or sets sweep end counter.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepCycleCount")]
        [LocalizedDescription("sweepCycleCountDesc")]
        public int Count { get; set; }

        #endregion //data members (exported)
    }
}
