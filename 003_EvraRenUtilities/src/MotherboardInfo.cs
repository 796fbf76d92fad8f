/*
 * Serializable record of the motherboard's name and serial number, both marked read-only for
 * property editors; ToString joins them into one dash-prefixed line.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    [DataContract]
    public class MotherboardInfo : MemberwiseEqualityAndClonableObject
    {
        [DataMember, ReadOnly(true)]
        public string Name { get; set; }

        [DataMember, ReadOnly(true)]
        public string SerialNumber { get; set; }

        public override string ToString()
        {
            return "- Name: " + Name + "; Serial Number: " + SerialNumber;
        }
    }
}
