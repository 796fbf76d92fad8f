using System.ComponentModel;

namespace EvraRen.Domain.FlcAnalysis
{
    /// <summary>
    /// Provides a localized version of <see cref="DescriptionAttribute"/>.
    /// </summary>
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <param name="key">
        /// The key of the string to be found in the domain-specific resource.
        /// </param>
        public LocalizedDescriptionAttribute(string key)
            : base(LocalizationManager.GetLocalizedString(key))
        {
        }
    }
}
