/*
 * Draws reference surfaces as colored polygons with node markers on the OpenGL canvas and turns
 * mouse input into edits of the pixel-based reference data. UpdateRenderables rebuilds the
 * polygons from the reference surfaces and tracked renderable polygons, reusing existing entries
 * by index. The RefDataPx.EnteringPrimitive flag links the two mouse handlers. The first left
 * click in entry mode creates a one-vertex surface and sets the flag. Each later click adds a
 * vertex until a click hits the first node, while mouse moves drag the vertex addressed by -1, -1.
 * Shift-clicks delete, node drags move vertices, and right-clicks open the context menu.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Base.Dialogs;
using EvraRen.Utilities;

using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
	#region SurfacesOverlay class

	public sealed class SurfacesOverlay : PrimitivesOverlayBase<MonoAreaOverlay>
	{
		#region SurfacesOverlay() constructor

		public SurfacesOverlay(OpenGLCanvas2D glCanvas)
			: base(glCanvas, PrimitiveType.Surface)
		{
			glCanvas.MouseDown += GlCanvas_MouseDown;
			glCanvas.MouseMove += GlCanvas_MouseMove;

			Overlay.PolygonSelected += Overlay_PolygonSelected;
			Overlay.NodeMoved += Overlay_NodeMoved;
		}

		#endregion

		#region class constants -------------------------------------------------------------------------------------

		/// <summary>
		/// Found colors mark vertices with a valid estimate, not-found colors the rest; the Last
		/// variants color each polygon's last marker.
		/// </summary>
		private static readonly Color FoundColor = Color.Green;
		private static readonly Color FoundLastColor = Color.LimeGreen;
		private static readonly Color FirstColor = Color.Indigo;
		private static readonly Color NotFoundColor = Color.Red;
		private static readonly Color NotFoundLastColor = Color.OrangeRed;

		private static readonly Color PolygonColor = Color.LightGray;

		#endregion

		#region IPrimitivesOverlay<IPrimitivesContextMenu> methods ----------------------------------

		/// <summary>
		/// In 2D the menu gets no value or action types; in 3D only the vectors toggle, Hide and
		/// Delete are offered.
		/// </summary>
		protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.None;
		protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

		protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.None;

		protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.VectorsHidden | ContextMenuActionType.Hide | ContextMenuActionType.Delete;

		#endregion

		protected override MonoAreaOverlay CreateOverlay(OpenGLCanvas2D glCanvas) => new MonoAreaOverlay(glCanvas, false);

		public override void RefreshTemplateEvalutions()
		{
			// With manipulation off, or with a zero-size template, the existing template colors
			// are left unchanged.
			if (!ManipulationEnabled || TemplateSize.IsEmpty)
			{
				return;
			}

			foreach (ColoredPolygon polygon in Overlay.ColoredPolygons)
			{
				polygon.Nodes.ForEach(node => node.TemplateColor = EvaluateMarkerTemplate(node.Position, false));
			}
		}

		public override void RefreshWidthTemplateEvalutions()
		{
			// The markers of the surfaces are excluded from template width evaluations, because it wouldn't be very meaningful.
		}

		protected override void UpdateTemplateSize()
		{
			// Pushes the current template size to every node of every polygon.
			Overlay.ColoredPolygons.ForEach(poly => poly.Nodes.ForEach(node => node.TemplateSize = TemplateSize));
		}

		protected override void UpdateWidthTemplateSize()
		{
			// Nothing to do, because the template width it not used for the surfaces
		}

		public override void UpdateRenderables()
		{
			ReferenceSurface[] refSurfaces = RefDataPx.GetSurfaces();
			// This is null when no tracked data is loaded, so polygonCount below becomes 0 and the
			// final TrimExcess(0) clears every polygon.
			IPolygon[] isPolygons = TrackedDataPxOrMm?.GetRenderableSurfaces();

			// The reference surfaces set the count, or zero when no tracked data is loaded; the renderable polygons are indexed in
			// parallel, so both arrays must have the same order and at least as many entries.
			int polygonCount = isPolygons != null ? refSurfaces.Length : 0;

			for (int iSurface = 0; iSurface < polygonCount; iSurface++)
			{
				ReferenceSurface refSurface = refSurfaces[iSurface];
				IPolygon polygon = isPolygons[iSurface];

				bool isNewPolygon = iSurface >= Overlay.ColoredPolygons.Count;
				// AddOrModify reuses the entry at this index when one exists. The base color is
				// therefore set only on creation, and reused polygons keep their current color.
				ColoredPolygon coloredPolygon = Overlay.ColoredPolygons.AddOrModify(iSurface);
				if (isNewPolygon)
				{
					coloredPolygon.BaseColor = PolygonColor;
				}

				// Decorator surfaces are labelled "~" instead of with their own name.
				coloredPolygon.Name = !refSurface.IsDecorator ? refSurface.Name : "~";
				// Only the last polygon can be flagged unfinished, and only while a surface is
				// being entered.
				coloredPolygon.IsUnfinished = (iSurface == polygonCount - 1) && PrimitiveEntryActive && RefDataPx.EnteringPrimitive;

				// We are casting the polygon to aggregate polygon if possible, so that we can check the polygon estimates.
				// Otherwise, there is no way to check if the particular vertex was found.
				IAggregatePolygon? aggregatePolygon = polygon as IAggregatePolygon;

				int vertexCount = polygon.Vertices.Count;
				for (int iVertex = 0; iVertex < vertexCount; iVertex++)
				{
					DoublePoint vertexPoint = polygon.Vertices[iVertex];
					NodeMarker nodeMarker = coloredPolygon.Nodes.AddOrModify(iVertex);

					// A hidden surface makes every one of its markers invalid, whatever the vertex
					// state.
					nodeMarker.IsValid = vertexPoint.IsValid && !refSurface.IsHidden;
					nodeMarker.Position = vertexPoint.ToPointF();

					// Vertex color evaluation
					bool isVertexFound = (aggregatePolygon != null && aggregatePolygon.Polygon.Estimates.Count > iVertex &&
												  aggregatePolygon.Polygon.Estimates[iVertex].HasValue &&
												  aggregatePolygon.Polygon.Estimates[iVertex]!.Value.IsValid) ||
										 (!ManipulationEnabled && vertexPoint.IsValid);

					// In 2D the found colors are always used, regardless of estimates.
					nodeMarker.MarkerColor = (Is2D || isVertexFound) ? FoundColor : NotFoundColor;
					nodeMarker.FirstMarkerColor = FirstColor;
					nodeMarker.LastMarkerColor = (Is2D || isVertexFound) ? FoundLastColor : NotFoundLastColor;
				}

				// Trims this polygon's markers to its current vertex count.
				coloredPolygon.Nodes.TrimExcess(polygon.Vertices.Count);
			}

			Overlay.ColoredPolygons.TrimExcess(polygonCount);
		}

		protected override void ShowUpdatedContextMenu(int areaIndex, PointF imageLocation)
		{
			ReferenceSurface[] refSurfaces = RefDataPx.GetSurfaces();
			// Only the upper bound is checked here; a negative index fails at the array access
			// instead.
			if (areaIndex >= refSurfaces.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(areaIndex));
			}

			ReferenceSurface refSurface = refSurfaces[areaIndex];

			ContextMenuActionType actions = ContextMenuActionType.None;
			// With manipulation on, casting -1 sets every flag bit and so enables all actions.
			// With it off, only the conversion actions stay enabled, the same set as
			// ContextMenuTypeExtensions.AllConversions.
			ContextMenuActionType enabledAction = ManipulationEnabled ? (ContextMenuActionType)(-1L) : ContextMenuActionType.ConvertToRigid | ContextMenuActionType.ConvertToPoint | ContextMenuActionType.ConvertToPoints | ContextMenuActionType.ConvertToLine | ContextMenuActionType.ConvertToChain | ContextMenuActionType.ConvertToPolyline | ContextMenuActionType.ConvertToNeckGauge;
			ContextMenuValueType enabledValues = ManipulationEnabled ? (ContextMenuValueType)(-1) : ContextMenuValueType.None;

			if (refSurface.HideVectors)
			{
				actions |= ContextMenuActionType.VectorsHidden;
			}

			PrimitivesOverlayContextMenu menu = GetOrCreateContextMenu(
				refSurface.SupportedGraphDataValueTypes2D,
				refSurface.SupportedGraphDataValueTypes3D,
				PrimitivesOverlayContextMenuFlags.HasTensorTypeSelection);

			// The combo exists only in some menu setups. Items are matched by their description
			// string, so the combo must list descriptions.
			ToolStripComboBox? tensorTypeCombo = menu.GetComboBoxOrNull(ContextMenuValueType.TensorType);
			if (tensorTypeCombo != null)
			{
				tensorTypeCombo.SelectedItem = refSurface.Polygon.TensorType.GetDescription();
			}

			menu.Show(areaIndex, refSurface.Name, [], enabledValues, enabledAction, actions, Is2D, refSurface.IsDecorator, imageLocation);
		}

		#region Private methods -------------------------------------------------------------------------------------

		private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && PrimitiveEntryActive)
			{
				// Converts the screen point to image coordinates, then to reference pixels when
				// needed.
				PointF localPoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
				DoublePoint pxPoint = ConvertMmToPxIfNeeded(localPoint);

				// The entering state starts only if the reference data accepts the new one-vertex
				// primitive.
				if (!RefDataPx.EnteringPrimitive)
				{
					ReferencePrimitiveBase reference = ReferencePrimitiveBase.Create(PrimitiveType, [pxPoint]);
					if (RefDataPx.AddPrimitive(reference))
					{
						RefDataPx.EnteringPrimitive = true;
					}
				}
				else
				{
					// Relies on the last colored polygon being the one under entry, with at least
					// one node, or First throws.
					if (Overlay.ColoredPolygons.Last().Nodes.First().HitTest(localPoint))
					{
						RefDataPx.EnteringPrimitive = false;
					}
					else
					{
						RefDataPx.PolygonalAreaModifier.AddVertex(PrimitiveType, -1, pxPoint);
					}
				}
			}
		}

		public void GlCanvas_MouseMove(object sender, MouseEventArgs e)
		{
			if (PrimitiveEntryActive && RefDataPx.EnteringPrimitive)
			{
				PointF localPoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
				DoublePoint pxPoint = ConvertMmToPxIfNeeded(localPoint);
				// Moves the vertex addressed by -1, -1 to the cursor while a surface is being
				// entered.
				RefDataPx.PolygonalAreaModifier.MoveVertex(PrimitiveType, -1, -1, pxPoint);
			}
		}

		private void Overlay_PolygonSelected(object? sender, PolygonSelectedEventArgs e)
		{
			// A node id of 0 or more removes that vertex; a negative id removes the whole surface.
			if (e.Button == MouseButtons.Left && ManipulationEnabled && (Control.ModifierKeys == Keys.Shift))
			{
				if (e.NodeId >= 0)
				{
					RefDataPx.PolygonalAreaModifier.RemoveVertex(PrimitiveType, e.PolygonId, e.NodeId);
				}
				else
				{
					RefDataPx.RemovePrimitive(PrimitiveType, e.PolygonId);
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				// Right-click opens the menu even with manipulation off, where only conversions
				// are enabled.
				ShowUpdatedContextMenu(e.PolygonId, e.Location);
			}
		}

		private void Overlay_NodeMoved(object? sender, PolygonChangedEventArgs e)
		{
			if (e.NodeId >= 0)
			{
				RefDataPx.PolygonalAreaModifier.MoveVertex(PrimitiveType, e.PolygonId, e.NodeId, ConvertMmToPxIfNeeded(e.NodePosition));
			}
			else
			{
				// Line-piece dragging => update vertices directly
				DoublePoint[] newVertices = Overlay.ColoredPolygons[e.PolygonId].Nodes.Select(node => ConvertMmToPxIfNeeded(node.Position)).ToArray();
				RefDataPx.PolygonalAreaModifier.MoveVertices(PrimitiveType, e.PolygonId, newVertices);
			}
		}

		#endregion
	}

	#endregion
}
