using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Defines the real data containing service values of an output service.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [System.Xml.Serialization.XmlInclude(typeof(HpVideoServiceValues))] 
    [System.Xml.Serialization.XmlInclude(typeof(AnalogOutputServiceValues))] 
    [System.Xml.Serialization.XmlInclude(typeof(LegacyDigitalOutputServiceValues))]
    [System.Xml.Serialization.XmlInclude(typeof(GenericServiceValues))]
    [System.Xml.Serialization.XmlInclude(typeof(DoliSerialServiceValues))]
    [System.Xml.Serialization.XmlInclude(typeof(TestingMachineOutputServiceValues))]
    public abstract class ServiceValuesBase : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Gets all of the service values.
        /// </summary>
        public abstract GraphDataSeriesIdentifier[] GetAllValues();

        /// <summary>
        /// Gets or sets the unique identifier of the execution <see cref="Presenter.ServiceBase"/>.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [DataMember]
        public int ServiceId { get; set; }

        /// <summary>
        /// Passes the post-deserialization step on to every value the subclass lists; a value left
        /// out of GetAllValues is skipped.
        /// </summary>
        internal void SetValuesOnDeserialized()
        {
            // A null entry in the array would throw here, which is why each subclass fills its
            // values with defaults.
            this.GetAllValues().ForEach(item => item.SetValuesOnDeserialized());
        }
    }
}
