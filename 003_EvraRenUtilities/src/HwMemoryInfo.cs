/*
 * Serializable record of a memory module's serial number and capacity, exposed under the contract
 * name HWMemoryInfo; ToString prints the capacity with an MB suffix.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    [DataContract(Name = "HWMemoryInfo")]
    public class HwMemoryInfo : MemberwiseEqualityAndClonableObject
    {
        [DataMember, ReadOnly(true)]
        public long Capacity { get; set; }

        [DataMember, ReadOnly(true)]
        public string SerialNumber { get; set; }

        public override string ToString()
        {
            return string.Format("- Serial Number: {0}; Capacity: {1}MB", SerialNumber, Capacity);
        }
    }
}
