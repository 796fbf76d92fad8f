namespace EvraRen.Domain.DataTypes.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class DataTypes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DataTypes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvraRen.Domain.DataTypes.Properties.DataTypes", typeof(DataTypes).Assembly);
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
        
        public static string absolute {
            get {
                return ResourceManager.GetString("absolute", resourceCulture);
            }
        }
        
        public static string acceleration {
            get {
                return ResourceManager.GetString("acceleration", resourceCulture);
            }
        }
        
        public static string accelerationPhi {
            get {
                return ResourceManager.GetString("accelerationPhi", resourceCulture);
            }
        }
        
        public static string accelerationRho {
            get {
                return ResourceManager.GetString("accelerationRho", resourceCulture);
            }
        }
        
        public static string accelerationX {
            get {
                return ResourceManager.GetString("accelerationX", resourceCulture);
            }
        }
        
        public static string accelerationY {
            get {
                return ResourceManager.GetString("accelerationY", resourceCulture);
            }
        }
        
        public static string accelerationZ {
            get {
                return ResourceManager.GetString("accelerationZ", resourceCulture);
            }
        }
        
        public static string active {
            get {
                return ResourceManager.GetString("active", resourceCulture);
            }
        }
        
        public static string allSections {
            get {
                return ResourceManager.GetString("allSections", resourceCulture);
            }
        }
        
        public static string allValues {
            get {
                return ResourceManager.GetString("allValues", resourceCulture);
            }
        }
        
        public static string angle {
            get {
                return ResourceManager.GetString("angle", resourceCulture);
            }
        }
        
        public static string angleChange {
            get {
                return ResourceManager.GetString("angleChange", resourceCulture);
            }
        }
        
        public static string angleProbe {
            get {
                return ResourceManager.GetString("angleProbe", resourceCulture);
            }
        }
        
        public static string angleToXAxis {
            get {
                return ResourceManager.GetString("angleToXAxis", resourceCulture);
            }
        }
        
        public static string angularAcceleration {
            get {
                return ResourceManager.GetString("angularAcceleration", resourceCulture);
            }
        }
        
        public static string angularVelocity {
            get {
                return ResourceManager.GetString("angularVelocity", resourceCulture);
            }
        }
        
        public static string average {
            get {
                return ResourceManager.GetString("average", resourceCulture);
            }
        }
        
        public static string averageInSector {
            get {
                return ResourceManager.GetString("averageInSector", resourceCulture);
            }
        }
        
        public static string batchId {
            get {
                return ResourceManager.GetString("batchId", resourceCulture);
            }
        }
        
        public static string biaxialTrueStress {
            get {
                return ResourceManager.GetString("biaxialTrueStress", resourceCulture);
            }
        }
        
        public static string calibrationProbe {
            get {
                return ResourceManager.GetString("calibrationProbe", resourceCulture);
            }
        }
        
        public static string chainProbe {
            get {
                return ResourceManager.GetString("chainProbe", resourceCulture);
            }
        }
        
        public static string crackDetectionMethodCt {
            get {
                return ResourceManager.GetString("crackDetectionMethodCt", resourceCulture);
            }
        }
        
        public static string crackDetectionMethodDcb {
            get {
                return ResourceManager.GetString("crackDetectionMethodDcb", resourceCulture);
            }
        }
        
        public static string crackProbe {
            get {
                return ResourceManager.GetString("crackProbe", resourceCulture);
            }
        }
        
        public static string curvature {
            get {
                return ResourceManager.GetString("curvature", resourceCulture);
            }
        }
        
        public static string curvatureChange {
            get {
                return ResourceManager.GetString("curvatureChange", resourceCulture);
            }
        }
        
        public static string displacementEuclidean {
            get {
                return ResourceManager.GetString("displacementEuclidean", resourceCulture);
            }
        }
        
        public static string displacementInPhi {
            get {
                return ResourceManager.GetString("displacementInPhi", resourceCulture);
            }
        }
        
        public static string displacementInRho {
            get {
                return ResourceManager.GetString("displacementInRho", resourceCulture);
            }
        }
        
        public static string displacementInX {
            get {
                return ResourceManager.GetString("displacementInX", resourceCulture);
            }
        }
        
        public static string displacementInY {
            get {
                return ResourceManager.GetString("displacementInY", resourceCulture);
            }
        }
        
        public static string displacementInZ {
            get {
                return ResourceManager.GetString("displacementInZ", resourceCulture);
            }
        }
        
        public static string distanceFromEndPoint {
            get {
                return ResourceManager.GetString("distanceFromEndPoint", resourceCulture);
            }
        }
        
        public static string distanceFromStartPoint {
            get {
                return ResourceManager.GetString("distanceFromStartPoint", resourceCulture);
            }
        }
        
        public static string enableYieldStrengthAnalysis {
            get {
                return ResourceManager.GetString("enableYieldStrengthAnalysis", resourceCulture);
            }
        }
        
        public static string enableYieldStrengthAnalysisDesc {
            get {
                return ResourceManager.GetString("enableYieldStrengthAnalysisDesc", resourceCulture);
            }
        }
        
        public static string excitationFrequencyHz {
            get {
                return ResourceManager.GetString("excitationFrequencyHz", resourceCulture);
            }
        }
        
        public static string expressionShort {
            get {
                return ResourceManager.GetString("expressionShort", resourceCulture);
            }
        }
        
        public static string filter {
            get {
                return ResourceManager.GetString("filter", resourceCulture);
            }
        }
        
        public static string force {
            get {
                return ResourceManager.GetString("force", resourceCulture);
            }
        }
        
        public static string forceGauge {
            get {
                return ResourceManager.GetString("forceGauge", resourceCulture);
            }
        }
        
        public static string frameRelativeTimeSeconds {
            get {
                return ResourceManager.GetString("frameRelativeTimeSeconds", resourceCulture);
            }
        }
        
        public static string graphAnnotationEnabled {
            get {
                return ResourceManager.GetString("graphAnnotationEnabled", resourceCulture);
            }
        }
        
        public static string graphAnnotationEnabledDesc {
            get {
                return ResourceManager.GetString("graphAnnotationEnabledDesc", resourceCulture);
            }
        }
        
        public static string graphAnnotationLabel {
            get {
                return ResourceManager.GetString("graphAnnotationLabel", resourceCulture);
            }
        }
        
        public static string graphAnnotationLabelDesc {
            get {
                return ResourceManager.GetString("graphAnnotationLabelDesc", resourceCulture);
            }
        }
        
        public static string graphAnnotationLinearRegression {
            get {
                return ResourceManager.GetString("graphAnnotationLinearRegression", resourceCulture);
            }
        }
        
        public static string graphAnnotationSeriesMaximum {
            get {
                return ResourceManager.GetString("graphAnnotationSeriesMaximum", resourceCulture);
            }
        }
        
        public static string graphAnnotationSeriesMinimum {
            get {
                return ResourceManager.GetString("graphAnnotationSeriesMinimum", resourceCulture);
            }
        }
        
        public static string graphAnnotationUserDefinedAnnotation {
            get {
                return ResourceManager.GetString("graphAnnotationUserDefinedAnnotation", resourceCulture);
            }
        }
        
        public static string gridArea {
            get {
                return ResourceManager.GetString("gridArea", resourceCulture);
            }
        }
        
        public static string inactive {
            get {
                return ResourceManager.GetString("inactive", resourceCulture);
            }
        }
        
        public static string isReadonly {
            get {
                return ResourceManager.GetString("isReadonly", resourceCulture);
            }
        }
        
        public static string lengthChangeInPhi {
            get {
                return ResourceManager.GetString("lengthChangeInPhi", resourceCulture);
            }
        }
        
        public static string lengthChangeInRho {
            get {
                return ResourceManager.GetString("lengthChangeInRho", resourceCulture);
            }
        }
        
        public static string lengthChangeInX {
            get {
                return ResourceManager.GetString("lengthChangeInX", resourceCulture);
            }
        }
        
        public static string lengthChangeInY {
            get {
                return ResourceManager.GetString("lengthChangeInY", resourceCulture);
            }
        }
        
        public static string lengthChangeInZ {
            get {
                return ResourceManager.GetString("lengthChangeInZ", resourceCulture);
            }
        }
        
        public static string lengthEuclidean {
            get {
                return ResourceManager.GetString("lengthEuclidean", resourceCulture);
            }
        }
        
        public static string lengthExtension {
            get {
                return ResourceManager.GetString("lengthExtension", resourceCulture);
            }
        }
        
        public static string lengthInPhi {
            get {
                return ResourceManager.GetString("lengthInPhi", resourceCulture);
            }
        }
        
        public static string lengthInRho {
            get {
                return ResourceManager.GetString("lengthInRho", resourceCulture);
            }
        }
        
        public static string lengthInX {
            get {
                return ResourceManager.GetString("lengthInX", resourceCulture);
            }
        }
        
        public static string lengthInY {
            get {
                return ResourceManager.GetString("lengthInY", resourceCulture);
            }
        }
        
        public static string lengthInZ {
            get {
                return ResourceManager.GetString("lengthInZ", resourceCulture);
            }
        }
        
        public static string linearRegressionDefaultLabel {
            get {
                return ResourceManager.GetString("linearRegressionDefaultLabel", resourceCulture);
            }
        }
        
        public static string lineProbe {
            get {
                return ResourceManager.GetString("lineProbe", resourceCulture);
            }
        }
        
        public static string linRegressIsRelative {
            get {
                return ResourceManager.GetString("linRegressIsRelative", resourceCulture);
            }
        }
        
        public static string linRegressIsRelativeDesc {
            get {
                return ResourceManager.GetString("linRegressIsRelativeDesc", resourceCulture);
            }
        }
        
        public static string linRegressMaximum {
            get {
                return ResourceManager.GetString("linRegressMaximum", resourceCulture);
            }
        }
        
        public static string linRegressMaximumDesc {
            get {
                return ResourceManager.GetString("linRegressMaximumDesc", resourceCulture);
            }
        }
        
        public static string linRegressMinimum {
            get {
                return ResourceManager.GetString("linRegressMinimum", resourceCulture);
            }
        }
        
        public static string linRegressMinimumDesc {
            get {
                return ResourceManager.GetString("linRegressMinimumDesc", resourceCulture);
            }
        }
        
        public static string linRegressRangeMaxError {
            get {
                return ResourceManager.GetString("linRegressRangeMaxError", resourceCulture);
            }
        }
        
        public static string linRegressSelectedAxis {
            get {
                return ResourceManager.GetString("linRegressSelectedAxis", resourceCulture);
            }
        }
        
        public static string linRegressSelectedAxisDesc {
            get {
                return ResourceManager.GetString("linRegressSelectedAxisDesc", resourceCulture);
            }
        }
        
        public static string linRegressSlopeFactor {
            get {
                return ResourceManager.GetString("linRegressSlopeFactor", resourceCulture);
            }
        }
        
        public static string linRegressSlopeFactorDesc {
            get {
                return ResourceManager.GetString("linRegressSlopeFactorDesc", resourceCulture);
            }
        }
        
        public static string longestGauge {
            get {
                return ResourceManager.GetString("longestGauge", resourceCulture);
            }
        }
        
        public static string longestSection {
            get {
                return ResourceManager.GetString("longestSection", resourceCulture);
            }
        }
        
        public static string max {
            get {
                return ResourceManager.GetString("max", resourceCulture);
            }
        }
        
        public static string maximum {
            get {
                return ResourceManager.GetString("maximum", resourceCulture);
            }
        }
        
        public static string maximumDeflection {
            get {
                return ResourceManager.GetString("maximumDeflection", resourceCulture);
            }
        }
        
        public static string maximumInSector {
            get {
                return ResourceManager.GetString("maximumInSector", resourceCulture);
            }
        }
        
        public static string median {
            get {
                return ResourceManager.GetString("median", resourceCulture);
            }
        }
        
        public static string medianInSector {
            get {
                return ResourceManager.GetString("medianInSector", resourceCulture);
            }
        }
        
        public static string min {
            get {
                return ResourceManager.GetString("min", resourceCulture);
            }
        }
        
        public static string minimum {
            get {
                return ResourceManager.GetString("minimum", resourceCulture);
            }
        }
        
        public static string minimumInSector {
            get {
                return ResourceManager.GetString("minimumInSector", resourceCulture);
            }
        }
        
        public static string neckGauge {
            get {
                return ResourceManager.GetString("neckGauge", resourceCulture);
            }
        }
        
        public static string none {
            get {
                return ResourceManager.GetString("none", resourceCulture);
            }
        }
        
        public static string pivArea {
            get {
                return ResourceManager.GetString("pivArea", resourceCulture);
            }
        }
        
        public static string plasticStrainRatio {
            get {
                return ResourceManager.GetString("plasticStrainRatio", resourceCulture);
            }
        }
        
        public static string point {
            get {
                return ResourceManager.GetString("point", resourceCulture);
            }
        }
        
        public static string pointGroup {
            get {
                return ResourceManager.GetString("pointGroup", resourceCulture);
            }
        }
        
        public static string pointProbe {
            get {
                return ResourceManager.GetString("pointProbe", resourceCulture);
            }
        }
        
        public static string poissonRatio {
            get {
                return ResourceManager.GetString("poissonRatio", resourceCulture);
            }
        }
        
        public static string poissonRatioXY {
            get {
                return ResourceManager.GetString("poissonRatioXY", resourceCulture);
            }
        }
        
        public static string poissonRatioYX {
            get {
                return ResourceManager.GetString("poissonRatioYX", resourceCulture);
            }
        }
        
        public static string polylineProbe {
            get {
                return ResourceManager.GetString("polylineProbe", resourceCulture);
            }
        }
        
        public static string positionPhi {
            get {
                return ResourceManager.GetString("positionPhi", resourceCulture);
            }
        }
        
        public static string positionRho {
            get {
                return ResourceManager.GetString("positionRho", resourceCulture);
            }
        }
        
        public static string positionX {
            get {
                return ResourceManager.GetString("positionX", resourceCulture);
            }
        }
        
        public static string positionY {
            get {
                return ResourceManager.GetString("positionY", resourceCulture);
            }
        }
        
        public static string positionZ {
            get {
                return ResourceManager.GetString("positionZ", resourceCulture);
            }
        }
        
        public static string profile {
            get {
                return ResourceManager.GetString("profile", resourceCulture);
            }
        }
        
        public static string radiusOfCurvature {
            get {
                return ResourceManager.GetString("radiusOfCurvature", resourceCulture);
            }
        }
        
        public static string relative {
            get {
                return ResourceManager.GetString("relative", resourceCulture);
            }
        }
        
        public static string rigidPlaneProbe {
            get {
                return ResourceManager.GetString("rigidPlaneProbe", resourceCulture);
            }
        }
        
        public static string savingInterval {
            get {
                return ResourceManager.GetString("savingInterval", resourceCulture);
            }
        }
        
        public static string section {
            get {
                return ResourceManager.GetString("section", resourceCulture);
            }
        }
        
        public static string shearProbe {
            get {
                return ResourceManager.GetString("shearProbe", resourceCulture);
            }
        }
        
        public static string shearStrain {
            get {
                return ResourceManager.GetString("shearStrain", resourceCulture);
            }
        }
        
        public static string shortestSection {
            get {
                return ResourceManager.GetString("shortestSection", resourceCulture);
            }
        }
        
        public static string standardDeviation {
            get {
                return ResourceManager.GetString("standardDeviation", resourceCulture);
            }
        }
        
        public static string standardDeviationInSector {
            get {
                return ResourceManager.GetString("standardDeviationInSector", resourceCulture);
            }
        }
        
        public static string standardDeviationInX {
            get {
                return ResourceManager.GetString("standardDeviationInX", resourceCulture);
            }
        }
        
        public static string standardDeviationInY {
            get {
                return ResourceManager.GetString("standardDeviationInY", resourceCulture);
            }
        }
        
        public static string standardDeviationInZ {
            get {
                return ResourceManager.GetString("standardDeviationInZ", resourceCulture);
            }
        }
        
        public static string strain {
            get {
                return ResourceManager.GetString("strain", resourceCulture);
            }
        }
        
        public static string strainE1 {
            get {
                return ResourceManager.GetString("strainE1", resourceCulture);
            }
        }
        
        public static string strainE1Rate {
            get {
                return ResourceManager.GetString("strainE1Rate", resourceCulture);
            }
        }
        
        public static string strainE2 {
            get {
                return ResourceManager.GetString("strainE2", resourceCulture);
            }
        }
        
        public static string strainE2Rate {
            get {
                return ResourceManager.GetString("strainE2Rate", resourceCulture);
            }
        }
        
        public static string strainE3 {
            get {
                return ResourceManager.GetString("strainE3", resourceCulture);
            }
        }
        
        public static string strainE3Plastic {
            get {
                return ResourceManager.GetString("strainE3Plastic", resourceCulture);
            }
        }
        
        public static string strainE3Rate {
            get {
                return ResourceManager.GetString("strainE3Rate", resourceCulture);
            }
        }
        
        public static string strainEXX {
            get {
                return ResourceManager.GetString("strainEXX", resourceCulture);
            }
        }
        
        public static string strainEXY {
            get {
                return ResourceManager.GetString("strainEXY", resourceCulture);
            }
        }
        
        public static string strainEXZ {
            get {
                return ResourceManager.GetString("strainEXZ", resourceCulture);
            }
        }
        
        public static string strainEYY {
            get {
                return ResourceManager.GetString("strainEYY", resourceCulture);
            }
        }
        
        public static string strainEYZ {
            get {
                return ResourceManager.GetString("strainEYZ", resourceCulture);
            }
        }
        
        public static string strainEZZ {
            get {
                return ResourceManager.GetString("strainEZZ", resourceCulture);
            }
        }
        
        public static string strainGauge {
            get {
                return ResourceManager.GetString("strainGauge", resourceCulture);
            }
        }
        
        public static string stress {
            get {
                return ResourceManager.GetString("stress", resourceCulture);
            }
        }
        
        public static string stress1 {
            get {
                return ResourceManager.GetString("stress1", resourceCulture);
            }
        }
        
        public static string stress2 {
            get {
                return ResourceManager.GetString("stress2", resourceCulture);
            }
        }
        
        public static string stressX {
            get {
                return ResourceManager.GetString("stressX", resourceCulture);
            }
        }
        
        public static string stressXY {
            get {
                return ResourceManager.GetString("stressXY", resourceCulture);
            }
        }
        
        public static string stressY {
            get {
                return ResourceManager.GetString("stressY", resourceCulture);
            }
        }
        
        public static string surfaceArea {
            get {
                return ResourceManager.GetString("surfaceArea", resourceCulture);
            }
        }
        
        public static string synchronizedTimestampSeconds {
            get {
                return ResourceManager.GetString("synchronizedTimestampSeconds", resourceCulture);
            }
        }
        
        public static string temperature {
            get {
                return ResourceManager.GetString("temperature", resourceCulture);
            }
        }
        
        public static string temperatureChange {
            get {
                return ResourceManager.GetString("temperatureChange", resourceCulture);
            }
        }
        
        public static string tensorTypeAlmansi {
            get {
                return ResourceManager.GetString("tensorTypeAlmansi", resourceCulture);
            }
        }
        
        public static string tensorTypeBiot {
            get {
                return ResourceManager.GetString("tensorTypeBiot", resourceCulture);
            }
        }
        
        public static string tensorTypeEulerianAlmansiFinite {
            get {
                return ResourceManager.GetString("tensorTypeEulerianAlmansiFinite", resourceCulture);
            }
        }
        
        public static string tensorTypeFinger {
            get {
                return ResourceManager.GetString("tensorTypeFinger", resourceCulture);
            }
        }
        
        public static string tensorTypeLagrangianFinite {
            get {
                return ResourceManager.GetString("tensorTypeLagrangianFinite", resourceCulture);
            }
        }
        
        public static string tensorTypeLeftCauchyGreen {
            get {
                return ResourceManager.GetString("tensorTypeLeftCauchyGreen", resourceCulture);
            }
        }
        
        public static string tensorTypeNone {
            get {
                return ResourceManager.GetString("tensorTypeNone", resourceCulture);
            }
        }
        
        public static string tensorTypeRightCauchyGreen {
            get {
                return ResourceManager.GetString("tensorTypeRightCauchyGreen", resourceCulture);
            }
        }
        
        public static string tensorTypeTrue {
            get {
                return ResourceManager.GetString("tensorTypeTrue", resourceCulture);
            }
        }
        
        public static string testingMachineExtensionMm {
            get {
                return ResourceManager.GetString("testingMachineExtensionMm", resourceCulture);
            }
        }
        
        public static string testingMachineExtensionPercentage {
            get {
                return ResourceManager.GetString("testingMachineExtensionPercentage", resourceCulture);
            }
        }
        
        public static string testingMachineLoadN {
            get {
                return ResourceManager.GetString("testingMachineLoadN", resourceCulture);
            }
        }
        
        public static string testingMachinePositionMm {
            get {
                return ResourceManager.GetString("testingMachinePositionMm", resourceCulture);
            }
        }
        
        public static string testingMachineSensor3 {
            get {
                return ResourceManager.GetString("testingMachineSensor3", resourceCulture);
            }
        }
        
        public static string testingMachineSensor4 {
            get {
                return ResourceManager.GetString("testingMachineSensor4", resourceCulture);
            }
        }
        
        public static string testingMachineSensor5 {
            get {
                return ResourceManager.GetString("testingMachineSensor5", resourceCulture);
            }
        }
        
        public static string testingMachineSensor6 {
            get {
                return ResourceManager.GetString("testingMachineSensor6", resourceCulture);
            }
        }
        
        public static string testingMachineSensor7 {
            get {
                return ResourceManager.GetString("testingMachineSensor7", resourceCulture);
            }
        }
        
        public static string testingMachineStressMPa {
            get {
                return ResourceManager.GetString("testingMachineStressMPa", resourceCulture);
            }
        }
        
        public static string thermalGridArea {
            get {
                return ResourceManager.GetString("thermalGridArea", resourceCulture);
            }
        }
        
        public static string thermalProbe {
            get {
                return ResourceManager.GetString("thermalProbe", resourceCulture);
            }
        }
        
        public static string thickness {
            get {
                return ResourceManager.GetString("thickness", resourceCulture);
            }
        }
        
        public static string thicknessChange {
            get {
                return ResourceManager.GetString("thicknessChange", resourceCulture);
            }
        }
        
        public static string thicknessReduction {
            get {
                return ResourceManager.GetString("thicknessReduction", resourceCulture);
            }
        }
        
        public static string torsionDiff {
            get {
                return ResourceManager.GetString("torsionDiff", resourceCulture);
            }
        }
        
        public static string torsionEnd {
            get {
                return ResourceManager.GetString("torsionEnd", resourceCulture);
            }
        }
        
        public static string torsionProbe {
            get {
                return ResourceManager.GetString("torsionProbe", resourceCulture);
            }
        }
        
        public static string torsionStart {
            get {
                return ResourceManager.GetString("torsionStart", resourceCulture);
            }
        }
        
        public static string totalOverSections {
            get {
                return ResourceManager.GetString("totalOverSections", resourceCulture);
            }
        }
        
        public static string trescaStrain {
            get {
                return ResourceManager.GetString("trescaStrain", resourceCulture);
            }
        }
        
        public static string trescaStrainRate {
            get {
                return ResourceManager.GetString("trescaStrainRate", resourceCulture);
            }
        }
        
        public static string trescaStress {
            get {
                return ResourceManager.GetString("trescaStress", resourceCulture);
            }
        }
        
        public static string trueStrain {
            get {
                return ResourceManager.GetString("trueStrain", resourceCulture);
            }
        }
        
        public static string trueStress {
            get {
                return ResourceManager.GetString("trueStress", resourceCulture);
            }
        }
        
        public static string tsaStrain {
            get {
                return ResourceManager.GetString("tsaStrain", resourceCulture);
            }
        }
        
        public static string tsaStress {
            get {
                return ResourceManager.GetString("tsaStress", resourceCulture);
            }
        }
        
        public static string userDefinedAnnotationPosition {
            get {
                return ResourceManager.GetString("userDefinedAnnotationPosition", resourceCulture);
            }
        }
        
        public static string userDefinedAnnotationPositionDesc {
            get {
                return ResourceManager.GetString("userDefinedAnnotationPositionDesc", resourceCulture);
            }
        }
        
        public static string velocity {
            get {
                return ResourceManager.GetString("velocity", resourceCulture);
            }
        }
        
        public static string velocityPhi {
            get {
                return ResourceManager.GetString("velocityPhi", resourceCulture);
            }
        }
        
        public static string velocityRho {
            get {
                return ResourceManager.GetString("velocityRho", resourceCulture);
            }
        }
        
        public static string velocityX {
            get {
                return ResourceManager.GetString("velocityX", resourceCulture);
            }
        }
        
        public static string velocityY {
            get {
                return ResourceManager.GetString("velocityY", resourceCulture);
            }
        }
        
        public static string velocityZ {
            get {
                return ResourceManager.GetString("velocityZ", resourceCulture);
            }
        }
        
        public static string versus {
            get {
                return ResourceManager.GetString("versus", resourceCulture);
            }
        }
        
        public static string vonMisesStrain {
            get {
                return ResourceManager.GetString("vonMisesStrain", resourceCulture);
            }
        }
        
        public static string vonMisesStrainRate {
            get {
                return ResourceManager.GetString("vonMisesStrainRate", resourceCulture);
            }
        }
        
        public static string vonMisesStress {
            get {
                return ResourceManager.GetString("vonMisesStress", resourceCulture);
            }
        }
        
        public static string widthEuclidean {
            get {
                return ResourceManager.GetString("widthEuclidean", resourceCulture);
            }
        }
        
        public static string widthExtension {
            get {
                return ResourceManager.GetString("widthExtension", resourceCulture);
            }
        }
        
        public static string widthInPhi {
            get {
                return ResourceManager.GetString("widthInPhi", resourceCulture);
            }
        }
        
        public static string widthInRho {
            get {
                return ResourceManager.GetString("widthInRho", resourceCulture);
            }
        }
        
        public static string widthInX {
            get {
                return ResourceManager.GetString("widthInX", resourceCulture);
            }
        }
        
        public static string widthInY {
            get {
                return ResourceManager.GetString("widthInY", resourceCulture);
            }
        }
        
        public static string yScaleMaxResolution {
            get {
                return ResourceManager.GetString("yScaleMaxResolution", resourceCulture);
            }
        }
        
        public static string yScaleMaxResolutionDesc {
            get {
                return ResourceManager.GetString("yScaleMaxResolutionDesc", resourceCulture);
            }
        }
        
        public static string yScaleMinResolution {
            get {
                return ResourceManager.GetString("yScaleMinResolution", resourceCulture);
            }
        }
        
        public static string yScaleMinResolutionDesc {
            get {
                return ResourceManager.GetString("yScaleMinResolutionDesc", resourceCulture);
            }
        }
    }
}
