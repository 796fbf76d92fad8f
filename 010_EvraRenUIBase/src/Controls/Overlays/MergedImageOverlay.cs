/*
 * Shows the frames of several cameras as one stitched image on an OpenGL canvas, with a message
 * HUD that reports when no image is shown. Callers first size it with SetCameraCount, then supply
 * per-camera coordinate systems, frame resolutions and frames. A new coordinate system or
 * resolution array rebuilds the affected camera's image grid through UpdateImageGridDataIfAble,
 * but only once a non-empty resolution exists for that index. With a usable coordinate system the
 * grid is a regular lattice in millimetres around the frame centre, mapped to normalised texture
 * coordinates. Otherwise the camera gets a plain rectangle placed side by side by index.
 */
using OpenGLCanvasBase;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.HUDs;
using OpenGLCanvas2DProps.Overlays;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Computation;
using System;
using System.Drawing;
using EvraRen.UI.Base.Properties;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class MergedImageOverlay
    {
        /// <summary>
        /// Grid step length is the frame's short side divided by this value, then converted to
        /// millimetres.
        /// </summary>
        private const int QualityFactor = 100;

        private readonly MessageHud _messageHud;
        private readonly ImageStitchingOverlay _overlay;

        /// <summary>
        /// Indexed by camera like _coordinateSystems; null, a shorter array or an empty size leaves
        /// the affected grids unbuilt.
        /// </summary>
        private Size[] _frameResolutions;
        /// <summary>
        /// One slot per camera, sized by SetCameraCount; starts empty so loops over it do nothing
        /// before that call.
        /// </summary>
        private CoordinateSystem2D[] _coordinateSystems = new CoordinateSystem2D[0];

        public MergedImageOverlay(OpenGLCanvas2DLib.OpenGLCanvas2D glCanvas)
        {
            // Every property change of the stitching overlay triggers a canvas repaint.
            _overlay = new ImageStitchingOverlay(glCanvas) {PseudoColorsTexture = OpenGLCanvasHelper.GetPseudoColorsTexture() };
            _overlay.PropertyChanged += (s, e) => glCanvas.RefreshWindow();
            glCanvas.RegisterOverlay(_overlay);

            _messageHud = new MessageHud(glCanvas) {FontEmSize = 40, TextColor = Color.LightGray};
            glCanvas.RegisterOverlay(_messageHud);
        }

        public bool Visible
        {
            // Set only from UpdateDisplayedImage, where it mirrors the stitching overlay's Active
            // flag.
            get { return _overlay.Visible; }
            private set { _overlay.Visible=value; }
        }

        public bool Inverted
        {
            get { return _overlay.Inverted; }
            set { _overlay.Inverted = value; }
        }

        public bool Clippings
        {
            get { return _overlay.Clippings; }
            set { _overlay.Clippings = value; }
        }

        public Size[] FrameResolutions
        {
            get { return _frameResolutions; }
            set
            {
                // Reference comparison: assigning the same array instance again skips the rebuild
                // even if its contents changed, so a new array is needed to refresh grids.
                if (_frameResolutions == value)
                {
                    return;
                }

                _frameResolutions = value;

                // Update the image grids
                for (var i = 0; i < _coordinateSystems.Length; i++)
                {
                    UpdateImageGridDataIfAble(i);
                }
            }
        }

        public DoublePoint TopLeft
        {
            get { return (DoublePoint)_overlay.TopLeft; }
        }

        public DoublePoint Size
        {
            get { return new DoublePoint(_overlay.OverlaySize.Width, _overlay.OverlaySize.Height); }
        }

        /// <summary>
        /// Drops all stored coordinate systems and resets the stitching overlay; later calls with
        /// an index at or above cameraCount throw from the array access.
        /// </summary>
        public void SetCameraCount(int cameraCount)
        {
            _coordinateSystems = new CoordinateSystem2D[cameraCount];
            _overlay.Reinit(cameraCount);
        }

        /// <summary>
        /// Only this camera's grid is rebuilt.
        /// </summary>
        public void UpdateCoordinateSystem(int index, CoordinateSystem2D coordSystem)
        {
            this._coordinateSystems[index] = coordSystem;
            this.UpdateImageGridDataIfAble(index);
        }

        /// <summary>
        /// A frame with data reuses or refreshes the camera's existing texture; a null frame or
        /// null data clears it. Visibility then follows the overlay's Active flag, and the HUD
        /// shows the not-found text when inactive and an empty message otherwise.
        /// </summary>
        public void UpdateDisplayedImage(int index, CameraFrameData frame)
        {
            if (frame?.Data != null)
            {
                var originalTexture = _overlay.GetImageTexture(index);
                var texture = OpenGLCanvasHelper.GetOrUpdateTexture(frame, originalTexture);
                this._overlay.SetImageTexture(index, texture);
            }
            else
            {
                this._overlay.SetImageTexture(index, null);
            }

            this.Visible = _overlay.Active;
            this._messageHud.Message = _overlay.Active ? String.Empty : UIBaseResources.imageNotFound;
        }

        public void Clear()
        {
            // Setting null first makes the grid updates triggered by the setter return at once;
            // the loop then clears coordinate systems and textures but keeps the array size from
            // SetCameraCount.
            this.FrameResolutions = null;
            for (int i = 0; i < _coordinateSystems.Length; i++)
            {
                _coordinateSystems[i] = null;
                this._overlay.SetImageTexture(i, null);
            }
        }

        private void UpdateImageGridDataIfAble(int index)
        {
            if (this.FrameResolutions == null || this.FrameResolutions.Length <= index || this.FrameResolutions[index].IsEmpty)
            {
                return;
            }

            var frameResolution = this.FrameResolutions[index];
            var coordSystem = this._coordinateSystems[index];
            if (coordSystem == null || coordSystem.Status == CoordinateSystem2DStatus.Default)
            {
                // Fallback grid of one cell spanning the whole texture. Origin (-0.5 +
                // Width*index, -0.5) with steps (Width,0) and (0,Height) lines cameras up left to
                // right, e.g. 1920-wide frames put camera 2 at x = 3839.5.
                var defaultImagePoints = new PointF?[2,2];
                defaultImagePoints[0,0] = new PointF(0, 0);
                defaultImagePoints[0,1] = new PointF(1, 0);
                defaultImagePoints[1,0] = new PointF(0, 1);
                defaultImagePoints[1,1] = new PointF(1, 1);

                this._overlay.SetImageGridData(index, defaultImagePoints, 
                    Point.Empty, 
                    new PointF((-0.5f) + frameResolution.Width * index, (-0.5f)), 
                    new PointF(frameResolution.Width, 0), new PointF(0, frameResolution.Height));
                return;
            }

            // The division by QualityFactor is done in floating point before the ratio is applied:
            // a 1920x1080 frame gives 1080 / 100 = 10.8 px, and the step is 10.8 * PxToMmRatio mm.
            // Frames under 100 px on their short side give a step below one pixel.
            var stepLength = (Math.Min(frameResolution.Width, frameResolution.Height)) / (double)QualityFactor * coordSystem.PxToMmRatio;

            // Integer division rounds up for odd sizes: 1920 gives 960 and 1081 gives 541.
            var centralPixelX = (frameResolution.Width + 1) / 2;
            var centralPixelY = (frameResolution.Height + 1) / 2;

            var centralPointMm = coordSystem.ConvertPxToMm(new DoublePoint(centralPixelX, centralPixelY));
            // Camera calibration: the first move in test can be in “camera plane” while we are calculating shifting steps in opposite camera direction
            // Should Do: center point ICS and View-port plane points +1 pixel in X, and +1 pixel in Y directions.
            // To compute step dimension
            // Point ICS + =1 pixel X ICS - Point ICS
            var camCenterExactMm = coordSystem.ConvertPxToMm(new DoublePoint(
                centralPixelX + 1,
                coordSystem.CameraCalibration != null && coordSystem.CameraCalibrationActive && // checks whether the center point is out of the good pixel area.
                Math.Max(centralPixelX, centralPixelY) < Math.Sqrt(2 * Math.Pow(Math.Min(centralPixelX, centralPixelY), 2)) ? // angle of view: sqrt((Width/2)^2 + (Height/2)^2) in the formula
                         centralPixelY + 1 : centralPixelY));

            // The camera plane is the camera orthogonal axix to compute the pixel size and steps along X and Y-axes.
            var cameraPlane = (camCenterExactMm - centralPointMm);
            // camCenterExactMm lies one pixel right of the centre, and also one pixel down only
            // when calibration is active and the larger centre coordinate is below sqrt(2) times
            // the smaller; for 1920x1080, 960 is not below 763.7, so only X moves. Normalised and
            // scaled, cameraPlane becomes the mm step along the grid's first axis, and (-Y, X) is
            // the step along the second.
            cameraPlane = cameraPlane.GetNormalized() * stepLength;
            // Steps Dimension may have deformation or rotation that can be computed as a Scale factor.
            // The ScaleFactorX is not equal to the ScaleFactorY
            //=> Hence the step Dimensions may not cover different area (image size)
            var stepShift = 1;
            // Steps from the centre along -cameraPlane, +cameraPlane and the two perpendicular
            // directions (Y,-X) and (-Y,X), counting until each path leaves the frame or its steps
            // collapse.
            var numSteps1 = ComputeGridSpanFromOrigin(coordSystem, centralPointMm, frameResolution, -cameraPlane.X*stepShift, -cameraPlane.Y*stepShift);
            var numSteps2 = ComputeGridSpanFromOrigin(coordSystem, centralPointMm, frameResolution, cameraPlane.X * stepShift, cameraPlane.Y * stepShift);
            var numSteps11 = ComputeGridSpanFromOrigin(coordSystem, centralPointMm, frameResolution, cameraPlane.Y * stepShift, -cameraPlane.X * stepShift);
            var numSteps22 = ComputeGridSpanFromOrigin(coordSystem, centralPointMm, frameResolution, -cameraPlane.Y * stepShift, cameraPlane.X * stepShift);

            // Each span includes the step that crossed the frame edge, so the grid reaches one
            // step past the edge on every side; the +1 is the centre column or row.
            var pointCountX = numSteps1 + numSteps2 + 1;
            var pointCountY = numSteps11 + numSteps22 + 1;
            var imagePoints = new PointF?[pointCountY, pointCountX];
            for (var y = 0; y < pointCountY; y++)
            {
                // Row numSteps11 and column numSteps1 hold the centre point; at row 0 yStep is
                // -numSteps11, which offsets along (Y,-X), the direction numSteps11 was measured
                // in.
                var yStep = y - numSteps11;
                var offset = new DoublePoint(-cameraPlane.Y * yStep, cameraPlane.X * yStep);
                for (var x = 0; x < pointCountX; x++)
                {
                    var xStep = x - numSteps1;
                    var pointMm = new DoublePoint(cameraPlane.X * xStep, cameraPlane.Y * xStep) + offset + centralPointMm;
                    // Shifting by half a pixel and dividing by Width+1 and Height+1 gives texture
                    // coordinates where [0,1) lies inside the frame; the centre 960 of a 1920-wide
                    // frame maps to 960.5 / 1921 = 0.5.
                    var pointPx = coordSystem.ConvertMmToPx(pointMm) + new DoublePoint(0.5, 0.5);
                    imagePoints[y,x] = new PointF((float)(pointPx.X) / (frameResolution.Width+1), (float)(pointPx.Y) / (frameResolution.Height+1));
                }
            }

            // Remove all points that are invalid
            for (int j = 0; j < pointCountY; j++)
            {
                for (int i = 0; i < pointCountX; i++)
                {
                    // A point is dropped only when it and all four diagonal neighbours lie outside
                    // [0,1), so outside points next to an inside point survive. Nulling in place
                    // does not change later checks, because a nulled point was already outside.
                    var thisPoint = imagePoints[j,i];
                    var topLeft = (j > 0 && i > 0) ? imagePoints[j-1,i-1] : null;
                    var topRight = (j > 0 && i < pointCountX - 1) ? imagePoints[j-1,i+1] : null;
                    var bottomLeft = (j < pointCountY - 1 && i > 0) ? imagePoints[j+1,i-1] : null;
                    var bottomRight = (j < pointCountY - 1 && i < pointCountX - 1) ? imagePoints[j+1,i+1] : null;

                    var thisPointInside = thisPoint.Value.X >= 0 && thisPoint.Value.X < 1f && thisPoint.Value.Y >= 0f && thisPoint.Value.Y < 1f;
                    var topLeftInside = topLeft != null && topLeft.Value.X >= 0 && topLeft.Value.X < 1f && topLeft.Value.Y >= 0f && topLeft.Value.Y < 1f;
                    var topRightInside = topRight != null && topRight.Value.X >= 0 && topRight.Value.X < 1f && topRight.Value.Y >= 0f && topRight.Value.Y < 1f;
                    var bottomLeftInside = bottomLeft != null && bottomLeft.Value.X >= 0 && bottomLeft.Value.X < 1f && bottomLeft.Value.Y >= 0f && bottomLeft.Value.Y < 1f;
                    var bottomRightInside = bottomRight != null && bottomRight.Value.X >= 0 && bottomRight.Value.X < 1f && bottomRight.Value.Y >= 0f && bottomRight.Value.Y < 1f;

                    var pointInvalid = !thisPointInside && !topLeftInside && !topRightInside && !bottomLeftInside && !bottomRightInside;
                    if (pointInvalid)
                    {
                        imagePoints[j, i] = null;
                    }
                }
            }
            this._overlay.SetImageGridData(index, imagePoints, 
                new Point(numSteps1, numSteps11), // Grid point indexes of cameraCenter point, form which this grid is derived.
                centralPointMm.ToPointF(), // Calculated PreHome 
                cameraPlane.ToPointF()); // Step Dimension.
        }
        // Compute Grid from the Central point to the each direction while the grid points have data.
        private int ComputeGridSpanFromOrigin(IMmToPxConverter pointConverter, DoublePoint startPointMm,
            Size frameResolution, double stepXMm, double stepYMm)
        {
            // Returns the number of steps taken, counting the step that crossed the pixel range
            // -0.5 to size+0.5 or collapsed.
            var count = 0;

            var currentPointMm = startPointMm;
            var currentPointPx = pointConverter.ConvertMmToPx(startPointMm);
            var lastDistance = 0.0;
            do
            {
                count++;

                currentPointMm = new DoublePoint(currentPointMm.X + stepXMm, currentPointMm.Y + stepYMm);
                var nextPointPx = pointConverter.ConvertMmToPx(currentPointMm);

                var currentDistance = nextPointPx.DistanceTo(currentPointPx);

                // The pixel length of the first step becomes the reference; while steps have zero
                // length the reference is taken again from the next step.
                if (Math.Abs(lastDistance) < Double.Epsilon)
                {
                    lastDistance = currentDistance;
                }

                // A step shorter than a tenth of the reference ends the walk, with that step
                // already counted.
                if (currentDistance < lastDistance * 0.1)
                {
                    break;
                }
                currentPointPx = nextPointPx;
            } while (currentPointPx.X > -0.5 && currentPointPx.X < frameResolution.Width + 0.5 && currentPointPx.Y > -0.5 && currentPointPx.Y < frameResolution.Height + 0.5);

            return count;
        }

        /// <summary>
        /// Subscriptions go straight to the stitching overlay's PropertyChanged, the same event
        /// that triggers canvas repaints.
        /// </summary>
        public event EventHandler PropertyChanged
        {
            add { this._overlay.PropertyChanged += value; }
            remove { this._overlay.PropertyChanged -= value; }
        }
    }
}
