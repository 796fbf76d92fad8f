/*
 * Defines the editable reference thermal grid area: its supported graph value types, per-polygon
 * tensor types, selected paths, and the points and estimates it feeds into correlation. Selected
 * paths and tensor defaults are read through CommonSource, so a decorator works on the same data
 * as the primitive it wraps. When separately correlated points are included, the vertices of every
 * included polygon enter the queues ahead of the base class's points; this matches the count the
 * deformed thermal grid area skips. Legacy serialized values are carried over on load: tensor
 * types in OnDeserialized, and material constants only when RestoreLegacyConstantsIfAny is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Editable reference primitive representing a thermal grid area.
    /// </summary>
    [DataContract(Name = "ThermalGridArea")]
    public sealed class ReferenceThermalGridArea : ReferencePolygonalArea, ICorrelationEstimated, IPathInfo
    {
        private const DataRangeType DefaultRangeTypePrivate = DataRangeType.Global;
        private const EnhancedTensorType DefaultTensorType = EnhancedTensorType.LagrangianFinite;

        [DataMember(Name = "SelectedPathsV2", EmitDefaultValue = false)] private List<ISelectedPath> _selectedPaths;

        /// <summary>
        /// Filled only from older serialized data; it is applied to the polygons and then cleared
        /// in OnValuesDeserialized.
        /// </summary>
        [DataMember(Name = "TensorTypes", EmitDefaultValue = false)] private List<EnhancedTensorType> _legacyTensorTypes;
        /// <summary>
        /// Legacy material constants are moved into a constant provider and cleared by
        /// RestoreLegacyConstantsIfAny.
        /// </summary>
        [DataMember(Name = "YoungsModulusMPa", EmitDefaultValue = false)] private double? _legacyYoungsModulusMPa;

        [DataMember(Name = "PoissonRatio", EmitDefaultValue = false)] private double? _legacyPoissonRatio;

        [DataMember(Name = "InitialThicknessMm", EmitDefaultValue = false)] private double? _legacyInitialThicknessMm;

        /// <summary>
        /// Without the licensed thermal integration module, X and Y displacement are removed from
        /// the selected value types.
        /// </summary>
        internal ReferenceThermalGridArea() : base(DefaultRangeTypePrivate)
        {
            HideVectors = true;
            if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.ThermalIntegrationModule))
            {
                SelectedValueTypes.Remove(GraphDataValueType.DisplacementInX);
                SelectedValueTypes.Remove(GraphDataValueType.DisplacementInY);
            }
        }

        internal ReferenceThermalGridArea(ReferenceThermalGridArea primitiveToWrap)
            : base(primitiveToWrap)
        {
        }

        protected override DataRangeType DefaultRangeType => DataRangeType.Global;

        private ReferenceThermalGridArea CommonThermalGridSource => (ReferenceThermalGridArea)CommonSource;

        public override PrimitiveType Type => PrimitiveType.ThermalGridArea;

        private GraphDataValueType[] SupportedGraphDataValueTypes2DAnd3D => GraphDataValueTypeExtensions.Temperatures
            .OrderBy(item => item)
            .ToArray();

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal => GraphDataValueTypeExtensions.Temperatures.OrderBy(item => item).ToArray();  
        
        /// <summary>
        /// The 3D list adds thicknesses, special stresses, special strains and radius of curvature
        /// to the temperatures, sorted by enum value.
        /// </summary>
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D => SupportedGraphDataValueTypes2DAnd3D
            .Concat(GraphDataValueTypeExtensions.Thicknesses)
            .Concat(GraphDataValueTypeExtensions.SpecialStresses)
            .Concat(GraphDataValueTypeExtensions.SpecialStrains)
            .ConcatOne(GraphDataValueType.RadiusOfCurvature)
            .OrderBy(item => item)
            .ToArray();

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            if (includeSeparatelyCorrelatedPoints)
            {
                foreach (var polygon in IncludedPolygons)
                    foreach (var vertex in polygon.Vertices)
                        queue.Enqueue(invalidateEstimatedPoints && polygon.GridDataIndex != GridDataIndex ? DoublePoint.Invalid : vertex); 
            }

            base.AppendCorrelablePoints(queue, includeSeparatelyCorrelatedPoints, invalidateEstimatedPoints);
        }

        public IList<ISelectedPath> SelectedPaths
        {
            get => CommonThermalGridSource._selectedPaths;
            set
            {
                // A null list is allowed and clears the selection. A list containing null is
                // rejected before anything is stored, and a copy made by ToList is what gets kept.
                if (value != null && value.Any(a => a == null))
                    throw new ArgumentException("Value can be null, but items cannot.");

                CommonThermalGridSource._selectedPaths = value?.ToList();
            }
        }

        public override void AddIncludedPolygon(PolygonComponent includedPolygon)
        {
            // A new polygon inherits the tensor type of the last polygon already in the common
            // source, or LagrangianFinite when it is the first one.
            includedPolygon.TensorType = CommonSource.IncludedPolygons.Count > 0
                ? CommonSource.IncludedPolygons.Last().TensorType
                : DefaultTensorType;

            base.AddIncludedPolygon(includedPolygon);
        }

        protected override void ResetSectorInfo()
        {
            base.ResetSectorInfo();

            // When sectors are independent, each polygon keeps its own tensor type; otherwise
            // every polygon takes the first polygon's type.
            if (SectorsIndependent)
                return;

            foreach (var polygon in CommonSource.IncludedPolygons)
                polygon.TensorType = CommonSource.IncludedPolygons[0].TensorType;
        }

        public bool IsTrueStrainSelected()
        {
            // All returns true on an empty list, so an area with no polygons reports true strain
            // as selected.
            return IncludedPolygons.All(item => item.TensorType == EnhancedTensorType.True);
        }

        public void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (!includeSeparatelyCorrelatedPoints)
                return;

            foreach (var polygon in IncludedPolygons)
                polygon.AppendCorrelationEstimates(queue, includeSeparatelyCorrelatedPoints: true);
            
            // One estimate is enqueued per grid point; points beyond GridPointEstimates get null,
            // so the queue length still matches GridPoints.
            for (int i = 0; i < GridPoints.Length; i++)
            {
                PerspectiveTransformMatrix? estimate = i < GridPointEstimates.Length ? GridPointEstimates[i] : null;
                queue.Enqueue(estimate);
            }
        }

        /// <summary>
        /// Each legacy value that is present is moved into the provider and then cleared, so a
        /// second call changes nothing.
        /// </summary>
        internal void RestoreLegacyConstantsIfAny(IHelperConstantProvider constantProvider)
        {
            if (_legacyYoungsModulusMPa.HasValue)
            {
                constantProvider.YoungsModulusMPa = _legacyYoungsModulusMPa;
                _legacyYoungsModulusMPa = null;
            }

            if (_legacyPoissonRatio.HasValue)
            {
                constantProvider.PoissonRatio = _legacyPoissonRatio;
                _legacyPoissonRatio = null;
            }

            if (_legacyInitialThicknessMm.HasValue)
            {
                constantProvider.InitialThicknessMm = _legacyInitialThicknessMm;
                _legacyInitialThicknessMm = null;
            }
        }

        internal override bool IsValueTypeComputedInSector(GraphDataValueType valueType, int sectorIndex)
        {
            // A sector index past the last polygon gets tensor type None, so only displacement
            // types count as computed there. Example: with two polygons, sector 2 reports
            // displacements only.
            var sectorExists = sectorIndex < CommonSource.IncludedPolygons.Count;
            var isDisplacement = GraphDataValueTypeExtensions.Displacements
                .Concat(GraphDataValueTypeExtensions.PolarDisplacements)
                .Contains(valueType);
            var tensorType = sectorExists ? CommonSource.IncludedPolygons[sectorIndex].TensorType : EnhancedTensorType.None;

            return isDisplacement
                   || tensorType != EnhancedTensorType.None;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Decorators return early, so only the undecorated instance converts legacy tensor
            // types.
            if (IsDecorator)
                return;

            if (_legacyTensorTypes != null)
            {
                for (int i = 0; i < IncludedPolygons.Count; i++)
                {
                    // Polygons beyond the legacy list reuse its first entry; for example, three
                    // polygons with legacy types [A, B] get A, B, A. Obsolete enum values fall
                    // back to LagrangianFinite.
                    var legacyType = _legacyTensorTypes.Count > i ? _legacyTensorTypes[i] : _legacyTensorTypes[0];
                    IncludedPolygons[i].TensorType = legacyType.IsEnumObsolete() ? DefaultTensorType : legacyType;
                }

                _legacyTensorTypes = null;
            }
        }
    }
}
