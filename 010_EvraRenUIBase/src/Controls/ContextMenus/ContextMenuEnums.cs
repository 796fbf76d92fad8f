/*
 * Flag and plain enums that describe what the primitives overlay context menu can offer: editable
 * values, actions, graph-data actions and submenus, vector choices, and small coordinate-system
 * and scale-caliper sets. Most members carry a LocalizedDescription key instead of display text,
 * and the None members carry none. PrimitivesOverlayContextMenu uses ContextMenuValueType and
 * ContextMenuActionType masks in its constructor to decide which controls exist. Show later takes
 * further masks of the same types to enable or check those controls.
 * PrimitivesOverlayContextMenuFlags never becomes menu content; it only switches optional sections
 * of that menu on.
 */
using System;

namespace EvraRen.UI.Base.Controls.ContextMenus
{
    /// <summary>
    /// A value combo is created only for a bit set in the mask given to the menu constructor. In
    /// Show, a combo is enabled only when every bit of its tag is in the enabled mask, so keep
    /// exactly one bit per member.
    /// </summary>
    [Flags]
    public enum ContextMenuValueType
    {
        /// <summary>
        /// None is zero and has no bit to test, so HasFlag(None) is true for any mask.
        /// </summary>
        None                      = 0,
        [LocalizedDescription("length")]              Length                       = 1 << 0,
        [LocalizedDescription("originalGaugeLength")] OriginalGaugeLength          = 1 << 1,
        [LocalizedDescription("dividers")]            Dividers                     = 1 << 2,
        [LocalizedDescription("width")]               Width                        = 1 << 3,
        [LocalizedDescription("height")]              Height                       = 1 << 4,
        [LocalizedDescription("angle")]               Angle                        = 1 << 5,
        [LocalizedDescription("crossSections")]       CrossSections                = 1 << 6,
        [LocalizedDescription("enforcedWidth")]       EnforcedWidth                = 1 << 7,
        [LocalizedDescription("stiffness")]           Stiffness                    = 1 << 8,
        [LocalizedDescription("averagingThreshold")]  AveragingThreshold           = 1 << 9,
        /// <summary>
        /// CrossSectionArea is cleared from the value mask when UI access is restricted, so its
        /// combo is never created in that mode.
        /// </summary>
        [LocalizedDescription("crossSectionArea")]    CrossSectionArea             = 1 << 10,
        [LocalizedDescription("gridSpacing")]         GridSpacing                  = 1 << 11,
        /// <summary>
        /// YoungsModulus and PoissonRatio are split off from the other values and built by a second
        /// AddNewComboBoxes call, whose last argument is true instead of false.
        /// </summary>
        [LocalizedDescription("youngsModulus")]       YoungsModulus                = 1 << 12,
        [LocalizedDescription("poissonRatio")]        PoissonRatio                 = 1 << 13,
        [LocalizedDescription("initialThickness")]    InitialThickness             = 1 << 14,
        [LocalizedDescription("displayedValue")]      DisplayedValue               = 1 << 15,
        /// <summary>
        /// DisplayedVector, CrackDetectionMethod and TensorType also get labeled combos that the
        /// constructor fills from their own enums. These combos are gated by menu flags or
        /// licensing, not by this mask.
        /// </summary>
        [LocalizedDescription("displayedVector")]     DisplayedVector              = 1 << 16,
        [LocalizedDescription("crackDetectionMethod")] CrackDetectionMethod        = 1 << 17,
        [LocalizedDescription("tensorType")]          TensorType                   = 1 << 18,
        [LocalizedDescription("scaleMinimum")]        ScaleMinimum                 = 1 << 19,
        [LocalizedDescription("scaleMaximum")]        ScaleMaximum                 = 1 << 20,
        [LocalizedDescription("angleMeasurementDistance")]        AngleMeasurementDistance                 = 1 << 21,
        [LocalizedDescription("crackStrainThreshold")] CrackStrainThreshold        = 1 << 22,
        /// <summary>
        /// Segments, like Dividers, is disabled in Show for decorator instances unless the menu was
        /// built with SupportsConversionsAndDividerManipulationInDecoratorInstances.
        /// </summary>
        [LocalizedDescription("segments")]              Segments                      = 1 << 23,
        [LocalizedDescription("diameter")] Diameter = 1 << 24,
        [LocalizedDescription("densityTrg")]          DensityTrg                   = 1 << 25,
        [LocalizedDescription("pointsCount")]         PointsCount                  = 1 << 26,
        [LocalizedDescription("segmentLength")]       SegmentLength                = 1 << 27,
        /// <summary>
        /// Highest bit in use is 28; this enum is int-backed, so at most bit 30 fits without a sign
        /// change.
        /// </summary>
        [LocalizedDescription("showMixedPoints")]     ShowMixedPoints              = 1 << 28,
    }

    /// <summary>
    /// Backed by long because the bits reach 45, past the 31 usable bits of an int. Items are
    /// created from the constructor mask, which loses RestrictedActionTypes in restricted mode.
    /// They are then enabled by the enabled mask in Show and checked from the checked mask.
    /// </summary>
    [Flags]
    public enum ContextMenuActionType : long
    {
        None                                   = 0,
        /// <summary>
        /// CrossSectionAreaCalculator, the start and end fixing toggles, every ConvertTo member
        /// except ConvertToRoi, and Hide form RestrictedActionTypes.
        /// </summary>
        [LocalizedDescription("crossSectionAreaCalculator")]   CrossSectionAreaCalculator            = 1 << 0,
        [LocalizedDescription("startPointFixed")]              StartPointFixed                       = 1 << 1,
        [LocalizedDescription("endPointFixed")]                EndPointFixed                         = 1 << 2,
        [LocalizedDescription("lengthAndRotationLocked")]      LengthAndRotationLocked               = 1 << 3,
        [LocalizedDescription("angleLocked")]                  AngleLocked                           = 1 << 4,
        [LocalizedDescription("alignWithX")]                   AlignWithX                   = 1 << 5,
        [LocalizedDescription("alignWithY")]                   AlignWithY                   = 1 << 6,
        [LocalizedDescription("alignWithAxes")]                AlignWithXy                           = 1 << 7,
        [LocalizedDescription("extendedGaugeMeasured")]        ExtendedGaugeMeasured                 = 1 << 8,
        [LocalizedDescription("keepAspectRatio")]              KeepAspectRatio                       = 1 << 9,
        [LocalizedDescription("widthEqualized")]               WidthEqualized                        = 1 << 10,
        [LocalizedDescription("pointsIndependent")]            PointsIndependent                     = 1 << 11,
        [LocalizedDescription("sectionsIndependent")]          SectionsIndependent                   = 1 << 12,
        [LocalizedDescription("sectorsIndependent")]           SectorsIndependent                    = 1 << 13,
        [LocalizedDescription("anchorPointsEnabled")]          AnchorPointsEnabled                   = 1 << 14,
        [LocalizedDescription("colorMapHidden")]               ColorMapHidden                        = 1 << 15,
        [LocalizedDescription("gridPointsHidden")]             GridPointsHidden                      = 1 << 16,
        [LocalizedDescription("vectorsHidden")]                VectorsHidden                         = 1 << 17,
        [LocalizedDescription("fillHoles")]                    FillHoles                             = 1 << 18,
        /// <summary>
        /// FreeEdit and the conversions from ConvertToRigid to ConvertToNeckGauge are disabled in
        /// Show for decorator instances when the conversion flag is absent; ConvertToRoi is not in
        /// that set.
        /// </summary>
        [LocalizedDescription("freeEdit")]                     FreeEdit                              = 1 << 19,
        [LocalizedDescription("previewMesh")]                  PreviewMesh                           = 1 << 20,
        [LocalizedDescription("showGlobalRange")]              ShowGlobalRange                       = 1 << 21,
        [LocalizedDescription("showLocalRange")]               ShowLocalRange                        = 1 << 22,
        [LocalizedDescription("convertToRigid")]               ConvertToRigid                        = 1 << 23,
        [LocalizedDescription("convertToPoint")]               ConvertToPoint                        = 1 << 24,
        [LocalizedDescription("convertToPoints")]              ConvertToPoints                       = 1 << 25,
        [LocalizedDescription("convertToLine")]                ConvertToLine                         = 1 << 26,
        [LocalizedDescription("convertToChain")]               ConvertToChain                        = 1 << 27,
        [LocalizedDescription("convertToPolyline")]            ConvertToPolyline                     = 1 << 28,
        [LocalizedDescription("convertToNeckGauge")]           ConvertToNeckGauge                    = 1 << 29,
        [LocalizedDescription("rotate")]                       Rotate                                = 1 << 30,
        /// <summary>
        /// From bit 31 on, the shift must use 1L. The int 1 &lt;&lt; 31 is int.MinValue, and
        /// widening it to long sign-extends to 0xFFFFFFFF80000000, which sets bits 31 to 63 and
        /// would overlap every later flag.
        /// </summary>
        [LocalizedDescription("preventShortening")]            PreventShortening                     = 1L << 31,
        [LocalizedDescription("strictGrowDirection")]          StrictGrowDirection                   = 1L << 32,
        [LocalizedDescription("hide")]                         Hide                                  = 1L << 33,
        [LocalizedDescription("delete")]                       Delete                                = 1L << 34,
        [LocalizedDescription("detectJaws")]                   DetectJaws                            = 1L << 35,
        [LocalizedDescription("addWidth")]                     AddWidth                              = 1L << 36,
        [LocalizedDescription("calculate")]                    Calculate                             = 1L << 37,
        [LocalizedDescription("convertToRoi")]                 ConvertToRoi                          = 1L << 38,
        [LocalizedDescription("exportData")]                   ExportData                            = 1L << 39,
        [LocalizedDescription("fullyPinDuringCalculation")]    FullyPinDuringCalculation             = 1L << 40,
        [LocalizedDescription("measureGauge")]                 MeasureGauge                          = 1L << 41,
        [LocalizedDescription("readOnly")]                     ReadOnly                              = 1L << 42,
        [LocalizedDescription("autoAlignDividers")]            AutoAlignDividers                     = 1L << 43,
        [LocalizedDescription("resetAllFramesNonReferenceEdges")] ResetAllFramesNonReferenceEdges    = 1L << 44,
        [LocalizedDescription("transformationProcedureApplyRemovedMotion")] TransformationProcedureApplyRemovedMotion = 1L << 45,
    }

    /// <summary>
    /// The constructor starts from all members via FlagEnumHelpers.AllEnums and removes only
    /// SetForAllProbesOfType, for a singleton or when AdvancedReporting is off. A member added here
    /// therefore appears by default, except in restricted mode, where none are added.
    /// </summary>
    [Flags]
    enum ContextMenuGraphDataActionType
    {
        None             = 0,
        [LocalizedDescription("uncheckAll")]               UncheckAll                    = 1 << 0,
        [LocalizedDescription("setForAllProbesOfType")]    SetForAllProbesOfType         = 1 << 1,
        [LocalizedDescription("setAsDefault")]             SetAsDefault                  = 1 << 2,
    }
    /// <summary>
    /// Not a flag enum: after the first member, values count up from 0 in declaration order, so
    /// inserting a member shifts the value of every later one.
    /// </summary>
    enum ContextMenuGraphDataSubmenuType
    {
        [LocalizedDescription("positionAndDisplacement")]        PositionAndDisplacement = 0,
        [LocalizedDescription("positionInPolarCoordinates")] PositionInPolarCoordinates,
        [LocalizedDescription("lengthAndExtension")]            LengthAndExtension,
        [LocalizedDescription("lengthInPolarCoordinates")]   LengthInPolarCoordinates,
        [LocalizedDescription("widthMeasurement")]           WidthMeasurement,
        [LocalizedDescription("widthInPolarCoordinates")]    WidthInPolarCoordinates,
        [LocalizedDescription("strainsAndDeformations")]        StrainsAndDeformations,
        [LocalizedDescription("strainRates")]                StrainsRates,
        [LocalizedDescription("stressComputation")]             StressComputation,
        [LocalizedDescription("angleMeasurement")]           AngleMeasurement,
        [LocalizedDescription("angularDerivatives")]         AngularDerivatives,
        [LocalizedDescription("derivativesByTime")]          DerivativesByTime,
        [LocalizedDescription("derivativesInPolarCoordinates")]  DerivativesInPolarCoordinates,
        [LocalizedDescription("tensileTesting")]             TensileTesting,
        [LocalizedDescription("thicknesses")]                Thicknesses,
        [LocalizedDescription("thermalData")]                ThermalData,
        [LocalizedDescription("twist")]                      Twist,
        [LocalizedDescription("other")]                      Other,
    }

    /// <summary>
    /// Values are explicit and non-consecutive. The DisplayedVector combo is filled in
    /// Enum.GetValues order, which sorts by value. A list position is therefore not the enum value:
    /// Velocity is item 2 but has value 34.
    /// </summary>
    enum ContextMenuVectorType
    {
        [LocalizedDescription("vectorTypeNone")]         None                    = 0,
        [LocalizedDescription("vectorTypeDisplacement")] Displacement            = 4,
        [LocalizedDescription("vectorTypeVelocity")]     Velocity                = 34,
        [LocalizedDescription("vectorTypeAcceleration")] Acceleration            = 38,
    }

    /// <summary>
    /// These small sets reuse the keys distanceMm and freeEdit, which the scale-caliper enum and
    /// ContextMenuActionType.FreeEdit also use.
    /// </summary>
    [Flags]
    enum CoordinateSystemValueType
    {
        None               = 0,
        [LocalizedDescription("distanceMm")]           DistanceMm                      = 1 << 0,
        [LocalizedDescription("rotationInZAxisDeg")]   RotationInZAxisDeg              = 1 << 1,
    }

    [Flags]
    enum CoordinateSystemActionType
    {
        None               = 0,
        [LocalizedDescription("freeEdit")]             FreeEdit                        = 1 << 0,
        [LocalizedDescription("lockPosition")]         LockPosition                    = 1 << 1,
    }


    [Flags]
    enum ScaleCaliperValueType
    {
        None                                 = 0,
        [LocalizedDescription("distanceMm")]           DistanceMm                           = 1 << 0,
    }

    /// <summary>
    /// Chooses optional parts of PrimitivesOverlayContextMenu. IsSingleton drops
    /// SetForAllProbesOfType, HasValueSelection adds the CustomProbe selector, and the vector and
    /// tensor flags each add a labeled combo. The last flag is kept for Show, where it lets
    /// decorator instances keep their divider, segment, free-edit and conversion controls.
    /// </summary>
    [Flags]
    public enum PrimitivesOverlayContextMenuFlags
    {
        None                  = 0,
        IsSingleton           = 1 << 0,
        HasValueSelection     = 1 << 1,
        HasVectorSelection    = 1 << 2,
        HasTensorTypeSelection   = 1 << 3,
        SupportsConversionsAndDividerManipulationInDecoratorInstances    = 1 << 4,
    }
}
