using System;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Marks a data contract that the serializer does not discover as a known type: a class kept only to read old
    /// files, whose contract name another class now carries.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class IgnoreInDiscoveryAttribute : Attribute
    {
    }
}
