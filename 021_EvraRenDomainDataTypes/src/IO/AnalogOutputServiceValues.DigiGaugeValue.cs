using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Contains the analog output service data values pulled from the DigiGauge hardware device.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class AnalogOutputServiceValues : ServiceValuesBase
    {
        /// <summary>
        /// The constructor reuses the deserialization hook to create the default Value.
        /// </summary>
        public AnalogOutputServiceValues()
        {
            OnValuesDeserialized(new StreamingContext()); 
        }

        /// <summary>
        /// Gets or sets the DigiGauge value of the respective channel.
        /// </summary>
        [DataMember]
        public GraphDataSeriesIdentifier Value { get; set; }
        
        /// <summary>
        /// Deserialization skips the constructor; this puts an empty identifier in place of a
        /// missing Value.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (Value == null)
            {
                Value = new GraphDataSeriesIdentifier();
            }            
        }

        /// <summary>
        /// Gets all of the digital I/O card's analog input values.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            return new[]
            {
                Value
            };
        }
    }
}
