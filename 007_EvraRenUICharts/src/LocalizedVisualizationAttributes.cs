namespace EvraRen.UI.Charts
{
    using System.ComponentModel;
    using System.Text;
    using EvraRen.UI.Charts.Properties;

    /// <summary>
    /// Provides localized values for DisplayName attribute.
    /// </summary>
    internal class LocalizedDisplayName : DisplayNameAttribute
    {
        /// <summary>
        /// The display name is looked up in ChartsStrings by key when the attribute is constructed.
        /// </summary>
        public LocalizedDisplayName(string key)
            : base(ChartsStrings.ResourceManager.GetString(key))
        {
        }
    }

    /// <summary>
    /// Mirror of the above but for description.
    /// </summary>
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Like LocalizedDisplayName, but the resource text becomes the property description.
        /// </summary>
        public LocalizedDescriptionAttribute(string key)
            : base(ChartsStrings.ResourceManager.GetString(key))
        {
        }
    }
}
