using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base.Services.IO;

namespace EvraRen.UI.Base.Properties;


[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.10.0.0")]
public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
    
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
    
    public static Settings Default {
        get {
            return defaultInstance;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string LastProjectDirectory {
        get {
            return ((string)(this["LastProjectDirectory"]));
        }
        set {
            this["LastProjectDirectory"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ComputationSettings DefaultComputationParameters {
        get {
            return ((ComputationSettings)(this["DefaultComputationParameters"]));
        }
        set {
            this["DefaultComputationParameters"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public SystemSettings SystemParameters {
        get {
            return ((SystemSettings)(this["SystemParameters"]));
        }
        set {
            this["SystemParameters"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public IOServiceParameters IOServiceParameters {
        get {
            return ((IOServiceParameters)(this["IOServiceParameters"]));
        }
        set {
            this["IOServiceParameters"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public EvraRen.Domain.DataTypes.Settings.PresentationSettings DefaultPresentationParameters {
        get {
            return ((EvraRen.Domain.DataTypes.Settings.PresentationSettings)(this["DefaultPresentationParameters"]));
        }
        set {
            this["DefaultPresentationParameters"] = value;
        }
    }
}
