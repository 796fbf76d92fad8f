namespace EvraRen.Domain.Testers.Properties {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Von der StronglyTypedResourceBuilder-Klasse
    // über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Zum Hinzufügen oder Entfernen eines Members bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TesterTypes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TesterTypes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvraRen.Domain.Testers.Properties.TesterTypes", typeof(TesterTypes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die active ähnelt.
        /// </summary>
        public static string active {
            get {
                return ResourceManager.GetString("active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Advantech analog input ähnelt.
        /// </summary>
        public static string advantechAnalogInput {
            get {
                return ResourceManager.GetString("advantechAnalogInput", resourceCulture);
            }
        }
        
        public static string advantechAnalogInputSuggestion {
            get {
                return ResourceManager.GetString("advantechAnalogInputSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die max value ähnelt.
        /// </summary>
        public static string analogCalibrationMaxValue {
            get {
                return ResourceManager.GetString("analogCalibrationMaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die min value ähnelt.
        /// </summary>
        public static string analogCalibrationMinValue {
            get {
                return ResourceManager.GetString("analogCalibrationMinValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 0-based number of analog input channel ähnelt.
        /// </summary>
        public static string analogInputChannelNumber {
            get {
                return ResourceManager.GetString("analogInputChannelNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for force sensor. ähnelt.
        /// </summary>
        public static string analogInputChannelNumberDesc {
            get {
                return ResourceManager.GetString("analogInputChannelNumberDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Full bridge ähnelt.
        /// </summary>
        public static string bridgeFull {
            get {
                return ResourceManager.GetString("bridgeFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Half bridge ähnelt.
        /// </summary>
        public static string bridgeHalf {
            get {
                return ResourceManager.GetString("bridgeHalf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Quarter bridge 1000R ähnelt.
        /// </summary>
        public static string bridgeQuarter1000R {
            get {
                return ResourceManager.GetString("bridgeQuarter1000R", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Quarter bridge 120R ähnelt.
        /// </summary>
        public static string bridgeQuarter120R {
            get {
                return ResourceManager.GetString("bridgeQuarter120R", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Quarter bridge 350R ähnelt.
        /// </summary>
        public static string bridgeQuarter350R {
            get {
                return ResourceManager.GetString("bridgeQuarter350R", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die cross section area ähnelt.
        /// </summary>
        public static string crossSectionArea {
            get {
                return ResourceManager.GetString("crossSectionArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Amplitude ähnelt.
        /// </summary>
        public static string cycleAmplitude {
            get {
                return ResourceManager.GetString("cycleAmplitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of cycle amplitude. ähnelt.
        /// </summary>
        public static string cycleAmplitudeDesc {
            get {
                return ResourceManager.GetString("cycleAmplitudeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cycle count ähnelt.
        /// </summary>
        public static string cycleCount {
            get {
                return ResourceManager.GetString("cycleCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Count of Cycles  ähnelt.
        /// </summary>
        public static string cycleCountDesc {
            get {
                return ResourceManager.GetString("cycleCountDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frequency ähnelt.
        /// </summary>
        public static string cycleFrequency {
            get {
                return ResourceManager.GetString("cycleFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of cycle frequency. ähnelt.
        /// </summary>
        public static string cycleFrequencyDesc {
            get {
                return ResourceManager.GetString("cycleFrequencyDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Offset ähnelt.
        /// </summary>
        public static string cycleOffset {
            get {
                return ResourceManager.GetString("cycleOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of cycle offset. ähnelt.
        /// </summary>
        public static string cycleOffsetDesc {
            get {
                return ResourceManager.GetString("cycleOffsetDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cycle Sensor ähnelt.
        /// </summary>
        public static string cycleSensorType {
            get {
                return ResourceManager.GetString("cycleSensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor that will be used as the value source for a cycle to be executed ähnelt.
        /// </summary>
        public static string cycleSensorTypeDesc {
            get {
                return ResourceManager.GetString("cycleSensorTypeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Closed Loop ähnelt.
        /// </summary>
        public static string cycleSoftLoop {
            get {
                return ResourceManager.GetString("cycleSoftLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Use soft loop cycle. ähnelt.
        /// </summary>
        public static string cycleSoftLoopDesc {
            get {
                return ResourceManager.GetString("cycleSoftLoopDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device ID ähnelt.
        /// </summary>
        public static string deviceId {
            get {
                return ResourceManager.GetString("deviceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device ID. ähnelt.
        /// </summary>
        public static string deviceIdDesc {
            get {
                return ResourceManager.GetString("deviceIdDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device number ähnelt.
        /// </summary>
        public static string deviceNumber {
            get {
                return ResourceManager.GetString("deviceNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 0-based number of the DAC device. ähnelt.
        /// </summary>
        public static string deviceNumberDesc {
            get {
                return ResourceManager.GetString("deviceNumberDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Buffer is Full ähnelt.
        /// </summary>
        public static string digiGaugeBufferFull {
            get {
                return ResourceManager.GetString("digiGaugeBufferFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Calibration not ready ähnelt.
        /// </summary>
        public static string digiGaugeCalibrationNotReady {
            get {
                return ResourceManager.GetString("digiGaugeCalibrationNotReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Channel out of range ähnelt.
        /// </summary>
        public static string digiGaugeChannelOutOfRange {
            get {
                return ResourceManager.GetString("digiGaugeChannelOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Incorrect DigiGauge command has been sent ähnelt.
        /// </summary>
        public static string digiGaugeIncorrectCmd {
            get {
                return ResourceManager.GetString("digiGaugeIncorrectCmd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sample of wrong length received ähnelt.
        /// </summary>
        public static string digiGaugeWrongSampleLength {
            get {
                return ResourceManager.GetString("digiGaugeWrongSampleLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DIn ähnelt.
        /// </summary>
        public static string digitalInput {
            get {
                return ResourceManager.GetString("digitalInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DOLI ECU ähnelt.
        /// </summary>
        public static string doliEdc {
            get {
                return ResourceManager.GetString("doliEdc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die down ähnelt.
        /// </summary>
        public static string down {
            get {
                return ResourceManager.GetString("down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extension ähnelt.
        /// </summary>
        public static string extensionChannel {
            get {
                return ResourceManager.GetString("extensionChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for extension sensor. ähnelt.
        /// </summary>
        public static string extensionChannelDesc {
            get {
                return ResourceManager.GetString("extensionChannelDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extension [mm] ähnelt.
        /// </summary>
        public static string extensionMm {
            get {
                return ResourceManager.GetString("extensionMm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Force [N] ähnelt.
        /// </summary>
        public static string forceN {
            get {
                return ResourceManager.GetString("forceN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General ähnelt.
        /// </summary>
        public static string generalGauge {
            get {
                return ResourceManager.GetString("generalGauge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die End cycle amplitude ähnelt.
        /// </summary>
        public static string haltAtMinusAmplitude {
            get {
                return ResourceManager.GetString("haltAtMinusAmplitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of end cycle amplitude. ähnelt.
        /// </summary>
        public static string haltAtMinusAmplitudeDesc {
            get {
                return ResourceManager.GetString("haltAtMinusAmplitudeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die End cycle amplitude ähnelt.
        /// </summary>
        public static string haltAtPlusAmplitude {
            get {
                return ResourceManager.GetString("haltAtPlusAmplitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of end cycle amplitude. ähnelt.
        /// </summary>
        public static string haltAtPlusAmplitudeDesc {
            get {
                return ResourceManager.GetString("haltAtPlusAmplitudeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die inactive ähnelt.
        /// </summary>
        public static string inactive {
            get {
                return ResourceManager.GetString("inactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Initialization failed ähnelt.
        /// </summary>
        public static string initFailed {
            get {
                return ResourceManager.GetString("initFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid input channel number ähnelt.
        /// </summary>
        public static string invalidAnalogInputChannel {
            get {
                return ResourceManager.GetString("invalidAnalogInputChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Load ähnelt.
        /// </summary>
        public static string loadChannel {
            get {
                return ResourceManager.GetString("loadChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for load sensor. ähnelt.
        /// </summary>
        public static string loadChannelDesc {
            get {
                return ResourceManager.GetString("loadChannelDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max Input Value ähnelt.
        /// </summary>
        public static string maxInputValue {
            get {
                return ResourceManager.GetString("maxInputValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DAC max input. ähnelt.
        /// </summary>
        public static string maxInputValueDesc {
            get {
                return ResourceManager.GetString("maxInputValueDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MCC analog input ähnelt.
        /// </summary>
        public static string mccAnalogInput {
            get {
                return ResourceManager.GetString("mccAnalogInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start the test after clicking the green cross ähnelt.
        /// </summary>
        public static string mccAnalogInputSuggestion {
            get {
                return ResourceManager.GetString("mccAnalogInputSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Message delimiter ähnelt.
        /// </summary>
        public static string messageDelimiter {
            get {
                return ResourceManager.GetString("messageDelimiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Measured values of sensors are send separated by comma (,) semicolon (;) or tab. ähnelt.
        /// </summary>
        public static string messageDelimiterDesc {
            get {
                return ResourceManager.GetString("messageDelimiterDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Min Input Value ähnelt.
        /// </summary>
        public static string minInputValue {
            get {
                return ResourceManager.GetString("minInputValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DAC min input. ähnelt.
        /// </summary>
        public static string minInputValueDesc {
            get {
                return ResourceManager.GetString("minInputValueDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Step distance fast [mm] ähnelt.
        /// </summary>
        public static string mouseStepFastMm {
            get {
                return ResourceManager.GetString("mouseStepFastMm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Step distance while mouse click in Position mode. ähnelt.
        /// </summary>
        public static string mouseStepFastMmDesc {
            get {
                return ResourceManager.GetString("mouseStepFastMmDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Step distance slow [mm] ähnelt.
        /// </summary>
        public static string mouseStepSlowMm {
            get {
                return ResourceManager.GetString("mouseStepSlowMm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Step distance while pressing on up or down buttons. ähnelt.
        /// </summary>
        public static string mouseStepSlowMmDesc {
            get {
                return ResourceManager.GetString("mouseStepSlowMmDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Movement speed fast [mm/min] ähnelt.
        /// </summary>
        public static string movementSpeedFastMmPerMin {
            get {
                return ResourceManager.GetString("movementSpeedFastMmPerMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Movement speed for movement done by drag, single click and new position. ähnelt.
        /// </summary>
        public static string movementSpeedFastMmPerMinDesc {
            get {
                return ResourceManager.GetString("movementSpeedFastMmPerMinDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Movement speed slow [mm/min] ähnelt.
        /// </summary>
        public static string movementSpeedSlowMmPerMin {
            get {
                return ResourceManager.GetString("movementSpeedSlowMmPerMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Movement speed for movement done by clicking on up or down buttons. ähnelt.
        /// </summary>
        public static string movementSpeedSlowMmPerMinDesc {
            get {
                return ResourceManager.GetString("movementSpeedSlowMmPerMinDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No calibration ähnelt.
        /// </summary>
        public static string none {
            get {
                return ResourceManager.GetString("none", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OK ähnelt.
        /// </summary>
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Position ähnelt.
        /// </summary>
        public static string positionChannel {
            get {
                return ResourceManager.GetString("positionChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for position sensor. ähnelt.
        /// </summary>
        public static string positionChannelDesc {
            get {
                return ResourceManager.GetString("positionChannelDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Position [mm] ähnelt.
        /// </summary>
        public static string positionMm {
            get {
                return ResourceManager.GetString("positionMm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3V precise ähnelt.
        /// </summary>
        public static string precise3V {
            get {
                return ResourceManager.GetString("precise3V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 5V precise ähnelt.
        /// </summary>
        public static string precise5V {
            get {
                return ResourceManager.GetString("precise5V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Profile File Path ähnelt.
        /// </summary>
        public static string profileFilePath {
            get {
                return ResourceManager.GetString("profileFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Profile File to send to DAC. ähnelt.
        /// </summary>
        public static string profileFilePathDesc {
            get {
                return ResourceManager.GetString("profileFilePathDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rel ähnelt.
        /// </summary>
        public static string relative {
            get {
                return ResourceManager.GetString("relative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Move position command is relative (otherwise absolute). ähnelt.
        /// </summary>
        public static string relativeDesc {
            get {
                return ResourceManager.GetString("relativeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor 3 ähnelt.
        /// </summary>
        public static string sensor3 {
            get {
                return ResourceManager.GetString("sensor3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for sensor 3. ähnelt.
        /// </summary>
        public static string sensor3Desc {
            get {
                return ResourceManager.GetString("sensor3Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor 4 ähnelt.
        /// </summary>
        public static string sensor4 {
            get {
                return ResourceManager.GetString("sensor4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for sensor 4. ähnelt.
        /// </summary>
        public static string sensor4Desc {
            get {
                return ResourceManager.GetString("sensor4Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor 5 ähnelt.
        /// </summary>
        public static string sensor5 {
            get {
                return ResourceManager.GetString("sensor5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for sensor 5. ähnelt.
        /// </summary>
        public static string sensor5Desc {
            get {
                return ResourceManager.GetString("sensor5Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor 6 ähnelt.
        /// </summary>
        public static string sensor6 {
            get {
                return ResourceManager.GetString("sensor6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for sensor 6. ähnelt.
        /// </summary>
        public static string sensor6Desc {
            get {
                return ResourceManager.GetString("sensor6Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor 7 ähnelt.
        /// </summary>
        public static string sensor7 {
            get {
                return ResourceManager.GetString("sensor7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of analog input channel for sensor 7. ähnelt.
        /// </summary>
        public static string sensor7Desc {
            get {
                return ResourceManager.GetString("sensor7Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Setup number ähnelt.
        /// </summary>
        public static string setupNumber {
            get {
                return ResourceManager.GetString("setupNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of setup data within DAC. ähnelt.
        /// </summary>
        public static string setupNumberDesc {
            get {
                return ResourceManager.GetString("setupNumberDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SobriEcu ähnelt.
        /// </summary>
        public static string SobriEcu {
            get {
                return ResourceManager.GetString("SobriEcu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soft loop mode ähnelt.
        /// </summary>
        public static string softLoopCycleMode {
            get {
                return ResourceManager.GetString("softLoopCycleMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mode how soft loop setpoints should be used. ähnelt.
        /// </summary>
        public static string softLoopCycleModeDesc {
            get {
                return ResourceManager.GetString("softLoopCycleModeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Output Scale ähnelt.
        /// </summary>
        public static string softLoopCycleScale {
            get {
                return ResourceManager.GetString("softLoopCycleScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scale of the max external input. ähnelt.
        /// </summary>
        public static string softLoopCycleScaleDesc {
            get {
                return ResourceManager.GetString("softLoopCycleScaleDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor type ähnelt.
        /// </summary>
        public static string softLoopCycleSensorType {
            get {
                return ResourceManager.GetString("softLoopCycleSensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor that will be used as the value source for a soft loop. ähnelt.
        /// </summary>
        public static string softLoopCycleSensorTypeDesc {
            get {
                return ResourceManager.GetString("softLoopCycleSensorTypeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soft loop Value 1 ähnelt.
        /// </summary>
        public static string softLoopCycleValue1 {
            get {
                return ResourceManager.GetString("softLoopCycleValue1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Setpoint for soft closed loop for Value 1. ähnelt.
        /// </summary>
        public static string softLoopCycleValue1Desc {
            get {
                return ResourceManager.GetString("softLoopCycleValue1Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soft loop Value 2 ähnelt.
        /// </summary>
        public static string softLoopCycleValue2 {
            get {
                return ResourceManager.GetString("softLoopCycleValue2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Setpoint for soft closed loop for Value 2. ähnelt.
        /// </summary>
        public static string softLoopCycleValue2Desc {
            get {
                return ResourceManager.GetString("softLoopCycleValue2Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max value ähnelt.
        /// </summary>
        public static string softLoopModeMaxValue {
            get {
                return ResourceManager.GetString("softLoopModeMaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max of Value 1 and Value 2 ähnelt.
        /// </summary>
        public static string softLoopModeMinAndMaxValue {
            get {
                return ResourceManager.GetString("softLoopModeMinAndMaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Min value ähnelt.
        /// </summary>
        public static string softLoopModeMinValue {
            get {
                return ResourceManager.GetString("softLoopModeMinValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Off ähnelt.
        /// </summary>
        public static string softLoopModeOff {
            get {
                return ResourceManager.GetString("softLoopModeOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die space ähnelt.
        /// </summary>
        public static string space {
            get {
                return ResourceManager.GetString("space", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diameter [mm] ähnelt.
        /// </summary>
        public static string specimenDiameter {
            get {
                return ResourceManager.GetString("specimenDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diameter inner [mm] ähnelt.
        /// </summary>
        public static string specimenInnerDiameter {
            get {
                return ResourceManager.GetString("specimenInnerDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diameter outer [mm] ähnelt.
        /// </summary>
        public static string specimenOuterDiameter {
            get {
                return ResourceManager.GetString("specimenOuterDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Circular ähnelt.
        /// </summary>
        public static string specimenShapeCircular {
            get {
                return ResourceManager.GetString("specimenShapeCircular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Custom ähnelt.
        /// </summary>
        public static string specimenShapeCustom {
            get {
                return ResourceManager.GetString("specimenShapeCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rectangular ähnelt.
        /// </summary>
        public static string specimenShapeRectangular {
            get {
                return ResourceManager.GetString("specimenShapeRectangular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tube ähnelt.
        /// </summary>
        public static string specimenShapeTube {
            get {
                return ResourceManager.GetString("specimenShapeTube", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Thickness [mm] ähnelt.
        /// </summary>
        public static string specimenThickness {
            get {
                return ResourceManager.GetString("specimenThickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Width [mm] ähnelt.
        /// </summary>
        public static string specimenWidth {
            get {
                return ResourceManager.GetString("specimenWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speed to start position ähnelt.
        /// </summary>
        public static string speedToStart {
            get {
                return ResourceManager.GetString("speedToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speed to start position. ähnelt.
        /// </summary>
        public static string speedToStartDesc {
            get {
                return ResourceManager.GetString("speedToStartDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strain [µε] ähnelt.
        /// </summary>
        public static string strainGaugeMicroStrain {
            get {
                return ResourceManager.GetString("strainGaugeMicroStrain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strain [%] ähnelt.
        /// </summary>
        public static string strainGaugePercentage {
            get {
                return ResourceManager.GetString("strainGaugePercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Superposition ähnelt.
        /// </summary>
        public static string superposition {
            get {
                return ResourceManager.GetString("superposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Amplitude ähnelt.
        /// </summary>
        public static string superpositionCycleAmplitude {
            get {
                return ResourceManager.GetString("superpositionCycleAmplitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of superposition cycle amplitude. ähnelt.
        /// </summary>
        public static string superpositionCycleAmplitudeDesc {
            get {
                return ResourceManager.GetString("superpositionCycleAmplitudeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frequency ähnelt.
        /// </summary>
        public static string superpositionCycleFrequency {
            get {
                return ResourceManager.GetString("superpositionCycleFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of superposition cycle frequency. ähnelt.
        /// </summary>
        public static string superpositionCycleFrequencyDesc {
            get {
                return ResourceManager.GetString("superpositionCycleFrequencyDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mode ähnelt.
        /// </summary>
        public static string superpositionCycleMode {
            get {
                return ResourceManager.GetString("superpositionCycleMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mode of the superposition cycle. ähnelt.
        /// </summary>
        public static string superpositionCycleModeDesc {
            get {
                return ResourceManager.GetString("superpositionCycleModeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Superposition Cycle ähnelt.
        /// </summary>
        public static string superpositionDesc {
            get {
                return ResourceManager.GetString("superpositionDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Off ähnelt.
        /// </summary>
        public static string superpositionModeOff {
            get {
                return ResourceManager.GetString("superpositionModeOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die On ähnelt.
        /// </summary>
        public static string superpositionModeOn {
            get {
                return ResourceManager.GetString("superpositionModeOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor value above limit ähnelt.
        /// </summary>
        public static string supervisionModeAbove {
            get {
                return ResourceManager.GetString("supervisionModeAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor value below limit ähnelt.
        /// </summary>
        public static string supervisionModeBelow {
            get {
                return ResourceManager.GetString("supervisionModeBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Percent of sensor range ([0...100]) ähnelt.
        /// </summary>
        public static string supervisionModePercentMax {
            get {
                return ResourceManager.GetString("supervisionModePercentMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Percent of Min-Max ([0...100]) ähnelt.
        /// </summary>
        public static string supervisionModePercentMin {
            get {
                return ResourceManager.GetString("supervisionModePercentMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Amplitude ähnelt.
        /// </summary>
        public static string sweepAmplitude {
            get {
                return ResourceManager.GetString("sweepAmplitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of sweep cycle amplitude. ähnelt.
        /// </summary>
        public static string sweepAmplitudeDesc {
            get {
                return ResourceManager.GetString("sweepAmplitudeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cycle count ähnelt.
        /// </summary>
        public static string sweepCycleCount {
            get {
                return ResourceManager.GetString("sweepCycleCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Count of sweep cycle repetitions. ähnelt.
        /// </summary>
        public static string sweepCycleCountDesc {
            get {
                return ResourceManager.GetString("sweepCycleCountDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die End ähnelt.
        /// </summary>
        public static string sweepCycleEnd {
            get {
                return ResourceManager.GetString("sweepCycleEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of sweep cycle end frequency and time. ähnelt.
        /// </summary>
        public static string sweepCycleEndDesc {
            get {
                return ResourceManager.GetString("sweepCycleEndDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sweep cycle mode ähnelt.
        /// </summary>
        public static string sweepCycleMode {
            get {
                return ResourceManager.GetString("sweepCycleMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mode of the sweep cycle. ähnelt.
        /// </summary>
        public static string sweepCycleModeDesc {
            get {
                return ResourceManager.GetString("sweepCycleModeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Time ähnelt.
        /// </summary>
        public static string sweepCycleTime {
            get {
                return ResourceManager.GetString("sweepCycleTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of sweep cycle end frequency and time. ähnelt.
        /// </summary>
        public static string sweepCycleTimeDesc {
            get {
                return ResourceManager.GetString("sweepCycleTimeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frequency ähnelt.
        /// </summary>
        public static string sweepFrequency {
            get {
                return ResourceManager.GetString("sweepFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of sweep cycle frequency. ähnelt.
        /// </summary>
        public static string sweepFrequencyDesc {
            get {
                return ResourceManager.GetString("sweepFrequencyDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linear sweep ähnelt.
        /// </summary>
        public static string sweepModeLinear {
            get {
                return ResourceManager.GetString("sweepModeLinear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linear sweep start to end ähnelt.
        /// </summary>
        public static string sweepModeLinearStartEnd {
            get {
                return ResourceManager.GetString("sweepModeLinearStartEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logarithmic sweep ähnelt.
        /// </summary>
        public static string sweepModeLogarithmic {
            get {
                return ResourceManager.GetString("sweepModeLogarithmic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logarithmic sweep start to end ähnelt.
        /// </summary>
        public static string sweepModeLogarithmicStartEnd {
            get {
                return ResourceManager.GetString("sweepModeLogarithmicStartEnd", resourceCulture);
            }
        }
        
        public static string sweepModeOff {
            get {
                return ResourceManager.GetString("sweepModeOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Offset ähnelt.
        /// </summary>
        public static string sweepOffset {
            get {
                return ResourceManager.GetString("sweepOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of sweep cycle offset. ähnelt.
        /// </summary>
        public static string sweepOffsetDesc {
            get {
                return ResourceManager.GetString("sweepOffsetDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die tab ähnelt.
        /// </summary>
        public static string tab {
            get {
                return ResourceManager.GetString("tab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Analog input (differential) ähnelt.
        /// </summary>
        public static string tensoampAnalogBridgeInput {
            get {
                return ResourceManager.GetString("tensoampAnalogBridgeInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Analog input (single ended) ähnelt.
        /// </summary>
        public static string tensoampAnalogInput {
            get {
                return ResourceManager.GetString("tensoampAnalogInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gain high ähnelt.
        /// </summary>
        public static string tensoampGainHigh {
            get {
                return ResourceManager.GetString("tensoampGainHigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gain low ähnelt.
        /// </summary>
        public static string tensoampGainLow {
            get {
                return ResourceManager.GetString("tensoampGainLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Incorrect bridge config ähnelt.
        /// </summary>
        public static string tensoampIncorrectBridgeConfig {
            get {
                return ResourceManager.GetString("tensoampIncorrectBridgeConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Incorrect channel config ähnelt.
        /// </summary>
        public static string tensoampIncorrectChannel {
            get {
                return ResourceManager.GetString("tensoampIncorrectChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Incorrect excitation source ähnelt.
        /// </summary>
        public static string tensoampIncorrectExcSource {
            get {
                return ResourceManager.GetString("tensoampIncorrectExcSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor returns incorrect input ähnelt.
        /// </summary>
        public static string tensoampIncorrectInput {
            get {
                return ResourceManager.GetString("tensoampIncorrectInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximum voltage exceeded ähnelt.
        /// </summary>
        public static string tensoampMaxExcVoltageExceeded {
            get {
                return ResourceManager.GetString("tensoampMaxExcVoltageExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Minimum voltage exceeded ähnelt.
        /// </summary>
        public static string tensoampMinExcVoltageExceeded {
            get {
                return ResourceManager.GetString("tensoampMinExcVoltageExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bridge not converges ähnelt.
        /// </summary>
        public static string tensoampOffsetDoesNotConverge {
            get {
                return ResourceManager.GetString("tensoampOffsetDoesNotConverge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Offset out of range ähnelt.
        /// </summary>
        public static string tensoampOffsetOutOfRange {
            get {
                return ResourceManager.GetString("tensoampOffsetOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Period too low ähnelt.
        /// </summary>
        public static string tensoampPeriodTooLow {
            get {
                return ResourceManager.GetString("tensoampPeriodTooLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PGA amplifier alarm ähnelt.
        /// </summary>
        public static string tensoampPGAAmplifierAlarm {
            get {
                return ResourceManager.GetString("tensoampPGAAmplifierAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bridge may be saturated ähnelt.
        /// </summary>
        public static string tensoampSaturationWarning {
            get {
                return ResourceManager.GetString("tensoampSaturationWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Let bridge sensor bridge relax ähnelt.
        /// </summary>
        public static string tensoampSuggestion {
            get {
                return ResourceManager.GetString("tensoampSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown measurement format ähnelt.
        /// </summary>
        public static string tensoampUnknownMeasurementFormat {
            get {
                return ResourceManager.GetString("tensoampUnknownMeasurementFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to read voltage from sensor. Sensor out of range ähnelt.
        /// </summary>
        public static string tensoampVoltageOutOfRange {
            get {
                return ResourceManager.GetString("tensoampVoltageOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown error has been catched ähnelt.
        /// </summary>
        public static string unknownWarning {
            get {
                return ResourceManager.GetString("unknownWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die up ähnelt.
        /// </summary>
        public static string up {
            get {
                return ResourceManager.GetString("up", resourceCulture);
            }
        }
        
        public static string use200HzFrequencyFilter {
            get {
                return ResourceManager.GetString("use200HzFrequencyFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max filter mode for laggy networks up to 200Hz frequency filter is used. ähnelt.
        /// </summary>
        public static string use200HzFrequencyFilterDesc {
            get {
                return ResourceManager.GetString("use200HzFrequencyFilterDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value delimiter ähnelt.
        /// </summary>
        public static string valueDelimiter {
            get {
                return ResourceManager.GetString("valueDelimiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Values  of sensors are send separated by comma (,) semicolon (;) or tab. ähnelt.
        /// </summary>
        public static string valueDelimiterDesc {
            get {
                return ResourceManager.GetString("valueDelimiterDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Version ähnelt.
        /// </summary>
        public static string version {
            get {
                return ResourceManager.GetString("version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Show the version of the configured DAC. ähnelt.
        /// </summary>
        public static string versionDesc {
            get {
                return ResourceManager.GetString("versionDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform ähnelt.
        /// </summary>
        public static string waveForm {
            get {
                return ResourceManager.GetString("waveForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform cosine. ähnelt.
        /// </summary>
        public static string waveFormCosine {
            get {
                return ResourceManager.GetString("waveFormCosine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform of sweep cycle. ähnelt.
        /// </summary>
        public static string waveFormDesc {
            get {
                return ResourceManager.GetString("waveFormDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform pulse. ähnelt.
        /// </summary>
        public static string waveFormPulse {
            get {
                return ResourceManager.GetString("waveFormPulse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform rectangle. ähnelt.
        /// </summary>
        public static string waveFormRectangle {
            get {
                return ResourceManager.GetString("waveFormRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform saw tooth. ähnelt.
        /// </summary>
        public static string waveFormSawTooth {
            get {
                return ResourceManager.GetString("waveFormSawTooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform saw tooth inverted. ähnelt.
        /// </summary>
        public static string waveFormSawToothInv {
            get {
                return ResourceManager.GetString("waveFormSawToothInv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform sine. ähnelt.
        /// </summary>
        public static string waveFormSine {
            get {
                return ResourceManager.GetString("waveFormSine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waveform triangle. ähnelt.
        /// </summary>
        public static string waveFormTriangle {
            get {
                return ResourceManager.GetString("waveFormTriangle", resourceCulture);
            }
        }
    }
}
