namespace EvraRen.Presenter.FlcAnalysis {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvraRen.Presenter.FlcAnalysis.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string directoryMustBeOpenForAnalysis {
            get {
                return ResourceManager.GetString("directoryMustBeOpenForAnalysis", resourceCulture);
            }
        }
        
        internal static string gridAreaMustExistAtMarkedTimeSlice {
            get {
                return ResourceManager.GetString("gridAreaMustExistAtMarkedTimeSlice", resourceCulture);
            }
        }
        
        internal static string invalidProject {
            get {
                return ResourceManager.GetString("invalidProject", resourceCulture);
            }
        }
        
        internal static string openedProjectDoesNotHaveMarkedTimeSlice {
            get {
                return ResourceManager.GetString("openedProjectDoesNotHaveMarkedTimeSlice", resourceCulture);
            }
        }
        
        internal static string projectMustBeOpen {
            get {
                return ResourceManager.GetString("projectMustBeOpen", resourceCulture);
            }
        }
        
        internal static string projectMustBeOpenToDisplaySectionDetails {
            get {
                return ResourceManager.GetString("projectMustBeOpenToDisplaySectionDetails", resourceCulture);
            }
        }
        
        internal static string section {
            get {
                return ResourceManager.GetString("section", resourceCulture);
            }
        }
        
        internal static string thereShouldBeExactlyOneSceneStorageWithGridArea {
            get {
                return ResourceManager.GetString("thereShouldBeExactlyOneSceneStorageWithGridArea", resourceCulture);
            }
        }
    }
}
