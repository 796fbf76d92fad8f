namespace EvraRen.Domain.DataTypes.Primitives
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Runtime.Serialization;
    using GraphData;
    using Geometry;
    using TrackedData;
    using Utilities;
    using EvraRen.LicenseManager;

    /// <summary>
    /// Represents a SINGLE-USE reference area primitive whose included polygons are
    /// defined by a grid of points and sectors.
    /// </summary>
    [DataContract(Name = "GridArea")]
    public sealed class ReferenceGridArea : ReferencePolygonalArea, ICorrelationEstimated, IPathInfo
    {
        #region Constants

        /// <summary>
        /// The default value for <see cref="ReferencePolygonalArea.RangeType"/>
        /// if not specified at construction.
        /// </summary>
        private const DataRangeType DefaultRangeTypePrivate = DataRangeType.Global;

        /// <summary>
        /// The default tensor type for any polygon component where the tensor type
        /// is not specified.
        /// </summary>
        private const EnhancedTensorType DefaultTensorType = EnhancedTensorType.LagrangianFinite;

        #endregion

        #region Readonly & Static Fields

        /// <summary>
        /// See <see cref="SelectedPaths"/>.
        /// </summary>
        /// <remarks>
        /// This exists in any serialization of the most current version of the grid area.
        /// </remarks>
        [DataMember(Name = "SelectedPathsV2", EmitDefaultValue = false)]
        private List<ISelectedPath> _selectedPaths;

        /// <summary>
        /// See <see cref="ReferencePolygonalArea.IncludedPolygons"/>.
        /// </summary>
        /// <remarks>
        /// This exists only for the old grid area schema.
        /// </remarks>
        [DataMember(Name = "TensorTypes", EmitDefaultValue = false)]
        private List<EnhancedTensorType> _legacyTensorTypes;

        /// <summary>
        /// Legacy Young's modulus in MPa.
        /// </summary>
        /// <remarks>
        /// This exists only for the old grid area schema.
        /// </remarks>
        [DataMember(Name = "YoungsModulusMPa", EmitDefaultValue = false)]
        private double? _legacyYoungsModulusMPa;

        /// <summary>
        /// Legacy Poisson ratio.
        /// </summary>
        /// <remarks>
        /// This exists only for the old grid area schema.
        /// </remarks>
        [DataMember(Name = "PoissonRatio", EmitDefaultValue = false)]
        private double? _legacyPoissonRatio;

        /// <summary>
        /// Legacy initial thickness in mm.
        /// </summary>
        /// <remarks>
        /// This exists only for the old grid area schema.
        /// </remarks>
        [DataMember(Name = "InitialThicknessMm", EmitDefaultValue = false)]
        private double? _legacyInitialThicknessMm;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceGridArea"/> class.
        /// </summary>
        internal ReferenceGridArea()
            : base(ReferenceGridArea.DefaultRangeTypePrivate)
        {
            // Vectors are hidden by default for grid areas.
            this.HideVectors = true;
            // Displacements are not selected by default without the licensed feature.
            if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.CameraShredOption))
            {
                // Without the licensed feature, X and Y displacements start out deselected; they
                // still stay in the supported types.
                this.SelectedValueTypes.Remove(GraphDataValueType.DisplacementInX);
                this.SelectedValueTypes.Remove(GraphDataValueType.DisplacementInY);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceGridArea"/> class
        /// wrapping another grid area object.
        /// </summary>
        internal ReferenceGridArea(ReferenceGridArea primitiveToWrap)
            : base(primitiveToWrap)
        {
            // Constructed via factory. Do not add logic here!
        }

        #endregion

        #region Properties Overrides

        /// <summary>
        /// Gets the default range type for this <see cref="ReferenceGridArea"/>.
        /// </summary>
        protected override DataRangeType DefaultRangeType
        { get { return ReferenceGridArea.DefaultRangeTypePrivate; } }

        /// <summary>
        /// Gets this grid area with the <see cref="CommonSource"/> cast to <see cref="ReferenceGridArea"/> for easier access.
        /// </summary>
        private ReferenceGridArea CommonGridSource { get { return (ReferenceGridArea)CommonSource; } }

        #endregion

        #region IPrimitiveWithGraphsAndEstimates members

        /// <inheritdoc/>
        public override PrimitiveType Type { get { return PrimitiveType.GridArea; } }

        /// <summary>
        /// Gets types that are supported for both 2D and 3D data reads.
        /// </summary>
        private GraphDataValueType[] SupportedGraphDataValueTypes2DAnd3D
        {
            get
            {
                // The combined lists are sorted so the order of value types is stable, whatever
                // the order of the source lists.
                return
                    GraphDataValueTypeExtensions.Displacements
                        .Concat(GraphDataValueTypeExtensions.Strains)
                        .Concat(GraphDataValueTypeExtensions.StrainRates)
                        .Concat(GraphDataValueTypeExtensions.Velocities)
                        .Concat(GraphDataValueTypeExtensions.Accelerations)
                        .Concat(GraphDataValueTypeExtensions.Stresses)
                        .Concat(GraphDataValueTypeExtensions.StandardDeviations)
                        .OrderBy(item => item)
                        .ToArray();
            }
        }

        /// <inheritdoc />
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                return
                    SupportedGraphDataValueTypes2DAnd3D
                        .Concat(GraphDataValueTypeExtensions.PolarDisplacements)
                        .Concat(GraphDataValueTypeExtensions.PolarVelocities)
                        .Concat(GraphDataValueTypeExtensions.PolarAccelerations)
                        .OrderBy(item => item)
                        .ToArray();
            }
        }

        /// <inheritdoc/>
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                return   SupportedGraphDataValueTypes2DAnd3D
                            .Concat(GraphDataValueTypeExtensions.Thicknesses)
                            .Concat(GraphDataValueTypeExtensions.SpecialStresses)
                            .Concat(GraphDataValueTypeExtensions.SpecialStrains)
                            .ConcatOne(GraphDataValueType.RadiusOfCurvature)
                            .OrderBy(item => item)
                            .ToArray();
            }
        }
        #endregion

        #region Internal Members

        /// <inheritdoc />
        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            if (includeSeparatelyCorrelatedPoints)
            {
                foreach (PolygonComponent polygon in this.IncludedPolygons)
                {
                    foreach (DoublePoint correlablePoint in polygon.Vertices)
                    {
                        // When estimated points are invalidated, only polygons on this area's own
                        // grid data index keep their vertices. Others enqueue an invalid point, so
                        // the number of queue entries stays the same.
                        queue.Enqueue(!invalidateEstimatedPoints || polygon.GridDataIndex == this.GridDataIndex
                                          ? correlablePoint
                                          : DoublePoint.Invalid);
                    }
                }
            }

            // Polygon vertices go first and the base points after them; DeformedGridArea dequeues
            // the vertices first in the same order.
            base.AppendCorrelablePoints(queue, includeSeparatelyCorrelatedPoints, invalidateEstimatedPoints);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the path information for this dataset.
        /// </summary>
        /// <remarks>
        /// When set, the list may be null but can contain only non-null items.
        /// </remarks>
        public IList<ISelectedPath> SelectedPaths
        {
            get { return this.CommonGridSource._selectedPaths; }
            set
            {
                // A null list clears the paths. The list is copied, so later changes to the
                // caller's list are not seen.
                if (value != null && value.Any(a => a == null))
                    throw new ArgumentException("Value can be null, but items cannot.");

                this.CommonGridSource._selectedPaths = value != null ? value.ToList() : null;
            }
        }

        #endregion

        #region Overriden Members

        /// <inheritdoc />
        public override void AddIncludedPolygon(PolygonComponent includedPolygon)
        {
            // A new polygon inherits the tensor type of the last included polygon, or Lagrangian
            // finite if it is the first.
            includedPolygon.TensorType = this.CommonSource.IncludedPolygons.Count > 0 ? this.CommonSource.IncludedPolygons.Last().TensorType : EnhancedTensorType.LagrangianFinite;
            base.AddIncludedPolygon(includedPolygon);
        }

        /// <inheritdoc />
        protected override void ResetSectorInfo()
        {
            base.ResetSectorInfo();
            // Unless sectors are independent, every polygon is forced to the tensor type of the
            // first polygon.
            if (this.SectorsIndependent)
                return;

            foreach (var polygonComponent in this.CommonSource.IncludedPolygons)
            {
                polygonComponent.TensorType = this.CommonSource.IncludedPolygons[0].TensorType;
            }
        }

        /// <inheritdoc />
        public bool IsTrueStrainSelected()
        {
            // This is true for an empty polygon list, since All holds when there are no items.
            return IncludedPolygons.All(item => item.TensorType == EnhancedTensorType.True);
        }

        #endregion

        #region ICorrelationEstimated members

        /// <inheritdoc/>
        public void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Estimates are queued only together with the separately correlated points. Polygon
            // estimates go first, then one entry per grid point.
            if (!includeSeparatelyCorrelatedPoints) return;
            foreach (PolygonComponent polygon in this.IncludedPolygons)
            {
                polygon.AppendCorrelationEstimates(queue, true);
            }

            for (int estimateIndex = 0; estimateIndex < this.GridPoints.Length; estimateIndex++)
            {
                // Grid points beyond the available estimates get a null estimate, so the queue
                // always holds exactly one entry per grid point.
                PerspectiveTransformMatrix? inverseEstimate = estimateIndex < this.GridPointEstimates.Length
                                                                  ? this.GridPointEstimates[estimateIndex]
                                                                  : (PerspectiveTransformMatrix?)null;
                queue.Enqueue(inverseEstimate);
            }
        }

        #endregion

        #region For Internal Use Only

        /// <summary>
        /// Legacy constants are moved into the provider once and then cleared, so a later call does
        /// not overwrite values set since.
        /// </summary>
        internal void RestoreLegacyConstantsIfAny(IHelperConstantProvider constantProvider)
        {
            if (this._legacyYoungsModulusMPa != null)
            {
                constantProvider.YoungsModulusMPa = this._legacyYoungsModulusMPa;
                this._legacyYoungsModulusMPa = null;
            }

            if (this._legacyPoissonRatio != null)
            {
                constantProvider.PoissonRatio = this._legacyPoissonRatio;
                this._legacyPoissonRatio = null;
            }

            if (this._legacyInitialThicknessMm != null)
            {
                constantProvider.InitialThicknessMm = this._legacyInitialThicknessMm;
                this._legacyInitialThicknessMm = null;
            }
        }

        /// <inheritdoc />
        internal override bool IsValueTypeComputedInSector(GraphDataValueType valueType, int sectorIndex)
        {
            // Special polygon types might not have a corresponding sector index.  Provide the general polygon unknown sector to capture this.
            bool sectorIndexExists = sectorIndex < this.CommonSource.IncludedPolygons.Count;
            // Displacement types are computed in every sector; other types only where the
            // polygon's tensor type is not None. A sector index with no polygon counts as None.
            bool isDisplacementType = EvraRen.Domain.DataTypes.GraphData.GraphDataValueTypeExtensions.Displacements.Concat(EvraRen.Domain.DataTypes.GraphData.GraphDataValueTypeExtensions.PolarDisplacements).Contains(valueType);
            var tensorType = sectorIndexExists ? this.CommonSource.IncludedPolygons[sectorIndex].TensorType : EnhancedTensorType.None;
            return isDisplacementType || tensorType != EnhancedTensorType.None;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Invoked upon deserialization.
        /// </summary>
        /// <param name="context">The deserialization context.</param>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Decorators share the source's data, so the legacy conversion runs only on the
            // undecorated instance.
            if (this.IsDecorator) return; // No need to do this multiple times and affect history!!

            // Assign each sector its corresponding tensor type.
            if (this._legacyTensorTypes != null)
            {
                for (int i = 0; i < this.IncludedPolygons.Count; i++)
                {
                    // Old files may hold fewer tensor types than polygons; polygons without one
                    // take the first entry. An obsolete type is mapped to Lagrangian finite.
                    var oldType = this._legacyTensorTypes.Count > i ? this._legacyTensorTypes[i] : this._legacyTensorTypes[0];
                    this.IncludedPolygons[i].TensorType = oldType.IsEnumObsolete() ? EnhancedTensorType.LagrangianFinite : oldType;
                }
                // Clearing the legacy list stops it being written again when the area is
                // serialized.
                this._legacyTensorTypes = null;   // We do not need this anymore. Free it up.
            }
        }
        #endregion
    }
}
