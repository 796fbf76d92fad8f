using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Class for testing machine cycle soft loop parameters.
    /// </summary>
    [DataContract]
    public class TestingMachineCycleSoftLoopCmds : MemberwiseEqualityAndClonableObject
    {
        #region constructors and initial values

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestingMachineCycleSoftLoopCmds()
        {
            // A new soft loop is off; Value1, Value2 and Scale stay at 0 and SensorType at its
            // enum default until set.
            Mode = SoftLoopMode.Off;
        }

        #endregion //constructors and initial values

        #region data members (exported)

        /// <summary>
        /// Gets or sets soft loop mode.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("softLoopCycleMode")]
        [LocalizedDescription("softLoopCycleModeDesc")]
        public SoftLoopMode Mode { get; set; }

        /// <summary>
        /// Gets or sets sensor type.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("softLoopCycleSensorType")]
        [LocalizedDescription("softLoopCycleSensorTypeDesc")]
        public SensorType SensorType { get; set; }

        /// <summary>
        /// Gets or sets value 1.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("softLoopCycleValue1")]
        [LocalizedDescription("softLoopCycleValue1Desc")]
        public double Value1 { get; set; }

        /// <summary>
        /// Gets or sets value 2.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("softLoopCycleValue2")]
        [LocalizedDescription("softLoopCycleValue2Desc")]
        public double Value2 { get; set; }

        /// <summary>
        /// Gets or sets scale.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("softLoopCycleScale")]
        [LocalizedDescription("softLoopCycleScaleDesc")]
        public double Scale { get; set; }

        #endregion //data members (exported)
    }
}
