namespace EvraRen.Domain.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Common {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Common() {
        }

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvraRen.Domain.Properties.Common", typeof(Common).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string digitalSyncBoxInitFailed {
            get {
                return ResourceManager.GetString("digitalSyncBoxInitFailed", resourceCulture);
            }
        }
        internal static string dirHorizontal {
            get {
                return ResourceManager.GetString("dirHorizontal", resourceCulture);
            }
        }
        internal static string dirVertical {
            get {
                return ResourceManager.GetString("dirVertical", resourceCulture);
            }
        }
        internal static string noDataInStorages {
            get {
                return ResourceManager.GetString("noDataInStorages", resourceCulture);
            }
        }
        internal static string noDataToImport {
            get {
                return ResourceManager.GetString("noDataToImport", resourceCulture);
            }
        }
        internal static string portDoesNotExist {
            get {
                return ResourceManager.GetString("portDoesNotExist", resourceCulture);
            }
        }
        internal static string usbRelayInitFailed {
            get {
                return ResourceManager.GetString("usbRelayInitFailed", resourceCulture);
            }
        }
        internal static string wrongImportStartAndEnd {
            get {
                return ResourceManager.GetString("wrongImportStartAndEnd", resourceCulture);
            }
        }
        internal static string wrongMeasuredStartAndEnd {
            get {
                return ResourceManager.GetString("wrongMeasuredStartAndEnd", resourceCulture);
            }
        }
    }
}
