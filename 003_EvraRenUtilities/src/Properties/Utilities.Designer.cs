using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace EvraRen.Utilities.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Utilities
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Utilities()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("EvraRen.Utilities.Properties.Utilities", typeof(Utilities).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string flcAnalysis
        {
            get { return ResourceManager.GetString("flcAnalysis", resourceCulture); }
        }

        internal static string liteView
        {
            get { return ResourceManager.GetString("liteView", resourceCulture); }
        }

        internal static string evraRen
        {
            get { return ResourceManager.GetString("evraRen", resourceCulture); }
        }

        internal static string noStr
        {
            get { return ResourceManager.GetString("noStr", resourceCulture); }
        }

        internal static string space
        {
            get { return ResourceManager.GetString("space", resourceCulture); }
        }

        internal static string tab
        {
            get { return ResourceManager.GetString("tab", resourceCulture); }
        }

        internal static string xAxisStr
        {
            get { return ResourceManager.GetString("xAxisStr", resourceCulture); }
        }

        internal static string yAxisStr
        {
            get { return ResourceManager.GetString("yAxisStr", resourceCulture); }
        }

        internal static string yesStr
        {
            get { return ResourceManager.GetString("yesStr", resourceCulture); }
        }
    }
}
