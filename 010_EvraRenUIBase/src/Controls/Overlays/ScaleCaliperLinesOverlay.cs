/*
 * Draws scale caliper lines on a 2D canvas and links them to a CoordinateSystem2D, whose px-to-mm
 * scale the lines show and can change. UpdateRenderables takes reference pixel lines and tracked
 * lines, lets the base class rebuild the drawn lines, then adds arrows and a label to each. Real
 * tracked data is labelled in mm only. Other tracked data shows mm and pixel length and refreshes
 * the coordinate system's caliper parameters. The base class's context menus are switched off in
 * favour of ScaleCaliperContextMenu, and UpdateCoordinateSystem2DWithOverlay writes a new mm
 * distance back into the coordinate system and redraws.
 */
using System;
using System.Drawing;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using System.Linq;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class ScaleCaliperLinesOverlay : LineProbesOverlayBase
    {
        private CoordinateSystem2D _coordinateSystem;
        private ScaleCaliperContextMenu scalecalipercontextMenu;
        /// <summary>
        /// Number of tracked caliper lines seen by the last UpdateRenderables that got past its
        /// early return.
        /// </summary>
        private int _scaleCalipersCount;

        /********************************************************/

        public ScaleCaliperLinesOverlay(OpenGLCanvas2DLib.OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.ScaleCaliperLine, Color.GreenYellow, Color.GreenYellow)
        {
            scalecalipercontextMenu = new ScaleCaliperContextMenu(glCanvas);
        }


        /********************************************************/
        protected override ContextMenuValueType ContextMenuValueTypes2D
        {
            // All four menu type properties return None, so the base class adds no value or action
            // entries of its own.
            get { return ContextMenuValueType.None; }
        }

        protected override ContextMenuValueType ContextMenuValueTypes3D
        {
            get { return ContextMenuValueType.None; }
        }

        protected override ContextMenuActionType ContextMenuActionTypes2D
        {
            get { return ContextMenuActionType.None; }
        }

        protected override ContextMenuActionType ContextMenuActionTypes3D
        {
            get { return ContextMenuActionType.None; }
        }

        /********************************************************/

        public void SetCoordinateSystem(CoordinateSystem2D coordinateSystem)
        {
            // A locked position turns interactivity and manipulation off while selection stays on;
            // null is stored but leaves all three flags as they were.
            this.CoordinateSystem = coordinateSystem;
            if (coordinateSystem != null)
            {
                this.SetInteractivityEnabled(!coordinateSystem.PositionLocked);
                this.SetSelectionEnabled(true);
                this.SetManipulationEnabled(!coordinateSystem.PositionLocked);

            }
        }

        public void SetInteractivityEnabled(bool isEnabled)
        {
            InteractivityEnabled = isEnabled;
        }

        public void SetSelectionEnabled(bool isEnabled)
        {
            SelectionEnabled = isEnabled;
        }

        public void SetManipulationEnabled(bool isEnabled)
        {
            ManipulationEnabled = isEnabled;
        }

        /********************************************************/

        public CoordinateSystem2D CoordinateSystem
        {
            get { return _coordinateSystem; }
            set { _coordinateSystem = value; }
        }

        public int ScaleCalipersCount
        {
            get { return _scaleCalipersCount; }
            set { _scaleCalipersCount = value; }
        }

        /********************************************************/

        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation)
        {
            // The probe index is not used; the menu gets the coordinate system, the location and
            // this overlay.
            scalecalipercontextMenu.Show(CoordinateSystem, imageLocation, this);
        }

        public double GetScaleCaliperDistancePx()
        {
            // Pixel length of the last renderable caliper line, or 0 when there is no tracked
            // data, no line array or an empty one.
            if (this.TrackedDataPxOrMm == null) return 0;
            var imageCaliperLines = this.TrackedDataPxOrMm.GetRenderableScaleCaliperLines();
            if(imageCaliperLines != null)
            {
                ILine  j = imageCaliperLines.LastOrDefault();
                if(j != null)
                {
                    return j.Line.Length;
                }
            }
            return 0;
        }

        public void UpdateCoordinateSystem2DWithOverlay(double scaleCaliperNewDistanceMm, double newScaleCaliperDistancePx)
        {
            // A NaN distance or missing coordinate system changes nothing; otherwise the
            // coordinate system derives a new distance from the mm and pixel values, keeps its
            // current change source, and the lines are redrawn.
            if (CoordinateSystem != null && !Double.IsNaN(scaleCaliperNewDistanceMm))
            {
                CoordinateSystem.ChangeDistanceMm(
                     CoordinateSystem.GetNewCoordinateSystemDistance(scaleCaliperNewDistanceMm, newScaleCaliperDistancePx),
                     CoordinateSystem.CurrentScaleFactorDistanceChangedSource);
                this.UpdateRenderables();
            }
        }

        public override void UpdateRenderables()
        {
            // Without tracked caliper lines nothing is updated, not even ScaleCalipersCount.
            var imageScaleCaliperLines = this.RefDataPx == null ? null : this.RefDataPx.GetScaleCaliperLines();
            var scaleCaliperLines = (this.TrackedDataPxOrMm == null)
                                 ? null
                                 : this.TrackedDataPxOrMm.GetRenderableScaleCaliperLines();
            if (scaleCaliperLines == null)
            {
                return;
            }

            UpdateLines(imageScaleCaliperLines, scaleCaliperLines);
            this.ScaleCalipersCount = scaleCaliperLines.Length;

            // Lines are matched by index across the reference, tracked and overlay arrays.
            for (int i = 0; i < scaleCaliperLines.Length; i++)
            {
                var imageCaliperLine = imageScaleCaliperLines[i];
                var scaleCaliperLine = scaleCaliperLines[i];
                var overlayCaliperLine = this.Overlay.Lines[i];

                overlayCaliperLine.StartsWithArrow = true;
                overlayCaliperLine.EndsWithArrow = true;
                overlayCaliperLine.AlwaysShowLabels = true;

                if (this.TrackedDataPxOrMm is RealTrackedData)
                {
                    // Real (3D) tracked data
                    overlayCaliperLine.MiddleLabel = scaleCaliperLine.Line.Length.ToStringInUi() + " mm";
                }                
                else
                {
                    // Fake (2D) tracked data
                    var scaleCaliperDistance = GraphDataMm.GetScaleCaliperGraphDataUnits(imageCaliperLine.Name, GraphDataValueType.LengthEuclidean).Single();
                    if (scaleCaliperDistance.DataValue == 0.0)
                    {
                        return;
                    }

                    // The graph entry is looked up by the reference line's name, and Single throws
                    // unless there is exactly one. An Undefined or Calipers source labels and
                    // refreshes with the coordinate system's stored mm distance; any other source
                    // uses the graph value and skips the refresh when it is null.
                    if (CoordinateSystem.CurrentScaleFactorDistanceChangedSource == ScaleFactorDistanceChangedSource.Undefined ||
                        CoordinateSystem.CurrentScaleFactorDistanceChangedSource == ScaleFactorDistanceChangedSource.Calipers)
                    {
                        // Label reads "<mm> mm; <px> px", with "?" when the mm text is missing.
                        overlayCaliperLine.MiddleLabel = (CoordinateSystem.ScaleCaliperDistanceMm.ToStringInUi() ?? "?") + " mm; " + scaleCaliperLine.Line.Length.ToStringInUi() + " px";
                        CoordinateSystem.RefreshCaliperLineParameters(CoordinateSystem.ScaleCaliperDistanceMm, scaleCaliperLine);
                    }
                    else
                    {
                        overlayCaliperLine.MiddleLabel = (scaleCaliperDistance.DataValue?.ToStringInUi() ?? "?") + " mm; " + scaleCaliperLine.Line.Length.ToStringInUi() + " px";

                        if (scaleCaliperDistance.DataValue != null)
                        {
                            CoordinateSystem.RefreshCaliperLineParameters((double)scaleCaliperDistance.DataValue, scaleCaliperLine);
                        }
                    }
                }

                if (Is2D) {
                    // Ratios below 0.001 get 8 decimals so they don't show as zero: 0.00012345
                    // prints in full, while 3 decimals would give 0.
                    if (CoordinateSystem.PxToMmRatio < 0.001) { 
                        overlayCaliperLine.EndMarker.Info = "Scale factor = " + Math.Round(CoordinateSystem.PxToMmRatio, 8);
                    }
                    else
                    {
                        overlayCaliperLine.EndMarker.Info = "Scale factor = " + Math.Round(CoordinateSystem.PxToMmRatio, 3);
                    }
                }
            }

            UpdateTemplateSize();
        }
    }
}
