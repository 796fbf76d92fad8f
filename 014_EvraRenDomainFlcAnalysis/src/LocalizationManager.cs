using EvraRen.Domain.FlcAnalysis.Properties;

namespace EvraRen.Domain.FlcAnalysis
{
    /// <summary>
    /// Provides access to the localized strings.
    /// </summary>
    internal static class LocalizationManager
    {
        /// <summary>
        /// Gets the localized resource with the specified key.
        /// </summary>
        /// <param name="key">The key of the resource string.</param>
        internal static string GetLocalizedString(string key)
        {
            // Returns whatever the resource manager gives for the key under the current UI
            // culture; an unknown key is not checked here.
            return Properties.FlcAnalysis.ResourceManager.GetString(key);
        }
    }
}
