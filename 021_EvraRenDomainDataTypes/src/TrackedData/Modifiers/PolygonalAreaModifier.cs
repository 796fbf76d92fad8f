/*
 * Edits polygon-based reference areas and keeps their triangulated grids and vector-visibility
 * flags in step with the polygons. Surfaces hold one polygon each, while composite areas hold
 * included polygons and excluded polygons, addressed by one flat index in which included ones come
 * first. Moves and removals re-run the mesh through RefreshGridIfAny, and every edit ends by
 * raising a data-changed event on ReferenceData. RefreshGrid either retriangulates the points it
 * already has or generates a new grid, per sector or for the whole area, and then
 * RefreshVectorVisibilities flags the grid points that also lie on a coarser vector grid.
 * Mesh-related settings are cached in fields, and two settings handlers recompute grids or
 * visibilities for all grid-bearing areas when those cached values really change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using DIC = DigitalImageCorrelation;
using S = Sobriety.Geometry;


namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers;


public class PolygonalAreaModifier : ReferenceDataModifierBase
{
    /// <summary>
    /// Read afresh on every triangulation for its limits on triangle side length and shared area,
    /// so it is not mirrored in a cached field.
    /// </summary>
    private readonly SystemSettings _systemSettings;
    private readonly PresentationSettings _presentationSettings;
    private readonly ComputationSettings _computationSettings;
    /// <summary>
    /// Starts at the enum's default value and is only updated in
    /// ComputationSettings_PropertyChanged, where a change aborts grid and pivot-field entry.
    /// </summary>
    private PolygonInputMethod _currentInputMethod;
    /// <summary>
    /// These cached copies let the settings handlers compare old and new values and skip
    /// recomputation when nothing relevant changed.
    /// </summary>
    private int _currentVectorDensity;
    private bool _currentClipTemplateToBoundaries;
    private DIC.MeshType _currentMeshType;
    private float _currentMinimumAngleOfBorderTriangles;


    /// <summary>
    /// Takes a snapshot of the mesh settings and subscribes to both settings objects, so later
    /// changes reach the two handlers at the end of the class.
    /// </summary>
    internal PolygonalAreaModifier(IReferenceTrackedData referenceData)
        : base(referenceData)
    {
        _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

        _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
        _presentationSettings.PropertyChanged += PresentationSettings_PropertyChanged;
        _currentVectorDensity = _presentationSettings.PostProcessingParameters.VectorDensity;

        _computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
        _computationSettings.PropertyChanged += ComputationSettings_PropertyChanged;
        _currentClipTemplateToBoundaries = _computationSettings.FullFieldMeasurementParameters.ClipTemplateToBoundaries;
        _currentMeshType = (DIC.MeshType)_computationSettings.FullFieldMeasurementParameters.MeshType;
        _currentMinimumAngleOfBorderTriangles = _computationSettings.FullFieldMeasurementParameters.MinimumAngleOfBorderTriangles;
    }

    /// <summary>
    /// For a surface, areaIndex selects the surface primitive itself. For a composite, it is a flat
    /// index over included polygons followed by excluded ones. Even this lookup can add an empty
    /// composite primitive through GetOrCreateCompositeArea.
    /// </summary>
    public PolygonComponent? GetOrNull(PrimitiveType type, int areaIndex)
    {
        if (type == PrimitiveType.Surface)
        {
            return GetPrimitive<ReferenceSurface>(type, areaIndex).Polygon;
        }

        var area = GetOrCreateCompositeArea(type);
        if (area == null)
        {
            return null;
        }

        if (areaIndex == -1)  // Use special case to return last added vertex / component
        {
            // The list used for "last" follows the current entry mode: excluded polygons while
            // hole entry is active, included ones otherwise. An empty list gives null through
            // DefaultIfEmpty, and a null list also gives null.
            var polygons = !ReferenceData.IsHoleEntryActive ? area.IncludedPolygons : area.ExcludedPolygons;
            return polygons?.DefaultIfEmpty().Last();
        }

        if (area.IncludedPolygons != null && areaIndex < area.IncludedPolygons.Count)
        {
            return area.IncludedPolygons[areaIndex];
        }

        if (area.ExcludedPolygons == null)
        {
            return null;
        }

        // Excluded polygons are indexed after the included ones. For example, with 2 included and
        // 3 excluded polygons, areaIndex 3 maps to ExcludedPolygons[1].
        int offset = area.IncludedPolygons?.Count ?? 0;
        return area.ExcludedPolygons[areaIndex - offset];
    }

    public void AddVertex(PrimitiveType type, int areaIndex, DoublePoint location)
    {
        var polygon = GetOrNull(type, areaIndex);
        if (polygon == null)
        {
            throw new NotSupportedException("Only polygonal areas may have vertices added. It is also possible, that a composite area does not contain any polygon yet. If so, use AddPolygonComponent method first!");
        }

        // The count is read before adding, so it equals the index of the new vertex. With 4
        // vertices, the new one is index 4, and that index goes into the event.
        int vertexIndex = polygon.Vertices.Count;
        polygon.AddVertex(location);

        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, areaIndex, vertexIndex));
    }

    public void RemoveVertex(PrimitiveType type, int areaIndex, int vertexIndex)
    {
        var polygon = GetOrNull(type, areaIndex);
        if (polygon == null)
        {
            throw new NotSupportedException("Only polygonal areas may have their vertices removed.");
        }

        // Removing from a triangle would leave a non-polygon, so the whole surface or polygon
        // component is removed instead. In that case vertexIndex is ignored.
        if (polygon.Vertices.Count <= 3)   // A polygon needs minimum 3 vertices
        {
            if (type == PrimitiveType.Surface)
            {
                ReferenceData.RemovePrimitive(type, areaIndex);
            }
            else
            {
                RemovePolygonComponentIfAble(type, areaIndex);
            }

            return;
        }

        if (vertexIndex < 0)   // Use special case to signify last added vertex
        {
            vertexIndex = polygon.Vertices.Count - 1;
        }

        polygon.RemoveVertex(vertexIndex);

        // The polygon's outline changed, so the mesh is regenerated. Types without a grid return
        // early inside RefreshGridIfAny.
        RefreshGridIfAny(type);

        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GroupedPointsChanged, type));
    }

    public void MoveVertex(PrimitiveType type, int areaIndex, int vertexIndex, DoublePoint location)
    {
        var polygon = GetOrNull(type, areaIndex);
        if (polygon == null)
        {
            throw new NotSupportedException("Only polygonal areas may have their vertices moved.");
        }

        if (vertexIndex < 0)    // Use special case to signify last added vertex
        {
            vertexIndex = polygon.Vertices.Count - 1;
        }

        polygon.MoveVertex(vertexIndex, location);

        RefreshGridIfAny(type);

        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, areaIndex, vertexIndex));
    }

    public void MoveVertices(PrimitiveType type, int areaIndex, DoublePoint[] locations)
    {
        var polygon = GetOrNull(type, areaIndex);
        if (polygon == null)
        {
            throw new NotSupportedException("Only polygonal areas may have their vertices moved.");
        }

        // Locations are applied to vertices by position, starting at vertex 0, one per array
        // element.
        for (int i = 0; i < locations.Length; i++)
        {
            polygon.MoveVertex(i, locations[i]);
        }

        RefreshGridIfAny(type);

        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, areaIndex));
    }


    public void AddPolygonComponent(PrimitiveType type, DoublePoint firstVertexPosition, int initialVertexCount)
    {
        // Every initial vertex starts at the same point. Whether the new polygon is a hole follows
        // the current hole-entry mode.
        var initialVertices = Enumerable.Repeat(firstVertexPosition, initialVertexCount).ToArray();
        AddPolygonComponent(type, isExcluded: ReferenceData.IsHoleEntryActive, initialVertices);
    }

    internal void AddPolygonComponent(PrimitiveType type, bool isExcluded, params DoublePoint[] initialVertices)
    {
        var area = GetOrCreateCompositeArea(type);
        if (area == null)
        {
            throw new NotSupportedException("Only composite areas may have polygons added.");
        }

        // The new polygon takes the area's GridDataIndex as its grid density, or 0 for areas
        // without a grid. A density of 0 is later replaced in RefreshAllMissingGrids.
        int gridDensity = area is IAggregatedPolygonsWithGrid comp ? comp.GridDataIndex : 0;
        if (isExcluded)
        {
            // Excluded polygons go straight into the list, while included ones go through
            // AddIncludedPolygon.
            area.ExcludedPolygons!.Add(new PolygonComponent(gridDensity, initialVertices));
        }
        else
        {
            area.AddIncludedPolygon(new PolygonComponent(gridDensity, initialVertices));
        }

        // Use offset to find index of newly added polygon component if excluded
        int index = isExcluded ? area.IncludedPolygons.Count + area.ExcludedPolygons!.Count - 1 : area.IncludedPolygons.Count - 1;
        // The index matches GetOrNull's flat numbering. For example, after adding a hole to an
        // area that now has 3 included and 2 excluded polygons, the index is 3 + 2 - 1 = 4.
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.AddedPolygonComponent, type, index));
    }

    public bool RemovePolygonComponentIfAble(PrimitiveType type, int polygonIndex)
    {
        var area = GetOrCreateCompositeArea(type);
        if (area == null)
        {
            return false;
        }

        // Counts every component, holes included, so the primitive is removed only when a single
        // component of either kind is left.
        int polygonCount = area.IncludedPolygons.Count + (area.ExcludedPolygons?.Count ?? 0);
        if (polygonCount == 1)  // Cannot remove final polygon component; remove whole primitive instead
        {
            // Passes -1 as the index to remove this type's primitive as a whole. The method still
            // reports success.
            ReferenceData.RemovePrimitive(type, -1);
            return true;
        }

        if (polygonIndex < 0)  // Use special case to remove last added component
        {
            // Remove current entry target by default
            polygonIndex = ReferenceData.IsHoleEntryActive ? polygonCount - 1 : area.IncludedPolygons.Count - 1;
        }

        if (polygonIndex < area.IncludedPolygons.Count)  // Excluded polygons are stored after included ones
        {
            area.RemoveIncludedPolygonAt(polygonIndex);
        }
        else
        {
            // An index past the included polygons needs an excluded list to point into.
            if (area.ExcludedPolygons == null) { throw new InvalidOperationException(); }

            // Converts the flat index back to a position in the excluded list. With 2 included
            // polygons, flat index 3 removes ExcludedPolygons[1].
            area.ExcludedPolygons.RemoveAt(polygonIndex - area.IncludedPolygons.Count);
        }

        RefreshGridIfAny(type);

        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GroupedPointsChanged, type));
        return true;
    }

    /// <summary>
    /// Returns the existing primitive of this type, or creates an empty one and adds it to
    /// ReferenceData. A new primitive that is not composite throws. An existing non-composite
    /// primitive yields null through the cast, which callers treat as "not polygonal".
    /// </summary>
    private IAggregatedPolygons? GetOrCreateCompositeArea(PrimitiveType type)
    {
        var area = ReferenceData.FindPrimitiveByTypeIndex(type);
        if (area == null)
        {
            area = ReferencePrimitiveBase.Create(type, Array.Empty<DoublePoint>());
            if (area is not IAggregatedPolygons)
            {
                throw new ArgumentException("Specified type does not represent a composite area.");
            }

            ReferenceData.AddPrimitive(area);
        }

        return area as IAggregatedPolygons;
    }

    public void RefreshGridIfAny(PrimitiveType type)
    {
        // Only looks up the primitive and never creates one, unlike GetOrCreateCompositeArea.
        var composite = ReferenceData.FindPrimitiveByTypeIndex(type) as IAggregatedPolygonsWithGrid;

        // Quit if type does not have a grid
        if (composite == null)
        {
            return;
        }

        RefreshGrid(composite, userDefinedGridPoints: null, doNotReplaceGridPoints: false);
    }

    /// <summary>
    /// Chooses between keeping the current grid points and only retriangulating them, or generating
    /// new points from the polygons and grid densities. Polygon vertices are converted to integer
    /// points before they reach the mesh library.
    /// </summary>
    internal void RefreshGrid(IAggregatedPolygonsWithGrid compositeArea, DoublePoint[]? userDefinedGridPoints, bool doNotReplaceGridPoints)
    {
        var includedPolygons = compositeArea.LocalIncludedPolygons.Select(item => item.Vertices.ToArrayOfPoint2I()).ToArray();
        var excludedPolygons = compositeArea.LocalExcludedPolygons.Select(item => item.Vertices.ToArrayOfPoint2I()).ToArray();
        // Points passed by the caller replace the stored grid points for this refresh.
        var gridDoublePoints = userDefinedGridPoints ?? compositeArea.LocalGridPoints;

        // A triangulation needs at least three points and at least one included polygon to clip
        // against.
        bool hadMeshPointsBefore = gridDoublePoints.Length > 2 && includedPolygons.Length != 0;
        // Points are kept when the area is flagged as user-defined, or when the caller asks not to
        // replace them and there is enough for a triangulation.
        if (compositeArea.UserDefinedGridPoints ||
            (doNotReplaceGridPoints && hadMeshPointsBefore))
        {
            // Mesh points defined by user, so keep those
            if (hadMeshPointsBefore)
            {
                var polys = new DIC.Polygons(includedPolygons, excludedPolygons);
                var triangles = ComputeAndFilterTriangles(gridDoublePoints, polys);

                compositeArea.SetGridData(gridDoublePoints, triangles);
            }
            else
            {
                // Not enough data for a triangulation, so keep the points without triangles
                compositeArea.SetGridData(gridDoublePoints, new S.Vector3<int>[0]);
            }
        }
        else
        {
            // Grid has to be newly computed
            if (includedPolygons.Length == 0)
            {
                // With no included polygons, the grid and the visibility flags are both emptied.
                // The early return skips RefreshVectorVisibilities.
                compositeArea.SetGridData(new DoublePoint[0], new S.Vector3<int>[0], sectorLengths: null);
                compositeArea.SetVectorVisibilityFlags(new bool[0]);
                return;
            }

            // In this mode, sector i is meshed alone. The holes and all later included polygons
            // are treated as excluded, so an overlap belongs to the earliest sector. With 3
            // sectors, sector 0 excludes sectors 1 and 2, and sector 2 excludes only the holes.
            if (compositeArea.SectorsIndependent)
            {
                // Grid for each sector needs to be computed and saved separately. Compute them and aggregate the results.
                var allPoints = new List<DoublePoint>();
                var counts = new List<int>();
                var allTriangles = new List<S.Vector3<int>>();
                // Each sector's triangles index its own points. Adding the running offset makes
                // them index the concatenated array. If sector 0 has 50 points, triangle (0, 1, 2)
                // of sector 1 becomes (50, 51, 52).
                int offset = 0;

                for (int i = 0; i < includedPolygons.Length; i++)
                {
                    var included = new[] { includedPolygons[i] };
                    var excluded = excludedPolygons.Concat(includedPolygons.Skip(i + 1)).ToArray();

                    int gridDensity = compositeArea.LocalIncludedPolygons[i].GridDensity;
                    var polys = new DIC.Polygons(included, excluded);

                    // Given settings, compute the grid points
                    var grid = DIC.MeshGeneration.GenerateGrid(polys, (uint)gridDensity, _currentClipTemplateToBoundaries, _currentMeshType).Select(pt => new DoublePoint(pt)).ToArray();

                    // Filter any bad triangles
                    var triangles = ComputeAndFilterTriangles(grid, polys);

                    allPoints.AddRange(grid);
                    allTriangles.AddRange(triangles.Select(tri => new S.Vector3<int>(tri.X + offset, tri.Y + offset, tri.Z + offset)));
                    // The per-sector point counts are stored as the sector lengths, so the flat
                    // point array can be split back into sectors.
                    counts.Add(grid.Length);
                    offset += grid.Length;
                }

                compositeArea.SetGridData(allPoints.ToArray(), allTriangles.ToArray(), counts.ToArray());
            }
            else
            {
                // Set grid points for entire composite area
                int gridDensity = compositeArea.LocalIncludedPolygons[0].GridDensity;
                // In this mode, only the first included polygon's grid density is used for the
                // whole area.
                var polys = new DIC.Polygons(includedPolygons, excludedPolygons);

                var gridPoints = DIC.MeshGeneration.GenerateGrid(polys, (uint)gridDensity, _currentClipTemplateToBoundaries, _currentMeshType).Select(pt => new DoublePoint(pt)).ToArray();
                var triangles = ComputeAndFilterTriangles(gridPoints, polys);
                compositeArea.SetGridData(gridPoints, triangles, sectorLengths: null);
            }
        }

        // Runs after both the keep-points path and the regenerate path, because the set of grid
        // points may have changed.
        RefreshVectorVisibilities(compositeArea);
    }

    /// <summary>
    /// Triangulates the grid points within the template polygons, using limits from the system
    /// debugging settings, then drops sharp border triangles.
    /// </summary>
    private S.Vector3<int>[] ComputeAndFilterTriangles(DoublePoint[] gridPoints, DIC.Polygons polygons)
    {
        var triangles = DIC.MeshGeneration.ComputeTriangles(
            meshPoints: gridPoints.ToArrayOfPoint2I(),
            templatePolygons: polygons,
            maxAllowedSide: _systemSettings.DebuggingParameters.TriangulationMaxAllowedSide,
            minAllowedRatioForSharedArea: _systemSettings.DebuggingParameters.TriangulationMinRatioOfSharedArea);

        return DIC.TriangleFiltering.RemoveSharpBorderTriangles(
            triangles: triangles,
            meshPoints: gridPoints.ToArrayOfPoint2F(),
            minAllowedAngle: _currentMinimumAngleOfBorderTriangles / 180F * 3.14F);
    }

    /// <summary>
    /// Flags which grid points carry displacement vectors. Ordinarily these are the points that
    /// coincide with a coarser grid whose spacing is the grid density times the vector density.
    /// </summary>
    private void RefreshVectorVisibilities(IAggregatedPolygonsWithGrid compositeArea)
    {
        // A vector density of 1 or less, or user-defined points, means every grid point shows a
        // vector.
        if (compositeArea.UserDefinedGridPoints || _currentVectorDensity <= 1)
        {
            // Consider all grid points as vector points - either user defined or each if all are to be shown
            bool[] visibilities = Enumerable.Repeat(true, compositeArea.LocalGridPoints.Length).ToArray();
            compositeArea.SetVectorVisibilityFlags(visibilities);
            return;
        }

        // Flags default to false, so only points matched below become visible.
        var visibilityFlags = new bool[compositeArea.LocalGridPoints.Length];

        // Generate vector mesh (in order)
        var includedPolygons = compositeArea.LocalIncludedPolygons.Select(item => item.Vertices.ToArrayOfPoint2I()).ToArray();
        var excludedPolygons = compositeArea.LocalExcludedPolygons.Select(item => item.Vertices.ToArrayOfPoint2I()).ToArray();
        var vectorMeshPoints = new List<S.Point2<int>>();

        if (compositeArea.SectorsIndependent)
        {
            for (int i = 0; i < includedPolygons.Length; i++)
            {
                var included = new[] { includedPolygons[i] };
                var excluded = excludedPolygons.Concat(includedPolygons.Skip(i + 1)).ToArray();

                int gridDensity = compositeArea.LocalIncludedPolygons[i].GridDensity;

                // Given settings, compute the vector-mesh points
                var vectorGrid = DIC.MeshGeneration.GenerateGrid(new DIC.Polygons(included, excluded), (uint)(gridDensity * _currentVectorDensity), clipToBoundaries: false, _currentMeshType);

                // The vector grid for each sector is built with the same included and excluded
                // split as in RefreshGrid, so the points come out in the same sector order as the
                // grid points. Clipping is off here even when it is on for the grid.
                vectorMeshPoints.AddRange(vectorGrid);
            }
        }
        else if (compositeArea.LocalIncludedPolygons.Count != 0)
        {
            int gridDensity = compositeArea.LocalIncludedPolygons[0].GridDensity;

            // Given settings, compute the vector-mesh points
            var vectorGrid = DIC.MeshGeneration.GenerateGrid(new DIC.Polygons(includedPolygons, excludedPolygons), (uint)(gridDensity * _currentVectorDensity), clipToBoundaries: false, _currentMeshType);

            vectorMeshPoints.AddRange(vectorGrid);
        }

        // Assume that vectorMeshPoints is a sorted subset of gridPoints. Therefore, if the same order is followed, one grid point cannot match more than one vector point.
        int vecIndex = 0;
        // Walks the grid points once. Each grid point is compared only with the next unmatched
        // vector point, and a match flags that grid point and moves on to the next vector point.
        // The loop stops early once all vector points are matched.
        for (int i = 0; i < compositeArea.LocalGridPoints.Length; i++)
        {
            if (vecIndex >= vectorMeshPoints.Count)
            {
                break;
            }

            var gridPt = compositeArea.LocalGridPoints[i];
            var vectorPt = vectorMeshPoints[vecIndex];

            // A tolerance of double.Epsilon amounts to requiring equal coordinates.
            if (Math.Abs(gridPt.X - vectorPt.X) < double.Epsilon && Math.Abs(gridPt.Y - vectorPt.Y) < double.Epsilon)
            {
                visibilityFlags[i] = true;
                vecIndex++;
            }
        }

        compositeArea.SetVectorVisibilityFlags(visibilityFlags);
    }

    /// <summary>
    /// Adds only missing mesh points. If there are no composite areas added, this does nothing.
    /// </summary>
    public void RefreshAllMissingGrids()
    {
        var compositeAreas = ReferenceData.AllPrimitives.OfType<IAggregatedPolygonsWithGrid>().ToArray();
        if (compositeAreas.Length == 0)
        {
            return;
        }

        foreach (var area in compositeAreas)
        {
            // Assign a grid density only to included polygons that have 0 as grid density.
            foreach (var y in area.LocalIncludedPolygons.Where(item => item.GridDensity == 0))
            {
                int legacyGridDensity = _computationSettings.FullFieldMeasurementParameters.LegacyGridDensity;
                // A density of 0 means none was assigned. The legacy setting is used when
                // positive, otherwise 20. For example, a legacy density of 0 gives 20.
                y.GridDensity = legacyGridDensity > 0 ? legacyGridDensity : 20;
            }

            // Keeps existing grid points when there are at least three and some included polygon,
            // and only retriangulates them. Otherwise a grid is generated.
            RefreshGrid(area, userDefinedGridPoints: null, doNotReplaceGridPoints: true);

            // The interface does not expose the type, so the area is cast to its base primitive
            // class to read it for the event.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GroupedPointsChanged, ((ReferencePrimitiveBase)area).Type));
        }
    }

    public void SetGridSpacing(PrimitiveType type, int sectorIndex, int value)
    {
        // Non-positive spacing is ignored without any event.
        if (value <= 0)
        {
            return;
        }

        var composite = GetPrimitive<IAggregatedPolygonsWithGrid>(type);

        // A sector index out of range, or a dependent-sector layout, applies the value to every
        // included polygon.
        if (composite.SectorsIndependent && sectorIndex < composite.IncludedPolygons.Count)
        {
            composite.IncludedPolygons[sectorIndex].GridDensity = value;
        }
        else
        {
            // This will set the grid density to all included polygons
            composite.IncludedPolygons.ForEach(item => item.GridDensity = value);
        }

        // Do not update grid if grid points are user defined
        if (!composite.UserDefinedGridPoints)
        {
            RefreshGrid(composite, userDefinedGridPoints: null, doNotReplaceGridPoints: false);
            // The event is raised only together with a regenerated grid. With user-defined points,
            // the new density is stored silently.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GroupedPointsChanged, type));
        }
    }

    /// <summary>
    /// For surfaces, the index selects the surface primitive. For the grid area, it selects a
    /// sector.
    /// </summary>
    public void SetTensorType(PrimitiveType type, int primitiveOrSectorIndex, EnhancedTensorType tensorType)
    {
        switch (type)
        {
            case PrimitiveType.Surface:
                var surface = GetPrimitive<ReferenceSurface>(PrimitiveType.Surface, primitiveOrSectorIndex);
                surface.Polygon.TensorType = tensorType;
                break;

            case PrimitiveType.GridArea:
                var gridArea = GetPrimitive<ReferenceGridArea>(PrimitiveType.GridArea);
                if (gridArea.SectorsIndependent && primitiveOrSectorIndex < gridArea.IncludedPolygons.Count)
                {
                    gridArea.IncludedPolygons[primitiveOrSectorIndex].TensorType = tensorType;
                    // This event is raised only when a single sector changes. The all-polygons
                    // branch below raises none.
                    ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.TensorTypeInSectorChanged));
                }
                else
                {
                    // This will set the tensor type to all included polygons
                    gridArea.IncludedPolygons.ForEach(item => item.TensorType = tensorType);
                }
                break;

            default:
                // Only surfaces and the grid area carry a tensor type here.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    public void ToggleSectorsIndependent(PrimitiveType type)
    {
        var composite = GetPrimitive<IAggregatedPolygonsWithGrid>(type);
        // Switching between per-sector and whole-area meshing changes the point layout, so the
        // grid is regenerated unless the points are user-defined.
        composite.SectorsIndependent = !composite.SectorsIndependent;

        if (!composite.UserDefinedGridPoints)
        {
            RefreshGrid(composite, userDefinedGridPoints: null, doNotReplaceGridPoints: false);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GroupedPointsChanged, type));
        }
    }

    public void ToggleHideColorMap(PrimitiveType type)
    {
        var composite = GetPrimitive<IAggregatedPolygonsWithGrid>(type);
        // The display toggles in this and the next methods flip a flag and raise an Other change
        // without touching the grid.
        composite.HideColorMap = !composite.HideColorMap;
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
    }

    public void ToggleHideGridPoints(PrimitiveType type)
    {
        var composite = GetPrimitive<IAggregatedPolygonsWithGrid>(type);
        composite.HideGridPoints = !composite.HideGridPoints;
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
    }

    public void ToggleHideVectors(PrimitiveType type, int index)
    {
        // Vector visibility is looked up through IVectorInfo by type and index, so it can apply to
        // primitives other than grid areas.
        var composite = GetPrimitive<IVectorInfo>(type, index);
        composite.HideVectors = !composite.HideVectors;
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
    }

    public void ToggleEditMesh(PrimitiveType type)
    {
        var composite = GetPrimitive<IAggregatedPolygonsWithGrid>(type);
        composite.EditMesh = !composite.EditMesh;
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
    }

    private void PresentationSettings_PropertyChanged(object? sender, PresentationSettingPropertyName name)
    {
        if (name != PresentationSettingPropertyName.PostProcessingParameters)
        {
            return;
        }

        // Update visibility flags of grid points only if the vector mesh density changed
        int newVectorDensity = _presentationSettings.PostProcessingParameters.VectorDensity;
        if (_currentVectorDensity == newVectorDensity)
        {
            return;
        }
        _currentVectorDensity = newVectorDensity;

        var compositeAreas = ReferenceData.AllPrimitives.OfType<IAggregatedPolygonsWithGrid>().ToArray();
        if (compositeAreas.Length == 0)
        {
            return;
        }

        // Only the visibility flags are recomputed. The grid points stay as they are.
        compositeAreas.ForEach(RefreshVectorVisibilities);
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
    }

    private void ComputationSettings_PropertyChanged(object? sender, ComputationSettingPropertyName name)
    {
        if (name != ComputationSettingPropertyName.FullFieldMeasurementParameters)
        {
            return;
        }

        var newInputMethod = _computationSettings.FullFieldMeasurementParameters.PolygonInputMethod;
        if (_currentInputMethod != newInputMethod)
        {
            // Abort any ongoing grid and pivot-field area input

            if (ReferenceData.ActivePrimitiveType == PrimitiveType.GridArea || ReferenceData.ActivePrimitiveType == PrimitiveType.PivField)
            {
                ReferenceData.EnteringPrimitive = false;
            }

            _currentInputMethod = newInputMethod;
        }

        bool newClip = _computationSettings.FullFieldMeasurementParameters.ClipTemplateToBoundaries;
        float newMinAngle = _computationSettings.FullFieldMeasurementParameters.MinimumAngleOfBorderTriangles;
        var newMeshType = (DIC.MeshType)_computationSettings.FullFieldMeasurementParameters.MeshType;

        // Grid points always have to recompute on these changes
        if (_currentClipTemplateToBoundaries == newClip &&
            Math.Abs(_currentMinimumAngleOfBorderTriangles - newMinAngle) < float.Epsilon &&
            _currentMeshType == newMeshType)
        {
            return;
        }

        _currentClipTemplateToBoundaries = newClip;
        _currentMinimumAngleOfBorderTriangles = newMinAngle;
        _currentMeshType = newMeshType;

        var compositeAreas = ReferenceData.AllPrimitives.OfType<IAggregatedPolygonsWithGrid>().ToArray();
        if (compositeAreas.Length == 0)
        {
            return;
        }

        // Areas with user-defined points keep their points and are only retriangulated when enough
        // data exists. All other areas get a fresh grid.
        compositeAreas.ForEach(item => RefreshGrid(item, userDefinedGridPoints: null, doNotReplaceGridPoints: item.UserDefinedGridPoints));
        ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
    }
}
