namespace EvraRen.Domain
{
    using System.ComponentModel;

    using EvraRen.Domain.Properties;

    /// <summary>
    /// Represents a property's description.
    /// This attribute is localized which means that the displayed text can change with culture.
    /// </summary>
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedDescriptionAttribute"/> class with the localized
        /// text corresponding to the specified key in the resource file.
        /// </summary>
        /// <param name="key">The key in a resource file.</param>
        public LocalizedDescriptionAttribute(string key)
            : base(Common.ResourceManager.GetString(key))
        {
        }
    }
}
