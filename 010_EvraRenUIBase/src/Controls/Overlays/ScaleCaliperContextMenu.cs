/*
 * Shows a one-entry context menu on the OpenGL canvas for setting the scale caliper distance in
 * millimetres. Show stores the coordinate system and lines overlay and fills the combo box, so it
 * must run before a click. OnItemClicked writes the new distance into the overlay's coordinate
 * system and then notifies the overlay of the change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.UI.Base.Controls.ContextMenus;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    class ScaleCaliperContextMenu : AggregatedEnumMenuBase
    {
        private readonly OpenGLCanvas2D _glCanvas;
        private CoordinateSystem2D _coordinateSystem;
        private ScaleCaliperLinesOverlay _linesOverlay;


        public ScaleCaliperContextMenu(OpenGLCanvas2D glCanvas)
            : base(false, null)
        {
            _glCanvas = glCanvas;

            AddNewComboBoxes(ScaleCaliperValueType.DistanceMm, true, false);           
        }


        public CoordinateSystem2D CoordinateSystem
        {
            get { return _coordinateSystem; }
            set { _coordinateSystem = value; }
        }

        public ScaleCaliperLinesOverlay LinesOverlay
        {
            get { return _linesOverlay; }
            set { _linesOverlay = value; }
        }


        private void UpdateDistances(double distance)
        {
            // Writes to the overlay's own coordinate system, not the one stored by Show; that one
            // is used only for its change source and lock state.
            LinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm = distance;
        }

        public void UpdateCoordinateSystem2DWithOverlay(double distanceMm, double distancePx)
        {
            // Passes straight through to the lines overlay, which Show must have set first.
            LinesOverlay.UpdateCoordinateSystem2DWithOverlay(distanceMm, distancePx);
        }

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem is ToolStripComboBox comboBox)
            {
                double? comboBoxValue = GetComboBoxValue(comboBox);

                if ((CoordinateSystemValueType)comboBox.Tag == CoordinateSystemValueType.DistanceMm)
                {
                    if (comboBoxValue.HasValue)
                    {
                        double distance = comboBoxValue.Value;
                        UpdateDistances(distance);
                        // The source is set to Overlay only for the duration of OnScaleChanged and
                        // reset to Undefined right after, so the overlay can tell where the change
                        // came from.
                        CoordinateSystem.CurrentScaleFactorDistanceChangedSource = ScaleFactorDistanceChangedSource.Overlay;
                        // The old distance is read from the overlay's coordinate system after
                        // UpdateDistances has stored the new one.
                        LinesOverlay.OnScaleChanged(distance, LinesOverlay.CoordinateSystem.OldScaleCaliperDistanceMm, CoordinateSystem.CurrentScaleFactorDistanceChangedSource);
                        CoordinateSystem.CurrentScaleFactorDistanceChangedSource = ScaleFactorDistanceChangedSource.Undefined;
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }

            // Base handling runs for every clicked item, including combo box entries that give no
            // number and so change nothing.
            base.OnItemClicked(e);
        }

        public void Show(CoordinateSystem2D coordinateSystem, PointF imageLocation, ScaleCaliperLinesOverlay overlay)
        {
            CoordinateSystem = coordinateSystem;
            LinesOverlay = overlay;

            ToolStripComboBox comboBox = GetComboBoxOrNull(ScaleCaliperValueType.DistanceMm);
            if (comboBox != null)
            {
                comboBox.Enabled = !coordinateSystem.PositionLocked;
                // Rounded to three decimals, so 12.34567 is shown as 12.346.
                comboBox.Text = Math.Round(LinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm, 3).ToString();
            }

            base.Show(_glCanvas, _glCanvas.ConvertImageToScreenPoint((int)imageLocation.X, (int)imageLocation.Y));
        }
    }
}
