/*
 * Draws a value grid on a 2D OpenGL canvas through a polygon overlay and a linear color scale
 * legend, both registered on the canvas at construction. Subclasses implement UpdateRenderables,
 * which SetTrackedData calls, and pass grid info and grid data to UpdateGrid. UpdateGrid fills one
 * polygon per sector, or a single polygon, with nodes, triangle indices, vectors and a color range
 * taken from the legend. Mouse clicks and legend edits are not applied to the overlay here but are
 * forwarded to the reference data's grid modifier. ReinitReferenceData must run before those
 * events or 2D scale lookups, since they read RefDataPx and the context menu.
 */
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Base.Properties;
using EvraRen.Utilities;
using OpenGLCanvasBase;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.HUDs;
using OpenGLCanvas2DProps.Overlays;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public abstract class GridOverlayBase : IDisposable
    {
        /// <summary>
        /// Polygon list is reused between updates: entries are modified in place by index and
        /// surplus ones trimmed, so polygon ids stay equal to sector indices.
        /// </summary>
        private readonly MappedAreaOverlay _overlay;
        /// <summary>
        /// Stays false until ReinitCameraStatus is called; true picks the mono minimum scale, which
        /// reads RefDataPx.PointConverter.
        /// </summary>
        private bool _is2D;
        /// <summary>
        /// Null until ReinitReferenceData; a right click with interactivity enabled dereferences
        /// it.
        /// </summary>
        private GridsOverlayContextMenu _contextMenu;

        /// <summary>
        /// Called by SetTrackedData right after the tracked data is stored, so implementations can
        /// read TrackedDataPxOrMm.
        /// </summary>
        public abstract void UpdateRenderables();

        protected GridOverlayBase(OpenGLCanvas2D glCanvas, PrimitiveType primitiveType)
        {
            GLCanvas = glCanvas;

            _overlay = new MappedAreaOverlay(glCanvas, false);
            _overlay.PolygonMovedOrSelected += Overlay_PolygonMovedOrSelected;

            glCanvas.RegisterOverlay(_overlay);

            // The legend starts hidden and only becomes visible once UpdateGrid finds at least one
            // non-null value.
            ColorScaleHud = new LinearColorScaleHud(glCanvas, false)
            {
                ControlEnabled = true,
                Visible = false
            };
            // Legend edits are forwarded to the grid modifier rather than applied to the polygons
            // here.
            ColorScaleHud.ScaleChanged += ColorScaleHud_ScaleChanged;

            glCanvas.RegisterOverlay(ColorScaleHud);

            PrimitiveType = primitiveType;

            InteractivityEnabled = true;
        }

        protected OpenGLCanvas2D GLCanvas { get; }
        protected LinearColorScaleHud ColorScaleHud { get; }
        protected PrimitiveType PrimitiveType { get; }
        protected ReferenceTrackedData RefDataPx { get; private set; }
        protected DeformedTrackedData TrackedDataPxOrMm { get; private set; }
        /// <summary>
        /// Set only by UpdateGrid; gates both legend visibility and whether node values are shown.
        /// </summary>
        protected bool ValuesPresent { get; private set; }

        public virtual bool Visible
        {
            get => _overlay.Visible;
            set
            {
                _overlay.Visible = value;
                // The legend needs both conditions, so hiding the overlay also hides the legend,
                // but showing it does not show an empty legend.
                ColorScaleHud.Visible = value && ValuesPresent;
            }
        }

        public bool InteractivityEnabled { get; set; }

        public void ReinitCameraStatus(bool is2D)
        {
            _is2D = is2D;
        }

        public void ReinitReferenceData(ReferenceTrackedData refDataPx)
        {
            // The context menu is built around the reference data, so a new one replaces any old
            // one on every call.
            RefDataPx = refDataPx ?? throw new ArgumentNullException(nameof(refDataPx));

            RemoveContextMenuIfAny();
            _contextMenu = new GridsOverlayContextMenu(PrimitiveType, GLCanvas, refDataPx);
        }

        public void SetTransparencyEnabled(bool value)
        {
            // Enabled gives a transparency of 0.3, disabled gives 0.
            _overlay.Transparency = value ? 0.3f : 0f;
        }

        public void SetTrackedData(DeformedTrackedData trackedDataPxOrMm)
        {
            TrackedDataPxOrMm = trackedDataPxOrMm ?? throw new ArgumentNullException(nameof(trackedDataPxOrMm));

            UpdateRenderables();
        }

        public void SetColorScale(OpenGLCanvasBase.CountedRef<ManagedTexture> texture)
        {
            // Polygons and legend share one texture so the map colors match the legend.
            _overlay.ColorScaleTexture = texture;
            ColorScaleHud.ColorScaleTexture = texture;
        }

        /// <summary>
        /// Zeroes every range on the legend and on the existing polygons; the next UpdateGrid sets
        /// them again.
        /// </summary>
        public void ResetColorScale()
        {
            ColorScaleHud.LocalMin = ColorScaleHud.LocalMax = 0;
            ColorScaleHud.GlobalMin = ColorScaleHud.GlobalMax = 0;

            foreach (ValuedPolygon vp in _overlay.ValuedPolygons)
            {
                vp.ScaleMin = vp.ScaleMax = 0;
            }
        }

        protected virtual void UpdateGrid(IGridInfo gridInfo, IGridData gridData)
        {
            // Missing info, missing data or zero points clear all polygons and hide the legend
            // instead of drawing anything.
            if (gridInfo == null || gridData == null || gridData.GridPoints.Length == 0)
            {
                _overlay.ValuedPolygons.Clear();
                ColorScaleHud.Visible = false;
                ValuesPresent = false;

                return;
            }

            // Validity flags

            DoublePoint[] displayedGridPoints = gridInfo is ReferencePivField ? gridInfo.GridPoints : gridData.GridPoints;
            // Positions come from the grid info when it is a ReferencePivField, but validity
            // always comes from the grid data points.
            bool[] displayedGridPointValidityFlags = gridData.GridPoints.Select(item => item.IsValid).ToArray();

            // Values

            double?[] values = gridData.GetValues(gridInfo.DisplayedDataType);

            // An array with only null entries counts as no values, just like an empty one.
            ValuesPresent = values.Length > 0 && values.Any(item => item != null);

            // Color scale

            DataRangeType rangeType = ((TableOfResultsBase<DataRangeType>)gridInfo.SelectedRangeTypes).Get(gridInfo.DisplayedDataType);
            RangeF minResolution = GetMinScaleLength(gridInfo.DisplayedDataType);
            RangeF globalRange = ((TableOfResultsBase<RangeF>)gridInfo.GlobalRanges).Get(gridInfo.DisplayedDataType);
            RangeF customRange = ((TableOfResultsBase<RangeF>)gridInfo.CustomRanges).Get(gridInfo.DisplayedDataType);

            UpdateColorScale(values, gridInfo.Name, gridInfo.DisplayedDataDescription, rangeType, minResolution, globalRange, customRange);

            // Flags

            bool[] displayedGridPointValidityFlagsAndNotNull = ValuesPresent ? displayedGridPointValidityFlags.Zip(values, (a, b) => a && (b != null)).ToArray() : displayedGridPointValidityFlags;

            // Indices

            uint[] indices = gridData.Triangles.FilterTriangles(displayedGridPointValidityFlagsAndNotNull).SelectMany(t => new[] { (uint)t.X, (uint)t.Y, (uint)t.Z }).ToArray();

            // Vectors

            DoublePoint[] displayedVectors = gridInfo.HideVectors ? new DoublePoint[0] : ((TableOfResultsBase<DoublePoint[]>)gridData.Vectors).Get(gridInfo.DisplayedDataType);

            // Filter bools

            bool vectorDotsVisible = !gridInfo.HideGridPoints;
            // Only data types in the bidirectional list draw vectors in both directions.
            bool vectorsBidirectional = GraphDataValueTypeExtensions.ValueTypesWithBidirectionalVectors.Contains(gridInfo.DisplayedDataType);
            bool colorMapVisible = !gridInfo.HideColorMap;

            // Update

            if (gridInfo.SectorsIndependent)
            {
                // SectorLengths split the point arrays into consecutive runs; lengths [3, 4] give
                // polygon 0 points 0..2 and polygon 1 points 3..6 with dataStart 3.
                int dataStart = 0;
                int polygonCount = gridInfo.SectorLengths.Length;

                for (int polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
                {
                    int dataLength = gridInfo.SectorLengths[polygonIndex];

                    string polygonName = polygonIndex.GenerateLabelFromId();

                    UpdatePolygon(
                        polygonIndex,
                        polygonName,
                        displayedGridPoints,
                        displayedGridPointValidityFlags,
                        values,
                        gridInfo.SelectedGridPointIds,
                        indices,
                        displayedVectors,
                        gridInfo.VectorVisibilityFlags,
                        vectorDotsVisible,
                        vectorsBidirectional,
                        colorMapVisible,
                        dataStart,
                        dataLength);

                    dataStart += dataLength;
                }

                // Drops polygons left over from an earlier update that had more sectors.
                _overlay.ValuedPolygons.TrimExcess(polygonCount);
            }
            else
            {
                // Without independent sectors, one unnamed polygon at index 0 covers every
                // displayed point.
                UpdatePolygon(
                    0,
                    string.Empty,
                    displayedGridPoints,
                    displayedGridPointValidityFlags,
                    values,
                    gridInfo.SelectedGridPointIds,
                    indices,
                    displayedVectors,
                    gridInfo.VectorVisibilityFlags,
                    vectorDotsVisible,
                    vectorsBidirectional,
                    colorMapVisible,
                    0,
                    displayedGridPoints.Length);

                _overlay.ValuedPolygons.TrimExcess(1);
            }
        }

        /// <summary>
        /// Mono scale depends on the reference point converter, so RefDataPx must be set when _is2D
        /// is true.
        /// </summary>
        private RangeF GetMinScaleLength(GraphDataValueType selectedDataType)
        {
            if (_is2D)
            {
                return ScaleComputer.GetMinScaleLengthMono(RefDataPx.PointConverter, selectedDataType);
            }
            else
            {
                return ScaleComputer.GetMinScaleLengthStereo(selectedDataType);
            }
        }

        private void UpdateColorScale(
            double?[] localValues,
            string gridName,
            string dataDescription,
            DataRangeType rangeType,
            RangeF minResolution,
            RangeF globalRange,
            RangeF customRange)
        {
            ColorScaleHud.TitleFirst = gridName + ":";
            ColorScaleHud.TitleSecond = dataDescription.ReplaceCanvasUnfriendlyCharacters();
            ColorScaleHud.Visible = _overlay.Visible && ValuesPresent;

            ColorScaleHud.RangeType = (ScaleRangeType)rangeType;
            // The global range is widened to at least the minimum resolution; a resolution of
            // (-0.5, 0.5) and a global range of (0.1, 0.3) give -0.5 to 0.5.
            ColorScaleHud.GlobalMin = Math.Min(minResolution.Min, globalRange.Min);
            ColorScaleHud.GlobalMax = Math.Max(minResolution.Max, globalRange.Max);
            // Nulls and NaN are ignored; DefaultIfEmpty adds a null for an empty array, Min of the
            // empty filtered nullable sequence is null, and the legend falls back to 0.
            ColorScaleHud.LocalMin = (float?)localValues.DefaultIfEmpty().Where(item => item != null && !double.IsNaN(item.Value)).Min() ?? 0;
            ColorScaleHud.LocalMax = (float?)localValues.DefaultIfEmpty().Where(item => item != null && !double.IsNaN(item.Value)).Max() ?? 0;
            ColorScaleHud.MinValue = customRange.Min;
            ColorScaleHud.MaxValue = customRange.Max;
        }

        private void UpdatePolygon(
            int polygonIndex,
            string polygonName,
            DoublePoint[] gridPoints,
            bool[] validityFlags,
            double?[] values,
            ICollection<int> selectedGridPointIds,
            uint[] indices,
            DoublePoint[] vectors,
            bool[] vectorVisibilityFlags,
            bool vectorDotsVisible,
            bool vectorsBidirectional,
            bool colorMapVisible,
            int dataStart,
            int dataLength)
        {
            // Reuses the polygon at this index if one exists, keeping earlier state such as its
            // selection.
            ValuedPolygon vp = _overlay.ValuedPolygons.AddOrModify(polygonIndex);
            vp.Name = polygonName;

            for (int i = dataStart; i < dataStart + dataLength; i++)
            {
                // Node ids are local to the polygon, so point 5 in a sector starting at 3 becomes
                // node 2.
                NodeMarker nm = vp.Nodes.AddOrModify(i - dataStart);
                nm.Position = gridPoints[i].ToPointF();
                nm.IsValid = validityFlags[i];
                nm.IsValueShown = ValuesPresent && values[i] != null;
                // Missing values, and NaN just below, become float.MinValue, alongside
                // IsValueShown false.
                nm.Value = ValuesPresent ? (float)(values[i] ?? float.MinValue) : float.MinValue;

                if (float.IsNaN(nm.Value))
                {
                    nm.Value = float.MinValue;
                }

                // Selection ids are global point indices, so the check and the label use i, not
                // the local node id.
                if (selectedGridPointIds.Contains(i))
                {
                    nm.ValueSuffix = i.GenerateLabelFromId();
                    nm.Appearance = NodeAppearanceType.Active;
                }
                else
                {
                    nm.ValueSuffix = string.Empty;
                    nm.Appearance = NodeAppearanceType.Default;
                }
            }

            // Removes nodes left from a previous, longer sector.
            vp.Nodes.TrimExcess(dataLength);

            // The polygon copies the range matching the legend's current mode; Local uses the min
            // and max of the displayed values.
            switch (ColorScaleHud.RangeType)
            {
                case ScaleRangeType.Global:
                    vp.ScaleMin = ColorScaleHud.GlobalMin;
                    vp.ScaleMax = ColorScaleHud.GlobalMax;
                    break;
                case ScaleRangeType.Local:
                    vp.ScaleMin = ColorScaleHud.LocalMin;
                    vp.ScaleMax = ColorScaleHud.LocalMax;
                    break;
                case ScaleRangeType.Custom:
                    vp.ScaleMin = ColorScaleHud.MinValue;
                    vp.ScaleMax = ColorScaleHud.MaxValue;
                    break;
                default:
                    throw new NotSupportedException(nameof(ColorScaleHud.RangeType));
            }

            // SkipWhile and TakeWhile stop at the first index outside the sector, so this relies
            // on triangles being grouped by sector in ascending order; with dataStart 3, length 4
            // and indices 0,1,2,3,4,5,5,6,4 the result is 0,1,2,2,3,1.
            uint[] realIndices = indices
                .SkipWhile(item => item < dataStart)
                .TakeWhile(item => item < dataStart + dataLength)
                .Select(item => (uint)(item - dataStart)).ToArray();

            vp.SetIndices(realIndices);

            if (vectors.Length > 0)
            {
                // Visibility flags are indexed globally while vectors are sliced per sector;
                // hidden vectors become PointF.Empty so positions still line up with nodes.
                PointF[] pointFs = vectors
                .Skip(dataStart)
                .Take(dataLength)
                .Select((item, id) => vectorVisibilityFlags[id + dataStart] ? item.ToPointF() : PointF.Empty).ToArray();

                vp.SetPrimaryVectors(pointFs);
            }
            else
            {
                // Clears any vectors from an earlier update when vectors are hidden.
                vp.SetPrimaryVectors(new PointF[0]);
            }

            vp.VectorDotsVisible = vectorDotsVisible;
            vp.VectorsBidirectional = vectorsBidirectional;
            vp.DisplayMode = colorMapVisible ? ValuedPolygonDisplayMode.ColorMapVisible : ValuedPolygonDisplayMode.ColorMapHidden;
        }

        protected virtual void Overlay_PolygonMovedOrSelected(object sender, PolygonChangedOrSelectedEventArgs e)
        {
            if (e.Button == MouseButtons.Left && InteractivityEnabled)
            {
                // clicking on a point automatically selects it

                int nodeId = _overlay.ValuedPolygons[e.PolygonId].AutoSelectedNodeId;

                // A negative id means the click hit no node; the id is local to the polygon, so
                // the polygon id is passed too.
                if (nodeId >= 0)
                {
                    RefDataPx.ResultingGridModifier.ChangeSelectedGridPoint(PrimitiveType, nodeId, e.PolygonId);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (InteractivityEnabled)
                {
                    ValuedPolygon vp = _overlay.ValuedPolygons[e.PolygonId];

                    var rpArea = (ReferencePolygonalArea)RefDataPx.FindPrimitiveByTypeIndex(PrimitiveType);

                    // Independent sectors get a title naming the clicked sector; otherwise the
                    // optional title is cleared.
                    if (rpArea.SectorsIndependent)
                    {
                        string sectionName = UIBaseResources.sectorStr + " " + e.PolygonId.GenerateLabelFromId();
                        _contextMenu.SetOptionalTitleDescriptionIfAble(sectionName);
                    }
                    else
                    {
                        _contextMenu.SetOptionalTitleDescriptionIfAble(string.Empty);
                    }

                    // The menu opens prefilled with the clicked polygon's current scale limits.
                    _contextMenu.GetComboBoxOrNull(ContextMenuValueType.ScaleMinimum).Text = vp.ScaleMin.ToStringInUi();
                    _contextMenu.GetComboBoxOrNull(ContextMenuValueType.ScaleMaximum).Text = vp.ScaleMax.ToStringInUi();

                    _contextMenu.Show(rpArea, _is2D, e.Location);
                }
                else
                {
                    // With interactivity off, a right click only cycles the displayed data type.
                    RefDataPx.ResultingGridModifier.CycleDisplayedDataType(PrimitiveType);
                }
            }
        }

        private void ColorScaleHud_ScaleChanged(object sender, ScaleChangedEventArgs e)
        {
            // The new range is sent to the grid modifier with the legend's range type cast to
            // DataRangeType; the polygons change only on a later update.
            var newRange = new RangeF(e.MinValue, e.MaxValue);

            RefDataPx.ResultingGridModifier.ChangeColorScale(
                PrimitiveType,
                (DataRangeType)e.RangeType,
                newRange);
        }

        private void RemoveContextMenuIfAny()
        {
            if (_contextMenu != null)
            {
                _contextMenu.Dispose();
                _contextMenu = null;
            }
        }

        /// <summary>
        /// Disposes only the context menu.
        /// </summary>
        public void Dispose()
        {
            RemoveContextMenuIfAny();
        }
    }
}
