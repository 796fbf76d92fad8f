/*
 * Draws reference calibration lines on the 2D canvas through the shared line-probe base. Their
 * context menu has no value or action entries. UpdateRenderables pairs the pixel-space reference
 * lines with their tracked renderable counterparts. InitCalibrationLineIfNecessary puts one
 * default line into the reference data when it holds none.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class CalibrationLinesOverlay : LineProbesOverlayBase
    {
        /// <summary>
        /// All four capability sets are None, so the menu offers no editable values and no actions
        /// in either 2D or 3D.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.None;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.None;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        public CalibrationLinesOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.CalibrationLine, System.Drawing.Color.Orange, System.Drawing.Color.Yellow)
        {
        }

        protected override void ShowUpdatedContextMenu(int probeIndex, System.Drawing.PointF imageLocation)
        {
            ReferenceCalibrationLine[] allCalibrationLines = RefDataPx.GetCalibrationLines();

            // An index past the end becomes ArgumentOutOfRangeException. The menu is then built
            // from empty graph-data type lists and shows only the line's name and decorator state.
            if (probeIndex >= allCalibrationLines.Length)
                throw new ArgumentOutOfRangeException(nameof(probeIndex));

            ReferenceCalibrationLine calibrationLine = allCalibrationLines[probeIndex];

            PrimitivesOverlayContextMenu contextMenu = GetOrCreateContextMenu([], []);

            contextMenu.Show(probeIndex, calibrationLine.Name, [], ContextMenuValueType.None,
                             ContextMenuActionType.None, ContextMenuActionType.None, Is2D,
                             calibrationLine.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables() =>
            UpdateLines(RefDataPx.GetCalibrationLines(), TrackedDataPxOrMm?.GetRenderableCalibrationLines());

        public void InitCalibrationLineIfNecessary(int frameWidth, int frameHeight)
        {
            // Does nothing once the reference data already holds a calibration line.
            if (RefDataPx.GetCalibrationLines().Length != 0)
                return;

            // Integer division places a vertical line on the middle column, spanning the middle
            // third of the frame. For a 640x480 frame it runs from (320,160) to (320,320).
            DoublePoint start = new(frameWidth / 2, frameHeight / 3);
            DoublePoint end = new(frameWidth / 2, 2 * frameHeight / 3);
            RefDataPx.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType, [start, end]));
        }
    }
}
