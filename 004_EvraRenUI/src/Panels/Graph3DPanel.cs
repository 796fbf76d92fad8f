/*
 * Shows tracked measurement geometry on an OpenGL 3D canvas and keeps it in step with data a
 * presenter pushes in through the IGraph3DPanelView methods. UpdateStereoData drives one refresh
 * pass: point, line, polyline, surface and grid-area data are each copied by index into components
 * of one overlay, and on the first pass the component names gathered along the way fill the
 * rotation-pivot combo box. UpdateTextureData later attaches camera frames and per-node UV
 * coordinates to those same surface and grid-area components, so it depends on the layout the
 * stereo update built. Public view methods run their work through Link.RunBlocking, while
 * context-menu clicks go through Link.RunEventHandler and either change canvas state directly or
 * call the presenter. Flags such as _hideColorMap, _hideTextures, _framesValid, _valuesPresent and
 * _polygonVisibility are shared between the update methods and the menu handlers to decide
 * appearance and colour-scale visibility.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Cameras;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvas3DProps.HUDs;
using OpenGLCanvas3DProps.Overlays;
using OpenGLCanvasBase;

#endregion Using Directives

namespace EvraRen.UI.Panels
{

	/// <summary>
	/// Panel displaying the tracked data in an interactive 3D view.
	/// </summary>
	public sealed partial class Graph3DPanel :
		UserControl, IGraph3DPanelView
	{
		#region Static Members

		/// <summary>
		/// Fill colour forced onto outer polygons when textures are hidden or the last texture
		/// update had a missing frame.
		/// </summary>
		private static readonly Color SurfaceSolidColor = Color.DarkGray;

		#endregion Static Members

		#region Members

		/// <summary>
		/// Set in Reinitialize; every .Value access below (grid scale lengths, stored bounding box,
		/// menu actions) assumes Reinitialize has already run, otherwise _presenter is null.
		/// </summary>
		private Lazy<Graph3DPanelPresenter> _presenter;

		private readonly Graph3DContextMenu _graph3DContextMenu;

		private readonly AxesOverlay _axesOverlay;
		/// <summary>
		/// Carries only the logo quad; shown while the panel is empty and hidden by the first data
		/// update.
		/// </summary>
		private readonly ComponentsOverlay _logoOverlay;
		/// <summary>
		/// Holds all data-driven components; the update methods address its Nodes, Lines,
		/// Polylines, OuterPolys, InnerPolys and Spheres lists by position, so entry i of each list
		/// corresponds to entry i of the matching input array.
		/// </summary>
		private readonly ComponentsOverlay _componentsOverlay;
		/// <summary>
		/// Separate overlay for the grid area's selected section paths, cleared whenever the grid
		/// data is invalid.
		/// </summary>
		private readonly ComponentsOverlay _sectionsOverlay;
		private readonly ColorScaleHud _colorScaleHud;

		/// <summary>
		/// Menu toggle states; together with _framesValid they pick the inner polygon appearance,
		/// and _hideColorScale with _valuesPresent decides the colour scale visibility.
		/// </summary>
		private bool _hideColorMap;
		private bool _hideColorScale;
		/// <summary>
		/// True when the displayed grid value type had at least one value in the last grid update;
		/// gates the colour scale and the redraw after colour-map toggles.
		/// </summary>
		private bool _valuesPresent;
		private bool _hideTextures;
		/// <summary>
		/// True when every frame passed to the last texture update was non-null.
		/// </summary>
		private bool _framesValid;

		/// <summary>
		/// The surfaces/areas view the user chose; kept apart from the overlay's own
		/// PolygonVisibility because the overlay is forced to None when only one kind of polygon
		/// exists.
		/// </summary>
		private PolygonVisibilityType _polygonVisibility = PolygonVisibilityType.AreasOnly;
		/// <summary>
		/// Position in the overlay's Components used as rotation pivot; -1 means the canvas centre.
		/// It equals the combo box index minus one because combo item 0 is the centre entry.
		/// </summary>
		private int _viewRotationPivotIndex = -1;

		private ICursorManager _cursorManager;

		#endregion Members

		#region Properties

		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new Base.CursorManager(this));

		public WindowId Id { get; set; }

		public IUserInterfaceLink Link { get; set; }

		public bool VetoWindowClose { get; set; }

		#endregion Properties

		#region Construction

		public Graph3DPanel()
		{
			InitializeComponent();

			// In the designer the constructor stops here, so the menu and overlays stay null and
			// no GL context is created.
			if (FormExtensions.IsInDesignMode())
			{
				return;
			}

			_graph3DContextMenu = new Graph3DContextMenu();
			_graph3DContextMenu.ItemClicked += ContextMenu_ItemClicked;
			ContextMenuStrip = _graph3DContextMenu;

			SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
			_openGLCanvas3D.InitGL(systemSettings.DebuggingParameters.UseOpenGlDebugContext);
			// InitGL runs first, then AutoRefresh is switched off (the designer turned it on), so
			// drawing happens through the explicit RefreshWindow calls made by the update and menu
			// methods.
			_openGLCanvas3D.AutoRefresh = false;

			// Because we want to use coordinate axes only in Graph3D
			// and they can be don via overlay (unlike with Charts)
			_axesOverlay = new AxesOverlay(_openGLCanvas3D, creatingSuspended: false)
			{
				AxisLineColor = Color.DarkSlateGray,
				TextColor = Color.Black,
				Visible = false
			};
			_openGLCanvas3D.RegisterOverlay(_axesOverlay);

			var logoTexture = OpenGLCanvasHelper.GetLogoTexture();
			int textureHeight = logoTexture.Value.Height;
			int textureWidth = logoTexture.Value.Width;
			// The logo quad is sized to the texture's pixel dimensions, e.g. a 200×50 texture
			// gives a 200×50 quad at the origin.
			var logo = OuterPolygon.CreateTexturedQuad(new PointF(), new SizeF(textureWidth, textureHeight), flip: true, zOffset: 0);
			logo.DisplayOutline = false;
			logo.ImageTexture = logoTexture;
			_logoOverlay = new ComponentsOverlay(_openGLCanvas3D, creatingSuspended: false);
			_logoOverlay.OuterPolys.Add(logo);
			_openGLCanvas3D.RegisterOverlay(_logoOverlay);

			_componentsOverlay = new ComponentsOverlay(_openGLCanvas3D, creatingSuspended: false);
			_openGLCanvas3D.RegisterOverlay(_componentsOverlay);

			_sectionsOverlay = new ComponentsOverlay(_openGLCanvas3D, creatingSuspended: false);
			_openGLCanvas3D.RegisterOverlay(_sectionsOverlay);

			_colorScaleHud = new ColorScaleHud(_openGLCanvas3D, creatingSuspended: false)
			{
				ControlEnabled = true,
				Visible = false,
			};
			// Edits made on the HUD are forwarded to the presenter rather than applied here.
			_colorScaleHud.ScaleChanged += ColorScaleHud_ScaleChanged;
			_openGLCanvas3D.RegisterOverlay(_colorScaleHud);

			// Called only after every overlay has been registered.
			_openGLCanvas3D.RegisterEvents();
			_openGLCanvas3D.ResetViewToXYPlane();
			// Any PropertyChanged raised by the canvas triggers a redraw even though AutoRefresh
			// is off.
			_openGLCanvas3D.PropertyChanged += (s, e) => { _openGLCanvas3D.RefreshWindow(); };
			
			// set component bg as if this is parent
			ColorSetupFactory.SetControlColorSettings(this);
		}

		public void Reinitialize(IPresenterFactory factory)
		{
			// The presenter inside the returned Lazy is reached only through .Value, at the first
			// point where the panel needs it.
			_presenter = factory.CreatePresenter<Graph3DPanelPresenter>();
		}

		public void ReleaseResources()
		{
			_openGLCanvas3D.Dispose();
		}

		#endregion Construction

		#region Methods

		private void SetPolygonVisibility(PolygonVisibilityType type)
		{
			_componentsOverlay.PolygonVisibility = type;
			// The menu item offers the view not currently shown: SurfacesOnly shows the areas
			// text, AreasOnly the surfaces text, and any other state (e.g. None) shows the
			// combined text with the item disabled, as there is nothing to switch between.
			var text = type == PolygonVisibilityType.SurfacesOnly ? UiStrings.viewAreasStr :
				type == PolygonVisibilityType.AreasOnly ? UiStrings.viewSurfacesStr : UiStrings.viewSurfacesSlashAreas;
			var viewSurfacesSlashAreasItem = _graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.ViewSurfacesSlashAreas);
			viewSurfacesSlashAreasItem.Text = text;
			viewSurfacesSlashAreasItem.Enabled = type == PolygonVisibilityType.AreasOnly || type == PolygonVisibilityType.SurfacesOnly;
		}
		
		private void RefreshViewRotationPivot()
		{
			// -1 selects the canvas centre; combo entry 0 leads here.
			if (_viewRotationPivotIndex <= -1)
			{
				_openGLCanvas3D.CenterRotationPivot();
				return;
			}

			// An index beyond the current components, or a hidden component, leaves the previous
			// pivot in place instead of failing.
			if (_viewRotationPivotIndex < _componentsOverlay.Components.Count())
			{
				var component = _componentsOverlay.Components.ElementAt(_viewRotationPivotIndex);
				if (component.Visible)
					_openGLCanvas3D.SetRotationPivot(component.Center);
			}
		}

		private void RepopulateViewRotationPivotCmbBox(string[] componentNames)
		{
			var viewRotationPivotCmbBox = _graph3DContextMenu.GetComboBoxOrNull(Graph3DContextMenuComboBoxType.ViewRotationPivot);
			// Item 0 is the centre entry that UpdateStereoData puts first, so selecting it and
			// resetting the index to -1 keep combo box and pivot in agreement; an empty array
			// would make the SelectedIndex assignment throw.
			viewRotationPivotCmbBox.Items.Clear();
			viewRotationPivotCmbBox.Items.AddRange(componentNames.Cast<object>().ToArray());
			viewRotationPivotCmbBox.SelectedIndex = 0;
			_viewRotationPivotIndex = -1;  
		}

		/// <summary>
		/// Copies point probes into overlay nodes by index: node i shows pointProbes[i], named
		/// after probeInfo[i].Name.
		/// </summary>
		private void UpdatePointProbes(IReadOnlyList<ReferencePrimitiveBase> probeInfo, IReadOnlyList<IPoint> pointProbes, List<string> componentNames)
		{
			// Both lists are matched by index, so a length mismatch is rejected before any node is
			// changed.
			if (probeInfo.Count != pointProbes.Count)
			{
				throw new ArgumentException("Input arrays must be of the same length!");
			}

			for (int i = 0; i < pointProbes.Count; i++)
			{
				var refPoint = probeInfo[i];
				var point = pointProbes[i];

				// Adding new (modifying existing) components
				if (i >= _componentsOverlay.Nodes.Count)
				{
					// Names are collected only for components that do not exist yet, and only when
					// the caller passed a list, which UpdateStereoData does on the first update.
					componentNames?.Add(UiStrings.pointProbeStr + " " + refPoint.Name);
				}
				var node = _componentsOverlay.Nodes.AddOrModify(i);

				node.Name = refPoint.Name;
				node.Position = point.Position.ToPointF3D();
				// An invalid position keeps the node but hides it, so indices stay aligned with
				// the input.
				node.Visible = point.Position.IsValid;

				var refDefPt = refPoint as IVectorSelectionInfo;
				var defData = point as IVectorData;
				// A vector is attached only when the reference selects a vector type and the data
				// carries vectors; SingleOrDefault takes the one vector of that type, otherwise
				// the node gets a zero vector.
				node.Vector = refDefPt != null && defData != null ? defData.Vectors.Get(refDefPt.ShownVectorType).SingleOrDefault().ToPointF3D() : new PointF3D();
			}

			// Passed the input count after the loop so the node list is matched to this update's
			// probe count.
			_componentsOverlay.Nodes.TrimExcess(pointProbes.Count);
		}

		/// <summary>
		/// Same index-matched scheme as UpdatePointProbes, applied to two-point line probes.
		/// </summary>
		private void UpdateLineProbes(IReadOnlyList<ReferencePrimitiveBase> lineInfo, IReadOnlyList<ILine> lineProbes, List<string> componentNames)
		{
			if (lineInfo.Count != lineProbes.Count)
			{
				throw new ArgumentException("Input arrays must be of the same length!");
			}

			for (int i = 0; i < lineProbes.Count; i++)
			{
				var refLine = lineInfo[i];
				var line = lineProbes[i];

				// Adding new (modifying existing) components
				if (i >= _componentsOverlay.Lines.Count)
				{
					componentNames?.Add(UiStrings.lineProbeStr + " " + refLine.Name);
				}
				var lineComponent = _componentsOverlay.Lines.AddOrModify(i);

				var ln = line.Line;
				// The name sits on the line when the whole line is valid; otherwise both endpoint
				// nodes carry it. E.g. valid start, invalid end: line unnamed, start node named
				// and visible, end node named but hidden.
				lineComponent.Name = ln.IsValid ? refLine.Name : string.Empty;
				// The line stays visible while at least one endpoint is valid.
				lineComponent.Visible = line.Line.StartPoint.IsValid || line.Line.EndPoint.IsValid;

				lineComponent.StartNode.Name = !ln.IsValid ? refLine.Name : string.Empty;
				lineComponent.StartNode.Position = line.Line.StartPoint.ToPointF3D();
				lineComponent.StartNode.Visible = line.Line.StartPoint.IsValid;

				lineComponent.EndNode.Name = !ln.IsValid ? refLine.Name : string.Empty;
				lineComponent.EndNode.Position = line.Line.EndPoint.ToPointF3D();
				lineComponent.EndNode.Visible = line.Line.EndPoint.IsValid;
			}

			_componentsOverlay.Lines.TrimExcess(lineProbes.Count);
		}

		/// <summary>
		/// Handles chain and polyline probes alike: each becomes a polyline component with start,
		/// end and divider nodes, and its name is placed on exactly one node.
		/// </summary>
		private void UpdateDividedLineProbes(ReferencePrimitiveBase[] dividedLineInfo,
			IDividedLine[] dividedLineProbes, List<string> componentNames)
		{
			if (dividedLineInfo.Length != dividedLineProbes.Length)
			{
				throw new ArgumentException("Input arrays must be of the same length!");
			}

			for (int j = 0; j < dividedLineProbes.Length; j++)
			{
				var refDLine = dividedLineInfo[j];
				var dline = dividedLineProbes[j];

				// Adding new (modifying existing) components
				if (j >= _componentsOverlay.Polylines.Count)
				{
					componentNames?.Add(UiStrings.polylineProbeStr + " " + refDLine.Name);
				}
				var polyline = _componentsOverlay.Polylines.AddOrModify(j);

				// -1 when no divider is valid; used below to move the name off an invalid start
				// point.
				int firstValidDividerIndex = dline.Dividers.IndexOfFirst(d => d.IsValid, 0);

				// References that are not IReferencePolyline count as having dependent segments.
				bool areSegmentsIndependent = refDLine is IReferencePolyline refPolyline && refPolyline.AreSegmentsIndependent;
				// Visible if any of its points is valid.
				polyline.Visible = dline.Line.StartPoint.IsValid || dline.Line.EndPoint.IsValid || dline.Dividers.Any(item => item.IsValid);
				polyline.StartNode.Name = refDLine.Name;
				polyline.StartNode.Position = dline.Line.StartPoint.ToPointF3D();
				polyline.StartNode.Visible = dline.Line.StartPoint.IsValid;

				// Name order: start node when valid, else the first valid divider, else this end
				// node. E.g. invalid start with dividers [invalid, valid]: divider 1 is named and
				// the end node is not.
				polyline.EndNode.Name = !dline.Line.StartPoint.IsValid && firstValidDividerIndex == -1 ? refDLine.Name : string.Empty;
				polyline.EndNode.Position = dline.Line.EndPoint.ToPointF3D();
				polyline.EndNode.Visible = dline.Line.EndPoint.IsValid;

				for (int i = 0; i < dline.Dividers.Length; ++i)
				{
					var divider = dline.Dividers[i];
					bool newNode = i >= polyline.DividerNodes.Count;
					var divderNode = polyline.DividerNodes.AddOrModify(i);
					// Only newly created divider nodes are halved in size, so sizes on existing
					// nodes are kept.
					if (newNode) divderNode.Size = NodeComponent.DefaultSize * 0.5f;
					divderNode.Name = !dline.Line.StartPoint.IsValid && firstValidDividerIndex == i ? refDLine.Name : string.Empty;
					divderNode.Position = divider.ToPointF3D();
					divderNode.Visible = divider.IsValid;
				}
				polyline.DividerNodes.TrimExcess(dline.Dividers.Length);

				// N dividers split the line into N+1 segments, e.g. 2 dividers give labels for ids
				// 0, 1 and 2; dependent segments get no labels.
				var nSegments = dline.Dividers.Length + 1;
				polyline.DivisionLabels = areSegmentsIndependent ? Enumerable.Range(0, nSegments).Select(StringExtensions.GenerateLabelFromId).ToArray() : null;

			}
			_componentsOverlay.Polylines.TrimExcess(dividedLineProbes.Length);
		}

		/// <summary>
		/// Copies each surface into an outer polygon: triangle indices come from the reference
		/// surface, vertex positions from the deformed data.
		/// </summary>
		private void UpdateSurfaceAreas(ReferenceSurface[] surfaceInfo, DeformedSurface[] surfaceAreas, List<string> componentNames)
		{
			if (surfaceInfo.Length != surfaceAreas.Length)
			{
				throw new ArgumentException("Input arrays must be of the same length!");
			}

			for (int i = 0; i < surfaceAreas.Length; i++)
			{
				var refSurface = surfaceInfo[i];
				var surface = surfaceAreas[i];

				// Adding new (modifying existing) components
				if (i >= _componentsOverlay.OuterPolys.Count)
				{
					componentNames?.Add(UiStrings.surfaceStr + " " + refSurface.Name);
				}
				var outerPoly = _componentsOverlay.OuterPolys.AddOrModify(i);

				outerPoly.Name = refSurface.Name;

				// Triangles are filtered against per-vertex validity, then flattened to three
				// indices each, e.g. kept triangles (0,1,2) and (2,1,3) become [0,1,2,2,1,3].
				bool[] vertexValidities = surface.Vertices.Select(v => v.IsValid).ToArray();
				var indicesP = refSurface.GetOrComputeTriangles().FilterTriangles(vertexValidities);
				var indices = indicesP.SelectMany(t => new uint[] { (uint)t.X, (uint)t.Y, (uint)t.Z }).ToArray();
				outerPoly.SetIndices(indices);
				// Starts hidden and becomes visible as soon as any vertex is valid.
				outerPoly.Visible = false;

				for (int j = 0; j < surface.Vertices.Count; ++j)
				{
					var node = outerPoly.Nodes.AddOrModify(j);
					var vtx = surface.Vertices[j];
					node.Position = vtx.ToPointF3D();
					node.Visible = vtx.IsValid;
					outerPoly.Visible |= vtx.IsValid;
				}
				outerPoly.Nodes.TrimExcess(surface.Vertices.Count);

				// Displacement vectors are primary and strain vectors secondary; when vectors are
				// hidden, empty arrays replace any vectors set by an earlier update.
				if (!refSurface.HideVectors)
				{
					outerPoly.SetPrimaryVectors(surface.Vectors.Get(GraphDataValueType.Displacement).Select(item => item.ToPointF3D()).ToArray());
					outerPoly.SetSecondaryVectors(surface.Vectors.Get(GraphDataValueType.Strain).Select(item => item.ToPointF3D()).ToArray());
				}
				else
				{
					outerPoly.SetPrimaryVectors(new PointF3D[] {});
					outerPoly.SetSecondaryVectors(new PointF3D[] {});
				}
			}
			_componentsOverlay.OuterPolys.TrimExcess(surfaceAreas.Length);
		}

		/// <summary>
		/// Rebuilds the grid-area components: colour scale, one inner polygon per sector (or a
		/// single one), the sphere and the section paths.
		/// </summary>
		private void UpdateGridArea(ReferenceGridArea gridInfo, DeformedGridArea gridData, List<string> componentNames)
		{
			// Null info, null data or zero grid points all count as no grid; the grid-related menu
			// entries follow this flag.
			bool validData = gridInfo != null && gridData != null && gridData.GridPoints.Length > 0;
			_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.HideColorMap).Enabled = validData;
			_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.HideColorScale).Enabled = validData;
			_graph3DContextMenu.GetComboBoxOrNull(Graph3DContextMenuComboBoxType.DisplayedValue).Enabled = validData;

			if (!validData)
			{
				// Inner polygons are disposed before clearing; spheres and section lines are only
				// cleared.
				_componentsOverlay.InnerPolys.ForEach(item => item.Dispose());
				_componentsOverlay.InnerPolys.Clear();
				_componentsOverlay.Spheres.Clear();
				_sectionsOverlay.Lines.Clear();
				return;
			}

			_graph3DContextMenu.UpdateDisplayedValueItems(gridInfo);

			if (_componentsOverlay.InnerPolys.Count == 0)
			{
				// The grid name is offered as a pivot only while no inner polygon exists yet, and
				// only when a name list was passed.
				componentNames?.Add(gridInfo.Name);
			}

			var allPositions = gridData.GridPoints;
			var validityFlags = gridData.GridPoints.Select(item => item.IsValid).ToArray();
			var values = gridData.Values.Get(gridInfo.DisplayedDataType);
			// Must be set before UpdateColorScale, which reads it for the HUD visibility.
			_valuesPresent = values.Length > 0;
			string dataTitle = gridInfo.Name + ": " + gridInfo.DisplayedDataDescription;
			var rangeType = gridInfo.SelectedRangeTypes.Get(gridInfo.DisplayedDataType);
			var minResolution = _presenter.Value.Get3DAreaMinScaleLength(gridInfo.DisplayedDataType);
			var globalRange = gridInfo.GlobalRanges.Get(gridInfo.DisplayedDataType);
			var customRange = gridInfo.CustomRanges.Get(gridInfo.DisplayedDataType);
			// The HUD is filled first because UpdateInnerPolygon copies its min/max for the
			// selected range type.
			UpdateColorScale(values, dataTitle, rangeType, minResolution, globalRange, customRange);

			// We need to separately link values and validity
			bool[] triangleVertexValidities = values.Length > 0 ? validityFlags.Zip(values, (flag, v) => flag && v.HasValue).ToArray() : validityFlags;
			// A grid vertex takes part in triangles only if its position is valid and, when values
			// exist, its value is non-null; Zip stops at the shorter array. Each triangle group is
			// then filtered and flattened to uint triples of global grid-point indices.
			var unfilteredGroupedIndices = gridData.GroupedTriangles.Select(item => item.FilterTriangles(triangleVertexValidities).SelectMany(t => new uint[] { (uint)t.X, (uint)t.Y, (uint)t.Z }).ToArray()).ToArray();
			// With vectors hidden an empty array is passed, which UpdateInnerPolygon turns into an
			// empty vector set.
			var vectors = !gridInfo.HideVectors ? gridData.Vectors.Get(gridInfo.DisplayedDataType) : new DoublePoint[0];
			bool vectorsBidirectional = GraphDataValueTypeExtensions.ValueTypesWithBidirectionalVectors.Contains(gridInfo.DisplayedDataType);

			// Multiple grid areas
			if (gridInfo.SectorsIndependent)
			{
				// Sectors occupy consecutive runs of grid points; startPos walks through them,
				// e.g. SectorLengths [4,6] gives sector 0 points 0–3 and sector 1 points 4–9.
				int startPos = 0;
				int nSectors = gridInfo.SectorLengths.Length;
				for (int i = 0; i < nSectors; ++i)
				{
					int sectorLength = gridInfo.SectorLengths[i];
					// Each sector polygon is named from its index.
					string sectorName = i.GenerateLabelFromId();

					UpdateInnerPolygon(i, sectorName, allPositions, validityFlags, values, gridInfo.SelectedGridPointIds,
						unfilteredGroupedIndices, vectors, gridInfo.VectorVisibilityFlags, vectorsBidirectional,
						startPos, sectorLength);

					startPos += sectorLength;
				}
				// The inner polygon list is matched to the sector count.
				_componentsOverlay.InnerPolys.TrimExcess(nSectors);
			}
			// Single grid area
			else
			{
				UpdateInnerPolygon(0, string.Empty, allPositions, validityFlags, values, gridInfo.SelectedGridPointIds,
					unfilteredGroupedIndices, vectors, gridInfo.VectorVisibilityFlags, vectorsBidirectional,
					0, allPositions.Length);
				// An unsplit grid uses exactly one inner polygon at index 0.
				_componentsOverlay.InnerPolys.TrimExcess(1);
			}
			// The grid data also serves as the sphere source through ISphere.
			UpdateSphere(gridData);
			UpdatePaths(gridInfo.SelectedPaths, gridData);
		}

		/// <summary>
		/// Loads the HUD with title, visibility and three candidate ranges; UpdateInnerPolygon
		/// later picks one of them by RangeType.
		/// </summary>
		void UpdateColorScale(double?[] localValues, string title, DataRangeType rangeType, RangeF minResolution, RangeF globalRange, RangeF customRange)
		{
			_colorScaleHud.Title = title.ReplaceCanvasUnfriendlyCharacters();
			// Shown only when the user has not hidden it, the displayed type has values, and areas
			// (not surfaces) are on screen.
			_colorScaleHud.Visible = !_hideColorScale && _valuesPresent && _polygonVisibility == PolygonVisibilityType.AreasOnly;
			// Cast by numeric value, so the two enums must keep matching members.
			_colorScaleHud.RangeType = (ScaleRangeType)rangeType;
			// The global range is widened to cover at least minResolution, e.g. minResolution
			// [-0.5, 0.5] with global [0.1, 0.3] gives [-0.5, 0.5].
			_colorScaleHud.GlobalMin = Math.Min(minResolution.Min, globalRange.Min);
			_colorScaleHud.GlobalMax = Math.Max(minResolution.Max, globalRange.Max);
			// Min and Max over nullable doubles skip nulls; an empty or all-null array yields
			// null, which becomes 0, so the local range is then 0..0.
			_colorScaleHud.LocalMin = (float)localValues.DefaultIfEmpty().Min().GetValueOrDefault();
			_colorScaleHud.LocalMax = (float)localValues.DefaultIfEmpty().Max().GetValueOrDefault();
			_colorScaleHud.MinValue = customRange.Min;
			_colorScaleHud.MaxValue = customRange.Max;
		}

		private void UpdateInnerPolygon(int polygonIndex, string polygonName, DoublePoint[] gridPoints, bool[] validityFlags, double?[] values, 
			ICollection<int> selectedGridPointIds, uint[][] indexGroups, DoublePoint[] vectors, bool[] vectorVisibilityFlags, bool vectorsBidirectional, 
			int dataStart, int dataLength)
		{

			// polygonIndex is the sector index; nodes are addressed locally, so global point j
			// becomes node j - dataStart.
			var innerPoly = _componentsOverlay.InnerPolys.AddOrModify(polygonIndex);

			innerPoly.Name = polygonName;
			innerPoly.Visible = false;

			for (int j = dataStart; j < (dataStart + dataLength); ++j)
			{
				var node = innerPoly.Nodes.AddOrModify(j - dataStart);
				node.Position = gridPoints[j].ToPointF3D();
				// A node is visible only with a valid position and a non-null value; when the
				// values array is empty every node is hidden, and so is the polygon.
				node.Visible = validityFlags[j] && j < values.Length && values[j].HasValue;
				// Missing values are stored as float.MinValue.
				node.Value = j < values.Length ? (float)values[j].GetValueOrDefault(float.MinValue) : float.MinValue;

				// Selection ids are global grid-point indices, and the label is built from the
				// global index j, not the local node index.
				if (selectedGridPointIds.Contains(j))
				{
					node.Name = j.GenerateLabelFromId();
					node.IsSelected = true;
				}
				else
				{
					node.Name = string.Empty;
					node.IsSelected = false;
				}

				innerPoly.Visible |= node.Visible;
			}
			innerPoly.Nodes.TrimExcess(dataLength);

			// Relies on UpdateColorScale having run for this update; an unknown range type throws.
			switch (_colorScaleHud.RangeType)
			{
				case ScaleRangeType.Global:
					innerPoly.MinValue = _colorScaleHud.GlobalMin;
					innerPoly.MaxValue = _colorScaleHud.GlobalMax;
					break;
				case ScaleRangeType.Local:
					innerPoly.MinValue = _colorScaleHud.LocalMin;
					innerPoly.MaxValue = _colorScaleHud.LocalMax;
					break;
				case ScaleRangeType.Custom:
					innerPoly.MinValue = _colorScaleHud.MinValue;
					innerPoly.MaxValue = _colorScaleHud.MaxValue;
					break;
				default:
					throw new NotSupportedException("RangeType");
			}

			// Each group's global indices are cut to this sector and rebased; SkipWhile/TakeWhile
			// keep one contiguous run, so the sector's indices must form an unbroken run in each
			// group. E.g. dataStart 4, length 6 and group [0,1,2,4,5,6,10,11,12] give [0,1,2].
			var fixedGroupedIndices = indexGroups.Select(indices => indices.SkipWhile(item => item < dataStart).TakeWhile(item => item < dataStart + dataLength).Select(item => item - (uint)dataStart).ToArray()).ToArray();
			innerPoly.SetIndexGroups(fixedGroupedIndices);

			if (vectors.Length != 0)
			{
				// Vectors are sliced to the sector; flags are looked up by global index id +
				// dataStart, and hidden vectors become zero vectors so positions stay aligned with
				// the nodes.
				var rawVectors = vectors.Skip(dataStart).Take(dataLength).Select((item, id) => vectorVisibilityFlags[id + dataStart] ? item.ToPointF3D() : new PointF3D()).ToArray();
				innerPoly.SetPrimaryVectors(rawVectors);
			}
			else
			{
				innerPoly.SetPrimaryVectors(new PointF3D[0]);
			}
			innerPoly.VectorsBidirectional = vectorsBidirectional;
		}

		private void UpdateSphere(ISphere sphereData)
		{
			// Only one sphere is used, always at index 0.
			var sphere = _componentsOverlay.Spheres.AddOrModify(0);
			sphere.Visible = sphereData.Sphere.IsValid;
			sphere.Radius = (float)sphereData.Sphere.Radius;
			sphere.SetCenter(sphereData.Sphere.Center.ToPointF3D());
		}

		private void UpdatePaths(IList<ISelectedPath> paths, DeformedGridArea gridData)
		{
			// Section lines live in their own overlay, separate from the components.
			_sectionsOverlay.ShowSectionLines(paths, gridData);
		}

		/// <summary>
		/// Two flags choose among four appearances: textured when all frames were present and
		/// textures are not hidden, solid otherwise; wireframe when the colour map is hidden,
		/// surface otherwise.
		/// </summary>
		private void UpdateInnerPolygonAppearance()
		{
			InnerPolygonAppearanceType appearance;
			if (_framesValid && !_hideTextures)
			{
				appearance = _hideColorMap ? InnerPolygonAppearanceType.WireframeTexture : InnerPolygonAppearanceType.SurfaceTexture;
			}
			else
			{
				appearance = _hideColorMap ? InnerPolygonAppearanceType.WireframeSolid : InnerPolygonAppearanceType.SurfaceSolid;
			}

			foreach (var innerPoly in _componentsOverlay.InnerPolys)
			{
				innerPoly.Appearance = appearance;
			}
		}

		#endregion Methods

		#region IGraph3DPanelView Members

		/// <summary>
		/// Explicit implementation mapping the view interface's Enabled onto the control's own
		/// property.
		/// </summary>
		bool IView.Enabled
		{
			get => Enabled;
			set => Enabled = value;
		}

		public void SetVideoSavingEnabled(bool value)
		{
			// With no Link set, the null-conditional skips the call and nothing changes; the same
			// holds for the other view methods below.
			Link?.RunBlocking(() =>
			{
				// Saving stays disabled while the overlay has no components, even if the caller
				// allows it.
				_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.SaveVideoSequence).Enabled = value && _componentsOverlay.Components.Any();
			});
		}

		public void SetStopVideoVisible(bool visible)
		{
			Link?.RunBlocking(() =>
			{
				// Save and Stop are shown alternately, never both.
				_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.SaveVideoSequence).Visible = !visible;
				_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.StopVideoSequence).Visible = visible;
			});
		}

		public void ClearEverything()
		{
			Link?.RunBlocking(() =>
			{
				_axesOverlay.Visible = false;
				_logoOverlay.Visible = true;
				// Components are disposed first, then each typed list is cleared, returning the
				// panel to its empty, logo-only state.
				_componentsOverlay.Components.ForEach(item => item.Dispose());
				_componentsOverlay.Nodes.Clear();
				_componentsOverlay.Lines.Clear();
				_componentsOverlay.Polylines.Clear();
				_componentsOverlay.InnerPolys.Clear();
				_componentsOverlay.OuterPolys.Clear();
				_componentsOverlay.Spheres.Clear();
				_sectionsOverlay.Lines.Clear();
				_graph3DContextMenu.GetComboBoxOrNull(Graph3DContextMenuComboBoxType.ViewRotationPivot).Items.Clear();
				_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.HideColorMap).Enabled = false;
				_graph3DContextMenu.GetMenuItemOrNull(Graph3DContextMenuActionType.HideColorScale).Enabled = false;
				_graph3DContextMenu.GetComboBoxOrNull(Graph3DContextMenuComboBoxType.DisplayedValue).Enabled = false;

				// Resetting _valuesPresent also keeps later colour-map and colour-scale toggles
				// from forcing a redraw.
				_colorScaleHud.Visible = _valuesPresent = false;
				// None disables the surfaces/areas menu item.
				SetPolygonVisibility(PolygonVisibilityType.None);

				// The pivot falls back to the centre, matching the emptied combo box.
				_viewRotationPivotIndex = -1;
				_openGLCanvas3D.DisableBoundingBoxExpansion();
				_openGLCanvas3D.DisableOnDemandBBComputation();
				_openGLCanvas3D.ResetViewToXYPlane();
				_openGLCanvas3D.RefreshWindow();
			});
		}

		public void UpdateStereoData(ReferenceTrackedData info, RealTrackedData data, bool isReference, bool refreshCanvas)
		{
			Link?.RunBlocking(() =>
			{
				// The first update is detected by an empty overlay, so after ClearEverything the
				// next call counts as first again.
				bool firstUpdate = !_componentsOverlay.Components.Any();
				// Only the first update collects pivot names, starting with the centre entry that
				// combo index 0 and pivot index -1 refer to.
				List<string> componentNames = firstUpdate ? new List<string> { UiStrings.centerOfGraphStr } : null;

				// Calibration probes, when present, replace ordinary point probes and point
				// groups; otherwise probes then groups are concatenated in the same order on both
				// sides, keeping reference and data aligned by index.
				if (info.GetCalibrationProbes().Length == 0)
				{
					var refPoints = info.GetPointProbes().OfType<ReferencePrimitiveBase>().Concat(info.GetPointGroups()).ToArray();
					var points = data.GetPointProbes().OfType<IPoint>().Concat(data.GetPointGroups()).ToArray();
					UpdatePointProbes(refPoints, points, componentNames);
				}
				else UpdatePointProbes(info.GetCalibrationProbes(), data.GetCalibrationProbes(), componentNames);

				// Line probes follow the same rule with calibration lines.
				if (info.GetCalibrationLines().Length == 0) UpdateLineProbes(info.GetLineProbes(), data.GetLineProbes(), componentNames);
				else UpdateLineProbes(info.GetCalibrationLines(), data.GetCalibrationLines(), componentNames);


				// Chains come before polylines on both sides so the two arrays match index for
				// index.
				var refDLines = info.GetChainProbes().OfType<ReferencePrimitiveBase>().Concat(info.GetPolylineProbes()).ToArray();
				var dLineProbes = data.GetChainProbes().OfType<IDividedLine>().Concat(data.GetPolylineProbes()).ToArray();
				UpdateDividedLineProbes(refDLines, dLineProbes, componentNames);

				// Through this call order the pivot names are listed as points, lines, polylines,
				// surfaces, then the grid.
				UpdateSurfaceAreas(info.GetSurfaces(), data.GetSurfaces(), componentNames);
				var arrayOfReferencesToCache = info.GetGridArea();
				var arrayOfGridDataToCache = data.GetGridArea();
				UpdateGridArea(arrayOfReferencesToCache, arrayOfGridDataToCache, componentNames);

				// Reference updates and the first update set the overlay to None and mark the
				// current geometry as reference; SetPolygonVisibility below then sets the final
				// visibility.
				if (firstUpdate || isReference)
				{
					_componentsOverlay.PolygonVisibility = PolygonVisibilityType.None;
					_componentsOverlay.SetAsReference();
				}

				if (firstUpdate)
				{
					_axesOverlay.Visible = true;
					_logoOverlay.Visible = false;
					// componentNames is non-null here because firstUpdate created it.
					RepopulateViewRotationPivotCmbBox(componentNames.ToArray());
					_openGLCanvas3D.CenterRotationPivot();
					_openGLCanvas3D.EnableBoundingBoxExpansionAndReset();
					// A valid bounding box stored in the presenter replaces the reset box;
					// RectangleF3D takes origin and size, e.g. TopLeft x 1 with width 4 gives X 1,
					// SizeX 4.
					var bb = _presenter.Value.StoredBoundingBox;
					if (bb.IsValid)
						_openGLCanvas3D.BoundingBox = new RectangleF3D(bb.TopLeft.ToPointF3D(), new PointF3D((float)(bb.Width), (float)(bb.Height), (float)(bb.Depth)));
				}
				RefreshViewRotationPivot();
				// The user's surfaces/areas choice applies only when both outer and inner polygons
				// exist; otherwise None is used.
				SetPolygonVisibility(_componentsOverlay.OuterPolys.Count > 0 && _componentsOverlay.InnerPolys.Count > 0 ? _polygonVisibility : PolygonVisibilityType.None);

				_openGLCanvas3D.EnableOnDemandBBComputationAndRecomputeBoundingBox();
				var bbr = _openGLCanvas3D.BoundingBox;
				// Stored as two corners, origin and origin plus size, e.g. X 1 and SizeX 4 give
				// corner x values 1 and 5.
				_presenter.Value.StoredBoundingBox = new DoubleRectangle(new DoublePoint(bbr.X, bbr.Y, bbr.Z), new DoublePoint(bbr.X + bbr.SizeX, bbr.Y + bbr.SizeY, bbr.Z + bbr.SizeZ));

				if (firstUpdate)
				{
					// On the first update the view is reset only after the bounding box has been
					// recomputed.
					_openGLCanvas3D.ResetViewToXYPlane();
				}

				if (refreshCanvas)
				{
					_openGLCanvas3D.RefreshWindow();
				}
			});
		}

		public void UpdateTextureData(ReferenceTrackedData[] referenceData, ImageTrackedData[] imageData, CameraFrameData[] frames)
		{
			// Arguments are checked before RunBlocking, so these exceptions reach the caller
			// directly; the three arrays are matched by index, one entry per dataset.
			if (referenceData == null) throw new ArgumentNullException("referenceData");
			if (imageData == null) throw new ArgumentNullException("imageData");
			if (frames == null) throw new ArgumentNullException("frames");

			if (referenceData.Length != imageData.Length) throw new ArgumentException("Lengths of referenceData and imageData must match!");
			if (referenceData.Length != frames.Length) throw new ArgumentException("Lengths of referenceData and frames must match!");

			Link?.RunBlocking(() =>
			{
				// Any null frame switches surfaces and grid areas to solid colour through
				// OverrideColor and UpdateInnerPolygonAppearance.
				_framesValid = frames.All(item => item != null);

				// Surfaces are textured before grid areas, and the appearance is updated last so
				// it sees the new _framesValid.
				UpdateSurfaceTextureData(imageData, frames);
				UpdateGridAreaTextureData(referenceData, imageData, frames);

				UpdateInnerPolygonAppearance();
				_openGLCanvas3D.RefreshWindow();
			});
		}

		private void UpdateSurfaceTextureData(ImageTrackedData[] imageData, CameraFrameData[] frames)
		{
			var surfaces = imageData.Select(item => item.GetSurfaces()).ToArray();
			OuterPolygon outerPoly;
			DeformedSurface surface;
			int frameId;
			CameraFrameData frame;
			for (int i = 0; i < _componentsOverlay.OuterPolys.Count; ++i)
			{
				// For surface i, the dataset in which it has the most valid vertices supplies the
				// texture; the item and its position pick the surface and frame. E.g. 120 valid
				// vertices in dataset 0 and 150 in dataset 1 pick frames[1]. Every dataset needs
				// at least OuterPolys.Count surfaces.
				var maxPointsPerSurface = surfaces.IndexMaxBy(item => item[i].Vertices.Count(pt => pt.IsValid));
				surface = maxPointsPerSurface.Item1[i];
				frameId = maxPointsPerSurface.Item2;
				frame = frames[frameId];
				outerPoly = _componentsOverlay.OuterPolys[i];
				// The polygon's current texture is passed in along with the frame.
				outerPoly.ImageTexture = OpenGLCanvasHelper.GetOrUpdateTexture(frame, outerPoly.ImageTexture);
				outerPoly.OverrideColor = !_framesValid || _hideTextures ? SurfaceSolidColor : Color.Empty;

				for (int j = 0; j < surface.Vertices.Count; ++j)
				{
					var node = outerPoly.Nodes.AddOrModify(j);
					// UVs are pixel coordinates divided by frame size, e.g. x 320 on a
					// 640-pixel-wide frame gives u 0.5; invalid vertices or a null frame get
					// (0,0).
					node.UVs = surface.Vertices.Count > j && surface.Vertices[j].IsValid && frame != null
						? new PointF((float)(surface.Vertices[j].X / frame.Width), (float)(surface.Vertices[j].Y / frame.Height))
						: new PointF();
				}
			}
		}

		private void UpdateGridAreaTextureData(ReferenceTrackedData[] referenceData, ImageTrackedData[] imageData, CameraFrameData[] frames)
		{
			var gridAreasInfo = referenceData.Select(item => item.GetGridArea()).ToArray();
			var gridAreasData = imageData.Select(item => item.GetGridArea()).ToArray();

			// Counts only datasets that pass the null check and selects the texture slot on each
			// inner polygon.
			int innerPolygonIndex = 0;
			foreach (var innerPoly in _componentsOverlay.InnerPolys)
			{
				foreach (var node in innerPoly.Nodes)
				{
					// All UVs are cleared first so nodes without a valid point in any dataset end
					// at (0,0).
					node.UVs = new PointF();
				}
			}

			for (int gridAreaIndex = 0; gridAreaIndex < gridAreasInfo.Length; ++gridAreaIndex)
			{
				var gridAreaInfo = gridAreasInfo[gridAreaIndex];
				var gridAreaData = gridAreasData[gridAreaIndex];
				var frame = frames[gridAreaIndex];
				// A dataset missing its reference grid, grid data or frame is skipped without
				// using a texture slot.
				if (gridAreaInfo == null || gridAreaData == null || frame == null)
					continue;

				int accumulatedNodesWithinPolygon = 0;
				foreach (var innerPoly in _componentsOverlay.InnerPolys)
				{
					innerPoly.SetImageTexture(OpenGLCanvasHelper.GetOrUpdateTexture(frame, innerPoly.ImageTextures[innerPolygonIndex]), innerPolygonIndex);
					for (int nodeIndex = 0; nodeIndex < innerPoly.Nodes.Count; ++nodeIndex)
					{
						var node = innerPoly.Nodes[nodeIndex];
						// Nodes are stored per sector polygon; adding the node counts of earlier
						// polygons maps back to the global grid index, e.g. with sectors of 4 and
						// 6 nodes, node 2 of the second polygon is grid point 6. This relies on
						// InnerPolys keeping the sector order from UpdateGridArea.
						var combinedIndex = nodeIndex + accumulatedNodesWithinPolygon;
						// The point must be valid in both the reference grid and this dataset's
						// grid; the length checks leave UVs unset for a shorter grid.
						bool valueIsValid = gridAreaInfo.GridPoints.Length > combinedIndex && gridAreaInfo.GridPoints[combinedIndex].IsValid;
						bool positionIsValid = (gridAreaData.GridPoints.Length > combinedIndex) && gridAreaData.GridPoints[combinedIndex].IsValid;
						if (valueIsValid && positionIsValid)
						{
							node.UVs = new PointF((float)(gridAreaData.GridPoints[combinedIndex].X / frame.Width), (float)(gridAreaData.GridPoints[combinedIndex].Y / frame.Height));
						}
					}
					accumulatedNodesWithinPolygon += innerPoly.Nodes.Count;
				}

				innerPolygonIndex++;
			}
		}

		public void SetColorScheme(uint[] colorScale)
		{
			Link?.RunBlocking(() =>
			{
				// One texture is shared by the overlay and the HUD so area colours and the scale
				// legend match.
				var colorScaleTexture = OpenGLCanvasHelper.GetColorScaleTexture(colorScale);
				_componentsOverlay.ColorScaleTexture = colorScaleTexture;
				_colorScaleHud.ColorScaleTexture = colorScaleTexture;
			});
		}

		public void SetVectorMultiplier(float vectorMultiplier, bool refreshCanvas)
		{
			Link?.RunBlocking(() =>
			{
				_openGLCanvas3D.VectorMultiplier = vectorMultiplier;
				if (refreshCanvas)
				{
					_openGLCanvas3D.RefreshWindow();
				}
			});
		}

		public void SetCoordinateSystemOriginShown(bool shown)
		{
			Link?.RunBlocking(() =>
			{
				_axesOverlay.AxesLockedAtZero = shown;
				_openGLCanvas3D.RefreshWindow();
			});
		}

		/// <summary>
		/// Read straight from the canvas without going through Link.
		/// </summary>
		public Size GetDisplayedImageSize => _openGLCanvas3D.GetCapturedAoi().Size;

		public Bitmap AcquireDisplayedImage(bool includeAlphaChannelToRgb)
		{
			// Stays null when no Link is set or the canvas returns no image; the caller owns the
			// returned bitmap.
			Bitmap image = null;
			Link?.RunBlocking(() =>
			{
				image = _openGLCanvas3D.GetDisplayedImage(includeAlphaChannelToRgb);
			});
			return image;
		}

		#endregion IGraph3DPanelView Members

		#region Callbacks

		void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				// Items are told apart by type and then by their Tag enum; items of other types
				// are ignored, while a wrong Tag throws.
				switch (e.ClickedItem)
				{
					case ToolStripMenuItem menuItem:
						if (!(menuItem.Tag is Graph3DContextMenuActionType)) throw new System.ComponentModel.InvalidEnumArgumentException("Unknown menu type.");
						switch ((Graph3DContextMenuActionType)menuItem.Tag)
						{
							case Graph3DContextMenuActionType.LockRotationPivot:
								// Each toggle flips the menu check mark, then changes the matching
								// canvas or panel state.
								menuItem.Checked = !menuItem.Checked;
								_openGLCanvas3D.LockRotationPivot(menuItem.Checked);
								// While the pivot is locked, choosing another pivot is disabled.
								_graph3DContextMenu.GetComboBoxOrNull(Graph3DContextMenuComboBoxType.ViewRotationPivot).Enabled = !menuItem.Checked;
								RefreshViewRotationPivot();
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.CopyGraphToClipboard:
								// The bitmap is disposed after copying; copy: true keeps the
								// clipboard data after the application exits.
								using (var image = _openGLCanvas3D.GetDisplayedImage(true))
								{
									if (image != null)
									{
										Clipboard.SetDataObject(image, copy: true);
									}
								}
								break;
							case Graph3DContextMenuActionType.SaveGraphAs:
								// The menu is closed before the modal dialog opens.
								ContextMenuStrip.Close();
								if (_saveGraphAsFile.ShowDialog() == DialogResult.OK)
								{
									using (var image = _openGLCanvas3D.GetDisplayedImage(true))
									{
										// return leaves only the handler lambda, skipping the save
										// when no image is captured.
										if (image == null) return;
										image.Save(_saveGraphAsFile.FileName);
									}
								}
								break;
							case Graph3DContextMenuActionType.SaveVideoSequence:
								ContextMenuStrip.Close();
								_presenter.Value.SaveVideoSequence();
								break;
							case Graph3DContextMenuActionType.StopVideoSequence:
								_presenter.Value.StopVideoSequence();
								break;
							case Graph3DContextMenuActionType.OrthographicProjection:
								menuItem.Checked = !menuItem.Checked;
								_openGLCanvas3D.Ortho = !_openGLCanvas3D.Ortho;
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.InvertColors:
								menuItem.Checked = !menuItem.Checked;
								_openGLCanvas3D.InvertColors = !_openGLCanvas3D.InvertColors;
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.HideLabels:
								menuItem.Checked = !menuItem.Checked;
								_openGLCanvas3D.HideLabels = !_openGLCanvas3D.HideLabels;
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.HideTextures:
								menuItem.Checked = !menuItem.Checked;
								_hideTextures = !_hideTextures;
								// Same override rule as UpdateSurfaceTextureData, re-applied to
								// all existing outer polygons.
								_componentsOverlay.OuterPolys.ForEach((poly) => { poly.OverrideColor = !_framesValid || _hideTextures ? SurfaceSolidColor : Color.Empty; });
								UpdateInnerPolygonAppearance();
								// Redraws only when there is a polygon whose look can change.
								if (_componentsOverlay.OuterPolys.Count > 0 || _componentsOverlay.InnerPolys.Count > 0)
								{
									_openGLCanvas3D.RefreshWindow();
								}
								break;
							case Graph3DContextMenuActionType.HideColorMap:
								menuItem.Checked = !menuItem.Checked;
								_hideColorMap = !_hideColorMap;
								UpdateInnerPolygonAppearance();
								// The colour map matters only when values exist, so there is no
								// redraw otherwise.
								if (_valuesPresent)
								{
									_openGLCanvas3D.RefreshWindow();
								}
								break;
							case Graph3DContextMenuActionType.HideColorScale:
								menuItem.Checked = !menuItem.Checked;
								_hideColorScale = !_hideColorScale;
								// Same visibility rule as UpdateColorScale.
								_colorScaleHud.Visible = !_hideColorScale && _valuesPresent && _polygonVisibility == PolygonVisibilityType.AreasOnly;
								if (_valuesPresent)
								{
									_openGLCanvas3D.RefreshWindow();
								}
								break;
							case Graph3DContextMenuActionType.AlignRotationToXAxis:
								// Aligning to the X axis shows the YZ plane, and likewise Y shows
								// XZ and Z shows XY.
								_openGLCanvas3D.ResetViewToYZPlane();
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.AlignRotationToYAxis:
								_openGLCanvas3D.ResetViewToXZPlane();
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.AlignRotationToZAxis:
								_openGLCanvas3D.ResetViewToXYPlane();
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuActionType.ViewSurfacesSlashAreas:
								// Switches between the two states; in any other state (e.g. None)
								// nothing changes but the canvas is still redrawn. The choice is
								// kept in _polygonVisibility so later data updates reuse it.
								if (_componentsOverlay.PolygonVisibility == PolygonVisibilityType.AreasOnly)
								{
									_polygonVisibility = PolygonVisibilityType.SurfacesOnly;
									SetPolygonVisibility(_polygonVisibility);
								}
								else if (_componentsOverlay.PolygonVisibility == PolygonVisibilityType.SurfacesOnly)
								{
									_polygonVisibility = PolygonVisibilityType.AreasOnly;
									SetPolygonVisibility(_polygonVisibility);
								}
								_openGLCanvas3D.RefreshWindow();
								break;
							default:
								throw new InvalidOperationException("actionType");
						}
						break;
					case ToolStripComboBox cmbBox:
						if (!(cmbBox.Tag is Graph3DContextMenuComboBoxType))
							throw new System.ComponentModel.InvalidEnumArgumentException("Unknown combo box type.");
						switch ((Graph3DContextMenuComboBoxType)cmbBox.Tag)
						{
							case Graph3DContextMenuComboBoxType.ViewRotationPivot:
								// Combo entry 0 is the centre, so entry k selects component k - 1.
								_viewRotationPivotIndex = cmbBox.SelectedIndex - 1;
								RefreshViewRotationPivot();
								_openGLCanvas3D.RefreshWindow();
								break;
							case Graph3DContextMenuComboBoxType.DisplayedValue:
								// The row index picks the value type from DisplayedValueItems; no
								// redraw happens here.
								_presenter.Value.ChangeAreaSelectedData(_graph3DContextMenu.DisplayedValueItems[cmbBox.SelectedIndex]);
								break;
							default:
								throw new InvalidOperationException("cmbType");
						}
						break;
				}
			});
		}

		private void ColorScaleHud_ScaleChanged(object sender, ScaleChangedEventArgs e)
		{
			var customRange = new RangeF(e.MinValue, e.MaxValue);
			// Converts the HUD's range type by numeric value and passes the HUD's min/max as the
			// custom range; the panel itself does not redraw.
			_presenter.Value.ChangeAreaColorScale((DataRangeType)e.RangeType, customRange);
		}

		#endregion Callbacks
	}
}
