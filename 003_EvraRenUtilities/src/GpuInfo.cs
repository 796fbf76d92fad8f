/*
 * Serializable description of a graphics adapter holding its name and a capacity that ToString
 * prints in MB, exposed under the data contract name GPUInfo.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    [DataContract(Name = "GPUInfo")]
    public class GpuInfo : MemberwiseEqualityAndClonableObject
    {
        [DataMember, ReadOnly(true)]
        public long Capacity { get; set; }

        [DataMember, ReadOnly(true)]
        public string Name { get; set; }

        public override string ToString()
        {
            return string.Format("- Name: {0}; Capacity: {1}MB", Name, Capacity);
        }
    }
}
