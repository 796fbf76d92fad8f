/*
 * Shows included polygons, excluded polygons (holes), grid points and an optional triangle mesh on
 * an OpenGL canvas, and turns mouse input into edits made through RefDataPx.PolygonalAreaModifier.
 * A derived overlay calls UpdateRenderables with the current grid info and polygons. That call
 * fills two MonoAreaOverlay instances, copies the valid grid points into both the grid point
 * overlay and the base Overlay, and builds the mesh in a MappedAreaOverlay. The canvas MouseDown,
 * MouseMove and MouseUp handlers run one entry sequence, keyed on RefDataPx.EnteringPrimitive, and
 * share the circle center and rectangle start fields between them. Events from the secondary
 * overlay report local polygon indices, which are shifted by the primary overlay's polygon count
 * before they reach the modifier.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static DigitalImageCorrelation.PatternAnalyzer;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Controls.Overlays
{
    /// <summary> Displays aggregated polygons. </summary>
    /// <seealso cref="EvraRen.UI.Base.Controls.Overlays.PrimitivesOverlayBase{OpenGLCanvas2DProps.Overlays.CustomOverlay}" />
    internal abstract class AggregatedPolygonsOverlayBase : PrimitivesOverlayBase<CustomOverlay>
    {
        /// <summary>
        /// Draws the grid point dots. The base Overlay gets the same array but is created with
        /// DotSize 0, so it carries the template size and the quality color instead.
        /// </summary>
        private readonly CustomOverlay _gridPointsOverlay;
        /// <summary>
        /// Holds at most one valued polygon, the triangulated grid, and is visible only while the
        /// mesh is being edited.
        /// </summary>
        private readonly MappedAreaOverlay _meshOverlay;
        /// <summary>
        /// Base colors given to a polygon only when it is first created: positive for the primary
        /// overlay, negative for the secondary one.
        /// </summary>
        private readonly Color _positiveColor;
        private readonly Color _negativeColor;

        /// <summary>
        /// The primary overlay shows IncludedPolygons and the secondary shows ExcludedPolygons.
        /// Indices from the secondary are offset by the primary's polygon count to form the
        /// combined polygon id used by the modifier.
        /// </summary>
        private readonly MonoAreaOverlay _primaryAreaOverlay;
        private readonly MonoAreaOverlay _secondaryAreaOverlay;

        /// <summary>
        /// Set by UpdateGridPoints and read by SetVisibility, so hiding grid points survives later
        /// visibility toggles.
        /// </summary>
        private bool _gridPointsHidden;

        /// <summary>
        /// True only when EditMesh is on and grid points exist. It controls mesh visibility, and
        /// several mouse paths call ToggleEditMesh to leave mesh editing when it is set.
        /// </summary>
        private bool _meshEdited;

        /// <summary>
        /// When the grid points are user-defined, UpdateInteractivity disables dragging of polygon
        /// nodes while still allowing the points and mesh to move.
        /// </summary>
        private bool _userGridPoints;

        // cache of user-defined vertices and governing data
        private DoublePoint _inputCircleCenter;

        /// <summary>
        /// The circle center and rectangle start are recorded on the MouseDown that begins an
        /// entry. MouseMove uses them to reshape the polygon, and they are reset to
        /// DoublePoint.Invalid when the entry ends.
        /// </summary>
        private DoublePoint _inputRectangleStart;

        /// <summary>
        /// One set of context menu actions serves both the 2D and 3D cases.
        /// </summary>
        protected abstract ContextMenuActionType ContextMenuActionTypes { get; }
        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionTypes;
        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionTypes;

        /// <summary>
        /// Read from the settings on every access, so each mouse event sees the current input
        /// method.
        /// </summary>
        private static PolygonInputMethod InputMethod => SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.PolygonInputMethod;

        #region creation

        /// <summary> Constructor. </summary>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="glCanvas"/> is <see langword="null"/>.</exception>
        protected AggregatedPolygonsOverlayBase(OpenGLCanvas2D glCanvas, PrimitiveType areaType, Color positiveColor, Color negativeColor) : base(glCanvas, areaType)
        {
            // general
            _positiveColor = positiveColor;
            _negativeColor = negativeColor;

            // polygon overlay
            _primaryAreaOverlay = new MonoAreaOverlay(glCanvas);
            // Both area overlays share these handlers, which tell the overlays apart by comparing
            // the sender.
            _primaryAreaOverlay.NodeMoved += Overlay_NodeMoved;
            _primaryAreaOverlay.PolygonSelected += Overlay_PolygonSelected;
            glCanvas.RegisterOverlay(_primaryAreaOverlay);

            _secondaryAreaOverlay = new MonoAreaOverlay(glCanvas);
            _secondaryAreaOverlay.NodeMoved += Overlay_NodeMoved;
            _secondaryAreaOverlay.PolygonSelected += Overlay_PolygonSelected;
            glCanvas.RegisterOverlay(_secondaryAreaOverlay);

            // grid points overlay
            _gridPointsOverlay = new CustomOverlay(glCanvas);
            glCanvas.RegisterOverlay(_gridPointsOverlay);

            // mesh overlay
            _meshOverlay = new MappedAreaOverlay(glCanvas);
            // Left clicks on the mesh pick a grid point, and right clicks leave mesh editing.
            _meshOverlay.PolygonMovedOrSelected += MeshOverlay_PolygonMovedOrSelected;
            glCanvas.RegisterOverlay(_meshOverlay);

            // event handlers
            glCanvas.MouseDown += GlCanvas_MouseDown;
            // All three canvas mouse events are needed: down starts or ends an entry, move
            // reshapes the polygon being entered, and up finishes circles and rectangles.
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;
        }

        /// <summary>
        /// DotSize 0 keeps the base overlay from drawing dots of its own. It still holds the dots
        /// so the template frame and color can be shown.
        /// </summary>
        protected override CustomOverlay CreateOverlay(OpenGLCanvas2D glCanvas) => new CustomOverlay(glCanvas) { DotSize = 0 };

        #endregion creation

        #region rest of the API

        /// <summary>
        /// The grid point overlays also depend on _gridPointsHidden, and the mesh overlay on
        /// _meshEdited, so passing true does not show layers that the current data turned off.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            _primaryAreaOverlay.Visible = _secondaryAreaOverlay.Visible = visible;
            Overlay.Visible = _gridPointsOverlay.Visible = visible && !_gridPointsHidden;
            _meshOverlay.Visible = visible && _meshEdited;
        }

        /// <inheritdoc />
        public override void SetTransparency(bool enabled)
        {
            // Uses 0.3 when enabled and 0 otherwise. The base Overlay is not set here.
            float transparency = enabled ? 0.3f : 0;
            _primaryAreaOverlay.Transparency = _secondaryAreaOverlay.Transparency = _gridPointsOverlay.Transparency = _meshOverlay.Transparency = transparency;
        }

        protected override void UpdateInteractivity()
        {
            base.UpdateInteractivity();

            // For example, if the base overlay allows movement but _userGridPoints is true,
            // polygon nodes stay fixed while grid points and the mesh can still be moved.
            // Selection below does not depend on _userGridPoints.
            _primaryAreaOverlay.MovementEnabled = _secondaryAreaOverlay.MovementEnabled = Overlay.MovementEnabled && !_userGridPoints;
            _gridPointsOverlay.MovementEnabled = _meshOverlay.MovementEnabled = Overlay.MovementEnabled;
            _gridPointsOverlay.SelectionEnabled = _meshOverlay.SelectionEnabled = _primaryAreaOverlay.SelectionEnabled = _secondaryAreaOverlay.SelectionEnabled = Overlay.SelectionEnabled;
        }

        #region evaluating templates

        /// <inheritdoc />
        public override void RefreshTemplateEvalutions()
        {
            ComputationSettings settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // Skips evaluation when manipulation is off, no template size is set, no dots exist
            // yet, or templates are clipped to boundaries. In that last case UpdateTemplateSize
            // also hides the template.
            if (!ManipulationEnabled || TemplateSize.IsEmpty || Overlay.Dots is null || settings.FullFieldMeasurementParameters.ClipTemplateToBoundaries)
                return;

            // Evaluates the marker template at every dot currently drawn, which are the valid grid
            // points. The last argument is true in 3D.
            Quality? templateQuality = RefDataPx.EvaluateMarkerTemplate(_gridPointsOverlay.Dots.Select(item => (DoublePoint) item).ToArray(), TemplateSize, !Is2D);

            // A null quality means the evaluation gave no result, so the undetermined color is
            // used instead of a table lookup.
            Overlay.TemplateColor = templateQuality != null ? PatternQualityToColor[(Quality) templateQuality] : UndeterminedPatternQualityColor;
        }

        /// <inheritdoc />
        public override void RefreshWidthTemplateEvalutions()
        {
            // do nothing
        }

        /// <inheritdoc />
        protected override void UpdateTemplateSize()
        {
            ComputationSettings settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // Clipping to boundaries replaces the template size with SizeF.Empty, which also makes
            // RefreshTemplateEvalutions return early.
            Overlay.TemplateSize = settings.FullFieldMeasurementParameters.ClipTemplateToBoundaries ? SizeF.Empty : TemplateSize;
        }

        /// <inheritdoc />
        protected override void UpdateWidthTemplateSize()
        {
            // do nothing
        }

        #endregion evaluating templates

        #endregion rest of the API

        #region methods shared with other aggregated polygon overlays

        /// <summary>
        /// Brings every layer in line with the given data. Passing null empties all overlays and
        /// resets the grid and mesh flags.
        /// </summary>
        protected void UpdateRenderables(IGridInfo gridInfo, IAggregatedPolygons aggregatedPolygons)
        {
            if (aggregatedPolygons == null)
            {
                // TrimExcess with 0 cuts each list down to no entries.
                _primaryAreaOverlay.ColoredPolygons.TrimExcess(0);
                _secondaryAreaOverlay.ColoredPolygons.TrimExcess(0);
                _gridPointsOverlay.Dots = Overlay.Dots = null;
                _meshOverlay.ValuedPolygons.TrimExcess(0);
                _userGridPoints = _meshEdited = false;
                return;
            }

            // Plain aggregated polygons give null here, and then the grid point and mesh steps
            // leave their overlays untouched.
            IAggregatedPolygonsWithGrid aggregatedPolygonsWithGrid = aggregatedPolygons as IAggregatedPolygonsWithGrid;

            _userGridPoints = aggregatedPolygonsWithGrid != null && aggregatedPolygonsWithGrid.UserDefinedGridPoints;
            // Runs after _userGridPoints is set, because UpdateInteractivity reads it to decide
            // whether polygon nodes can move.
            UpdateInteractivity();

            string[] displayedNames = GetIncludedPolygonNamesOrNull(gridInfo, aggregatedPolygonsWithGrid);
            // The primary overlay counts as in entry only while non-hole entry is active, and the
            // secondary one below only during hole entry. Nodes are hidden while the mesh is
            // edited.
            UpdatePolygons(_primaryAreaOverlay, aggregatedPolygons.IncludedPolygons, _positiveColor, displayedNames, PrimitiveEntryActive && !RefDataPx.IsHoleEntryActive, aggregatedPolygonsWithGrid is { EditMesh: true });
            if (aggregatedPolygons.ExcludedPolygons != null)
                UpdatePolygons(_secondaryAreaOverlay, aggregatedPolygons.ExcludedPolygons, _negativeColor, null, PrimitiveEntryActive && RefDataPx.IsHoleEntryActive, aggregatedPolygonsWithGrid is { EditMesh: true });

            // Grid points come before the mesh. Both derive their visibility from
            // _primaryAreaOverlay.Visible.
            UpdateGridPoints(aggregatedPolygonsWithGrid);
            UpdateMesh(gridInfo, aggregatedPolygonsWithGrid);
        }

        /// <summary>
        /// Builds one label slot per included polygon. Slots that stay null show no name. Returns
        /// null when there is no grid info, no grid data, or while the mesh is edited.
        /// </summary>
        private string[] GetIncludedPolygonNamesOrNull(IGridInfo gridInfo, IAggregatedPolygonsWithGrid aggregatedPolygonsWithGrid)
        {
            if (gridInfo == null || aggregatedPolygonsWithGrid == null || aggregatedPolygonsWithGrid.EditMesh)
                return null;

            string[] displayedNames = new string[aggregatedPolygonsWithGrid.IncludedPolygons.Count];
            if (aggregatedPolygonsWithGrid.SectorsIndependent)
            {
                // With independent sectors, polygon i is labeled with sector i's generated label
                // and its point count. Sectors past the end of SectorLengths, or with length 0,
                // stay unnamed.
                for (int i = 0; i < displayedNames.Length; i++)
                    if (aggregatedPolygonsWithGrid.SectorLengths.Length > i)
                    {
                        int length = aggregatedPolygonsWithGrid.SectorLengths[i];
                        if (length > 0)
                        {
                            string sectorLabel = i.GenerateLabelFromId();
                            string polygonName = $"{gridInfo.Name} ({sectorLabel}, {length}{UiStrings.pts})";
                            displayedNames[i] = polygonName;
                        }
                    }
            }
            else if (aggregatedPolygonsWithGrid.GridPoints != null && aggregatedPolygonsWithGrid.GridPoints.Length > 0)
            {
                // Otherwise only one polygon is labeled: the first visible polygon whose
                // GridDataIndex matches the grid's, followed by the total grid point count. If
                // none matches, no polygon gets a name.
                int indexOfRepresentative = aggregatedPolygonsWithGrid.IncludedPolygons.IndexOfFirst(item => item.GridDataIndex == aggregatedPolygonsWithGrid.GridDataIndex && !item.IsHidden);
                if (indexOfRepresentative >= 0)
                {
                    string polygonName = $"{gridInfo.Name} ({aggregatedPolygonsWithGrid.GridPoints.Length}{UiStrings.pts})";
                    displayedNames[indexOfRepresentative] = polygonName;
                }
            }

            // In 3D, any polygon that belongs to another grid data index is relabeled "~",
            // replacing a label given above.
            if (!Is2D)
            {
                for (int i = 0; i < displayedNames.Length; i++)
                    if (aggregatedPolygonsWithGrid.IncludedPolygons[i].GridDataIndex != aggregatedPolygonsWithGrid.GridDataIndex)
                        displayedNames[i] = "~";
            }

            return displayedNames;
        }

        /// <summary>
        /// Reuses the overlay's existing polygon and node objects by index through AddOrModify,
        /// then trims the lists to the new counts. Updating in place keeps each existing polygon's
        /// base color.
        /// </summary>
        private void UpdatePolygons(MonoAreaOverlay overlay, IReadOnlyList<PolygonComponent> polygons, Color polygonColor, IReadOnlyList<string> displayedNames, bool entryActive, bool hideNodes)
        {
            for (int i = 0; i < polygons.Count; i++)
            {
                // cache relevant data
                PolygonComponent polygon = polygons[i];

                // create/reuse polygon object
                bool isNewPolygon = i >= overlay.ColoredPolygons.Count;
                // The new-polygon check runs before AddOrModify, because that call grows the list.
                ColoredPolygon coloredPolygon = overlay.ColoredPolygons.AddOrModify(i);
                if (isNewPolygon)
                    coloredPolygon.BaseColor = polygonColor;
                // When names are missing or shorter than the polygon list, the polygon gets an
                // empty name.
                coloredPolygon.Name = displayedNames is { Count: > 0 } && displayedNames.Count > i ? displayedNames[i] : string.Empty;
                // Only the last polygon of this overlay can be unfinished, and only while
                // vertex-by-vertex entry is running for this overlay's kind of area.
                coloredPolygon.IsUnfinished = i == polygons.Count - 1 & entryActive && RefDataPx.EnteringPrimitive && InputMethod == PolygonInputMethod.VertexByVertex;
                coloredPolygon.HideNodes = hideNodes;

                for (int j = 0; j < polygon.Vertices.Count; j++)
                {
                    // cache the vertex
                    DoublePoint vertex = polygon.Vertices[j];

                    // update the node
                    NodeMarker node = coloredPolygon.Nodes.AddOrModify(j);
                    // A node of a hidden polygon is marked invalid even if its vertex is valid.
                    node.IsValid = vertex.IsValid && !polygon.IsHidden;
                    node.Position = vertex.ToPointF();
                    // A node counts as found when a valid estimate exists at its index, or when
                    // manipulation is off and the vertex itself is valid. For example, in 3D with
                    // manipulation on and an Estimates list shorter than the vertex list, the
                    // extra nodes are drawn in the not-found colors.
                    bool nodeNotEstimated = (j < polygon.Estimates.Count && polygon.Estimates[j] != null && polygon.Estimates[j].Value.IsValid) || !ManipulationEnabled && vertex.IsValid;
                    node.MarkerColor = (Is2D || nodeNotEstimated) ? DefaultColor : NotFoundColor;
                    node.FirstMarkerColor = FirstColor;
                    node.LastMarkerColor = (Is2D || nodeNotEstimated) ? DefaultLastColor : NotFoundLastColor;
                }

                // remove excessive nodes
                coloredPolygon.Nodes.TrimExcess(polygon.Vertices.Count);
            }

            // remove excessive polygons
            overlay.ColoredPolygons.TrimExcess(polygons.Count);
        }

        /// <summary>
        /// Does nothing for data without a grid, which leaves any previous dots and visibility in
        /// place.
        /// </summary>
        private void UpdateGridPoints(IAggregatedPolygonsWithGrid aggregatedPolygonsWithGrid)
        {
            if (aggregatedPolygonsWithGrid == null)
                return;

            // Grid points count as hidden when the data asks for it or when there are none.
            _gridPointsHidden = aggregatedPolygonsWithGrid.HideGridPoints || aggregatedPolygonsWithGrid.GridPoints == null;

            // Visibility follows the primary polygons, so grid points never appear while the
            // polygons are hidden.
            _gridPointsOverlay.Visible = Overlay.Visible = _primaryAreaOverlay.Visible && !_gridPointsHidden;

            // Only valid grid points become dots, so dot indices can differ from grid point
            // indices.
            if (!_gridPointsHidden)
                _gridPointsOverlay.Dots = Overlay.Dots = aggregatedPolygonsWithGrid.GridPoints.Where(item => item.IsValid).Select(item => item.ToPointF()).ToArray();
        }

        /// <summary>
        /// Needs both grid info, for the name and the selected ids, and grid data. Without either
        /// it returns early.
        /// </summary>
        private void UpdateMesh(IGridInfo gridInfo, IAggregatedPolygonsWithGrid aggregatedPolygonsWithGrid)
        {
            if (gridInfo == null || aggregatedPolygonsWithGrid == null)
                return;

            // Mesh editing needs grid points. EditMesh alone is not enough.
            _meshEdited = aggregatedPolygonsWithGrid.EditMesh && aggregatedPolygonsWithGrid.GridPoints != null;
            _meshOverlay.Visible = _primaryAreaOverlay.Visible && _meshEdited;

            if (!_meshEdited)
                return;

            // The whole mesh is a single valued polygon at index 0. Its nodes are every grid
            // point, kept in grid order so that triangle indices and node ids match.
            ValuedPolygon valuedPolygon = _meshOverlay.ValuedPolygons.AddOrModify(0);
            valuedPolygon.DisplayMode = ValuedPolygonDisplayMode.Colored;
            valuedPolygon.Name = gridInfo.Name;
            for (int i = 0; i < aggregatedPolygonsWithGrid.GridPoints.Length; i++)
            {
                NodeMarker node = valuedPolygon.Nodes.AddOrModify(i);
                node.Position = (PointF) aggregatedPolygonsWithGrid.GridPoints[i];
                // Nodes whose index is in SelectedGridPointIds are drawn as actively selected.
                node.Appearance = gridInfo.SelectedGridPointIds.Contains(i) ? NodeAppearanceType.ActivelySelected : NodeAppearanceType.Default;
            }

            valuedPolygon.Nodes.TrimExcess(aggregatedPolygonsWithGrid.GridPoints.Length);
            // Flattens each triangle into three vertex indices. For example, triangles (0,1,2) and
            // (1,2,3) become [0,1,2,1,2,3].
            uint[] indices = aggregatedPolygonsWithGrid.Triangles.SelectMany(t => new uint[] { (uint) t.X, (uint) t.Y, (uint) t.Z }).ToArray();
            valuedPolygon.SetIndices(indices);
        }

        #endregion methods shared with other aggregated polygon overlays

        #region event handlers

        #region mouse events

        /// <summary> Event handler. Called by glCanvas for mouse down events. </summary>
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Event information. </param>
        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            // Only left clicks during active primitive entry are handled. Other buttons reach the
            // overlays' own events.
            if (e.Button != MouseButtons.Left || !PrimitiveEntryActive)
                return;

            // cancel any out-standing editing of the mesh
            if (_meshEdited)
                RefDataPx.PolygonalAreaModifier.ToggleEditMesh(PrimitiveType);

            // Hole entry works on the secondary overlay, and every other entry works on the
            // primary overlay.
            MonoAreaOverlay overlay = RefDataPx.IsHoleEntryActive ? _secondaryAreaOverlay : _primaryAreaOverlay;

            PointF position = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            // Hit tests use the image position, while modifier calls take the value converted to
            // pixels.
            DoublePoint px = ConvertMmToPxIfNeeded(position);

            // With no entry running, a click starts a new polygon component at the cursor, seeded
            // with a vertex count that depends on the input method.
            if (!RefDataPx.EnteringPrimitive)
            {
                switch (InputMethod)
                {
                    // With two vertices, the first stays where the click was, and MouseMove drags
                    // the second as a rubber-band edge.
                    case PolygonInputMethod.VertexByVertex:
                        // freehand new polygons initially contain 2 points
                        RefDataPx.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType, px, 2);
                        break;

                    case PolygonInputMethod.DiscreteCircle:
                        ComputationSettings settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
                        // Seeded with the configured vertex count, so MouseMove can replace all of
                        // them at once. The click position becomes the center.
                        RefDataPx.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType, px, settings.FullFieldMeasurementParameters.DiscreteCircleVertices);
                        _inputCircleCenter = px;
                        break;

                    case PolygonInputMethod.DiscreteRectangle:
                        // The four vertices are rewritten as rectangle corners on every move.
                        RefDataPx.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType, px, 4);
                        _inputRectangleStart = px;
                        break;

                    default:
                        // An input method not handled above stops entry with an exception.
                        throw new ArgumentOutOfRangeException(nameof(InputMethod));
                }

                // From here on, MouseMove reshapes the last polygon component and the next click
                // takes the else branch.
                RefDataPx.EnteringPrimitive = true;
            }
            else
            {
                // the user stopped adding nodes manually to the polygon (either starts editing another node, moves an existing node or double-clicks)
                if (InputMethod == PolygonInputMethod.VertexByVertex && overlay.ColoredPolygons.Last().Nodes.First().HitTest(position)) // user clicked on the first node again - stop editing
                    RefDataPx.EnteringPrimitive = false;
                else if (InputMethod == PolygonInputMethod.DiscreteCircle && overlay.ColoredPolygons.Last().Nodes.Last().HitTest(position)) // user clicked on the last node again - the circle is discarded
                {
                    // MouseUp returns without finishing when the button is released on the last
                    // circle node (a click with no drag), so a second click on that node lands
                    // here and removes the last component (-1).
                    RefDataPx.PolygonalAreaModifier.RemovePolygonComponentIfAble(PrimitiveType, -1);
                    _inputCircleCenter = DoublePoint.Invalid;
                    RefDataPx.EnteringPrimitive = false;
                }
                else if (InputMethod == PolygonInputMethod.DiscreteCircle)
                {
                    // user released the button after he roughly created the circle and it's done
                    _inputCircleCenter = DoublePoint.Invalid;
                    // A click anywhere else ends circle entry and keeps the shape MouseMove last
                    // produced.
                    RefDataPx.EnteringPrimitive = false;
                }
                else if (InputMethod == PolygonInputMethod.DiscreteRectangle)
                {
                    // MouseUp also leaves a rectangle open after a click without a drag. A second
                    // click on the start node discards it, and a click elsewhere sets its final
                    // corners.
                    if (overlay.ColoredPolygons.Last().Nodes.First().HitTest(position))
                        RefDataPx.PolygonalAreaModifier.RemovePolygonComponentIfAble(PrimitiveType, -1);
                    else
                        RefDataPx.PolygonalAreaModifier.MoveVertices(PrimitiveType, -1, CreateRectangleVertices(_inputRectangleStart, px));

                    // Both paths end the entry and clear the stored corner.
                    _inputRectangleStart = DoublePoint.Invalid;
                    RefDataPx.EnteringPrimitive = false;
                }
                else
                    RefDataPx.PolygonalAreaModifier.AddVertex(PrimitiveType, -1, px); // freehand happens
            }
        }

        /// <summary> Event handler. Called by glCanvas for mouse move events. </summary>
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Event information. </param>
        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves only matter while a polygon is being entered.
            if (!PrimitiveEntryActive || !RefDataPx.EnteringPrimitive)
                return;

            PointF position = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            DoublePoint px = ConvertMmToPxIfNeeded(position);
            ComputationSettings settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // in freehand move last line
            switch (settings.FullFieldMeasurementParameters.PolygonInputMethod)
            {
                case PolygonInputMethod.VertexByVertex:
                    // The -1 indices mean the last vertex of the last polygon component.
                    RefDataPx.PolygonalAreaModifier.MoveVertex(PrimitiveType, -1, -1, px);
                    break;

                case PolygonInputMethod.DiscreteCircle:
                    // Vertex 0 follows the cursor, and vertex i is the cursor point rotated by
                    // i·2π/n around the stored center, so the cursor sets the radius. For example,
                    // with n = 4, center (0,0) and cursor (10,0), the other three vertices lie at
                    // 90°, 180° and 270°, all 10 away from the center.
                    DoublePoint[] vertices = new DoublePoint[settings.FullFieldMeasurementParameters.DiscreteCircleVertices];
                    vertices[0] = px;
                    for (int i = 1; i < vertices.Length; i++)
                        vertices[i] = px.Rotate(i * Math.PI * 2 / vertices.Length, _inputCircleCenter);
                    RefDataPx.PolygonalAreaModifier.MoveVertices(PrimitiveType, -1, vertices);
                    break;

                case PolygonInputMethod.DiscreteRectangle:
                    // Rebuilds the four corners from the stored start and the cursor, so the
                    // rectangle follows the drag.
                    RefDataPx.PolygonalAreaModifier.MoveVertices(PrimitiveType, -1, CreateRectangleVertices(_inputRectangleStart, px));
                    break;
                default:
                    // An input method not handled above stops the move with an exception.
                    throw new ArgumentOutOfRangeException(nameof(settings.FullFieldMeasurementParameters.PolygonInputMethod));
            }
        }

        /// <summary> Event handler. Called by glCanvas for mouse up events. </summary>
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Event information. </param>
        private void GlCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            // mouse up not relevant when in freehand mode
            if (e.Button != MouseButtons.Left || !PrimitiveEntryActive || !RefDataPx.EnteringPrimitive || (InputMethod != PolygonInputMethod.DiscreteCircle && InputMethod != PolygonInputMethod.DiscreteRectangle))
                return;

            // Picks the overlay for the current kind of entry so the hit tests below check the
            // polygon being entered.
            MonoAreaOverlay overlay = RefDataPx.IsHoleEntryActive ? _secondaryAreaOverlay : _primaryAreaOverlay;

            // on mouse up if nodes are not the same finalize the circle
            PointF position = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            DoublePoint px = ConvertMmToPxIfNeeded(position);
            // Released on the last circle node, meaning no drag happened: the entry stays open and
            // the next MouseDown decides.
            if (InputMethod == PolygonInputMethod.DiscreteCircle && overlay.ColoredPolygons.Last().Nodes.Last().HitTest(position))
                return;
            // Released on the rectangle's start node, meaning a zero-size drag: the entry stays
            // open as well.
            if (InputMethod == PolygonInputMethod.DiscreteRectangle && overlay.ColoredPolygons.Last().Nodes.First().HitTest(position))
                return;
            // Otherwise a dragged rectangle gets its final corners from the release point. A
            // circle keeps its last MouseMove shape.
            if (InputMethod == PolygonInputMethod.DiscreteRectangle)
                RefDataPx.PolygonalAreaModifier.MoveVertices(PrimitiveType, -1, CreateRectangleVertices(_inputRectangleStart, px));
            // Clears both stored anchors and ends the entry.
            _inputCircleCenter = DoublePoint.Invalid;
            _inputRectangleStart = DoublePoint.Invalid;
            RefDataPx.EnteringPrimitive = false;
        }

        /// <summary>
        /// Normalizes the two points with min and max, so any drag direction gives corners in the
        /// order top-left, top-right, bottom-right, bottom-left. All corners take Z from the start
        /// point. For example, start (5,8) and current (2,3) give (2,3), (5,3), (5,8), (2,8).
        /// </summary>
        private static DoublePoint[] CreateRectangleVertices(DoublePoint start, DoublePoint current)
        {
            double left = Math.Min(start.X, current.X);
            double top = Math.Min(start.Y, current.Y);
            double right = Math.Max(start.X, current.X);
            double bottom = Math.Max(start.Y, current.Y);
            return new DoublePoint[] { new DoublePoint(left, top, start.Z), new DoublePoint(right, top, start.Z), new DoublePoint(right, bottom, start.Z), new DoublePoint(left, bottom, start.Z) };
        }

        private void Overlay_PolygonSelected(object sender, PolygonSelectedEventArgs e)
        {
            // Maps the overlay-local id to the combined id. For example, with 3 primary polygons,
            // secondary polygon 1 becomes 4.
            int actualPolygonId = sender == _secondaryAreaOverlay ? (_primaryAreaOverlay.ColoredPolygons.Count + e.PolygonId) : e.PolygonId;
            // A Shift+left click while manipulation is enabled deletes a node, or the whole
            // polygon when no node was hit.
            if (e.Button == MouseButtons.Left && ManipulationEnabled && Control.ModifierKeys == Keys.Shift) // this one removes nodes or whole polygons
            {
                // Mesh editing is turned off before the geometry changes.
                if (_meshEdited)
                    RefDataPx.PolygonalAreaModifier.ToggleEditMesh(PrimitiveType);
                // A negative NodeId means the polygon itself was hit, not a node.
                if (e.NodeId >= 0)
                    RefDataPx.PolygonalAreaModifier.RemoveVertex(PrimitiveType, actualPolygonId, e.NodeId);
                else
                    RefDataPx.PolygonalAreaModifier.RemovePolygonComponentIfAble(PrimitiveType, actualPolygonId);
            }
            else if (e.Button == MouseButtons.Right) // if this is a mesh, we cancel the mesh editing, if there is no mesh, we just open the context menu
            {
                // A right click first leaves mesh editing. Only when no mesh is being edited does
                // it open the context menu for the combined polygon id.
                if (_meshEdited)
                    RefDataPx.PolygonalAreaModifier.ToggleEditMesh(PrimitiveType);
                else
                    ShowUpdatedContextMenu(actualPolygonId, e.Location);
            }
        }

        #endregion mouse events

        /// <summary>
        /// Handle the event of moving or selecting a mesh polygon. This is for the grid/2D manipulation mode
        /// and only takes place when a preceding grid configuration was mesh (if there is a mesh, we need the grid to be
        /// detected again)
        /// </summary>
        private void MeshOverlay_PolygonMovedOrSelected(object sender, PolygonChangedOrSelectedEventArgs e)
        {
            // if we left mouse clicked on it or moved it, we pick the node to define the grid in the algorithm
            if (e.Button == MouseButtons.Left)
            {
                // A left click or drag on the mesh picks the overlay's auto-selected node, and a
                // negative id means none was picked. The node index equals the grid point index
                // because UpdateMesh builds the nodes in grid order.
                int autoSelectedNodeId = _meshOverlay.ValuedPolygons[e.PolygonId].AutoSelectedNodeId;
                if (autoSelectedNodeId >= 0)
                    RefDataPx.ResultingGridModifier.ChangeSelectedGridPoint(PrimitiveType, autoSelectedNodeId, 0);
            }
            else if (e.Button == MouseButtons.Right)
                RefDataPx.PolygonalAreaModifier.ToggleEditMesh(PrimitiveType);
        }

        /// <summary>
        /// Sends node or whole-polygon drags back to the modifier, using the same combined id
        /// mapping as selection.
        /// </summary>
        private void Overlay_NodeMoved(object sender, PolygonChangedEventArgs e)
        {
            int actualPolygonId = sender == _secondaryAreaOverlay ? (_primaryAreaOverlay.ColoredPolygons.Count + e.PolygonId) : e.PolygonId;
            if (e.NodeId >= 0)
                RefDataPx.PolygonalAreaModifier.MoveVertex(PrimitiveType, actualPolygonId, e.NodeId, ConvertMmToPxIfNeeded(e.NodePosition));
            else
            {
                // A negative node id means the whole polygon was dragged. The overlay's node
                // positions are already moved, so the full vertex list is read back from them
                // instead of an offset being applied. These positions are converted from mm to
                // px when needed, like the single-node path.
                DoublePoint[] offset = ((MonoAreaOverlay) sender).ColoredPolygons[e.PolygonId].Nodes.Select(node => ConvertMmToPxIfNeeded(node.Position)).ToArray();
                RefDataPx.PolygonalAreaModifier.MoveVertices(PrimitiveType, actualPolygonId, offset); // not going to check for validity of nodes as this can be invalid moves
            }
        }

        #endregion event handlers

        /// <summary>
        /// Green marks nodes that were found and red marks nodes that were not. The last node uses
        /// a lighter shade of each, and the first node is always indigo.
        /// </summary>
        private static readonly Color DefaultColor = Color.Green;
        private static readonly Color DefaultLastColor = Color.LimeGreen;
        private static readonly Color FirstColor = Color.Indigo;
        private static readonly Color NotFoundColor = Color.Red;
        private static readonly Color NotFoundLastColor = Color.OrangeRed;
    }
}
