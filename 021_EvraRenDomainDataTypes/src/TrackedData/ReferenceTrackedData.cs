using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.TrackedData.Modifiers;
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using DomainTools = EvraRen.Utilities.DomainTools;
using log4net;
using EvraRen.LicenseManager;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Data which was extracted from the input image by placing a bunch of different probes on it - markers,
    /// strain gauges, path probes.
    /// </summary>
    [DataContract]
    public sealed class ReferenceTrackedData :
        IReferenceTrackedData, IRenderableTrackedData, ITypeSafePropertyChanged<ReferenceTrackedDataPropertyName>
    {
        #region Members
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [DataMember(Name = "Primitives")] private List<ReferencePrimitiveBase> _primitives = new List<ReferencePrimitiveBase>();

        private bool _isProbePairingActive;
        private int _firstProbeIndexToPair = -1;

        private bool _enteringPrimitive;

        private bool _complexOperationInProgress;
        private INeckGaugeInitializer _neckGaugeInitializer;
        private IPatternQualityEvaluator _patternQualityEvaluator;
        private IPxToMmPointConverter _pointConverter;
        private IHelperConstantProvider _constantProvider;

        #endregion

        #region Initialization

        /// <summary>
        /// Object initialization.
        /// Should be always called directly after the object is created (e.g. after deserialization)!
        /// </summary>
        public void Initialize(
            IMarkerDetector markerDetector,
            INeckGaugeInitializer neckGaugeInitializer,
            IPatternQualityEvaluator patternQualityEvaluator,
            IPxToMmPointConverter pointConverter,
            IHelperConstantProvider constantProvider)
        {
            // A second call would rebuild every modifier and reapply the legacy settings, so it is
            // refused.
            if (IsInitialized)
            {
                throw new InvalidOperationException("Object is already initialized.");
            }
            _neckGaugeInitializer = neckGaugeInitializer;
            _patternQualityEvaluator = patternQualityEvaluator;
            _pointConverter = pointConverter;
            _constantProvider = constantProvider;

            // Legacy constants and the legacy tensor type are applied before the modifiers are
            // built, so the modifiers see the migrated values.
            var gridArea = GetGridArea();
            gridArea?.RestoreLegacyConstantsIfAny(_constantProvider);

            var settings = DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
            var legacyTensorType = settings.FullFieldMeasurementParameters.LegacyTensorType;
            // When a legacy tensor type is set it overrides the tensor type of every non-decorator
            // grid polygon, strain gauge and surface. Decorators keep their own value.
            if (legacyTensorType.HasValue)
            {
                if (gridArea != null && !gridArea.IsDecorator)
                {
                    gridArea.IncludedPolygons.ForEach(item => item.TensorType = (EnhancedTensorType)legacyTensorType.Value);
                }
                foreach (ReferenceStrainGauge gauge in GetStrainGauges())
                {
                    if (!gauge.IsDecorator)
                    {
                        gauge.TensorType = (EnhancedTensorType)legacyTensorType.Value;
                    }
                }
                foreach (ReferenceSurface surface in GetSurfaces())
                {
                    if (!surface.IsDecorator)
                    {
                        surface.Polygon.TensorType = (EnhancedTensorType)legacyTensorType.Value;
                    }
                }
            }

            // The modifiers depend on each other. Chain and polyline modifiers must exist before
            // the line modifier, the line modifier before the torsion modifier, and the polygonal
            // area modifier before the grouping modifier.
            DataTypeModifier = new DataTypeModifier(this);
            
            ChainProbeModifier = new ChainProbeModifier(this, pointConverter);
            PolylineProbeModifier = new PolylineProbeModifier(this, pointConverter);
            LineProbeModifier = new LineProbeModifier(this, pointConverter, ChainProbeModifier, PolylineProbeModifier);
            StrainGaugeModifier = new StrainGaugeModifier(this, pointConverter);
            NeckGaugeModifier = new NeckGaugeModifier(this, neckGaugeInitializer, pointConverter);
            PointGroupModifier = new PointGroupModifier(this);
            AngleProbeModifier = new AngleProbeModifier(this, pointConverter);
            ShearProbeModifier = new ShearProbeModifier(this, pointConverter);
            TorsionProbeModifier = new TorsionProbeModifier(this, pointConverter, ChainProbeModifier, LineProbeModifier, PolylineProbeModifier);
            PolygonalAreaModifier = new PolygonalAreaModifier(this);
            ResultingGridModifier = new ResultingGridModifier(this);
            GroupingModifier = new GroupingModifier(
                this, markerDetector, pointConverter, PolygonalAreaModifier);
            ConversionModifier = new ConversionModifier(this, pointConverter);

            // This flag is set last, so if any step above throws, the object stays uninitialized
            // and Initialize can be called again.
            IsInitialized = true;
        }

        /// <summary>
        /// Deserialization skips field initializers, so the pairing index and the list are restored
        /// here. A stream with no "Primitives" member would otherwise leave the list null.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            _firstProbeIndexToPair = -1;
            if (_primitives == null)
            {
                _primitives = new List<ReferencePrimitiveBase>();
            }
        }

        public bool WillAddingAPrimitiveExceedLicensingLimits(PrimitiveType type)
        {            
            // Types without a case here have no licence limit; int.MaxValue means the check never
            // trips for them.
            int maxCountPerType = int.MaxValue;
            switch (type)
            {
                case PrimitiveType.PointProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxPointProbeCount;
                    break;
                case PrimitiveType.RigidPlaneProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxRigidPlaneProbeCount;
                    break;
                case PrimitiveType.LineProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxLineProbeCount;
                    break;
                case PrimitiveType.ChainProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxChainProbeCount;
                    break;
                case PrimitiveType.PolylineProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxPolylineProbeCount;
                    break;
                case PrimitiveType.TorsionProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxTorsionProbeCount;
                    break;
                case PrimitiveType.ForceGauge:
                    maxCountPerType = RegistrationManager.Instance.MaxForceGaugeCount;
                    break;
                case PrimitiveType.StrainGauge:
                    maxCountPerType = RegistrationManager.Instance.MaxStrainGaugeCount;
                    break;
                case PrimitiveType.NeckGauge:
                    maxCountPerType = RegistrationManager.Instance.MaxNeckGaugeCount;
                    break;
                case PrimitiveType.PointGroup:
                    maxCountPerType = RegistrationManager.Instance.MaxPointGroupCount;
                    break;
                case PrimitiveType.CrackProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxCrackProbeCount;
                    break;
                case PrimitiveType.AngleProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxAngleProbeCount;
                    break;
                case PrimitiveType.ShearProbe:
                    maxCountPerType = RegistrationManager.Instance.MaxShearProbeCount;
                    break;
            }
            int totalPrimitives = _primitives.Count(item => item.Type == type);
            
            // A limit of 0 blocks the type outright. Example: with a limit of 3 and 3 existing
            // probes the result is true, so a fourth probe is refused.
            return totalPrimitives >= maxCountPerType;
        }

        #endregion

        #region Primitive properties

        /// <summary>
        /// Returns points which are valid for correlation.
        /// Unclosed probes are not returned!
        /// </summary>
        public DoublePoint[] GetCorrelablePoints(
            bool includeSeparatelyCorrelatedPoints,
            bool invalidateEstimatedPoints)
        {
            var points = new Queue<DoublePoint>();
            // Points are appended in list order, so a point's position in the array depends on
            // every primitive before it. Adding, removing or reordering primitives shifts the
            // indices of all later points.
            _primitives.ForEach(
                item => GetCorrelablePoints(points, item, includeSeparatelyCorrelatedPoints, invalidateEstimatedPoints));
            return points.ToArray();
        }

        /// <summary>
        /// Returns points which are valid for correlation.
        /// Unclosed probes are not returned!
        /// </summary>
        public DoublePoint[] GetCorrelablePoints(PrimitiveType type, bool invalidateEstimatedPoints)
        {
            var points = new Queue<DoublePoint>();
            // This overload always includes separately correlated points, unlike the unfiltered
            // overload where the caller decides.
            _primitives
                .Where(item => item.Type == type)
                .ForEach(item => GetCorrelablePoints(points, item, true, invalidateEstimatedPoints));
            return points.ToArray();
        }

        private static void GetCorrelablePoints(
            Queue<DoublePoint> queue,
            ReferencePrimitiveBase primitive,
            bool includeSeparatelyCorrelatedPoints,
            bool invalidateEstimatedPoints)
        {
            // Surfaces should return grid corner coordinates in regular case.
            // All other objects - data points are able to track.
            if (invalidateEstimatedPoints && primitive.IsDecorator && !(primitive is ReferencePolygonalArea))
            {
                // The primitive still fills a scratch queue here only to learn how many points it
                // would contribute.
                var tempQueue = new Queue<DoublePoint>();
                primitive.AppendCorrelablePoints(tempQueue, includeSeparatelyCorrelatedPoints, true);
                // Each point of a decorator is enqueued as DoublePoint.Invalid, so the output
                // keeps one slot per point and later primitives stay at the same offsets.
                tempQueue.ForEach(item => queue.Enqueue(DoublePoint.Invalid));
            }
            else
            {
                primitive.AppendCorrelablePoints(queue, includeSeparatelyCorrelatedPoints, invalidateEstimatedPoints);
            }
        }

        /// <summary>
        /// Returns estimates from all probes. Used do precompute estimates inside tracking engine.
        /// </summary>
        public PerspectiveTransformMatrix?[] GetCorrelationEstimates(bool includeSeparatelyCorrelatedPoints)
        {
            var estimates = new Queue<PerspectiveTransformMatrix?>();
            // Only primitives implementing ICorrelationEstimated contribute, so this array is not
            // aligned one-to-one with the primitive list.
            _primitives.OfType<ICorrelationEstimated>().
                ForEach(item => item.AppendCorrelationEstimates(estimates, includeSeparatelyCorrelatedPoints));
            return estimates.ToArray();
        }

        /// <summary>
        /// Returns estimates from all probes. Used do precompute estimates inside tracking engine.
        /// </summary>
        public PerspectiveTransformMatrix?[] GetCorrelationEstimates(PrimitiveType type)
        {
            var estimates = new Queue<PerspectiveTransformMatrix?>();
            // With a type filter every matching primitive includes its separately correlated
            // points, just like the typed GetCorrelablePoints overload.
            _primitives.Where(item => item.Type == type).OfType<ICorrelationEstimated>().
                ForEach(item => item.AppendCorrelationEstimates(estimates, true));
            return estimates.ToArray();
        }

        public DataTypeModifier DataTypeModifier { get; private set; }
        public ChainProbeModifier ChainProbeModifier { get; private set; }
        public PolylineProbeModifier PolylineProbeModifier { get; private set; }
        public LineProbeModifier LineProbeModifier { get; private set; }
        public StrainGaugeModifier StrainGaugeModifier { get; private set; }
        public NeckGaugeModifier NeckGaugeModifier { get; private set; }
        public PointGroupModifier PointGroupModifier { get; private set; }
        public AngleProbeModifier AngleProbeModifier { get; private set; }
        public ShearProbeModifier ShearProbeModifier { get; private set; }
        public TorsionProbeModifier TorsionProbeModifier { get; private set; }
        public PolygonalAreaModifier PolygonalAreaModifier { get; private set; }
        public ResultingGridModifier ResultingGridModifier { get; private set; }
        public GroupingModifier GroupingModifier { get; private set; }
        public ConversionModifier ConversionModifier { get; private set; }

        public ReadOnlyCollection<ReferencePrimitiveBase> AllPrimitives => _primitives.AsReadOnly();
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// True when no primitives exist, including decorators.
        /// </summary>
        public bool IsEmpty => _primitives.Count == 0;
        public bool FullfieldResultsAvailable
        {
            get
            {
                var grid = GetGridArea();
                var pivGrid = GetPivField();
                var thermalGrid = GetThermalGridArea();
                return (grid != null && grid.GridPoints.Length > 0) ||
                       (pivGrid != null && pivGrid.GridPoints.Length > 0) ||
                       (thermalGrid != null && thermalGrid.GridPoints.Length > 0);
            }
        }
        /// <summary>
        /// Motion removal is considered active whenever any rigid plane probe exists.
        /// </summary>
        public bool IsMotionRemovalActive => _primitives.Any(item => item.Type == PrimitiveType.RigidPlaneProbe);
        public bool IsProbePairingActive
        {
            get { return _isProbePairingActive; }
            // Turning pairing on or off always clears the first selected probe. Turning it on also
            // ends any active primitive entry, so the two modes never overlap.
            set
            {
                if (_isProbePairingActive == value)
                {
                    return;
                }
                _isProbePairingActive = value;

                PropertyChanged?.Invoke(this, ReferenceTrackedDataPropertyName.ProbePairingActive);

                FirstProbeIndexToPair = -1;

                if (value)
                {
                    SetActivePrimitiveType(PrimitiveType.None);
                }
            }
        }
        public int FirstProbeIndexToPair
        {
            get { return _firstProbeIndexToPair; }
            set
            {
                if (_firstProbeIndexToPair == value)
                {
                    return;
                }
                _firstProbeIndexToPair = value;

                PropertyChanged?.Invoke(this, ReferenceTrackedDataPropertyName.FirstProbeIndexToPair);
            }
        }
        public PrimitiveType ActivePrimitiveType { get; private set; }
        public bool IsHoleEntryActive { get; private set; }

        /// <summary>
        /// Sets active primitive type and ends entering of the current primitive.
        /// </summary>
        public void SetActivePrimitiveType(PrimitiveType type, bool isHoleEntryActive = false)
        {
            // Selecting the same type and hole mode twice is ignored, but None always goes
            // through, so it can be used to force the current entry to end.
            if (type != PrimitiveType.None && type == ActivePrimitiveType && isHoleEntryActive == IsHoleEntryActive)
            {
                return;
            }
            // Any primitive being entered is finalized under the previous ActivePrimitiveType
            // before the new type is stored, because finalizing may remove the last primitive of
            // that old type.
            EnteringPrimitive = false;
            ActivePrimitiveType = type;
            IsHoleEntryActive = isHoleEntryActive;

            PropertyChanged?.Invoke(this, ReferenceTrackedDataPropertyName.ActivePrimitiveType);

            // Choosing a real type turns pairing off. Pairing in turn sets None, so these two
            // setters do not call each other in a loop.
            if (type != PrimitiveType.None)
            {
                IsProbePairingActive = false;
            }
        }

        /// <summary>
        /// Marks primitive entering start/end event
        /// </summary>
        public bool EnteringPrimitive
        {
            get { return _enteringPrimitive; }
            set
            {
                if (_enteringPrimitive == value)
                {
                    return;
                }
                _enteringPrimitive = value;

                // Finalizing happens before PropertyChanged fires, so listeners already see the
                // cleaned-up primitive list.
                if (!value)
                {
                    FinalizeEnteredPrimitive();
                }

                PropertyChanged?.Invoke(this, ReferenceTrackedDataPropertyName.EnteringPrimitive);
            }
        }

        

        /// <summary>
        /// Returns a converter from screen pixels to millimeters.
        /// </summary>
        public IPxToMmPointConverter PointConverter
        {
            get
            {
                if (_pointConverter == null)
                {
                    throw new InvalidOperationException("Point converter was not assigned!");
                }
                return _pointConverter;
            }
        }

        /// <summary>
        /// Returns current helper constant provider.
        /// </summary>
        public IHelperConstantProvider ConstantProvider
        {
            get
            {
                if (_constantProvider == null)
                {
                    throw new InvalidOperationException("Constant provider was not assigned!");
                }
                return _constantProvider;
            }
        }

        #endregion

        #region Renderable Data Transfer Objects

        /// <summary>
        /// Returns all the renderable point probes (grouped or ungrouped, selected or not)
        /// for display purposes.
        /// </summary>
        public IPoint[] GetRenderablePointProbes()
        {
            return GetPointProbes().Cast<IPoint>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable rigid probes for display purposes
        /// </summary>
        public IPoint[] GetRenderableRigidPlaneProbes()
        {
            return GetRigidPlaneProbes().Cast<IPoint>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable thermal probes for display purposes
        /// </summary>
        public IPoint[] GetRenderableThermalProbes()
        {
            return GetThermalProbes().Cast<IPoint>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable calibration probes for display purposes.
        /// </summary>
        public IPoint[] GetRenderableCalibrationProbes()
        {
            return GetCalibrationProbes().Cast<IPoint>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable calibration lines for display purposes.
        /// </summary>
        public ILine[] GetRenderableCalibrationLines()
        {
            return GetCalibrationLines().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable line probes (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderableLineProbes()
        {
            return GetLineProbes().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable chain probes (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderableChainProbes()
        {
            return GetChainProbes().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable polyline probes (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderablePolylineProbes()
        {
            return GetPolylineProbes().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable force gauges (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderableForceGauges()
        {
            return GetForceGauges().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable strain gauges (selected or not)
        /// for display purposes.
        /// </summary>
        public IQuad[] GetRenderableStrainGauges()
        {
            return GetStrainGauges().Cast<IQuad>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable neck gauges (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderableNeckGauges()
        {
            return GetNeckGauges().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable surfaces (selected or not)
        /// for display purposes.
        /// </summary>
        public IPolygon[] GetRenderableSurfaces()
        {
            return GetSurfaces().Cast<IPolygon>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable point groups (selected or not)
        /// for display purposes.
        /// </summary>
        public IPointGroup[] GetRenderablePointGroups()
        {
            return GetPointGroups().Cast<IPointGroup>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable crack probes (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderableCrackProbes()
        {
            return GetCrackProbes().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable angle probes for display purposes.
        /// </summary>
        public IAngle[] GetRenderableAngleProbes()
        {
            return GetAngleProbes().Cast<IAngle>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable shear probes for display purposes.
        /// </summary>
        public IShear[] GetRenderableShearProbes()
        {
            return GetShearProbes().Cast<IShear>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable caliper lines (selected or not) for display purposes.
        /// </summary>
        public ILine[] GetRenderableCaliperLines()
        {
            return GetCaliperLines().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable scale caliper lines (selected or not) for display purposes.
        /// </summary>
        public ILine[] GetRenderableScaleCaliperLines()
        {
            return GetScaleCaliperLines().Cast<ILine>().ToArray();
        }

        /// <summary>
        /// Returns all the renderable torsion probes (selected or not)
        /// for display purposes.
        /// </summary>
        public ILine[] GetRenderableTorsionProbes()
        {
            return GetTorsionProbes().Cast<ILine>().ToArray();
        }

        #endregion

        #region Getters
        public ReferencePointProbe[] GetPointProbes()
        {
            return GetPrimitivesOfType<ReferencePointProbe>();
        }
        public ReferenceRigidPlaneProbe[] GetRigidPlaneProbes()
        {
            return GetPrimitivesOfType<ReferenceRigidPlaneProbe>();
        }
        public ReferenceCalibrationProbe[] GetCalibrationProbes()
        {
            return GetPrimitivesOfType<ReferenceCalibrationProbe>();
        }
        public ReferenceCalibrationLine[] GetCalibrationLines()
        {
            return GetPrimitivesOfType<ReferenceCalibrationLine>();
        }
        public ReferenceLineProbe[] GetLineProbes()
        {
            return GetPrimitivesOfType<ReferenceLineProbe>();
        }
        public ReferenceChainProbe[] GetChainProbes()
        {
            return GetPrimitivesOfType<ReferenceChainProbe>();
        }
        public ReferencePolylineProbe[] GetPolylineProbes()
        {
            return GetPrimitivesOfType<ReferencePolylineProbe>();
        }
        public ReferenceForceGauge[] GetForceGauges()
        {
            return GetPrimitivesOfType<ReferenceForceGauge>();
        }
        public ReferenceStrainGauge[] GetStrainGauges()
        {
            return GetPrimitivesOfType<ReferenceStrainGauge>();
        }
        public ReferenceNeckGauge[] GetNeckGauges()
        {
            return GetPrimitivesOfType<ReferenceNeckGauge>();
        }
        public ReferenceSurface[] GetSurfaces()
        {
            return GetPrimitivesOfType<ReferenceSurface>();
        }
        public ReferencePointGroup[] GetPointGroups()
        {
            return GetPrimitivesOfType<ReferencePointGroup>();
        }
        public ReferenceThermalProbe[] GetThermalProbes()
        {
            return GetPrimitivesOfType<ReferenceThermalProbe>();
        }
        public ReferenceCrackProbe[] GetCrackProbes()
        {
            return GetPrimitivesOfType<ReferenceCrackProbe>();
        }
        public ReferenceAngleProbe[] GetAngleProbes()
        {
            return GetPrimitivesOfType<ReferenceAngleProbe>();
        }
        public ReferenceShearProbe[] GetShearProbes()
        {
            return GetPrimitivesOfType<ReferenceShearProbe>();
        }
        public ImageCaliperLine[] GetCaliperLines()
        {
            return GetPrimitivesOfType<ImageCaliperLine>();
        }
        public ImageScaleCaliperLine[] GetScaleCaliperLines()
        {
            return GetPrimitivesOfType<ImageScaleCaliperLine>();
        }
        public ReferenceTorsionProbe[] GetTorsionProbes()
        {
            return GetPrimitivesOfType<ReferenceTorsionProbe>();
        }        
        public ReferenceGridArea GetGridArea()
        {
            return GetPrimitivesOfType<ReferenceGridArea>().FirstOrDefault();
        }
        public ReferencePivField GetPivField()
        {
            return GetPrimitivesOfType<ReferencePivField>().FirstOrDefault();
        }
        public ReferenceThermalGridArea GetThermalGridArea()
        {
            return GetPrimitivesOfType<ReferenceThermalGridArea>().FirstOrDefault();
        }
        public T[] GetPrimitivesOfType<T>()
        {
            return _primitives.OfType<T>().ToArray();
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Rebuilds geometry that depends on pixel-to-mm mapping; call it after the converter's
        /// mapping changes. Free-edit polylines and neck gauges without equalized width are left as
        /// they are.
        /// </summary>
        public void RefreshCoordinateMapping()
        {
            GetChainProbes().ForEach(item => ChainProbeModifier.RepositionDividers(item));
            GetPolylineProbes().Where(item => !item.FreeEdit)
                               .ForEach(item => PolylineProbeModifier.RepositionDividers(item));
            GetStrainGauges().ForEach((item, id) => StrainGaugeModifier.Refresh(id));
            GetNeckGauges().Where(item => item.IsWidthEqualized).
                ForEach(item => NeckGaugeModifier.Reinit(item, false, 0));
            GetShearProbes().
                ForEach((item, id) => ShearProbeModifier.ChangeFirstBlade(
                    id, item.FirstBlade.StartPoint, item.FirstBlade.EndPoint, initSecondBlade: false));
        }

        #endregion

        #region Search primitives

        public int GetPrimitivesCount()
        {
            return _primitives.Count;
        }
        /// <summary>
        /// The returned index counts only primitives of the given type, matching the index used by
        /// FindPrimitiveByTypeIndex. It is -1 if no match is found.
        /// </summary>
        public int GetPrimitiveIndexFromName(PrimitiveType type, string primitiveName)
        {            
            var allSameTypePrimitives = _primitives.Where(item => item.Type == type).ToList();
            ReferencePrimitiveBase primitive = allSameTypePrimitives.FirstOrDefault(item => item.Name == primitiveName);
            if (primitive == null)
            {
                return -1;
            }
            return allSameTypePrimitives.IndexOf(primitive);
        }

        public ReferencePrimitiveBase FindPrimitiveByTypeIndex(PrimitiveType type, int primitiveIndex = -1)
        {
            var sameTypePrimitives = FindPrimitivesByType(type);
            // These three types are singletons. Single() throws if none exists, because the finder
            // wraps a null result in a one-item array.
            if (type == PrimitiveType.GridArea || type == PrimitiveType.PivField || type == PrimitiveType.ThermalGridArea)
            {
                // Grid, piv field and thermal grid are singletons.
                return sameTypePrimitives.Single();    
            }
            // An out-of-range index for the scale caliper falls back to the first one instead of
            // throwing.
            if (primitiveIndex >= sameTypePrimitives.Count && type == PrimitiveType.ScaleCaliperLine)
            {
                return sameTypePrimitives.FirstOrDefault();
            }
            // Any negative index means the last primitive of the type. Many callers pass -1 to
            // mean the one just added.
            if (primitiveIndex < 0)
            {
                // Take the last primitive.
                return sameTypePrimitives.LastOrDefault();
            }
            return sameTypePrimitives[primitiveIndex];
        }

        public IReadOnlyList<ReferencePrimitiveBase> FindPrimitivesByType(PrimitiveType type)
        {
            switch (type)
            {
                case PrimitiveType.PointProbe:
                    return GetPointProbes();
                case PrimitiveType.RigidPlaneProbe:
                    return GetRigidPlaneProbes();
                case PrimitiveType.CalibrationProbe:
                    return GetCalibrationProbes();
                case PrimitiveType.CalibrationLine:
                    return GetCalibrationLines();
                case PrimitiveType.LineProbe:
                    return GetLineProbes();
                case PrimitiveType.ChainProbe:
                    return GetChainProbes();
                case PrimitiveType.PolylineProbe:
                    return GetPolylineProbes();
                case PrimitiveType.ForceGauge:
                    return GetForceGauges();
                case PrimitiveType.StrainGauge:
                    return GetStrainGauges();
                case PrimitiveType.NeckGauge:
                    return GetNeckGauges();
                case PrimitiveType.Surface:
                    return GetSurfaces();
                case PrimitiveType.GridArea:
                    // These cases return a one-item array that holds null when the area does not
                    // exist, not an empty list.
                    return new[] { GetGridArea() };
                case PrimitiveType.ThermalGridArea:
                    return new[] { GetThermalGridArea() };
                case PrimitiveType.PivField:
                    return new[] { GetPivField() };
                case PrimitiveType.PointGroup:
                    return GetPointGroups();
                case PrimitiveType.ThermalProbe:
                    return GetThermalProbes();
                case PrimitiveType.CrackProbe:
                    return GetCrackProbes();
                case PrimitiveType.AngleProbe:
                    return GetAngleProbes();
                case PrimitiveType.ShearProbe:
                    return GetShearProbes();
                case PrimitiveType.CaliperLine:
                    return GetCaliperLines();
                case PrimitiveType.ScaleCaliperLine:
                    return GetScaleCaliperLines();
                case PrimitiveType.TorsionProbe:
                    return GetTorsionProbes();
                default:
                    throw new InvalidOperationException("Invalid probe type.");
            }
        }

        private void FinalizeEnteredPrimitive()
        {
            if (ActivePrimitiveType == PrimitiveType.GridAreaCrossSection)
            {
                RaiseDataChanged(
                    new ReferenceTrackedDataChangedEventArgs(DataChangeReason.SelectedPathsChanged,
                        PrimitiveType.GridArea, -1, -1));
            }
            else
            {
                // This relies on the primitive being entered being the last one in the list, which
                // holds because AddPrimitive appends.
                var triggerPrimitive = AllPrimitives.Last();
                switch (triggerPrimitive)
                {
                    // A line, angle or shear whose defining points coincide has zero size, so it
                    // is dropped when entry ends.
                    case ILine line when line.Line.IsValid && line.Line.StartPoint == line.Line.EndPoint:
                        RemovePrimitive(ActivePrimitiveType, -1);
                        break;
                    case IAngle angle when angle.Vertex == angle.SecondRayEnd:
                        RemovePrimitive(ActivePrimitiveType, -1);
                        break;
                    case IShear shear when shear.FirstBlade.StartPoint == shear.FirstBlade.EndPoint:
                        RemovePrimitive(ActivePrimitiveType, -1);
                        break;
                    // For a non-decorator point group, the last point is removed when entry ends.
                    case IPointGroup _ when !triggerPrimitive.IsDecorator:
                    {
                        PointGroupModifier.RemovePoint(-1, -1);
                        break;
                    }
                    case IAggregatePolygon aggregatePolygon:
                    case IAggregatedPolygons aggregatedPolygons:
                    {
                        // For polygons entered through the mouse grid, the last vertex is removed
                        // when entry ends.
                        var settings = DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
                        if (settings.FullFieldMeasurementParameters.PolygonInputMethod == PolygonInputMethod.MouseGrid)
                        { 
                            PolygonalAreaModifier.RemoveVertex(ActivePrimitiveType, -1, -1);
                        }
                    }
                        break;
                }
            }
        }
        #endregion

        #region Primitives manipulation
        public bool AddPrimitive(ReferencePrimitiveBase primitive)
        {
            // Primitives with the Default unique-id type may exist only once per type.
            if (primitive.UniqueIdType == ProjectUniqueIdType.Default)
            {
                if (_primitives.Any(item => item.Type == primitive.Type))
                {
                    throw new NotSupportedException(
                        "Having more than one primitive of certain types is not supported at the moment!");
                }
            }

            // When the licence limit is hit, the primitive is not added and
            // LicensingLimitsExceeded fires. The caller only sees false.
            if (WillAddingAPrimitiveExceedLicensingLimits(primitive.Type))
            {
                LicensingLimitsExceeded?.Invoke(this, new EventArgs());
                return false;
            }

            _primitives.Add(primitive);
            // The name is registered after the add, and it may be changed to a unique variant
            // here, so callers should read Name back.
            RegisterPrimitiveName(primitive);

            switch (primitive.Type)
            {
                case PrimitiveType.StrainGauge:
                    // The new primitive is last in the list, so index -1 in the modifier calls
                    // here refers to it.
                    StrainGaugeModifier.Refresh(-1);
                    break;
                case PrimitiveType.NeckGauge:
                    // A neck gauge loaded without width lines gets the default number of
                    // cross-sections.
                    if (((ReferenceNeckGauge)primitive).WidthLines.Length == 0)
                    {
                        NeckGaugeModifier.Reinit(
                            (ReferenceNeckGauge)primitive,
                            true, _neckGaugeInitializer.DefaultNumberOfCrossSections);
                    }
                    break;
            }

            var positionsMm = LineProbeModifier.RepositionDividersIfNeeded(
                primitive.Type, primitiveIndex: -1, forceReset: false);
            RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(
                DataChangeReason.Added, primitive.Type, -1, -1, positionsMm));

            return true;
        }

        public int? GetScaleCaliperPrimitiveIndex()
        {
            int? index = null;
            // SingleOrDefault throws when more than one scale caliper line exists. The index
            // returned is in the full primitive list, not per type.
            var primitive = _primitives.SingleOrDefault(c => c.Type == PrimitiveType.ScaleCaliperLine);
            index = _primitives.IndexOf(primitive);
            return index == -1 ? null : index;
        }

        public bool ReplacePrimitive(ReferencePrimitiveBase primitive, int index)
        {
            // The replacement is appended at the end, not put back at the old index, so per-type
            // indices of later primitives shift. If the licence limit blocks the add, the old
            // primitive is still gone and the method returns true anyway.
            RemovePrimitive(primitive.Type, index);
            AddPrimitive(primitive);
            return true;
        }

        public void HidePrimitive(PrimitiveType type, int primitiveOrPolygonIndex)
        {
            // The index is first tried as a polygonal subregion. Only when that yields null is it
            // treated as a primitive index.
            var polygonParent = PolygonalAreaModifier.GetOrNull(type, primitiveOrPolygonIndex);
            if (polygonParent == null)
            {
                // Just a primitive.
                FindPrimitiveByTypeIndex(type, primitiveOrPolygonIndex).IsHidden = true;
            }
            else
            {
                // A polygonal subregion.
                polygonParent.IsHidden = true;
            }
            RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Hidden));
        }

        /// <summary>
        /// Shows all the primitives - no matter what the hidden state was.
        /// </summary>
        public void ShowAllPrimitives()
        {
            AllPrimitives.ForEach(item => item.IsHidden = false);
            RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.AllShown));
        }

        public void RemovePrimitive(PrimitiveType type, int primitiveIndex)
        {
            ReferencePrimitiveBase removedPrimitive = FindPrimitiveByTypeIndex(type, primitiveIndex);
            Log.Debug($"Removing primitive of type: {type}, primitiveIndex: {primitiveIndex}, prmitive id: {removedPrimitive.Id}");

            // Entry is ended only when removing the last primitive of the type currently being
            // entered. Ending entry can itself remove that primitive, which is why the list is
            // checked again below.
            ReferencePrimitiveBase lastPrimitive = FindPrimitiveByTypeIndex(type, -1);
            Log.Debug($"Last primitive of type: {type}, lastPrimitiveOfType: {lastPrimitive}");

            if (ActivePrimitiveType == type && removedPrimitive == lastPrimitive)
            {
                EnteringPrimitive = false;
                Log.Debug("EnteringPrimitive set to flase");
            }

            // Finalizing may have already removed the primitive, and in that case no second
            // Removed event fires.
            if (_primitives.Contains(removedPrimitive))
            {

                UnregisterPrimitiveName(removedPrimitive);

                Log.Debug($"Removing primitive with id: {removedPrimitive.Id}, number of primitives: {_primitives.Count}");
                _primitives.Remove(removedPrimitive);
                Log.Debug($"Primitive was removed. Number of primitives: {_primitives.Count}");

                RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(
                    DataChangeReason.Removed, type, primitiveIndex));
            }
            else
            {
                Log.Debug($"Primitive with id: {removedPrimitive.Id} was removed");
            }
        }

        public void RemoveEverything()
        {
            // Entry is ended before clearing, so finalization still finds the last primitive in
            // the list.
            EnteringPrimitive = false;
            // Names are released before the list is cleared. Otherwise they would stay reserved in
            // the shared register.
            UnregisterAllNames();
            _primitives.Clear();
            RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(
                DataChangeReason.RemovedEverything));
        }

        public void RenamePrimitive(PrimitiveType type, int primitiveIndex, string newName)
        {
            ReferencePrimitiveBase primitive = FindPrimitiveByTypeIndex(type, primitiveIndex);
            // The old name is freed first so the primitive can keep it. Registering may then add a
            // suffix if the new name is already taken.
            UnregisterPrimitiveName(primitive);
            primitive.Name = newName;
            RegisterPrimitiveName(primitive);

            RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Renamed));
        }

        public void RegisterAllNames()
        {
            _primitives.ForEach(RegisterPrimitiveName);
        }

        public void UnregisterAllNames()
        {
            _primitives.ForEach(UnregisterPrimitiveName);
        }

        /// <summary>
        /// Decorators never take part in the unique-name register.
        /// </summary>
        private static void RegisterPrimitiveName(ReferencePrimitiveBase primitive)
        {
            if (primitive.IsDecorator)
            {
                return;
            }
            var nameRegister = DomainTools.UniqueNameRegister.Instance;
            if (!nameRegister.IsUnique(primitive.Name))
            {
                primitive.Name = nameRegister.AppendUniqueSuffix(primitive.Name);
            }
            nameRegister.RegisterName(primitive.Name);
        }

        private static void UnregisterPrimitiveName(ReferencePrimitiveBase primitive)
        {
            if (primitive.IsDecorator)
            {
                return;
            }
            DomainTools.UniqueNameRegister.Instance.UnregisterName(primitive.Name);
        }

        /// <summary>
        /// Changes location (one-point probe)
        /// </summary>
        public void ChangeProbe(PrimitiveType type, int probeIndex, DoublePoint location)
        {
            this.ChangeProbe(type, probeIndex, location, DoublePoint.Invalid, -1, null);
        }
        /// <summary>
        /// Changes location - start and the end part (two-point probe)
        /// </summary>
        public void ChangeProbe(PrimitiveType type, int probeIndex,
                                DoublePoint startLocation, DoublePoint endLocation,
                                int endpointIndex = -1, DoublePoint[] positionsMm = null)
        {
            this.ChangeProbe(type, probeIndex, startLocation, endLocation, DoublePoint.Invalid, DoublePoint.Invalid, endpointIndex, positionsMm);
        }

        /// <summary>
        /// Changes location and the width line (one-point probe with a width)
        /// </summary>
        public void ChangeProbe(PrimitiveType type, int probeIndex, DoublePoint location,
                                DoublePoint widthStartLocation, DoublePoint widthEndLocation)
        {
            this.ChangeProbe(type, probeIndex, location, DoublePoint.Invalid, widthStartLocation, widthEndLocation, -1, null);
        }
        /// <summary>
        /// Changes whole line and width line (two-point probe with a width)
        /// </summary>
        public void ChangeProbe(PrimitiveType type, int probeIndex,
                                DoublePoint startLocation, DoublePoint endLocation,
                                DoublePoint widthStartLocation, DoublePoint widthEndLocation,
                                int endpointIndex = -1, DoublePoint[] positionsMm = null)
        {
            // These types hold extra geometry that a plain Move would leave stale.
            if (type == PrimitiveType.StrainGauge ||
                type == PrimitiveType.NeckGauge ||
                type == PrimitiveType.AngleProbe)
            {
                throw new NotSupportedException("Input primitive needs to be changed by a special method in the corresponding modifier object.");
            }

            ReferencePrimitiveBase primitive = FindPrimitiveByTypeIndex(type, probeIndex);
            // Single-point callers pass an invalid end point. How that is handled is left to Move.
            primitive.Move(new[] { startLocation, endLocation });

            // The width line is replaced only for probes that track width. For others the width
            // arguments are ignored.
            if (primitive is ISingleWidthLine twoPointSimpleProbe && twoPointSimpleProbe.IsWidthTracked)
            {
                twoPointSimpleProbe.WidthLine = new DoubleLine(widthStartLocation, widthEndLocation);
            }

            positionsMm = LineProbeModifier.RepositionDividersIfNeeded(
                type, probeIndex, forceReset: false, positionsMm: positionsMm);
            
            RaiseDataChanged(
                new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, probeIndex, endpointIndex, positionsMm));
        }

        /// <summary>
        /// Changes only width line 
        /// </summary>
        public void ChangeProbeWidthLine(PrimitiveType type, int probeIndex,
                                         DoublePoint widthStartLocation, DoublePoint widthEndLocation)
        {
            ISingleWidthLine p = FindPrimitiveByTypeIndex(type, probeIndex) as ISingleWidthLine;
            if (p == null)
            {
                throw new NotSupportedException("Probe does not contain a modifiable width line!");
            }

            if (!p.IsWidthTracked)
            {
                throw new NotSupportedException("Probe has not been set for width tracking yet!");
            }

            p.WidthLine = new DoubleLine(widthStartLocation, widthEndLocation);

            RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, probeIndex));
        }

        public void SetProbeWidth(PrimitiveType type, int probeIndex, double width)
        {
            if (_pointConverter == null)
            {
                throw new InvalidOperationException("Point converter was not assigned!");
            }

            // A width of zero or less is silently ignored.
            if (width <= 0)
            {
                return;
            }

            ISingleWidthLine p = FindPrimitiveByTypeIndex(type, probeIndex) as ISingleWidthLine;
            if (p == null)
            {
                throw new NotSupportedException("Probe does not contain a modifiable width line!");
            }

            if (!p.IsWidthTracked)
            {
                throw new NotSupportedException("Probe has not been set for width tracking yet!");
            }

            //Resize in mm and then convert to px

            DoubleLine l = p.WidthLine;
            DoubleLine lMm = new DoubleLine(_pointConverter.ConvertPxToMm(l.StartPoint), _pointConverter.ConvertPxToMm(l.EndPoint));

            DoublePoint widthAnchorPointMm = _pointConverter.ConvertPxToMm(p.WidthAnchorPoint);

            DoubleLine newLineMm = lMm.Resize(width, widthAnchorPointMm, default(bool), default(bool));

            DoubleLine newLine = new DoubleLine(_pointConverter.ConvertMmToPx(newLineMm.StartPoint), _pointConverter.ConvertMmToPx(newLineMm.EndPoint));


            ChangeProbeWidthLine(type, probeIndex, newLine.StartPoint, newLine.EndPoint);
        }

        /// <summary>
        /// Sets the length of an fixable probe
        /// </summary>
        /// <param name="type">The probe's type</param>
        /// <param name="probeIndex">The probe's index</param>
        /// <param name="lengthMM">The new length in millimeters</param>
        public void SetIFixableLineProbeLength(PrimitiveType type, int probeIndex, double lengthMM)
        {
            // Only raises an event carrying the requested length; the probe itself is not changed
            // here.
            RaiseDataChanged(new ReferenceTrackedDataLengthMmChangedEventArgs(type, probeIndex, lengthMM));

        }

        /// <summary>
        /// Evaluates the templates underlying a marker 
        /// </summary>
        public PatternAnalyzer.Quality? EvaluateMarkerTemplate(
            DoublePoint position, Size templateSize, bool isWidthMarker, bool isInStereo)
        {
            if (_patternQualityEvaluator == null)
            {
                throw new InvalidOperationException("Pattern quality evaluator was not assigned!");
            }
            return _patternQualityEvaluator.EvaluateMarkerTemplate(position, templateSize, isWidthMarker, isInStereo);
        }

        public PatternAnalyzer.Quality? EvaluateMarkerTemplate(DoublePoint[] positions, Size templateSize, bool areInStereo)
        {
            if (_patternQualityEvaluator == null)
            {
                throw new InvalidOperationException("Pattern quality evaluator was not assigned!");
            }
            return _patternQualityEvaluator.EvaluateMarkerTemplate(positions, templateSize, areInStereo);
        }

        #endregion

        #region Events

        public void RaiseDataChanged(ReferenceTrackedDataChangedEventArgs eventArgs)
        {
            // Every event carries the complex-operation flag, so listeners can defer work until
            // ComplexOperationFinished is raised.
            eventArgs.ComplexOperationInProgress = _complexOperationInProgress;
            DataChanged?.Invoke(this, eventArgs);
        }

        public void SetComplexOperationInProgress(bool value)
        {
            if (_complexOperationInProgress == value)
            {
                return;
            }
            _complexOperationInProgress = value;

            // The finish event is raised only on the change from true to false. Setting false when
            // already false raises nothing.
            if (!value)
            {
                RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.ComplexOperationFinished));
            }
        }

        public event EventHandler<ReferenceTrackedDataChangedEventArgs> DataChanged;
        public event EventHandler LicensingLimitsExceeded;
        public event TypeSafePropertyChangedEventHandler<ReferenceTrackedDataPropertyName> PropertyChanged;
        #endregion
    }
}
