/*
 * Serializable record of a processor's name and identifier; ToString prints the identifier first,
 * then the name, on one dash-prefixed line.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    [DataContract]
    public class ProcessorInfo : MemberwiseEqualityAndClonableObject
    {
        [DataMember, ReadOnly(true)]
        public string Name { get; set; }

        [DataMember, ReadOnly(true)]
        public string Id { get; set; }

        public override string ToString()
        {
            return "- Id: " + Id + "; Name: " + Name;
        }
    }
}
