/*
 * Draws caliper lines as marker lines with arrows at both ends and a middle label showing the
 * measured length; calipers have no context menu. UpdateRenderables first lets the base build the
 * lines from the pixel-space reference calipers and the tracked renderable lines. It then
 * decorates each rendered line by index. With RealTrackedData the tracked length is shown in mm
 * directly; otherwise the mm value comes from GraphDataMm and the pixel length is appended.
 */
using System;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class CaliperLinesOverlay : LineProbesOverlayBase
    {
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.None;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.None;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        public CoordinateSystem2D? CoordinateSystem { get; set; }

        public CaliperLinesOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.CaliperLine, System.Drawing.Color.SaddleBrown, System.Drawing.Color.SaddleBrown)
        {
        }

        protected override void ShowUpdatedContextMenu(int probeIndex, System.Drawing.PointF imageLocation)
        {
            // There is no context menu for caliper lines
        }

        public void SetCoordinateSystem(CoordinateSystem2D coordinateSystem) =>
            CoordinateSystem = coordinateSystem;

        public override void UpdateRenderables()
        {
            ImageCaliperLine[] dataPx = RefDataPx.GetCaliperLines();
            ILine[]? lines = TrackedDataPxOrMm?.GetRenderableCaliperLines();

            // The base builds the marker lines first, so the loop below can index Overlay.Lines
            // with the same i as dataPx and lines, treating the three as aligned one to one.
            UpdateLines(dataPx, lines);

            // The loop runs zero times when there is no tracked data, so only what UpdateLines
            // produced remains.
            for (int i = 0; i < (lines?.Length ?? 0); i++)
            {
                ImageCaliperLine caliper = dataPx[i];
                ILine line = lines![i];

                OpenGLCanvas2DProps.Components.MarkerLine markerLine = Overlay.Lines[i];
                markerLine.StartsWithArrow = true;
                markerLine.EndsWithArrow = true;
                markerLine.AlwaysShowLabels = true;

                // With RealTrackedData the tracked line length is already in millimetres and is
                // labelled as such.
                if (TrackedDataPxOrMm is RealTrackedData)
                {
                    markerLine.MiddleLabel = StringConversions.ToStringInUi(line.Line.Length) + " mm";
                }
                else
                {
                    // Single() requires exactly one Euclidean length entry per caliper name and
                    // throws otherwise. A missing value prints "?", giving a label of the form "?
                    // mm; <px> px".
                    PrimitiveGraphDataUnit lengthMm = GraphDataMm
                                                      .GetPrimitiveGraphDataUnits(caliper.Name,
                                                                                  GraphDataValueType.LengthEuclidean)
                                                      .Single();

                    markerLine.MiddleLabel =
                        (lengthMm.DataValue?.ToStringInUi() ?? "?") + // sic: don't localize
                        " mm" + // sic: don't localize
                        "; " + // sic: don't localize
                        StringConversions.ToStringInUi(line.Line.Length) +
                        " px"; // sic: don't localize
                }

                // In 2D the end marker's info text is cleared, so the middle label alone carries
                // the measurement.
                if (Is2D)
                    markerLine.EndMarker.Info = string.Empty;
            }

            // The template size is refreshed only after every line has its arrows and labels set.
            UpdateTemplateSize();
        }
    }
}
