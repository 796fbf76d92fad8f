namespace EvraRen.Domain.Repository.Import
{
    using System;

    /// <summary>
    /// Marks a class that is only kept to read old project files, so it is not offered among the types that the
    /// program finds and lists.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class IgnoreInDiscoveryAttribute : Attribute
    {
    }
}
