namespace EvraRen.UI.Base.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UIBaseResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UIBaseResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvraRen.UI.Base.Properties.UIBaseResources", typeof(UIBaseResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string addIOService {
            get {
                return ResourceManager.GetString("addIOService", resourceCulture);
            }
        }
        
        public static string agreeWithDataCollecting {
            get {
                return ResourceManager.GetString("agreeWithDataCollecting", resourceCulture);
            }
        }
        
        public static string applicationShutdown {
            get {
                return ResourceManager.GetString("applicationShutdown", resourceCulture);
            }
        }
        
        public static string applicationUIErrorHeader {
            get {
                return ResourceManager.GetString("applicationUIErrorHeader", resourceCulture);
            }
        }
        
        public static string cameraLibraryCriticalError {
            get {
                return ResourceManager.GetString("cameraLibraryCriticalError", resourceCulture);
            }
        }
        
        public static string corruptSettingsHeader {
            get {
                return ResourceManager.GetString("corruptSettingsHeader", resourceCulture);
            }
        }
        
        public static string corruptSettingsMessage {
            get {
                return ResourceManager.GetString("corruptSettingsMessage", resourceCulture);
            }
        }
        
        public static string curruptedLicenseFile {
            get {
                return ResourceManager.GetString("curruptedLicenseFile", resourceCulture);
            }
        }
        
        public static string deleteService {
            get {
                return ResourceManager.GetString("deleteService", resourceCulture);
            }
        }
        
        public static string deleteServiceQuestion {
            get {
                return ResourceManager.GetString("deleteServiceQuestion", resourceCulture);
            }
        }
        
        public static string digiGaugeIsSendingValue {
            get {
                return ResourceManager.GetString("digiGaugeIsSendingValue", resourceCulture);
            }
        }
        
        public static string dividersStr {
            get {
                return ResourceManager.GetString("dividersStr", resourceCulture);
            }
        }
        
        public static string dpiIncompatibleWarning {
            get {
                return ResourceManager.GetString("dpiIncompatibleWarning", resourceCulture);
            }
        }
        
        public static string edit {
            get {
                return ResourceManager.GetString("edit", resourceCulture);
            }
        }
        
        public static string editIOService {
            get {
                return ResourceManager.GetString("editIOService", resourceCulture);
            }
        }
        
        public static string errorHeader {
            get {
                return ResourceManager.GetString("errorHeader", resourceCulture);
            }
        }
        
        public static string errorStr {
            get {
                return ResourceManager.GetString("errorStr", resourceCulture);
            }
        }
        
        public static string failedStr {
            get {
                return ResourceManager.GetString("failedStr", resourceCulture);
            }
        }
        
        public static string fatalThreadErrorHeader {
            get {
                return ResourceManager.GetString("fatalThreadErrorHeader", resourceCulture);
            }
        }
        
        public static string fillEmailAddr {
            get {
                return ResourceManager.GetString("fillEmailAddr", resourceCulture);
            }
        }
        
        public static string fillProjectId {
            get {
                return ResourceManager.GetString("fillProjectId", resourceCulture);
            }
        }
        
        public static string fillRequiredField {
            get {
                return ResourceManager.GetString("fillRequiredField", resourceCulture);
            }
        }
        
        public static string genericCritialError {
            get {
                return ResourceManager.GetString("genericCritialError", resourceCulture);
            }
        }
        
        public static string gridSpacing {
            get {
                return ResourceManager.GetString("gridSpacing", resourceCulture);
            }
        }
        
        public static string imageNotFound {
            get {
                return ResourceManager.GetString("imageNotFound", resourceCulture);
            }
        }
        
        public static string info {
            get {
                return ResourceManager.GetString("info", resourceCulture);
            }
        }
        
        public static string instanceAlreadyRunning {
            get {
                return ResourceManager.GetString("instanceAlreadyRunning", resourceCulture);
            }
        }
        
        public static string licenseExpired {
            get {
                return ResourceManager.GetString("licenseExpired", resourceCulture);
            }
        }
        
        public static string licenseInvalid {
            get {
                return ResourceManager.GetString("licenseInvalid", resourceCulture);
            }
        }
        
        public static string licenseRegistrationStr {
            get {
                return ResourceManager.GetString("licenseRegistrationStr", resourceCulture);
            }
        }
        
        public static string licenseRequestNotCompletelyFilled {
            get {
                return ResourceManager.GetString("licenseRequestNotCompletelyFilled", resourceCulture);
            }
        }
        
        public static string licenseStr {
            get {
                return ResourceManager.GetString("licenseStr", resourceCulture);
            }
        }
        
        public static string limitedLicenseStr {
            get {
                return ResourceManager.GetString("limitedLicenseStr", resourceCulture);
            }
        }
        
        public static string messageBoxDoNotShowAgain {
            get {
                return ResourceManager.GetString("messageBoxDoNotShowAgain", resourceCulture);
            }
        }
        
        public static string messageBoxNever {
            get {
                return ResourceManager.GetString("messageBoxNever", resourceCulture);
            }
        }
        
        public static string messageBoxNo {
            get {
                return ResourceManager.GetString("messageBoxNo", resourceCulture);
            }
        }
        
        public static string messageBoxQuestion {
            get {
                return ResourceManager.GetString("messageBoxQuestion", resourceCulture);
            }
        }
        
        public static string messageBoxYes {
            get {
                return ResourceManager.GetString("messageBoxYes", resourceCulture);
            }
        }
        
        public static string messageBoxYesToAll {
            get {
                return ResourceManager.GetString("messageBoxYesToAll", resourceCulture);
            }
        }
        
        public static string missingOrWrongServiceParams {
            get {
                return ResourceManager.GetString("missingOrWrongServiceParams", resourceCulture);
            }
        }
        
        public static string openGLCanvasCriticalError {
            get {
                return ResourceManager.GetString("openGLCanvasCriticalError", resourceCulture);
            }
        }
        
        public static string openGLDetectedVersion {
            get {
                return ResourceManager.GetString("openGLDetectedVersion", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon playIcon {
            get {
                object obj = ResourceManager.GetObject("playIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string savingError {
            get {
                return ResourceManager.GetString("savingError", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap scale {
            get {
                object obj = ResourceManager.GetObject("scale", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string sectorStr {
            get {
                return ResourceManager.GetString("sectorStr", resourceCulture);
            }
        }
        
        public static string segmentsStr {
            get {
                return ResourceManager.GetString("segmentsStr", resourceCulture);
            }
        }
        
        public static string selectCameraLibraryMsg {
            get {
                return ResourceManager.GetString("selectCameraLibraryMsg", resourceCulture);
            }
        }
        
        public static string sendAnalogCalibValueFailed {
            get {
                return ResourceManager.GetString("sendAnalogCalibValueFailed", resourceCulture);
            }
        }
        
        public static string sendRequestByMailBody {
            get {
                return ResourceManager.GetString("sendRequestByMailBody", resourceCulture);
            }
        }
        
        public static string sendRequestByMailFailed {
            get {
                return ResourceManager.GetString("sendRequestByMailFailed", resourceCulture);
            }
        }
        
        public static string serviceCalibrationNotSupported {
            get {
                return ResourceManager.GetString("serviceCalibrationNotSupported", resourceCulture);
            }
        }
        
        public static string serviceMustRunWhenCalibrating {
            get {
                return ResourceManager.GetString("serviceMustRunWhenCalibrating", resourceCulture);
            }
        }
        
        public static string serviceParameters {
            get {
                return ResourceManager.GetString("serviceParameters", resourceCulture);
            }
        }
        
        public static string start {
            get {
                return ResourceManager.GetString("start", resourceCulture);
            }
        }
        
        public static string stop {
            get {
                return ResourceManager.GetString("stop", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon stopIcon {
            get {
                object obj = ResourceManager.GetObject("stopIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string succeededStr {
            get {
                return ResourceManager.GetString("succeededStr", resourceCulture);
            }
        }
        
        public static string successStr {
            get {
                return ResourceManager.GetString("successStr", resourceCulture);
            }
        }
        
        public static string tensorType {
            get {
                return ResourceManager.GetString("tensorType", resourceCulture);
            }
        }
        
        public static string trialVersionStr {
            get {
                return ResourceManager.GetString("trialVersionStr", resourceCulture);
            }
        }
        
        public static string warningHeader {
            get {
                return ResourceManager.GetString("warningHeader", resourceCulture);
            }
        }
        
        public static string warningStr {
            get {
                return ResourceManager.GetString("warningStr", resourceCulture);
            }
        }
        
        public static string wrongServiceParametersCaption {
            get {
                return ResourceManager.GetString("wrongServiceParametersCaption", resourceCulture);
            }
        }
        
        public static string wrongServiceParametersWarning {
            get {
                return ResourceManager.GetString("wrongServiceParametersWarning", resourceCulture);
            }
        }
    }
}
