/*
 * Serializable record holding one network interface's MAC address, which ToString renders as a
 * single dash-prefixed line.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    [DataContract]
    public class NetworkInterfaceInfo : MemberwiseEqualityAndClonableObject
    {
        [DataMember, ReadOnly(true)]
        public string MacAddr { get; set; }

        public override string ToString()
        {
            return "- MAC address: " + MacAddr;
        }
    }
}
