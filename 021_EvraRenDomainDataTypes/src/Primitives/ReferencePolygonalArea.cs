using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;
using Sobriety.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A reference primitive representing a polygonal area of interest.
    /// See base class <seealso cref="DecorableReferencePrimitive{T}"/> for more information about decorable reference primitives.
    /// </summary>
    [DataContract(Name = "PolygonalArea")]
    public abstract partial class ReferencePolygonalArea : DecorableReferencePrimitive<ReferencePolygonalArea>,
        IAggregatedPolygonsWithGrid, IGridInfo, IGraphDataSelectorTypes
    {
        /// <summary>
        /// Default grid density.
        /// </summary>
        public const int DefaultGridDensity = 20;

        #region Fields requiring synchronization

        /// <summary>
        /// The list of <see cref="PolygonComponent"/>s defining the area boundary.
        /// </summary>
        [DataMember(Name = "IncludedPolygons")]
        private readonly List<PolygonComponent> _includedPolygons;
        
        /// <summary>
        /// The list of <see cref="PolygonComponent"/>s indicating excluded holes.
        /// </summary>
        [DataMember(Name = "ExcludedPolygons", EmitDefaultValue = false)]
        private List<PolygonComponent> _excludedPolygons;

        /// <summary>
        /// Contains data of grid points and triangles.
        /// </summary>
        [DataMember(Name = "GridData", EmitDefaultValue = false)]
        private List<GridData> _gridDataList;

        /// <summary>
        /// Index of the local portion of grid data.
        /// </summary>
        [DataMember(Name = "GridDataIndex", EmitDefaultValue = false)]
        private int? _gridDataIndex;
        
        /// <summary>
        /// [Legacy member] The density of the etalon grid.
        /// </summary>
        [DataMember(Name = "GridDensity", EmitDefaultValue = false)]
        private int _legacyGridDensity;

        /// <summary>
        /// [Legacy member] The densities of the etalon grids.
        /// </summary>
        [DataMember(Name = "GridDensities", EmitDefaultValue = false)]
        private List<int> _legacyGridDensities;
        
        /// <summary>
        /// [Legacy member] The global collection of points defining the vertices of <see cref="Triangles"/>.
        /// </summary>
        [DataMember(Name = "GridPoints", EmitDefaultValue = false)]
        private DoublePoint[] _legacyGridPointsTmp;

        /// <summary>
        /// [Legacy member] The global sector lengths.
        /// </summary>
        [DataMember(Name = "SectorLengths", EmitDefaultValue = false)]
        private int[] _legacySectorLengths;

        /// <summary>
        /// [Legacy member] The index of the selected value type displayed in the UI.
        /// </summary>
        [DataMember(Name = "SelectedDataId", EmitDefaultValue = false)]
        private int _legacySelectedDataId;

        /// <summary>
        /// The custom table of green-red colormap ranges.
        /// </summary>
        [DataMember(Name = "CustomRanges", EmitDefaultValue = false)]
        private TableOfRanges _customRanges;

        /// <summary>
        /// The currently selected data type in UI.
        /// </summary>
        [DataMember(Name = "DisplayedDataType", EmitDefaultValue = false)]
        private GraphDataValueType _displayedDataType;

        /// <summary>
        /// Flag for whether the user moves component data points.
        /// </summary>
        [DataMember(Name = "EditMesh", EmitDefaultValue = false)]
        private bool _editMesh;

        /// <summary>
        /// Flag for whether the unvisited polygon components should be automatically detected and added to the included polygon list.
        /// </summary>
        [DataMember(Name = "FillHoles", EmitDefaultValue = false)]
        private bool _fillHoles;

        /// <summary>
        /// The global table of green-red colormap ranges.
        /// </summary>
        [DataMember(Name = "GlobalRanges", EmitDefaultValue = false)]
        private TableOfRanges _globalRanges;
        
        /// <summary>
        /// Flags for hiding colormap.
        /// </summary>
        [DataMember(Name = "HideColorMap", EmitDefaultValue = false)]
        private bool _hideColorMap;

        /// <summary>
        /// Flags for hiding grid points.
        /// </summary>
        [DataMember(Name = "HideGridPoints", EmitDefaultValue = false)]
        private bool _hideGridPoints;

        /// <summary>
        /// Flags for hiding vectors.
        /// </summary>
        [DataMember(Name = "HideVectors", EmitDefaultValue = false)]
        private bool _hideVectors;
        
        /// <summary>
        /// Flags for whether separate sectors should be correlated independently.
        /// </summary>
        [DataMember(Name = "SectorsIndependent", EmitDefaultValue = false)]
        private bool _sectorsIndependent;

        /// <summary>
        /// The ordered set of selected grid point indices.
        /// </summary>
        [DataMember(Name = "SelectedGridPointIds", EmitDefaultValue = false)]
        private SortedSet<int> _selectedGridPointIds;

        /// <summary>
        /// The table of selected green-red colormap range types.
        /// </summary>
        [DataMember(Name = "SelectedRangeTypes", EmitDefaultValue = false)]
        private TableOfRangeTypes _selectedRangeTypes;

        /// <summary>
        /// The selected <see cref="GraphDataSelectorType"/>s used for grid point filtering.
        /// </summary>
        [DataMember(Name = "SelectedSelectorTypes", EmitDefaultValue = false)]
        private GraphDataSelectorType _selectedSelectorTypes;

        /// <summary>
        /// [Legacy member] Flag indicating whether DIC was computed on legacy PNZ data with incorrectly rotated strain values.
        /// </summary>
        [DataMember(Name = "LegacyStrainsCorrected")]
        private bool _legacyStrainsCorrected = true;
        
        /// <summary>
        /// Flag for whether grid data was defined by user directly.
        /// </summary>
        [DataMember(Name = "UserDefinedGridPoints", EmitDefaultValue = false)]
        private bool _userDefinedGridPoints;

        #endregion

        #region Fields not requiring synchronization

        /// <summary>
        /// A cached instance of the collection <see cref="GridPoints"/> converted to an array.
        /// </summary>
        private DoublePoint[] _cachedGridPoints;
        
        /// <summary>
        /// A cached instance of the collection of mesh triangle vertex index triplets,
        /// where indices are offset to <see cref="GridData"/> contents instead of <see cref="GridPoints"/> contents.
        /// </summary>
        private Vector3<int>[] _cachedOffsetLocalTriangles;
        
        /// <summary>
        /// A cached instance of the collection of mesh triangle vertex index triplets,
        /// where indices are associated with <see cref="GridData"/> contents instead of <see cref="GridPoints"/> contents.
        /// </summary>
        private Vector3<int>[] _cachedTriangles;

        /// <summary>
        /// A cached instance of the concatenated collection of sector lengths.
        /// </summary>
        private int[] _cachedSectorLengths;

        /// <summary>
        /// The cached instance of the concatenated collection of array of flags indicating whether vectors drawn at <see cref="GridPoints"/> are visible in the UI.
        /// </summary>
        private bool[] _cachedVectorVisibilityFlags;

        /// <summary>
        /// A cached instance of the concatenated collection of transforms computed by value propagation during correlation.
        /// </summary>
        private PerspectiveTransformMatrix?[] _cachedGridPointEstimates;

        #endregion

        #region Constructors, Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferencePolygonalArea"/> class with legacy single-grid schema, used only in serializer.
        /// </summary>
        /// <param name="defaultRangeType">The default colormap range type for computed data types.</param>
        protected ReferencePolygonalArea(DataRangeType defaultRangeType)
        {
            // Each collection starts empty rather than null, so every getter and LINQ query below
            // can run on a freshly deserialized or new area without null checks.
            this._includedPolygons = new List<PolygonComponent>();
            this._excludedPolygons = new List<PolygonComponent>();
            // The owning area starts with exactly one grid data slot at index 0. Each decorator
            // later appends its own slot to the same list.
            this._gridDataList = new List<GridData> { new GridData() };
            this._gridDataIndex = 0;
            this._selectedGridPointIds = new SortedSet<int>();
            this._selectedRangeTypes = new TableOfRangeTypes(defaultRangeType);
            this._globalRanges = new TableOfRanges();
            this._customRanges = new TableOfRanges();
            this.GraphDataSelectorTypes = GraphDataSelectorType.Average;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferencePolygonalArea"/> class, cloning a different instance of reference area.
        /// </summary>
        /// <param name="primitiveToDecorate">The instance of <see cref="ReferencePolygonalArea"/> to clone and decorate.</param>
        protected ReferencePolygonalArea(ReferencePolygonalArea primitiveToDecorate)
            : base(primitiveToDecorate)
        {
            // Included polygons are deep-copied per decorator, not shared. Later additions and
            // removals reach the copies only through the events wired in
            // RegisterEventsIfNecessary.
            this._includedPolygons = primitiveToDecorate.IncludedPolygons
                .Select(item => new PolygonComponent(item))
                .ToList();

            // Excluded polygons are never shared among decorators
            this._excludedPolygons = new List<PolygonComponent>();
            
            // Local fields
            CommonSource._gridDataList.Add(new GridData());
            // The slot appended just above belongs to this decorator. For example, a source with
            // two slots gains a third, so this decorator gets index 2.
            this._gridDataIndex = CommonSource._gridDataList.Count - 1;

            // This must run after base(primitiveToDecorate) has set CommonSource, because the
            // method subscribes to events on that source.
            RegisterEventsIfNecessary();
        }

        #endregion

        #region Properties the Project class must be able to determine

        /// <summary>
        /// Gets or sets a value indicating whether this reference primitive is hidden in the designer.
        /// When using as setter, it also sets all child polygonal component hidden flags.
        /// </summary>
        public override bool IsHidden // Serialization required value
        {
            // The area counts as hidden if any single component is hidden, so a partly hidden area
            // reports true.
            get { return _includedPolygons.Any(item => item.IsHidden) || _excludedPolygons.Any(item => item.IsHidden); }
            internal set
            {
                _includedPolygons.ForEach(item => item.IsHidden = value);
                _excludedPolygons.ForEach(item => item.IsHidden = value);
            }
        }

        /// <summary>
        /// Gets the grid data index.
        /// </summary>
        public int GridDataIndex => _gridDataIndex.HasValue
                                        ? _gridDataIndex.Value
                                        : throw new InvalidOperationException("Grid data index should be unknown only in legacy projects right after deserialization!");

        /// <summary>
        /// Gets the count of grid points.
        /// </summary>
        public int NumberOfGridPoints => CommonSource.GridPoints.Length;

        #endregion

        #region Properties the UI must be bound to (INotifyPropertyChanged not used),
        #region IAggregatedPolygons

        /// <summary>
        /// Gets or sets the selected <see cref="GraphDataSelectorType"/>s.
        /// </summary>
        public GraphDataSelectorType GraphDataSelectorTypes
        {
            get { return CommonSource._selectedSelectorTypes; }
            set { CommonSource._selectedSelectorTypes = value; }
        }

        #region IncludedPolygons, ExcludedPolygons

        /// <summary>
        /// The list of <see cref="PolygonComponent"/>s defining the area boundary.
        /// Read-only.
        /// </summary>
        public IReadOnlyList<PolygonComponent> IncludedPolygons => _includedPolygons;

        /// <summary>
        /// Local fields.
        /// The list of <see cref="PolygonComponent"/>s defining the area boundary.
        /// Only polygons with 3 or more vertices are enlisted.
        /// </summary>
        public IReadOnlyList<PolygonComponent> LocalIncludedPolygons => IncludedPolygons
                                                                        .Where(item => item.GridDataIndex == GridDataIndex && item.Vertices.Count >= 3 &&
                                                                            item.Vertices.All(pt => pt.IsValid))
                                                                        .ToArray();

        /// <summary>
        /// Registers newly added polygonal component boundary as included.
        /// </summary>
        public virtual void AddIncludedPolygon(PolygonComponent includedPolygon)
        {
            // A new polygon takes the grid density of the last included polygon, which keeps
            // densities uniform. It falls back to DefaultGridDensity (20) only when the list is
            // empty.
            includedPolygon.GridDensity = CommonSource._includedPolygons.Count > 0
                                          ? CommonSource._includedPolygons.Last().GridDensity
                                          : DefaultGridDensity;
            CommonSource._includedPolygons.Add(includedPolygon);
            // The event is raised only on the common source. Each decorator's handler then appends
            // its own copy, so every decorator's list stays in the same order as the source's
            // list.
            CommonSource.IncludedPolygonAdded?.Invoke(CommonSource, new IncludedPolygonAddedEventArgs(includedPolygon));
        }

        /// <summary>
        /// Removes included polygonal component boundary.
        /// </summary>
        public void RemoveIncludedPolygonAt(int index)
        {
            // This throws ArgumentOutOfRangeException for an invalid index before any event fires,
            // so decorators never receive an index that is out of range.
            CommonSource._includedPolygons.RemoveAt(index);
            CommonSource.IncludedPolygonRemovedAt?.Invoke(CommonSource, new IncludedPolygonRemovedAtEventArgs(index));
        }

        /// <summary>
        /// Subscribes this decorator to the included polygon changes of the common source.
        /// </summary>
        private void RegisterEventsIfNecessary()
        {
            // The common source is the instance that raises these events, so it must not subscribe
            // to itself.
            if (ReferenceEquals(CommonSource, this))
            {
                return;
            }

            // Decorators keep separate PolygonComponent copies, so the index-based removal below
            // relies on every list sharing the same order.
            CommonSource.IncludedPolygonAdded += (sender, args) => _includedPolygons.Add(new PolygonComponent(args.Polygon));
            CommonSource.IncludedPolygonRemovedAt += (sender, args) => _includedPolygons.RemoveAt(args.Index);
            CommonSource.GridDataChanged += (sender, args) =>
            {
                _cachedGridPoints = null;
                _cachedOffsetLocalTriangles = null;
            };
        }

        private event EventHandler GridDataChanged;

        private event EventHandler<IncludedPolygonAddedEventArgs> IncludedPolygonAdded;

        private event EventHandler<IncludedPolygonRemovedAtEventArgs> IncludedPolygonRemovedAt;

        private class IncludedPolygonAddedEventArgs : EventArgs
        {
            public IncludedPolygonAddedEventArgs(PolygonComponent polygon)
            {
                this.Polygon = polygon;
            }

            public PolygonComponent Polygon { get; }
        }

        private class IncludedPolygonRemovedAtEventArgs : EventArgs
        {
            public IncludedPolygonRemovedAtEventArgs(int index)
            {
                this.Index = index;
            }

            public int Index { get; }
        }

        /// <summary>
        /// The list of <see cref="PolygonComponent"/>s indicating excluded holes.
        /// </summary>
        public List<PolygonComponent> ExcludedPolygons => _excludedPolygons;

        /// <summary>
        /// Local fields.
        /// The list of <see cref="PolygonComponent"/>s indicating excluded holes.
        /// Only polygons with 3 or more vertices are enlisted.
        /// </summary>
        public IReadOnlyList<PolygonComponent> LocalExcludedPolygons => ExcludedPolygons
                                                                        .Where(item => item.GridDataIndex == GridDataIndex && item.Vertices.Count >= 3 &&
                                                                            item.Vertices.All(pt => pt.IsValid))
                                                                        .ToArray();

        #endregion

        #region GridPoints, Triangles

        /// <summary>
        /// The global collection of points defining the vertices of <see cref="Triangles"/>.
        /// </summary>
        public DoublePoint[] GridPoints => _cachedGridPoints ?? (_cachedGridPoints = CommonSource._gridDataList
                                               .SelectMany((item, id) => id == GridDataIndex
                                                                         ? item.GridPoints
                                                                         : new DoublePoint[item.GridPoints.Length])
                                               .ToArray());

        /// <summary>
        /// Local fields.
        /// The collection of points defining the vertices of <see cref="Triangles"/>.
        /// </summary>
        public DoublePoint[] LocalGridPoints => CommonSource._gridDataList[GridDataIndex].GridPoints;

        /// <summary>
        /// The global collection of mesh triangle vertex index triplets, where indices are associated with global <see cref="Triangles"/> contents.
        /// </summary>
        public Vector3<int>[] Triangles
        {
            get
            {
                // This cache lives on the common source and is shared by all decorators. Anything
                // that replaces grid data must null it.
                if (CommonSource._cachedTriangles == null)
                {
                    var collection = new List<Vector3<int>>();
                    // Each grid data slot numbers its triangle vertices from 0, so the indices are
                    // shifted by the point count of all earlier slots. For example, with slots of
                    // 5 and 3 points, vertex 0 of the second slot becomes 5.
                    int offset = 0;
                    foreach (var gridData in CommonSource._gridDataList)
                    {
                        collection.AddRange(gridData.Triangles
                            .Select(item => new Vector3<int>(item.X + offset, item.Y + offset, item.Z + offset))
                        );
                        offset += gridData.GridPoints.Length;
                    }

                    CommonSource._cachedTriangles = collection.ToArray();
                }

                return CommonSource._cachedTriangles;
            }
        }

        /// <summary>
        /// Local fields.
        /// The collection of mesh triangle vertex index triplets, where indices are associated with local <see cref="Triangles"/> contents.
        /// </summary>
        public Vector3<int>[] OffsetLocalTriangles
        {
            get
            {
                if (_cachedOffsetLocalTriangles == null)
                {
                    var current = CommonSource._gridDataList[GridDataIndex];
                    // The offset is the sum of point counts in all slots before this one. This
                    // matches the numbering used by Triangles and GridPoints.
                    int offset = CommonSource._gridDataList.Take(GridDataIndex).Sum(item => item.GridPoints.Length);
                    _cachedOffsetLocalTriangles = current.Triangles
                                                  .Select(item => new Vector3<int>(
                                                         item.X + offset, item.Y + offset, item.Z + offset)).ToArray();
                }

                return _cachedOffsetLocalTriangles;
            }
        }

        /// <summary>
        /// The global collection of sector lengths.
        /// </summary>
        public int[] SectorLengths
        {
            get
            {
                // When sectors are not correlated independently, callers receive null, not an
                // empty array.
                if (!SectorsIndependent)
                {
                    return null;
                }

                // Slots with null SectorLengths are skipped, so the concatenated array may
                // describe only some of the slots.
                return CommonSource._cachedSectorLengths ?? (CommonSource._cachedSectorLengths = CommonSource
                    ._gridDataList
                    .Where(item => item.SectorLengths != null)
                    .SelectMany(item => item.SectorLengths).ToArray());
            }
        }

        /// <summary>
        /// Collection of grid points used as docking points for displaying results, indicating whether they are visible, or hidden.
        /// </summary>
        public bool[] VectorVisibilityFlags => CommonSource._cachedVectorVisibilityFlags
                                               ?? (CommonSource
                                                   ._cachedVectorVisibilityFlags = CommonSource._gridDataList
                                                       .Where(item => item.VectorVisibilityFlags != null)
                                                       .SelectMany(item => item.VectorVisibilityFlags).ToArray());

        internal PerspectiveTransformMatrix?[] GridPointEstimates => CommonSource._cachedGridPointEstimates
                                                                     ?? (CommonSource._cachedGridPointEstimates = 
                                                                         CommonSource._gridDataList
                                                                             .Where(item => item.GridPointEstimates != null)
                                                                             .SelectMany(item => item.GridPointEstimates)
                                                                             .ToArray());

        /// <summary>
        /// Sets local grid data.
        /// </summary>
        /// <param name="gridPoints">The array of grid points to set.</param>
        /// <param name="triangles">The array of triangles to set.</param>
        /// <param name="sectorLengths">The array of lengths of grid point subsets to set for each sector.</param>
        public void SetGridData(DoublePoint[] gridPoints, Vector3<int>[] triangles, int[] sectorLengths)
        {
            // The cached sector lengths are cleared here because the overload called next does not
            // clear them.
            CommonSource._gridDataList[GridDataIndex].SectorLengths = sectorLengths;
            CommonSource._cachedSectorLengths = null;
            SetGridData(gridPoints, triangles);
        }

        /// <summary>
        /// Sets local grid data.
        /// </summary>
        /// <param name="gridPoints">The array of grid points to set.</param>
        /// <param name="triangles">The array of triangles to set.</param>
        public void SetGridData(DoublePoint[] gridPoints, Vector3<int>[] triangles)
        {
            var current = CommonSource._gridDataList[GridDataIndex];
            // Selected indices refer to point positions, so they are dropped when the point count
            // changes. When the count is unchanged, the selection is kept.
            if (current.GridPoints.Length != gridPoints.Length)
            {
                // Clear filter on mesh invalidation
                SelectedGridPointIds.Clear();
            }

            current.GridPoints = gridPoints;
            current.Triangles = triangles;
            // Visibility flags are per point and would no longer match the new points, so they are
            // reset.
            current.VectorVisibilityFlags = null;

            // This instance's and the common source's GridPoints and OffsetLocalTriangles caches
            // are cleared here. Other decorators clear their own per-instance caches through the
            // GridDataChanged event.
            _cachedGridPoints = null;
            _cachedOffsetLocalTriangles = null;
            CommonSource._cachedGridPoints = null;
            CommonSource._cachedOffsetLocalTriangles = null;
            CommonSource.GridDataChanged?.Invoke(CommonSource, EventArgs.Empty);
            CommonSource._cachedTriangles = null;
            CommonSource._cachedVectorVisibilityFlags = null;
        }

        /// <summary>
        /// Sets grid point visibility vector flags in local grid data.
        /// </summary>
        /// <param name="flags">The array of flags to set.</param>
        public void SetVectorVisibilityFlags(bool[] flags)
        {
            CommonSource._gridDataList[GridDataIndex].VectorVisibilityFlags = flags;
            CommonSource._cachedVectorVisibilityFlags = null;
        }

        internal void SetOrAppendGridPointEstimates(PerspectiveTransformMatrix?[] estimates)
        {
            var currentEstimates = CommonSource._gridDataList[GridDataIndex].GridPointEstimates;
            var current = CommonSource._gridDataList[GridDataIndex];
            // When estimates already exist, the new ones are appended after them rather than
            // replacing them. They are stored directly only when none exist yet.
            current.GridPointEstimates = currentEstimates?.Concat(estimates).ToArray() ?? estimates;

            CommonSource._cachedGridPointEstimates = null;

        }

        #endregion

        #region Appearance options

        /// <summary>
        /// Gets or sets a value indicating whether edit mesh.
        /// </summary>
        public bool EditMesh // Serialization required value
        {
            get { return CommonSource._editMesh; }
            set { CommonSource._editMesh = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to fill holes.
        /// </summary>
        public bool FillHoles // Serialization required value
        {
            get { return CommonSource._fillHoles; }
            set { CommonSource._fillHoles = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide colormap.
        /// </summary>
        public bool HideColorMap // Serialization required value
        {
            get { return CommonSource._hideColorMap; }
            set { CommonSource._hideColorMap = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether grid point circles should be drawn. Serialization required value
        /// </summary>
        public bool HideGridPoints // Serialization required value
        {
            get { return CommonSource._hideGridPoints; }
            set { CommonSource._hideGridPoints = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether grid point vector should be drawn. Serialization required value
        /// </summary>
        public bool HideVectors // Serialization required value
        {
            get { return CommonSource._hideVectors; }
            set { CommonSource._hideVectors = value; }
        }
        #endregion

        #region Sectors
        public bool SectorsIndependent
        {
            // User-defined grid points always override the stored flag and report sectors as not
            // independent.
            get { return CommonSource._sectorsIndependent && !UserDefinedGridPoints; }
            set
            {
                // Returning early on an unchanged value avoids rerunning ResetSectorInfo. That
                // rerun would overwrite per-polygon densities.
                if (CommonSource._sectorsIndependent == value)
                {
                    return;
                }

                CommonSource._sectorsIndependent = value;
                ResetSectorInfo();
            }
        }

        protected virtual void ResetSectorInfo()
        {
            // SectorsIndependent is read through the getter, so user-defined grid points also lead
            // to the densities being unified.
            if (SectorsIndependent)
            {
                return;
            }

            foreach (var polygon in CommonSource._includedPolygons)
            {
                // All polygons are set to the first polygon's density. This throws if the included
                // list is empty and there is a polygon to iterate, which cannot happen because the
                // loop does not run on an empty list.
                polygon.GridDensity = CommonSource._includedPolygons[0].GridDensity;
            }
        }
        #endregion
        #region User-defined Grid Points
        /// <summary>
        /// Gets or sets a value indicating whether this reference primitive has user defined grid points.
        /// </summary>
        public bool UserDefinedGridPoints
        {
            get { return CommonSource._userDefinedGridPoints; }
            internal set { CommonSource._userDefinedGridPoints = value; }
        }
        #endregion

        #endregion

        #region ICsvAreaHeaderExportable

        /// <summary>
        /// Extracts headers of results exportable to CSV.
        /// </summary>
        /// <param name="includeImageCoordinates">When <c>true</c>, X and Y image coordinate headers are yielded.</param>
        /// <param name="numberOfCameras">The total number of cameras used in correlation.</param>
        /// <param name="includeSceneCoordinates">When <c>true</c>, X and Y (and Z, if <paramref name="sceneIs3D"/> is <c>true</c>) scene coordinate headers are yielded.</param>
        /// <param name="sceneIs3D">When <c>true</c>, Z scene coordinate headers are yielded (in addition to X and Y scene coordinates).</param>
        /// <returns>The collection of headers.</returns>
        public IEnumerable<string> ExtractCsvHeaders(bool includeImageCoordinates, int numberOfCameras, bool includeSceneCoordinates, bool sceneIs3D)
        {
            var result = new List<string>();
            if (includeImageCoordinates)
            {
                // With a single camera the header carries no suffix, so output from one camera
                // keeps the plain "X [px]" and "Y [px]" names.
                if (numberOfCameras > 1)
                {
                    for (int i = 0; i < numberOfCameras; i++)
                    {
                        result.Add($"X [px] (Camera {i})");
                        result.Add($"Y [px] (Camera {i})");
                    }
                }
                else
                {
                    result.Add("X [px]");
                    result.Add("Y [px]");
                }
            }

            if (includeSceneCoordinates)
            {
                result.Add("X [mm]");
                result.Add("Y [mm]");
                if (sceneIs3D)
                {
                    result.Add("Z [mm]");
                }
            }
 

            // The value columns follow the coordinate columns in the same order as
            // SelectedValueTypes. Row writers must use that same order.
            foreach (var valueType in SelectedValueTypes)
            {
                result.Add($"{valueType.GetDescription()} {valueType.GetValueQuantityDescription()}");
            }

            return result;
        }

        #endregion

        #region IGridInfo
        /// <summary>
        /// The ordered set of selected grid point indices.
        /// </summary>
        public SortedSet<int> SelectedGridPointIds => CommonSource._selectedGridPointIds;

        #endregion

        #region IVectorInfo
        /// <summary>
        /// Gets the table of selected color map range types.
        /// </summary>
        public TableOfRangeTypes SelectedRangeTypes => CommonSource._selectedRangeTypes;

        /// <summary>
        /// Gets the table of global color map ranges.
        /// </summary>
        public TableOfRanges GlobalRanges => CommonSource._globalRanges;

        /// <summary>
        /// Gets the table of custom color map ranges. Initially loaded as a copy of <see cref="GlobalRanges"/>.
        /// Custom range values are cached and loaded when using the same <see cref="GraphDataValueType"/>.
        /// </summary>
        public TableOfRanges CustomRanges => CommonSource._customRanges;

        /// <summary>
        /// Gets or sets the data type currently displayed in UI.
        /// This can change only when the grid points are not moved.
        /// </summary>
        public GraphDataValueType DisplayedDataType
        {
            get { return CommonSource._displayedDataType; }
            set { CommonSource._displayedDataType = value; }
        }

        /// <summary>
        /// Gets the description of the currently displayed data type.
        /// </summary>
        public string DisplayedDataDescription => DisplayedDataType == GraphDataValueType.None
            ? string.Empty
            : $"{DisplayedDataType.GetDescription()} {DisplayedDataType.GetValueQuantityDescription()}";

        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Adds the vertices defining this polygonal area to the specified queue.
        /// </summary>
        /// <param name="queue">The queue to which the vertices should be added.</param>
        /// <param name="includeSeparatelyCorrelatedPoints">When <c>true</c>, geometrical points that are correlated together with other digital image reference primitives are queued.</param>
        /// <param name="invalidateEstimatedPoints">When <c>true</c>, the primitive is processed to be correlated again.</param>
        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            if (includeSeparatelyCorrelatedPoints)
            {
                // The global GridPoints array is queued. Slots owned by other decorators appear
                // there as default points.
                GridPoints.ForEach(queue.Enqueue);
            }
        }

        /// <summary>
        /// Polygonal areas are not moved as a whole.
        /// </summary>
        /// <param name="locations">The target locations.</param>
        internal override void Move(params DoublePoint[] locations)
        {
        }

        #endregion
    }
}
