/*
 * Description attribute whose text is read from the TesterTypes resources by key when the
 * attribute is created.
 */
using System.ComponentModel;
using EvraRen.Domain.Testers.Properties;

namespace EvraRen.Domain.Testers
{
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(string key)
            : base(TesterTypes.ResourceManager.GetString(key))
        {
        }
    }
}
