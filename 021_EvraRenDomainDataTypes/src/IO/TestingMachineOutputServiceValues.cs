using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Contains the real data values of the RTMD output service.
    /// </summary>
    [DataContract(Name = "TestRigOutputServiceValues", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class TestingMachineOutputServiceValues : ServiceValuesBase
    {
        /// <summary>
        /// The constructor reuses the deserialization hook, so new and deserialized instances get
        /// the same non-null defaults.
        /// </summary>
        public TestingMachineOutputServiceValues()
        {
            OnValuesDeserialized(new StreamingContext()); 
        }

        /// <summary>
        /// Gets or sets the testing machine's user value A.
        /// </summary>
        [DataMember]
        public TestingMachineUserValue A { get; set; }

        /// <summary>
        /// Gets or sets the testing machine's user value B.
        /// </summary>
        [DataMember]
        public TestingMachineUserValue B { get; set; }

        /// <summary>
        /// Deserialization does not run the constructor; this fills in A and B when the stored data
        /// lacks them.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (A == null)
            {
                A = new TestingMachineUserValue();
            }

            if (B == null)
            {
                B = new TestingMachineUserValue();
            }
        }

        /// <summary>
        /// Gets the values of all testing machine user values (A to B) in a collection.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            // Returns the Value of each user value, so A and B must be non-null.
            return new[]
            {
                A.Value,
                B.Value,
            };
        }

        
        /// <summary>
        /// Gets all testing machine user values (A to B) set as a collection.
        /// </summary>
        public TestingMachineUserValue[] GetAllTestingMachineUserValues()
        {
            return new[]
            {
                A,
                B,
            };
        }

    }
}
