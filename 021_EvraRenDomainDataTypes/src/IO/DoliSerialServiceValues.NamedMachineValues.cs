using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Contains the real data values of the Zwick DOLI Serial output service.
    /// </summary>
    [DataContract(Name = "HMI Serial Output Service Values", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class DoliSerialServiceValues : ServiceValuesBase
    {
        /// <summary>
        /// The constructor reuses the deserialization hook so every value starts non-null.
        /// </summary>
        public DoliSerialServiceValues()
        {
            this.OnValuesDeserialized(new StreamingContext());
        }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier Command { get; set; }

        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier Force { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier Position { get; set; }

        /// <summary>
        /// Gets or sets the speed crosshead.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier SpeedCrosshead { get; set; }

        /// <summary>
        /// Gets or sets the speed force.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier SpeedForce { get; set; }
        
        /// <summary>
        /// Gets or sets the Sensor1 value.
        /// </summary>
        [DataMember(Name = "Sensor1")]
        public GraphDataSeriesIdentifier Sensor1 { get; set; }
        
        /// <summary>
        /// Gets or sets the Sensor2 value.
        /// </summary>
        [DataMember(Name = "Sensor2")]
        public GraphDataSeriesIdentifier Sensor2 { get; set; }
        
        /// <summary>
        /// Gets or sets the Sensor3 value.
        /// </summary>
        [DataMember(Name = "Sensor3")]
        public GraphDataSeriesIdentifier Sensor3 { get; set; }
        
        /// <summary>
        /// Gets or sets the Sensor4 value.
        /// </summary>
        [DataMember(Name = "Sensor4")]
        public GraphDataSeriesIdentifier Sensor4 { get; set; }

        /// <summary>
        /// Gets or sets the user value.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier User1Value { get; set; }

        /// <summary>
        /// Each value missing from stored data is replaced by an empty identifier; values that were
        /// present are kept.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // GetAllValues passes these to SetValuesOnDeserialized, which needs none of them to be
            // null.
            this.Command = this.Command ?? new GraphDataSeriesIdentifier();
            this.Force = this.Force ?? new GraphDataSeriesIdentifier();
            this.Position = this.Position ?? new GraphDataSeriesIdentifier();
            this.SpeedCrosshead = this.SpeedCrosshead ?? new GraphDataSeriesIdentifier();
            this.SpeedForce = this.SpeedForce ?? new GraphDataSeriesIdentifier();
            this.Sensor1 = this.Sensor1 ?? new GraphDataSeriesIdentifier();
            this.Sensor2 = this.Sensor2 ?? new GraphDataSeriesIdentifier();
            this.Sensor3 = this.Sensor3 ?? new GraphDataSeriesIdentifier();
            this.Sensor4 = this.Sensor4 ?? new GraphDataSeriesIdentifier();
            this.User1Value = this.User1Value ?? new GraphDataSeriesIdentifier();
        }

        /// <summary>
        /// Gets all testing machine user values (A to D) set as a collection.
        /// </summary>
        public GraphDataSeriesIdentifier[] GetAllTestingMachineUserValues()
        {
            // The same User1Value is returned four times, so all four entries refer to one object.
            return new[]
            {
                this.User1Value,
                this.User1Value,
                this.User1Value,
                this.User1Value,
            };
        }

        /// <summary>
        /// Gets all sensor values (Sensor1, Sensor2, Sensor3, Sensor4) in a collection.
        /// </summary>
        public GraphDataSeriesIdentifier[] GetAllSensors()
        {
            // Order is Sensor1 to Sensor4, so index i holds sensor i + 1.
            return new[]
            {
                this.Sensor1,
                this.Sensor2,
                this.Sensor3,
                this.Sensor4
            };
        }

        /// <summary>
        /// Gets all of the digital I/O card's analog input values.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            // Ten entries: the five machine values, the four sensors, then the user value.
            return new[]
            {
                this.Command,
                this.Force,
                this.Position,
                this.SpeedCrosshead,
                this.SpeedForce,
                this.Sensor1,
                this.Sensor2,
                this.Sensor3,
                this.Sensor4,
                this.User1Value
            };
        }
    }
}
