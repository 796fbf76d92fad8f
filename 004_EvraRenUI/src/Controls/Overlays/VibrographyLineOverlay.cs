/*
 * Shows one named line on the canvas through a lines overlay with movement disabled. UpdateLine
 * sets the endpoints and the start marker's name, UpdateValue writes a reading to the end marker;
 * both use line slot 0 through AddOrModify, so whichever runs first creates it.
 */
using System.Drawing;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;


namespace EvraRen.UI.Controls.Overlays {
    internal class VibrographyLineOverlay {
        public VibrographyLineOverlay(OpenGLCanvas2D glCanvas) {
            _overlay = new LinesOverlay(glCanvas, false) {Visible = false, MovementEnabled = false };
            glCanvas.RegisterOverlay(_overlay); // Overlay has to be registered before adding graphical elements
        }


        public bool Visible {
            get { return _overlay.Visible; }
            set { _overlay.Visible = value; }
        }


        public void UpdateLine(string name, DoubleLine line) {
            var markerLine = _overlay.Lines.AddOrModify(0);
            markerLine.StartMarker.Name = name;
            markerLine.StartMarker.Position = (PointF)line.StartPoint;
            markerLine.EndMarker.Position = (PointF)line.EndPoint;
        }

        public void UpdateValue(double? value, string description, string unit) {
            var markerLine = _overlay.Lines.AddOrModify(0);
            // Rounds to three decimals in the current culture, e.g. 1.23456 with "d" and "mm"
            // gives "d=1.235 mm"; a null value clears the text.
            markerLine.EndMarker.Info = value.HasValue ? $"{description}={value.Value:0.000} {unit}" : string.Empty;
        }



        #region Data members

        private readonly LinesOverlay _overlay;

        #endregion
    }
}
