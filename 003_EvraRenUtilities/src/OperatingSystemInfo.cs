/*
 * Serializable record of the operating system's caption, version and architecture; ToString lists
 * them as caption, architecture, then version, which differs from the declaration order.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    [DataContract]
    public class OperatingSystemInfo : MemberwiseEqualityAndClonableObject
    {
        [DataMember, ReadOnly(true)]
        public string Caption { get; set; }

        [DataMember, ReadOnly(true)]
        public string Version { get; set; }

        [DataMember, ReadOnly(true)]
        public string Architecture { get; set; }

        public override string ToString()
        {
            return "- Caption: " + Caption + "; Architecture: " + Architecture + "; Version: " + Version;
        }
    }
}
