/*
 * Lists the kinds of quantity a graph value can hold and gives each member a short EnumMember
 * string, which DataContract serialization writes and reads in place of the member name. Every
 * member from PositionX through TwistDiffAngleRad also carries a LocalizedDescription key, except
 * the two marked Browsable(false). The one-line members at the end carry only their code.
 * IGraphDataProvider.GetGraphDataValue takes one of these members to select the value it returns.
 * Stored data therefore depends on the Value strings, and wherever numbers are kept, also on
 * declaration order.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.GraphData
{
	/// <summary>
	/// Name sets the data contract name that DataContractSerializer writes and expects for this
	/// enum, so renaming the C# type leaves that name as it is, while changing this string changes
	/// it. With DataContract on an enum, only members carrying EnumMember take part in
	/// serialization, and every member here has one.
	/// </summary>
	[DataContract(Name = "GDVv2")]
	public enum GraphDataValueType
	{
		/// <summary>
		/// None is left out where a member holding it does not emit its default value; Mono's
		/// serializer writes such defaults all the same, which needs its code. No description is
		/// attached for display lists.
		/// </summary>
		[EnumMember(Value = "None")]
		None = 0,

		/// <summary>
		/// PositionX and PositionY are pinned to 1 and 2. Every later member has no initializer and
		/// takes the previous value plus one, so its number depends on declaration order alone.
		/// DataContract serialization writes the Value string rather than the number. Any code that
		/// stores or casts the number, however, sees every later member shift if one is inserted or
		/// removed above it.
		/// </summary>
		[EnumMember(Value = "PX")]
		[LocalizedDescription(ResourceType.DataTypes, "positionX")]
		PositionX = 1,

		[EnumMember(Value = "PY")]
		[LocalizedDescription(ResourceType.DataTypes, "positionY")]
		PositionY = 2,

		/// <summary>
		/// Worked example: PositionZ follows PositionY = 2 with no initializer, so it is 3,
		/// DisplacementEuclidean is 4 and DisplacementInX is 5. Inserting a member right after
		/// PositionY would make PositionZ 4 and move every member after it.
		/// </summary>
		[EnumMember(Value = "PZ")]
		[LocalizedDescription(ResourceType.DataTypes, "positionZ")]
		PositionZ,

		[EnumMember(Value = "DE")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementEuclidean")]
		DisplacementEuclidean,

		[EnumMember(Value = "DX")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementInX")]
		DisplacementInX,

		[EnumMember(Value = "DY")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementInY")]
		DisplacementInY,

		[EnumMember(Value = "DZ")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementInZ")]
		DisplacementInZ,

		[EnumMember(Value = "LE")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthEuclidean")]
		LengthEuclidean,

		[EnumMember(Value = "LX")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthInX")]
		LengthInX,

		[EnumMember(Value = "LY")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthInY")]
		LengthInY,

		[EnumMember(Value = "LZ")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthInZ")]
		LengthInZ,

		/// <summary>
		/// LengthExtensionMm and LengthExtensionPercentage share the description key
		/// lengthExtension and differ only in name, number and Value (LA against LR). Text taken
		/// from the key alone therefore reads the same for both, so anything that must tell them
		/// apart needs more than that text. WidthExtensionMm and WidthExtensionPercentage repeat
		/// this with widthExtension.
		/// </summary>
		[EnumMember(Value = "LA")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthExtension")]
		LengthExtensionMm,

		/// <summary>
		/// LR belongs to this member only: LRho is LengthInRho and LCR is LengthChangeInRho. Codes
		/// are matched as whole strings, and a shared prefix means nothing to the serializer.
		/// </summary>
		[EnumMember(Value = "LR")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthExtension")]
		LengthExtensionPercentage,

		[EnumMember(Value = "LCX")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthChangeInX")]
		LengthChangeInX,

		[EnumMember(Value = "LCY")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthChangeInY")]
		LengthChangeInY,

		[EnumMember(Value = "LCZ")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthChangeInZ")]
		LengthChangeInZ,

		[EnumMember(Value = "WE")]
		[LocalizedDescription(ResourceType.DataTypes, "widthEuclidean")]
		WidthEuclidean,

		[EnumMember(Value = "WX")]
		[LocalizedDescription(ResourceType.DataTypes, "widthInX")]
		WidthInX,

		[EnumMember(Value = "WY")]
		[LocalizedDescription(ResourceType.DataTypes, "widthInY")]
		WidthInY,

		[EnumMember(Value = "WA")]
		[LocalizedDescription(ResourceType.DataTypes, "widthExtension")]
		WidthExtensionMm,

		[EnumMember(Value = "WR")]
		[LocalizedDescription(ResourceType.DataTypes, "widthExtension")]
		WidthExtensionPercentage,

		/// <summary>
		/// The strain codes here start with T, yet T alone is Thickness, T3P is StrainE3Plastic and
		/// TC is TemperatureCelsius. Anything that maps these strings back to members has to
		/// compare the full Value, not its first letter.
		/// </summary>
		[EnumMember(Value = "T1")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE1")]
		StrainE1,

		[EnumMember(Value = "T2")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE2")]
		StrainE2,

		[EnumMember(Value = "T3")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE3")]
		StrainE3,

		[EnumMember(Value = "TXX")]
		[LocalizedDescription(ResourceType.DataTypes, "strainEXX")]
		StrainExx,

		[EnumMember(Value = "TYY")]
		[LocalizedDescription(ResourceType.DataTypes, "strainEYY")]
		StrainEyy,

		[EnumMember(Value = "TZZ")]
		[LocalizedDescription(ResourceType.DataTypes, "strainEZZ")]
		StrainEzz,

		[EnumMember(Value = "TXY")]
		[LocalizedDescription(ResourceType.DataTypes, "strainEXY")]
		StrainExy,

		[EnumMember(Value = "TXZ")]
		[LocalizedDescription(ResourceType.DataTypes, "strainEXZ")]
		StrainExz,

		[EnumMember(Value = "TYZ")]
		[LocalizedDescription(ResourceType.DataTypes, "strainEYZ")]
		StrainEyz,

		[EnumMember(Value = "PR")]
		[LocalizedDescription(ResourceType.DataTypes, "poissonRatio")]
		PoissonRatio,

		[EnumMember(Value = "PXY")]
		[LocalizedDescription(ResourceType.DataTypes, "poissonRatioXY")]
		PoissonRatioXy,

		[EnumMember(Value = "PYX")]
		[LocalizedDescription(ResourceType.DataTypes, "poissonRatioYX")]
		PoissonRatioYx,

		/// <summary>
		/// V alone is Velocity, while VV and VM near the end are the separate members VelocityV and
		/// VelocityMagnitude.
		/// </summary>
		[EnumMember(Value = "V")]
		[LocalizedDescription(ResourceType.DataTypes, "velocity")]
		Velocity,

		[EnumMember(Value = "VX")]
		[LocalizedDescription(ResourceType.DataTypes, "velocityX")]
		VelocityX,

		[EnumMember(Value = "VY")]
		[LocalizedDescription(ResourceType.DataTypes, "velocityY")]
		VelocityY,

		[EnumMember(Value = "VZ")]
		[LocalizedDescription(ResourceType.DataTypes, "velocityZ")]
		VelocityZ,

		[EnumMember(Value = "A")]
		[LocalizedDescription(ResourceType.DataTypes, "acceleration")]
		Acceleration,

		[EnumMember(Value = "AX")]
		[LocalizedDescription(ResourceType.DataTypes, "accelerationX")]
		AccelerationX,

		[EnumMember(Value = "AY")]
		[LocalizedDescription(ResourceType.DataTypes, "accelerationY")]
		AccelerationY,

		[EnumMember(Value = "AZ")]
		[LocalizedDescription(ResourceType.DataTypes, "accelerationZ")]
		AccelerationZ,

		[EnumMember(Value = "S")]
		[LocalizedDescription(ResourceType.DataTypes, "stress")]
		Stress,

		/// <summary>
		/// TSn and TSs tell TrueStrain from TrueStress by their last letter only. TS on its own is
		/// TrescaStress and TrS is TrescaStrain, so an edit to any of these strings can collide
		/// with a neighbour.
		/// </summary>
		[EnumMember(Value = "TSn")]
		[LocalizedDescription(ResourceType.DataTypes, "trueStrain")]
		TrueStrain,

		[EnumMember(Value = "TSs")]
		[LocalizedDescription(ResourceType.DataTypes, "trueStress")]
		TrueStress,

		[EnumMember(Value = "F")]
		[LocalizedDescription(ResourceType.DataTypes, "force")]
		Force,

		[EnumMember(Value = "MD")]
		[LocalizedDescription(ResourceType.DataTypes, "maximumDeflection")]
		MaximumDeflection,

		/// <summary>
		/// Each Degrees/Radians pair from here through CurvatureChangeRadians shares one
		/// description key. The two members of a pair are told apart by name, number and the D or R
		/// that ends their Value, for example AXD against AXR.
		/// </summary>
		[EnumMember(Value = "AXD")]
		[LocalizedDescription(ResourceType.DataTypes, "angleToXAxis")]
		AngleToXAxisDegrees,

		[EnumMember(Value = "AXR")]
		[LocalizedDescription(ResourceType.DataTypes, "angleToXAxis")]
		AngleToXAxisRadians,

		[EnumMember(Value = "ACD")]
		[LocalizedDescription(ResourceType.DataTypes, "angleChange")]
		AngleChangeDegrees,

		[EnumMember(Value = "ACR")]
		[LocalizedDescription(ResourceType.DataTypes, "angleChange")]
		AngleChangeRadians,

		[EnumMember(Value = "AVD")]
		[LocalizedDescription(ResourceType.DataTypes, "angularVelocity")]
		AngularVelocityDegrees,

		[EnumMember(Value = "AVR")]
		[LocalizedDescription(ResourceType.DataTypes, "angularVelocity")]
		AngularVelocityRadians,

		[EnumMember(Value = "AAD")]
		[LocalizedDescription(ResourceType.DataTypes, "angularAcceleration")]
		AngularAccelerationDegrees,

		[EnumMember(Value = "AAR")]
		[LocalizedDescription(ResourceType.DataTypes, "angularAcceleration")]
		AngularAccelerationRadians,

		[EnumMember(Value = "CD")]
		[LocalizedDescription(ResourceType.DataTypes, "curvature")]
		CurvatureDegrees,

		[EnumMember(Value = "CR")]
		[LocalizedDescription(ResourceType.DataTypes, "curvature")]
		CurvatureRadians,

		[EnumMember(Value = "CCD")]
		[LocalizedDescription(ResourceType.DataTypes, "curvatureChange")]
		CurvatureChangeDegrees,

		[EnumMember(Value = "CCR")]
		[LocalizedDescription(ResourceType.DataTypes, "curvatureChange")]
		CurvatureChangeRadians,

		/// <summary>
		/// S1 and S2 are Stress1 and Stress2, while S1R and S2R further down are StrainE1Rate and
		/// StrainE2Rate, and S alone is Stress. The first letter of a code does not fix the kind of
		/// quantity.
		/// </summary>
		[EnumMember(Value = "S1")]
		[LocalizedDescription(ResourceType.DataTypes, "stress1")]
		Stress1,

		[EnumMember(Value = "S2")]
		[LocalizedDescription(ResourceType.DataTypes, "stress2")]
		Stress2,

		[EnumMember(Value = "SX")]
		[LocalizedDescription(ResourceType.DataTypes, "stressX")]
		StressX,

		[EnumMember(Value = "SY")]
		[LocalizedDescription(ResourceType.DataTypes, "stressY")]
		StressY,

		[EnumMember(Value = "SXY")]
		[LocalizedDescription(ResourceType.DataTypes, "stressXY")]
		StressXy,

		// *** Start R-Phi-...

		[EnumMember(Value = "PRho")]
		[LocalizedDescription(ResourceType.DataTypes, "positionRho")]
		PositionRho,

		/// <summary>
		/// The Phi members from here through AccelerationPhiRadians come in Degrees/Radians pairs
		/// that share one key, with D or R ending the Value. Each Rho quantity is a single member
		/// with its own key.
		/// </summary>
		[EnumMember(Value = "PPD")]
		[LocalizedDescription(ResourceType.DataTypes, "positionPhi")]
		PositionPhiDegrees,

		[EnumMember(Value = "PPR")]
		[LocalizedDescription(ResourceType.DataTypes, "positionPhi")]
		PositionPhiRadians,

		[EnumMember(Value = "DR")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementInRho")]
		DisplacementInRho,

		[EnumMember(Value = "DPD")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementInPhi")]
		DisplacementInPhiDegrees,

		[EnumMember(Value = "DPR")]
		[LocalizedDescription(ResourceType.DataTypes, "displacementInPhi")]
		DisplacementInPhiRadians,

		[EnumMember(Value = "LRho")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthInRho")]
		LengthInRho,

		[EnumMember(Value = "LPD")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthInPhi")]
		LengthInPhiDegrees,

		[EnumMember(Value = "LPR")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthInPhi")]
		LengthInPhiRadians,

		/// <summary>
		/// LCR ends in R like the radians codes, but it is LengthChangeInRho. The Phi radians
		/// member of this quantity is LengthChangeInPhiRadians, coded LCPR.
		/// </summary>
		[EnumMember(Value = "LCR")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthChangeInRho")]
		LengthChangeInRho,

		[EnumMember(Value = "LCPD")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthChangeInPhi")]
		LengthChangeInPhiDegrees,

		[EnumMember(Value = "LCPR")]
		[LocalizedDescription(ResourceType.DataTypes, "lengthChangeInPhi")]
		LengthChangeInPhiRadians,

		[EnumMember(Value = "WRho")]
		[LocalizedDescription(ResourceType.DataTypes, "widthInRho")]
		WidthInRho,

		[EnumMember(Value = "WPD")]
		[LocalizedDescription(ResourceType.DataTypes, "widthInPhi")]
		WidthInPhiDegrees,

		[EnumMember(Value = "WPR")]
		[LocalizedDescription(ResourceType.DataTypes, "widthInPhi")]
		WidthInPhiRadians,

		[EnumMember(Value = "VR")]
		[LocalizedDescription(ResourceType.DataTypes, "velocityRho")]
		VelocityRho,

		[EnumMember(Value = "VPD")]
		[LocalizedDescription(ResourceType.DataTypes, "velocityPhi")]
		VelocityPhiDegrees,

		[EnumMember(Value = "VPR")]
		[LocalizedDescription(ResourceType.DataTypes, "velocityPhi")]
		VelocityPhiRadians,

		[EnumMember(Value = "AR")]
		[LocalizedDescription(ResourceType.DataTypes, "accelerationRho")]
		AccelerationRho,

		[EnumMember(Value = "APD")]
		[LocalizedDescription(ResourceType.DataTypes, "accelerationPhi")]
		AccelerationPhiDegrees,

		[EnumMember(Value = "APR")]
		[LocalizedDescription(ResourceType.DataTypes, "accelerationPhi")]
		AccelerationPhiRadians,

		/// <summary>
		/// VMS is VonMisesStress, VoMS is VonMisesStrain and VMSR is VonMisesStrainRate. These
		/// three codes differ by only one or two letters.
		/// </summary>
		[EnumMember(Value = "TS")]
		[LocalizedDescription(ResourceType.DataTypes, "trescaStress")]
		TrescaStress,

		[EnumMember(Value = "VMS")]
		[LocalizedDescription(ResourceType.DataTypes, "vonMisesStress")]
		VonMisesStress,

		/// <summary>
		/// TC here, and TCC, TCh and TCo further down, are four unrelated members:
		/// TemperatureCelsius, TemperatureChangeCelsius, ThicknessChange and
		/// TemperatureCorrelation.
		/// </summary>
		[EnumMember(Value = "TC")]
		[LocalizedDescription(ResourceType.DataTypes, "temperature")]
		TemperatureCelsius,

		[EnumMember(Value = "DSP")]
		[LocalizedDescription(ResourceType.DataTypes, "distanceFromStartPoint")]
		DistanceFromStartPoint,

		[EnumMember(Value = "DEP")]
		[LocalizedDescription(ResourceType.DataTypes, "distanceFromEndPoint")]
		DistanceFromEndPoint,

		[EnumMember(Value = "PSR")]
		[LocalizedDescription(ResourceType.DataTypes, "plasticStrainRatio")]
		PlasticStrainRatio,

		#region Type1001

		/// <summary>
		/// AngleDegrees and AngleRadians share the key angle. The later members Angle (An) and
		/// AngleDeg (ADe) are separate values with their own numbers and no description, so code
		/// that handles one of these angle members does not cover the others.
		/// </summary>
		[EnumMember(Value = "AD")]
		[LocalizedDescription(ResourceType.DataTypes, "angle")]
		AngleDegrees,

		[EnumMember(Value = "ARa")]
		[LocalizedDescription(ResourceType.DataTypes, "angle")]
		AngleRadians,

		[EnumMember(Value = "SS")]
		[LocalizedDescription(ResourceType.DataTypes, "shearStrain")]
		ShearStrain,

		[EnumMember(Value = "T")]
		[LocalizedDescription(ResourceType.DataTypes, "thickness")]
		Thickness,

		[EnumMember(Value = "TCh")]
		[LocalizedDescription(ResourceType.DataTypes, "thicknessChange")]
		ThicknessChange,

		[EnumMember(Value = "TR")]
		[LocalizedDescription(ResourceType.DataTypes, "thicknessReduction")]
		ThicknessReduction,

		[EnumMember(Value = "TrS")]
		[LocalizedDescription(ResourceType.DataTypes, "trescaStrain")]
		TrescaStrain,

		[EnumMember(Value = "VoMS")]
		[LocalizedDescription(ResourceType.DataTypes, "vonMisesStrain")]
		VonMisesStrain,

		/// <summary>
		/// SR is RadiusOfCurvature, while S1R to S3R are the strain rate members and SRS is
		/// StrainRateShear.
		/// </summary>
		[EnumMember(Value = "SR")]
		[LocalizedDescription(ResourceType.DataTypes, "radiusOfCurvature")]
		RadiusOfCurvature,

		#endregion Type1001

		#region Type1002

		[EnumMember(Value = "T3P")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE3Plastic")]
		StrainE3Plastic,

		/// <summary>
		/// EquivalentStrainE3Plastic has Browsable(false) and no LocalizedDescription, unlike its
		/// neighbours in this block. Any list that filters on BrowsableAttribute or on having a
		/// description leaves it out, while serialization still reads and writes ESE3P.
		/// EquivalentBiaxialTrueStress below is marked the same way.
		/// </summary>
		[EnumMember(Value = "ESE3P")]
		[Browsable(false)]
		EquivalentStrainE3Plastic,

		[EnumMember(Value = "BTSs")]
		[LocalizedDescription(ResourceType.DataTypes, "biaxialTrueStress")]
		BiaxialTrueStress,

		[EnumMember(Value = "EBTSs")]
		[Browsable(false)]
		EquivalentBiaxialTrueStress,

		#endregion Type1002

		#region Type1003

		[EnumMember(Value = "TCC")]
		[LocalizedDescription(ResourceType.DataTypes, "temperatureChange")]
		TemperatureChangeCelsius,

		/// <summary>
		/// St is TsaStrain and Str near the end is Strain, while TsaStress uses TsaS, so the two
		/// Tsa members follow no common code pattern.
		/// </summary>
		[EnumMember(Value = "St")]
		[LocalizedDescription(ResourceType.DataTypes, "tsaStrain")]
		TsaStrain,

		#endregion Type1003

		#region Type1004

		/// <summary>
		/// StrainE1Rate to StrainE3Rate use S-prefixed codes, while StrainE1 to StrainE3 use T1 to
		/// T3. A strain and its rate therefore cannot be mapped onto each other by rewriting the
		/// code string.
		/// </summary>
		[EnumMember(Value = "S1R")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE1Rate")]
		StrainE1Rate,

		[EnumMember(Value = "S2R")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE2Rate")]
		StrainE2Rate,

		[EnumMember(Value = "S3R")]
		[LocalizedDescription(ResourceType.DataTypes, "strainE3Rate")]
		StrainE3Rate,

		[EnumMember(Value = "TSR")]
		[LocalizedDescription(ResourceType.DataTypes, "trescaStrainRate")]
		TrescaStrainRate,

		[EnumMember(Value = "VMSR")]
		[LocalizedDescription(ResourceType.DataTypes, "vonMisesStrainRate")]
		VonMisesStrainRate,

		#endregion Type1004

		#region Type1005

		/// <summary>
		/// SD is StandardDeviation, and SDX to SDZ belong to StandardDeviationInX to
		/// StandardDeviationInZ. SetDeviation near the end is a different member coded SDe.
		/// </summary>
		[EnumMember(Value = "SD")]
		[LocalizedDescription(ResourceType.DataTypes, "standardDeviation")]
		StandardDeviation,

		[EnumMember(Value = "SDX")]
		[LocalizedDescription(ResourceType.DataTypes, "standardDeviationInX")]
		StandardDeviationInX,

		[EnumMember(Value = "SDY")]
		[LocalizedDescription(ResourceType.DataTypes, "standardDeviationInY")]
		StandardDeviationInY,

		[EnumMember(Value = "SDZ")]
		[LocalizedDescription(ResourceType.DataTypes, "standardDeviationInZ")]
		StandardDeviationInZ,

		#endregion Type1005

		#region Type1006

		[EnumMember(Value = "TsaS")]
		[LocalizedDescription(ResourceType.DataTypes, "tsaStress")]
		TsaStress,

		/// <summary>
		/// Unlike the earlier Degrees/Radians pairs, this block lists both Degree members before
		/// both Rad members. So StartTwistAngleDegree and StartTwistAngleRad, which share
		/// torsionStart, are two numbers apart rather than adjacent, and the same holds for the End
		/// pair. TwistDiffAngleDegree and TwistDiffAngleRad are adjacent.
		/// </summary>
		[EnumMember(Value = "TrSD")]
		[LocalizedDescription(ResourceType.DataTypes, "torsionStart")]
		StartTwistAngleDegree,

		[EnumMember(Value = "TrED")]
		[LocalizedDescription(ResourceType.DataTypes, "torsionEnd")]
		EndTwistAngleDegree,

		[EnumMember(Value = "TrSR")]
		[LocalizedDescription(ResourceType.DataTypes, "torsionStart")]
		StartTwistAngleRad,

		[EnumMember(Value = "TrER")]
		[LocalizedDescription(ResourceType.DataTypes, "torsionEnd")]
		EndTwistAngleRad,

		[EnumMember(Value = "TrDifD")]
		[LocalizedDescription(ResourceType.DataTypes, "torsionDiff")]
		TwistDiffAngleDegree,

		[EnumMember(Value = "TrDifR")]
		[LocalizedDescription(ResourceType.DataTypes, "torsionDiff")]
		TwistDiffAngleRad,

		#endregion Type1006
		/// <summary>
		/// From here to the end, every member has only an EnumMember attribute, with no
		/// LocalizedDescription and no Browsable setting. Their numbers continue from
		/// TwistDiffAngleRad, so AccelerationByReference is one more than it. Any member added
		/// above this line renumbers all of them.
		/// </summary>
		[EnumMember(Value = "ABR")] AccelerationByReference,
		[EnumMember(Value = "Al")] Alpha,
		[EnumMember(Value = "A1M")] Alpha1Max,
		[EnumMember(Value = "A1Mi")] Alpha1Min,
		[EnumMember(Value = "A2M")] Alpha2Max,
		[EnumMember(Value = "A2Mi")] Alpha2Min,
		[EnumMember(Value = "An")] Angle,
		[EnumMember(Value = "ADe")] AngleDeg,
		/// <summary>
		/// AngularVelocity and AngularVelocityDeg are distinct from AngularVelocityDegrees and
		/// AngularVelocityRadians above. They differ in name, number and code (AV and AVDe against
		/// AVD and AVR) and carry no description.
		/// </summary>
		[EnumMember(Value = "AV")] AngularVelocity,
		[EnumMember(Value = "AVDe")] AngularVelocityDeg,
		[EnumMember(Value = "A1")] Arc1,
		[EnumMember(Value = "A2")] Arc2,
		[EnumMember(Value = "ARD")] AverageRadialDisplacement,
		[EnumMember(Value = "AS")] AverageStrain,
		[EnumMember(Value = "ASE1")] AverageStrainE1,
		[EnumMember(Value = "ASE1D")] AverageStrainE1Displacement,
		[EnumMember(Value = "ASE2")] AverageStrainE2,
		[EnumMember(Value = "ASE2D")] AverageStrainE2Displacement,
		[EnumMember(Value = "ASS11")] AverageStrainS11,
		[EnumMember(Value = "AXDi")] AverageXDisplacement,
		[EnumMember(Value = "AXSM")] AverageXYStrainMax,
		[EnumMember(Value = "AXSMi")] AverageXYStrainMin,
		[EnumMember(Value = "AXSRM")] AverageXYStrainRateMax,
		[EnumMember(Value = "AYD")] AverageYDisplacement,
		[EnumMember(Value = "AZD")] AverageZDisplacement,
		[EnumMember(Value = "BM")] BasisMajor,
		[EnumMember(Value = "BMi")] BasisMinor,
		[EnumMember(Value = "CGSVCX")] CalculatedGeometrySetVirtualCoordinateX,
		[EnumMember(Value = "CTS")] ComputedThermalStress,
		[EnumMember(Value = "CDPP")] CoordinateDisplacementPlotPort,
		[EnumMember(Value = "CMF")] CoordinateMagnificationFFT,
		[EnumMember(Value = "CMP")] CoordinateMagnificationPlot,
		[EnumMember(Value = "CMPR")] CoordinateMagnificationPlotRatio,
		[EnumMember(Value = "CRAX")] CoordinateRotationAroundX,
		[EnumMember(Value = "CRAY")] CoordinateRotationAroundY,
		[EnumMember(Value = "CRAZ")] CoordinateRotationAroundZ,
		[EnumMember(Value = "CXPP")] CoordinateXPlotPort,
		[EnumMember(Value = "CYPP")] CoordinateYPlotPort,
		[EnumMember(Value = "CTP")] CrackTipPosition,
		[EnumMember(Value = "CA")] Crack_Angle,
		[EnumMember(Value = "CAD")] Crack_AngleDegrees,
		[EnumMember(Value = "CCTL")] Crack_CrackTipLength,
		[EnumMember(Value = "CRCD")] CrossReferenceClippingDistance,
		[EnumMember(Value = "CRN3D")] CrossReferenceNew3DX,
		[EnumMember(Value = "CRN3Dy")] CrossReferenceNew3DY,
		[EnumMember(Value = "CRN3Dz")] CrossReferenceNew3DZ,
		[EnumMember(Value = "CRXD")] CrossReferenceXDistance,
		[EnumMember(Value = "CRYD")] CrossReferenceYDistance,
		[EnumMember(Value = "CL")] CurrentLength,
		[EnumMember(Value = "CLPA")] CurrentLengthPhiAverage,
		[EnumMember(Value = "CLPM")] CurrentLengthPhiMax,
		[EnumMember(Value = "CLPMi")] CurrentLengthPhiMin,
		[EnumMember(Value = "CT")] CurrentTheta,
		[EnumMember(Value = "CTh")] CurrentThickness,
		[EnumMember(Value = "CW")] CurrentWidth,
		[EnumMember(Value = "CWPA")] CurrentWidthPhiAverage,
		[EnumMember(Value = "DTD")] DThetaDx,
		[EnumMember(Value = "DTDP")] DThetaDxPi,
		[EnumMember(Value = "DTDy")] DThetaDy,
		[EnumMember(Value = "DTDPi")] DThetaDyPi,
		[EnumMember(Value = "D")] Displacement,
		[EnumMember(Value = "D2")] Displacement2,
		[EnumMember(Value = "ES1")] EngineeringStress1,
		[EnumMember(Value = "ES12")] EngineeringStress12,
		[EnumMember(Value = "ES2")] EngineeringStress2,
		[EnumMember(Value = "ELBDX")] EquivalentLaserBeamDiameterXX,
		[EnumMember(Value = "ELBDXy")] EquivalentLaserBeamDiameterXY,
		/// <summary>
		/// Here the code letters do not follow the axis letters of the name: E is Exx, Ex is Exy
		/// and Ey is Eyy. Guessing the member from the code would pick the wrong one.
		/// </summary>
		[EnumMember(Value = "E")] Exx,
		[EnumMember(Value = "Ex")] Exy,
		[EnumMember(Value = "Ey")] Eyy,
		[EnumMember(Value = "F1")] Force1,
		[EnumMember(Value = "F12")] Force12,
		[EnumMember(Value = "F2")] Force2,
		[EnumMember(Value = "GL")] GlobalLevel,
		[EnumMember(Value = "GV")] GlobalVariance,
		[EnumMember(Value = "GS")] GrainStrain,
		[EnumMember(Value = "IPSS")] InPlaneShearStress,
		[EnumMember(Value = "ISX")] InSensorX,
		[EnumMember(Value = "ISY")] InSensorY,
		[EnumMember(Value = "ISZ")] InSensorZ,
		[EnumMember(Value = "ID")] InformationDensity,
		[EnumMember(Value = "IDA")] InformationDensityAdjusted,
		[EnumMember(Value = "ICAT")] IrCameraAverageTemperature,
		[EnumMember(Value = "LV")] LengthVelocity,
		/// <summary>
		/// MD is MaximumDeflection near the top, so MachineDisplacement and MeanDisplacement have
		/// the distinct codes MDi and MDis.
		/// </summary>
		[EnumMember(Value = "MDi")] MachineDisplacement,
		[EnumMember(Value = "MX")] MainX,
		[EnumMember(Value = "MY")] MainY,
		[EnumMember(Value = "MT")] MaterialTemperature,
		[EnumMember(Value = "MATD")] MaxAlphaToDate,
		[EnumMember(Value = "MIPS")] MaxInPlaneShear,
		[EnumMember(Value = "MIPSS")] MaxInPlaneShearStress,
		[EnumMember(Value = "MLIF")] MaxLengthInFrame,
		[EnumMember(Value = "MLTD")] MaxLengthToDate,
		[EnumMember(Value = "MST")] MaxScaleTemperature,
		[EnumMember(Value = "MWTD")] MaxWidthToDate,
		[EnumMember(Value = "MDis")] MeanDisplacement,
		[EnumMember(Value = "M")] Measurement,
		[EnumMember(Value = "MPCD")] MeasurementPointCoordinatesDisplay,
		[EnumMember(Value = "MPCPAD")] MeasurementPointCoordinatesPolarAnglesDisplay,
		[EnumMember(Value = "MATDa")] MinAlphaToDate,
		[EnumMember(Value = "MLIFr")] MinLengthInFrame,
		[EnumMember(Value = "MLTDa")] MinLengthToDate,
		[EnumMember(Value = "MSTe")] MinScaleTemperature,
		[EnumMember(Value = "MWTDa")] MinWidthToDate,
		[EnumMember(Value = "MCV")] MotionComponentVelocity,
		[EnumMember(Value = "NRD")] NormalRedialDisplacement,
		[EnumMember(Value = "NX")] NormalX,
		[EnumMember(Value = "NY")] NormalY,
		[EnumMember(Value = "NZ")] NormalZ,
		[EnumMember(Value = "PA")] PhiAverage,
		[EnumMember(Value = "PAV")] PhiAverageVelocity,
		[EnumMember(Value = "PAVBR")] PhiAverageVelocityByReference,
		[EnumMember(Value = "PM")] PhiMax,
		[EnumMember(Value = "PMV")] PhiMaxVelocity,
		[EnumMember(Value = "PMVBR")] PhiMaxVelocityByReference,
		[EnumMember(Value = "PMi")] PhiMin,
		[EnumMember(Value = "PMVe")] PhiMinVelocity,
		[EnumMember(Value = "PMVBRe")] PhiMinVelocityByReference,
		[EnumMember(Value = "PBA")] PointBasedAccelerations,
		[EnumMember(Value = "PBV")] PointBasedVelocities,
		[EnumMember(Value = "PAAPP")] PolarAngleAvgPlotPort,
		[EnumMember(Value = "POGL")] PrimitiveOriginalGaugeLength,
		[EnumMember(Value = "RX")] RealX,
		[EnumMember(Value = "RY")] RealY,
		[EnumMember(Value = "RZ")] RealZ,
		[EnumMember(Value = "RTCAC")] RefToCurrentAlphaChange,
		[EnumMember(Value = "RTCLC")] RefToCurrentLengthChange,
		[EnumMember(Value = "RTCWC")] RefToCurrentWidthChange,
		[EnumMember(Value = "RTCWPAC")] RefToCurrentWidthPhiAverageChange,
		[EnumMember(Value = "RTMLD")] RefToMaxLengthDifference,
		[EnumMember(Value = "RTMLDi")] RefToMinLengthDifference,
		[EnumMember(Value = "RL")] ReferenceLength,
		[EnumMember(Value = "RLPA")] ReferenceLengthPhiAverage,
		[EnumMember(Value = "RLPM")] ReferenceLengthPhiMax,
		[EnumMember(Value = "RLPMi")] ReferenceLengthPhiMin,
		[EnumMember(Value = "RRC")] ReferenceRadialCoordinate,
		[EnumMember(Value = "RRCIPC")] ReferenceRadialCoordinateInPolarCoordinates,
		[EnumMember(Value = "RT")] ReferenceTheta,
		[EnumMember(Value = "RTh")] ReferenceThickness,
		[EnumMember(Value = "RTCIPS")] ReferenceToCurrentInPlaneShear,
		[EnumMember(Value = "RW")] ReferenceWidth,
		[EnumMember(Value = "RWPA")] ReferenceWidthPhiAverage,
		[EnumMember(Value = "RXP")] ReferenceXPosition,
		[EnumMember(Value = "RYP")] ReferenceYPosition,
		[EnumMember(Value = "RZP")] ReferenceZPosition,
		/// <summary>
		/// RA is RhoAverage, while AR near the top is AccelerationRho: the same letters in the
		/// other order.
		/// </summary>
		[EnumMember(Value = "RA")] RhoAverage,
		[EnumMember(Value = "RM")] RhoMax,
		[EnumMember(Value = "RMi")] RhoMin,
		[EnumMember(Value = "SDe")] SetDeviation,
		[EnumMember(Value = "SP")] SetPercentile,
		[EnumMember(Value = "SV")] SetVariance,
		[EnumMember(Value = "SM")] ShiftMagnitude,
		[EnumMember(Value = "SSi")] SpatialSignificance,
		[EnumMember(Value = "Sp")] Sphere,
		[EnumMember(Value = "Str")] Strain,
		[EnumMember(Value = "SRS")] StrainRateShear,
		[EnumMember(Value = "SRSN")] StrainRateShearNorm,
		[EnumMember(Value = "SS11")] StrainS11,
		[EnumMember(Value = "SS12")] StrainS12,
		[EnumMember(Value = "SS13")] StrainS13,
		[EnumMember(Value = "SS21")] StrainS21,
		[EnumMember(Value = "SS22")] StrainS22,
		[EnumMember(Value = "SS23")] StrainS23,
		[EnumMember(Value = "SS31")] StrainS31,
		[EnumMember(Value = "SS32")] StrainS32,
		[EnumMember(Value = "SS33")] StrainS33,
		/// <summary>
		/// SX and SY are already StressX and StressY, so StrainX and StrainY use SX2 and SY2.
		/// Reusing SX would make two members read back from the same string.
		/// </summary>
		[EnumMember(Value = "SX2")] StrainX,
		[EnumMember(Value = "SY2")] StrainY,
		[EnumMember(Value = "SZ")] StrainZ,
		[EnumMember(Value = "SL")] SubsetLevel,
		[EnumMember(Value = "TAP")] TemperatureAveragePlot,
		[EnumMember(Value = "TCo")] TemperatureCorrelation,
		[EnumMember(Value = "TTT")] TemperatureToTime,
		/// <summary>
		/// T12, T22 and T32 are the codes of Tension1 to Tension3, while T1 to T3 belong to
		/// StrainE1 to StrainE3.
		/// </summary>
		[EnumMember(Value = "T12")] Tension1,
		[EnumMember(Value = "T22")] Tension2,
		[EnumMember(Value = "T32")] Tension3,
		[EnumMember(Value = "TB")] TestedBy,
		[EnumMember(Value = "TBR")] TestedByRejected,
		[EnumMember(Value = "TRe")] ThicknessReal,
		[EnumMember(Value = "TRR")] ThicknessReductionRatio,
		[EnumMember(Value = "TRel")] ThicknessRelative,
		[EnumMember(Value = "THE")] TotalHeatEvolution,
		[EnumMember(Value = "TSS")] TotalSpatialSignificance,
		[EnumMember(Value = "TA")] TwistAngle,
		[EnumMember(Value = "UAPP")] UAvgPlotPort,
		[EnumMember(Value = "UPR")] UxPoissonRatio,
		[EnumMember(Value = "VAPP")] VAvgPlotPort,
		[EnumMember(Value = "VVD")] VectorValueDetail,
		[EnumMember(Value = "VD")] VelocityDirection,
		[EnumMember(Value = "VM")] VelocityMagnitude,
		[EnumMember(Value = "VPA")] VelocityPolarAngle,
		[EnumMember(Value = "VU")] VelocityU,
		[EnumMember(Value = "VV")] VelocityV,
		[EnumMember(Value = "WC")] WarpCenter,
		/// <summary>
		/// WX and WY already belong to WidthInX and WidthInY, so WarpX and WarpY use WX2 and WY2.
		/// </summary>
		[EnumMember(Value = "WX2")] WarpX,
		[EnumMember(Value = "WY2")] WarpY,
		[EnumMember(Value = "WV")] WidthVelocity,
		[EnumMember(Value = "XDV")] XDisplVelocity,
		[EnumMember(Value = "XDVBR")] XDisplVelocityByReference,
		[EnumMember(Value = "XDIM")] XDisplacementInMm,
		[EnumMember(Value = "XPSO")] XPlaneStressOffset,
		[EnumMember(Value = "XSCC")] XShiftCenterComponent,
		[EnumMember(Value = "XSOFPC")] XShiftOuterFarPointComponent,
		[EnumMember(Value = "XS")] XStrain,
		[EnumMember(Value = "XSM")] XStrainMax,
		[EnumMember(Value = "XSMi")] XStrainMin,
		[EnumMember(Value = "XSR")] XStrainRate,
		[EnumMember(Value = "XSRM")] XStrainRateMax,
		[EnumMember(Value = "XSt")] XStress,
		[EnumMember(Value = "XPE")] XyPoissonsEffect,
		[EnumMember(Value = "YDV")] YDisplVelocity,
		[EnumMember(Value = "YDVBR")] YDisplVelocityByReference,
		[EnumMember(Value = "YDIM")] YDisplacementInMm,
		[EnumMember(Value = "YPSO")] YPlaneStressOffset,
		[EnumMember(Value = "YSCC")] YShiftCenterComponent,
		[EnumMember(Value = "YSOFPC")] YShiftOuterFarPointComponent,
		[EnumMember(Value = "YS")] YStrain,
		[EnumMember(Value = "YSM")] YStrainMax,
		[EnumMember(Value = "YSMi")] YStrainMin,
		[EnumMember(Value = "YSR")] YStrainRate,
		[EnumMember(Value = "YSRM")] YStrainRateMax,
		[EnumMember(Value = "YSt")] YStress,
		[EnumMember(Value = "YPR")] YxPoissonRatio,
		[EnumMember(Value = "ZDIM")] ZDisplacementInMm,
		[EnumMember(Value = "ZS")] ZStress,
		[EnumMember(Value = "Z2XP")] Zone2XPosition,
		[EnumMember(Value = "Z2YP")] Zone2YPosition,
		/// <summary>
		/// The Value 2DAD begins with a digit, which a C# identifier cannot, so the member name and
		/// its code differ in form here. Because this is the last member, a new member appended
		/// after it leaves every existing number unchanged.
		/// </summary>
		[EnumMember(Value = "2DAD")] __2D_Angle_Deg_,
	}
}
