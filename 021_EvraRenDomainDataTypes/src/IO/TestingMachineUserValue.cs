using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Contains the testing machine's user value that belongs to a testing machine-level user setting A to B
    /// in the RTMD data protocol.
    /// </summary>
    [DataContract(Name = "TestRigUserValue", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TestingMachineUserValue : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Defaults are set before the hook runs, so a new instance starts with an unspecified
        /// sensor and an empty Value.
        /// </summary>
        public TestingMachineUserValue()
        {
            this.SensorType = DInSensorType.NonSpecified;
            OnValuesDeserialized(new StreamingContext());
        }

        /// <summary>
        /// Gets or sets the type that are actually recorded in this frame by this testing machine DOT.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "sensorType")]
        [LocalizedDescription(ResourceType.Settings, "sensorTypeDesc")]
        public DInSensorType SensorType { get; set; }
        
        /// <summary>
        /// Gets or sets the sensor value.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "value")]
        [LocalizedDescription(ResourceType.Settings, "valueDesc")]
        public GraphDataSeriesIdentifier Value { get; set; }

        /// <summary>
        /// Fills Value after deserialization and after construction, so Value is never left null by
        /// either path.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (Value == null)
            {
                Value = new GraphDataSeriesIdentifier();
            }
        }
    }
}
