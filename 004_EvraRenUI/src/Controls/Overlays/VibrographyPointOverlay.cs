/*
 * Shows one named point on the canvas through a composite markers overlay with movement disabled.
 * UpdatePoint sets its name and position, UpdateValue its info text; both use marker slot 0
 * through AddOrModify, so either call can create it first.
 */
using System.Drawing;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;


namespace EvraRen.UI.Controls.Overlays {
    internal class VibrographyPointOverlay {
        public VibrographyPointOverlay(OpenGLCanvas2D glCanvas) {
            _overlay = new CompositeMarkersOverlay(glCanvas, false) {Visible = false, MovementEnabled = false };
            glCanvas.RegisterOverlay(_overlay); // Overlay has to be registered before adding graphical elements
        }


        public bool Visible {
            get { return _overlay.Visible; }
            set { _overlay.Visible = value; }
        }


        public void UpdatePoint(string name, DoublePoint point) {
            var compositeMarker = _overlay.CompositeMarkers.AddOrModify(0);
            compositeMarker.Name = name;
            compositeMarker.Position = (PointF)point;
        }

        public void UpdateValue(double? value, string description, string unit) {
            var compositeMarker = _overlay.CompositeMarkers.AddOrModify(0);
            // Rounds to three decimals in the current culture, e.g. 0.5 with "d" and "g" gives
            // "d=0.500 g"; null clears the text.
            compositeMarker.Info = value.HasValue ? $"{description}={value.Value:0.000} {unit}" : string.Empty;
        }



        #region Data members

        private readonly CompositeMarkersOverlay _overlay;

        #endregion
    }
}
