/*
 * Shows a 3D coordinate system as seen by one camera of a pair, the camera being chosen through
 * InitCameraStatus, on an OpenGL canvas. A separable perspective overlay draws the origin and two
 * axes whose start markers can be attached to the origin or drawn apart. When the system is
 * defined by custom points, a second overlay shows those points and the origin as named markers
 * instead. The DoubleCoordinateSystem overload displays motion-removal positions without editing,
 * and RestoreCoordinateSystem3D returns to the stored system. Dragging writes the new 2D points
 * back into the system for the current camera, and a right click opens a context menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class CoordinateSystem3DOverlay
    {
        /// <summary>
        /// Used for markers whose 3D point is invalid, together with a "??" label; valid points use
        /// DefaultColor.
        /// </summary>
        private static readonly Color NotFoundColor = Color.DarkBlue;
        private static readonly Color DefaultColor = Color.DodgerBlue;

        private readonly SeparablePerspectiveOverlay _mainOverlay;
        private readonly CompositeMarkersOverlay _customPointsOverlay;
        private readonly CoordinateSystem3DContextMenu _contextMenu;

        private CoordinateSystem3D _coordinateSystem3D;

        /// <summary>
        /// Picks which camera's keypoints and custom-point pixels are drawn; read on every refresh.
        /// </summary>
        private bool _isLeft;
        /// <summary>
        /// False only after an invalid motion-removal system is given; it hides the main overlay.
        /// </summary>
        private bool _keypointsValid;
        private bool _interactivityEnabled = true;
        private bool _manipulationAndSelectionEnabled = true;

        #region Construction
        /// <summary>
        /// Both overlays start hidden. The custom-points overlay never allows movement or
        /// selection, and only the main overlay raises events here.
        /// </summary>
        public CoordinateSystem3DOverlay(OpenGLCanvas2D glCanvas)
        {
            _mainOverlay = new SeparablePerspectiveOverlay(glCanvas, false)
            {
                Visible = false,
                TextColor = Color.Yellow,
                SystemColor = DefaultColor
            };
            _mainOverlay.XAxis.EndMarker.Name = "X axis";
            _mainOverlay.YAxis.EndMarker.Name = "XY plane";
            glCanvas.RegisterOverlay(_mainOverlay);

            _customPointsOverlay = new CompositeMarkersOverlay(glCanvas, false) { Visible = false, MovementEnabled = false, SelectionEnabled = false };
            glCanvas.RegisterOverlay(_customPointsOverlay);

            _mainOverlay.SystemChanged += Overlay_SystemChanged;
            _mainOverlay.SystemSelected += Overlay_SystemSelected;
            _contextMenu = new CoordinateSystem3DContextMenu(glCanvas);
        }
        #endregion
        /// <summary>
        /// Reflects only the main overlay, so the custom-points overlay can be shown while this is
        /// false.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _mainOverlay.Visible;
            }
        }

        /// <summary>
        /// While true, movement and selection of the main overlay stay off.
        /// </summary>
        public bool MotionRemovalSystemShown { get; private set; }

        public bool InteractivityEnabled
        {
            get
            {
                return _interactivityEnabled;
            }
            set
            {
                _interactivityEnabled = value;
                UpdateVisibilityAndInteractivity();
            }
        }

        public bool ManipulationAndSelectionEnabled
        {
            get
            {
                return _manipulationAndSelectionEnabled;
            }
            set
            {
                _manipulationAndSelectionEnabled = value;
                UpdateVisibilityAndInteractivity();
            }
        }

        public void InitCameraStatus(bool isLeft)
        {
            _isLeft = isLeft;
        }

        public void SetTransparencyEnabled(bool value)
        {
            _mainOverlay.Transparency = value ? 0.3F : 0;
        }

        /// <summary>
        /// Reapplies the stored system, which clears MotionRemovalSystemShown and redraws from its
        /// keypoints.
        /// </summary>
        public void RestoreCoordinateSystem3D()
        {
            SetCoordinateSystem3D(_coordinateSystem3D);
        }

        /// <summary>
        /// Key points are marked valid before visibility is computed, so an enabled, shown system
        /// that is not built from custom points becomes visible. The reference is kept for
        /// RestoreCoordinateSystem3D.
        /// </summary>
        public void SetCoordinateSystem3D(CoordinateSystem3D coordinateSystem)
        {
            MotionRemovalSystemShown = false;
            _coordinateSystem3D = coordinateSystem;
            _keypointsValid = true;

            UpdateVisibilityAndInteractivity();
            UpdateMainOverlayIfNeeded();
            UpdateCustomPointsOverlayIfNeeded();
        }

        /// <summary>
        /// Leaves the stored system in place: visibility is still decided by it, and
        /// UpdatePositions reads the anchoring flags from it. Markers move only when the given
        /// system is valid. Info labels are cleared because the ones set elsewhere describe the
        /// stored system's 3D points.
        /// </summary>
        public void SetCoordinateSystem3D(DoubleCoordinateSystem motionRemovalSystem)
        {
            MotionRemovalSystemShown = true;
            _keypointsValid = motionRemovalSystem.IsValid;
            UpdateVisibilityAndInteractivity();
            UpdatePositions(motionRemovalSystem);

            _mainOverlay.Origin.Info = string.Empty;
            _mainOverlay.XAxis.StartMarker.Info = string.Empty;
            _mainOverlay.XAxis.EndMarker.Info = string.Empty;
            _mainOverlay.YAxis.StartMarker.Info = string.Empty;
            _mainOverlay.YAxis.EndMarker.Info = string.Empty;
        }

        /// <summary>
        /// The main and custom-points overlays are mutually exclusive through
        /// IsDefinedByCustomPoints. Only the main overlay also requires IsEnabled and valid key
        /// points. Movement needs a system that is not fixed, and both movement and selection are
        /// off in motion-removal mode.
        /// </summary>
        public void UpdateVisibilityAndInteractivity()
        {
            _mainOverlay.Visible = _coordinateSystem3D != null && _coordinateSystem3D.IsEnabled && _coordinateSystem3D.IsShown && !_coordinateSystem3D.IsDefinedByCustomPoints && _keypointsValid;
            _mainOverlay.MovementEnabled = !MotionRemovalSystemShown && InteractivityEnabled && ManipulationAndSelectionEnabled && _coordinateSystem3D != null && !_coordinateSystem3D.IsFixed;
            _mainOverlay.SelectionEnabled = !MotionRemovalSystemShown && InteractivityEnabled && ManipulationAndSelectionEnabled;
            _customPointsOverlay.Visible = _coordinateSystem3D != null && _coordinateSystem3D.IsShown && _coordinateSystem3D.IsDefinedByCustomPoints;
        }

        /// <summary>
        /// Runs regardless of visibility, so positions and labels are ready even while the overlay
        /// is hidden.
        /// </summary>
        private void UpdateMainOverlayIfNeeded()
        {
            if (_coordinateSystem3D == null || _coordinateSystem3D.IsDefinedByCustomPoints)
            {
                return;
            }

            // An anchored axis shares the origin marker, so its start marker is neither positioned
            // nor coloured below.
            if (_coordinateSystem3D.Keypoints.XAxisAnchored)
            {
                _mainOverlay.AttachAxisLineToOrigin(_mainOverlay.XAxis);
            }
            else
            {
                _mainOverlay.SeparateAxisLineFromOrigin(_mainOverlay.XAxis);
            }
            if (_coordinateSystem3D.Keypoints.YAxisAnchored)
            {
                _mainOverlay.AttachAxisLineToOrigin(_mainOverlay.YAxis);
            }
            else
            {
                _mainOverlay.SeparateAxisLineFromOrigin(_mainOverlay.YAxis);
            }

            UpdatePositions(_isLeft ? _coordinateSystem3D.Keypoints.Left : _coordinateSystem3D.Keypoints.Right);

            _mainOverlay.Origin.MarkerColor = _coordinateSystem3D.Origin3D.IsValid ? DefaultColor : NotFoundColor;
            _mainOverlay.Origin.Info = _coordinateSystem3D.Origin3D.IsValid ? "" : "??";
            if (!_coordinateSystem3D.Keypoints.XAxisAnchored)
            {
                _mainOverlay.XAxis.StartMarker.MarkerColor = _coordinateSystem3D.XAxis3D.StartPoint.IsValid ? DefaultColor : NotFoundColor;
                // Label is "??" for an invalid 3D point, the converted 3D coordinates when the
                // system is active, and empty otherwise.
                _mainOverlay.XAxis.StartMarker.Info = (!_coordinateSystem3D.XAxis3D.StartPoint.IsValid) ? "??" : (_coordinateSystem3D.IsActive) ? _coordinateSystem3D.XAxis3DConverted.StartPoint.ToString() : "";
            }
            _mainOverlay.XAxis.EndMarker.MarkerColor = _coordinateSystem3D.XAxis3D.EndPoint.IsValid ? DefaultColor : NotFoundColor;
            _mainOverlay.XAxis.EndMarker.Info = (!_coordinateSystem3D.XAxis3D.EndPoint.IsValid) ? "??" : (_coordinateSystem3D.IsActive) ? _coordinateSystem3D.XAxis3DConverted.EndPoint.ToString() : "";
            if (!_coordinateSystem3D.Keypoints.YAxisAnchored)
            {
                _mainOverlay.YAxis.StartMarker.MarkerColor = _coordinateSystem3D.YAxis3D.StartPoint.IsValid ? DefaultColor : NotFoundColor;
                _mainOverlay.YAxis.StartMarker.Info = (!_coordinateSystem3D.YAxis3D.StartPoint.IsValid) ? "??" : (_coordinateSystem3D.IsActive) ? _coordinateSystem3D.YAxis3DConverted.StartPoint.ToString() : "";
            }
            _mainOverlay.YAxis.EndMarker.MarkerColor = _coordinateSystem3D.YAxis3D.EndPoint.IsValid ? DefaultColor : NotFoundColor;
            _mainOverlay.YAxis.EndMarker.Info = (!_coordinateSystem3D.YAxis3D.EndPoint.IsValid) ? "??" : (_coordinateSystem3D.IsActive) ? _coordinateSystem3D.YAxis3DConverted.EndPoint.ToString() : "";
        }

        /// <summary>
        /// Clears first so that switching away from custom points leaves no markers. Names,
        /// PointsMm and the per-camera pixel arrays are read by the same index, with the length of
        /// Names setting the count.
        /// </summary>
        private void UpdateCustomPointsOverlayIfNeeded()
        {
            _customPointsOverlay.CompositeMarkers.Clear();

            if (_coordinateSystem3D == null || !_coordinateSystem3D.IsDefinedByCustomPoints)
            {
                return;
            }

            var points = _coordinateSystem3D.CustomPoints;

            for (int i = 0; i < points.Names.Length; ++i)
            {
                var compositeMarker = new CompositeMarker
                {
                    Name = points.Names[i],
                    Info = points.PointsMm[i].ToString(),
                    Position = _isLeft ? points.LeftPointsPx[i].ToPointF() : points.RightPointsPx[i].ToPointF(),
                    Color = DefaultColor
                };
                _customPointsOverlay.CompositeMarkers.Add(compositeMarker);
            }

            // The origin is added as a half-transparent marker named "0", only when it is valid
            // for this camera.
            var origin = _isLeft ? _coordinateSystem3D.CustomOriginLeft : _coordinateSystem3D.CustomOriginRight;
            if (origin.IsValid)
            {
                var compositeMarker = new CompositeMarker
                {
                    Name = "0",
                    Position = origin.ToPointF(),
                    Color = Color.FromArgb(128, DefaultColor),
                };
                _customPointsOverlay.CompositeMarkers.Add(compositeMarker);
            }
        }

        /// <summary>
        /// Invalid input keeps the previous marker positions; start markers of anchored axes are
        /// not set here.
        /// </summary>
        private void UpdatePositions(DoubleCoordinateSystem points)
        {
            if (!points.IsValid)
            {
                return;
            }

            _mainOverlay.Origin.Position = points.Origin.ToPointF();
            if (!_coordinateSystem3D.Keypoints.XAxisAnchored)
            {
                _mainOverlay.XAxis.StartMarker.Position = points.XAxis.StartPoint.ToPointF();
            }
            _mainOverlay.XAxis.EndMarker.Position = points.XAxis.EndPoint.ToPointF();
            if (!_coordinateSystem3D.Keypoints.YAxisAnchored)
            {
                _mainOverlay.YAxis.StartMarker.Position = points.YAxis.StartPoint.ToPointF();
            }
            _mainOverlay.YAxis.EndMarker.Position = points.YAxis.EndPoint.ToPointF();
        }
        /// <summary>
        /// Sends the current marker positions for this camera, with whether each axis start marker
        /// is shared with the origin.
        /// </summary>
        private void Overlay_SystemChanged(object sender, EventArgs e)
        {
            _coordinateSystem3D.Set2DPoints(_isLeft,
                                            _mainOverlay.Origin.Position,
                                            new DoubleLine(_mainOverlay.XAxis.StartMarker.Position, _mainOverlay.XAxis.EndMarker.Position),
                                            new DoubleLine(_mainOverlay.YAxis.StartMarker.Position, _mainOverlay.YAxis.EndMarker.Position),
                                            _mainOverlay.XAxis.StartMarkerShared,
                                            _mainOverlay.YAxis.StartMarkerShared);
        }

        private void Overlay_SystemSelected(object sender, CanvasMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                _contextMenu.Show(_coordinateSystem3D, e.Location);
            }
        }
    }
}
