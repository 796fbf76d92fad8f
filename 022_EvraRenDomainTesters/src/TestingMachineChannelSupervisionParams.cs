using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Class for testing machine channel supervision parameters.
    /// </summary>
    public class TestingMachineChannelSupervisionParams : MemberwiseEqualityAndClonableObject
    {
        #region constructors and initial values

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestingMachineChannelSupervisionParams()
        {
            // Defaults to a force limit of 0 N in Above mode.
            SensorType = SensorType.ForceN;
            Mode = SupervisionMode.Above;
            Limit = 0.0;
        }

        #endregion //constructors and initial values

        #region data members (exported)

        /// <summary>
        /// Gets or sets the sensor type.
        /// </summary>
        [DataMember]
        public SensorType SensorType { get; set; }

        /// <summary>
        /// Gets or sets mode.
        /// </summary>
        [DataMember]
        public SupervisionMode Mode { get; set; }

        /// <summary>
        /// Gets or sets limit.
        /// </summary>
        [DataMember]
        public double Limit { get; set; }

        #endregion //data members (exported)
    }
}
