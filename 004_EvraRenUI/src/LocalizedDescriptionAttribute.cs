using System.ComponentModel;

namespace EvraRen.UI
{
    /// <summary>
    /// Resource mapping utility
    /// </summary>
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="key">The key to retrieve from the resx file.</param>
        public LocalizedDescriptionAttribute(string key) : base(Properties.UiStrings.ResourceManager.GetString(key)) {}
    }
}
