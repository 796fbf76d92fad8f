/*
 * Maintains the overlay for calibration probes: it draws them in orange, shows a context menu that
 * has only the probe's name, and can seed one probe in the middle of the frame. UpdateRenderables
 * pairs the reference calibration probes in RefDataPx with their tracked renderables and passes
 * both to the shared UpdateProbes in the base class. InitCalibrationProbeIfNecessary is meant to
 * run before tracking, so that a probe exists to calibrate against.
 */
using System;
using System.Drawing;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class CalibrationProbesOverlay : SingleProbesOverlayBase
    {
        public CalibrationProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.CalibrationProbe, Color.Orange)
        {
        }

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.None;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation)
        {
            var refProbes = RefDataPx.GetCalibrationProbes();
            // Only the upper bound is checked here. A negative index still fails, but on the array
            // access below instead.
            if (probeIndex >= refProbes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(probeIndex));
            }

            var currentProbe = refProbes[probeIndex];

            // Empty value-type lists and None masks mean the menu offers no values or actions.
            GetOrCreateContextMenu(
                new GraphDataValueType[0],
                new GraphDataValueType[0])
            .Show(probeIndex, currentProbe.Name, Array.Empty<GraphDataValueType>(), ContextMenuValueType.None, ContextMenuActionType.None, ContextMenuActionType.None, Is2D, currentProbe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            UpdateProbes(RefDataPx.GetCalibrationProbes(), TrackedDataPxOrMm?.GetRenderableCalibrationProbes());
        }

        public void InitCalibrationProbeIfNecessary(int frameWidth, int frameHeight, bool isThermalCalibration)
        {
            // Once any calibration probe exists, later calls add nothing.
            if (RefDataPx.GetCalibrationProbes().Length > 0)
            {
                return; // Nothing to do here
            }

            // Integer division picks the centre. For a 641×480 frame the probe lands at (320,
            // 240).
            var defaultPoint = new DoublePoint(frameWidth / 2, frameHeight / 2);

            var primitive = (ReferenceCalibrationProbe)ReferencePrimitiveBase.Create(PrimitiveType, new[] { defaultPoint });
            // For thermal calibration the probe is pinned, and the only value it reports is
            // material temperature.
            if (isThermalCalibration)
            {
                primitive.IsFixed = true;
                primitive.SelectedValueTypes.Clear();
                primitive.SelectedValueTypes.Add(GraphDataValueType.MaterialTemperature);
            }

            RefDataPx.AddPrimitive(primitive);
        }
    }
}
