/*
 * Gives DescriptionAttribute text looked up by key in the Utilities resource table, resolved for
 * the current UI culture at construction.
 */
using System.ComponentModel;
using EvraRen.Utilities.Properties;

// ReSharper disable once CheckNamespace
namespace EvraRen.Utilities
{
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(string key)
            : base(Utilities.Properties.Utilities.ResourceManager.GetString(key)) { }
    }
}
