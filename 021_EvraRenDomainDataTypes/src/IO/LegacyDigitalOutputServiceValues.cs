/*
 * Reads data stored under the contract name DigitalOutputServiceValues as a GenericServiceValues,
 * with all its slots, defaults and SendAll handling.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Legacy digital output values.
    /// </summary>
    [DataContract(Name = "DigitalOutputServiceValues", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class LegacyDigitalOutputServiceValues : GenericServiceValues
    {
        public LegacyDigitalOutputServiceValues() : base() { }
    }
}
