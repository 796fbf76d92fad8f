// Stand-in for InputOutputHelper (the maker's serial/TCP library): the connection parameters that the parts keep in
// their settings and hand to the wrappers.
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace InputOutputHelper
{
    /// <summary>
    /// Where a point-to-point connection goes; equal parameters name the same connection.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ComDataParameters))]
    [XmlInclude(typeof(InternetProtocolParameters))]
    public abstract class DigitalConnectionParameters : ICloneable
    {
        /// <summary>
        /// Names the connection end (a port name or an address with its port); empty while none is set.
        /// </summary>
        [Browsable(false)]
        public abstract string UniqueIdentifier { get; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType() && ToString() == obj.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }

    public enum HandshakeDescribed
    {
        None = System.IO.Ports.Handshake.None
    }

    public enum ParityDescribed
    {
        None = System.IO.Ports.Parity.None
    }

    /// <summary>
    /// A serial port.
    /// </summary>
    [Serializable]
    public class ComDataParameters : DigitalConnectionParameters
    {
        public ComDataParameters()
        {
            PortName = string.Empty;
        }

        public string PortName { get; set; }

        public HandshakeDescribed Handshake { get; set; }

        public ParityDescribed Parity { get; set; }

        public override string UniqueIdentifier => PortName ?? string.Empty;

        public override string ToString() => $"{PortName} {Handshake} {Parity}";
    }

    /// <summary>
    /// A TCP end point.
    /// </summary>
    [Serializable]
    public class InternetProtocolParameters : DigitalConnectionParameters
    {
        public InternetProtocolParameters()
        {
            ServerAddress = string.Empty;
        }

        public string ServerAddress { get; set; }

        public int PortNumber { get; set; }

        public override string UniqueIdentifier => string.IsNullOrEmpty(ServerAddress) ? string.Empty : $"{ServerAddress}:{PortNumber}";

        public override string ToString() => $"{ServerAddress}:{PortNumber}";
    }
}
