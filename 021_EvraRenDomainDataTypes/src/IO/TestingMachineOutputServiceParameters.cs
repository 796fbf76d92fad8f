using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Contains the parameters for the RTMD output service.
    /// </summary>
    [Serializable]
    public class TestingMachineOutputServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="TestingMachineOutputServiceParameters"/>.
        /// </summary>
        public TestingMachineOutputServiceParameters()
        {
            // 1 Hz by default, which SendingIntervalMs turns into 1000 ms.
            SendingIntervalHz = 1.0;
        }
        
        /// <summary>
        /// Gets or sets the sending frequency in Hz.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "testingMachineOutputServiceSendIntervalHz")]
        [LocalizedDescription(ResourceType.Settings, "testingMachineOutputServiceSendIntervalHzDesc")]
        public double SendingIntervalHz { get; set; }
        
        /// <inheritdoc />
        [Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // A fixed identifier, so every instance of this service compares as the same
                // setting.
                return "TestingMachineOutput";
            }
        }

        /// <summary>
        /// Gets the send interval in milliseconds.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public int SendingIntervalMs
        {
            get
            {
               // Integer division result is truncated: 3 Hz gives 333 ms, 2000 Hz gives 0 ms. A
               // zero frequency yields infinity, and the cast of that to int is not a meaningful
               // interval.
               return (int)(1000 / this.SendingIntervalHz);
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Currently always is valid
            return true;
        }
    }
}
