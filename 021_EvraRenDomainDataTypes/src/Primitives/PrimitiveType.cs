/*
 * Lists each kind of primitive with a fixed integer value from 0 to 70, serialized through
 * DataContract. Members from PointProbe through ThermalGridArea mostly carry a
 * LocalizedDescription key in the DataTypes resources, while later members have only EnumMember.
 * The explicit numbers keep each member's integer value stable wherever it is cast or stored as a
 * number, independent of declaration order.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract]
    public enum PrimitiveType
    {
        /// <summary>
        /// None is zero, the default of an unset field, and is the only member without EnumMember,
        /// so it is left out of the serialized contract.
        /// </summary>
        None = 0,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "pointProbe")]
        PointProbe = 1,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "rigidPlaneProbe")]
        RigidPlaneProbe = 2,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "calibrationProbe")]
        CalibrationProbe = 3,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "lineProbe")]
        LineProbe = 4,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "chainProbe")]
        ChainProbe = 5,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "polylineProbe")]
        PolylineProbe = 6,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "forceGauge")]
        ForceGauge = 7,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "strainGauge")]
        StrainGauge = 8,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "neckGauge")]
        NeckGauge = 9,

        /// <summary>
        /// Description keys do not always match the member name: Surface uses surfaceArea and
        /// PivField uses pivArea.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "surfaceArea")]
        Surface = 10,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "gridArea")]
        GridArea = 11,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "pivArea")]
        PivField = 12,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "pointGroup")]
        PointGroup = 13,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "thermalProbe")]
        ThermalProbe = 14,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "crackProbe")]
        CrackProbe = 15,
        
        /// <summary>
        /// Browsable(false) hides this member from property browsing, and it has no description
        /// key.
        /// </summary>
        [EnumMember]
        [Browsable(false)]
        CrackDetectionConstraint = 16,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "angleProbe")]
        AngleProbe = 17,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "shearProbe")]
        ShearProbe = 18,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "calibrationLine")]
        CalibrationLine = 19,

        /// <summary>
        /// CaliperLine, GridAreaCrossSection and ScaleCaliperLine have no description key, unlike
        /// their neighbours.
        /// </summary>
        [EnumMember]
        CaliperLine = 20,

        [EnumMember]
        GridAreaCrossSection = 21,

        [EnumMember]
        ScaleCaliperLine = 22,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "torsionProbe")]
        TorsionProbe = 23,

        [EnumMember]
        [LocalizedDescription(ResourceType.DataTypes, "thermalGridArea")]
        ThermalGridArea = 24,
        /// <summary>
        /// From here, each member has only EnumMember, written on one line with its value.
        /// </summary>
        [EnumMember] AngleGauge = 25,
        [EnumMember] ArcProbe = 26,
        [EnumMember] Area3DUniversal = 27,
        [EnumMember] AreaConstraintLine = 28,
        [EnumMember] BezierCurve2d = 29,
        [EnumMember] CastingOverlap = 30,
        [EnumMember] ConstantDistance = 31,
        [EnumMember] CrossSectionLine = 32,
        [EnumMember] CrossSectionLinePx = 33,
        [EnumMember] DetectedChainProbe = 34,
        [EnumMember] DigitalImageCorrelationRangeCalibration = 35,
        [EnumMember] Edge = 36,
        [EnumMember] EllipticArcProbe = 37,
        /// <summary>
        /// The numbering skips 39 and 40: FixablePointProbe is 38 and HRPointProbe is 41, so a
        /// member's number is not its position in the list.
        /// </summary>
        [EnumMember] FixablePointProbe = 38,
        [EnumMember] HRPointProbe = 41,
        [EnumMember] Handy = 42,
        [EnumMember] HoleEntry = 43,
        [EnumMember] InPlaneDisplacement = 44,
        [EnumMember] LineSegmentPx = 45,
        [EnumMember] MarkerGridHorz = 46,
        [EnumMember] MaskArea = 47,
        [EnumMember] Measurement = 48,
        [EnumMember] MovingProbe = 49,
        [EnumMember] PaintProbeArea = 50,
        [EnumMember] PlanarCoordinateSystem = 51,
        [EnumMember] Polygon = 52,
        [EnumMember] PolygonArea = 53,
        [EnumMember] RadialGauge = 54,
        [EnumMember] RectifiedPointProbe = 55,
        [EnumMember] ResultingArea = 56,
        [EnumMember] ResultingPivField = 57,
        [EnumMember] ResultingSingleGridLine = 58,
        [EnumMember] RigidSurface = 59,
        [EnumMember] ScaleCaliperLinePx = 60,
        [EnumMember] Straight = 61,
        [EnumMember] TensileMeasurementPoint = 62,
        [EnumMember] TensileProbe = 63,
        [EnumMember] ThermalArea = 64,
        [EnumMember] ThermalAreaConstraintLine = 65,
        [EnumMember] ThermalChainProbe = 66,
        [EnumMember] ThermalCrossSectionLinePx = 67,
        [EnumMember] ThermalFixableProbe = 68,
        [EnumMember] ThermalMovingProbe = 69,
        /// <summary>
        /// VirtualExtensometer is highest at 70; a new member needs an unused number, not one
        /// derived from its position.
        /// </summary>
        [EnumMember] VirtualExtensometer = 70,
    }
}
