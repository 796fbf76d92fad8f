/*
 * Display-name attribute whose text is looked up in the TesterTypes resources under the given key.
 */
using System.ComponentModel;
using EvraRen.Domain.Testers.Properties;

namespace EvraRen.Domain.Testers
{
    internal class LocalizedDisplayName : DisplayNameAttribute
    {
        public LocalizedDisplayName(string key)
            : base(TesterTypes.ResourceManager.GetString(key))
        {
        }
    }
}
