/*
 * Holds four graph series selections, A to D, for the Doli serial service and ensures none of them
 * is null after construction or after being read from a data contract. The constructor and the
 * deserialization hook each create empty identifiers, since the serializer skips the constructor.
 * GetAllValues returns the four selections in A, B, C, D order for matching against series names.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Output values for Dolitec-SerialPort.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class DoliSerialServiceValues : ServiceValuesBase
    {
        public DoliSerialServiceValues()
            : base()
        {
            A = new GraphDataSeriesIdentifier();
            B = new GraphDataSeriesIdentifier();
            C = new GraphDataSeriesIdentifier();
            D = new GraphDataSeriesIdentifier();
        }

        #region parameters

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueA")]
        public GraphDataSeriesIdentifier A { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueB")]
        public GraphDataSeriesIdentifier B { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueC")]
        public GraphDataSeriesIdentifier C { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueD")]
        public GraphDataSeriesIdentifier D { get; set; }

        #endregion

        #region Implementation

        /// <summary>
        /// Replaces only members that came back null, so selections present in the stored data are
        /// kept.
        /// </summary>
        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (A == null) A = new GraphDataSeriesIdentifier();
            if (B == null) B = new GraphDataSeriesIdentifier();
            if (C == null) C = new GraphDataSeriesIdentifier();
            if (D == null) D = new GraphDataSeriesIdentifier();
        }
        
        /// <summary>
        /// Returns a new array on each call, whose elements are the stored identifier objects
        /// themselves.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            return new GraphDataSeriesIdentifier[] { A, B, C, D };
        }

        #endregion
    }
}
