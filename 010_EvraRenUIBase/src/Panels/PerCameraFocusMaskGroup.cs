/*
 * Keeps one green, semi-transparent mask overlay per camera on a shared 2D canvas and positions
 * each overlay with an affine warp. Reinitialize sizes three parallel arrays to the camera count:
 * overlays, coordinate systems and frame resolutions. SetCoordinateSystem and SetFrames fill those
 * arrays and call UpdateWarp, which needs a positive resolution and, for millimetre placement, a
 * coordinate system with known status. RefreshMasks later takes the frames stored by SetFrames and
 * uploads one boolean mask per camera as a texture. Before Reinitialize the arrays are empty, so
 * the setters change no overlay.
 */
using System;
using System.Drawing;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;
using OpenGLCanvasBase;

namespace EvraRen.UI.Base.Panels
{
    /// <summary>
    /// Owns per-camera focus-grid mask overlays (one MaskOverlay per camera), each mapped onto
    /// the imaging-plane coordinate space defined by that camera's 2D coordinate system settings.
    /// </summary>
    internal sealed class PerCameraFocusMaskGroup : IDisposable
    {
        /// <summary>
        /// Alpha 120 of 255 makes the mask partly transparent over what lies beneath it; the colour
        /// itself is pure green.
        /// </summary>
        private static readonly Color FocusMaskColor = Color.FromArgb(120, 0, 255, 0);

        private readonly OpenGLCanvas2D _canvas;
        /// <summary>
        /// Index i in _overlays, _coordinateSystems and _frameResolutions always refers to the same
        /// camera. Reinitialize and Dispose keep the three arrays the same length, which is why
        /// IsValidIndex checks only _overlays.
        /// </summary>
        private MaskOverlay[] _overlays = new MaskOverlay[0];
        private CoordinateSystem2D[] _coordinateSystems = new CoordinateSystem2D[0];
        private Size[] _frameResolutions = new Size[0];
        /// <summary>
        /// Held by reference as passed to SetFrames and read only in RefreshMasks. It may be null
        /// or shorter than the camera count.
        /// </summary>
        private CameraFrameData[] _lastFrames;

        public PerCameraFocusMaskGroup(OpenGLCanvas2D canvas)
        {
            _canvas = canvas ?? throw new ArgumentNullException("canvas");
        }

        public int CameraCount
        {
            get { return _overlays.Length; }
        }

        public bool Visible
        {
            // True as soon as one overlay is shown, and false when there are no overlays.
            get
            {
                foreach (MaskOverlay overlay in _overlays)
                {
                    if (overlay != null && overlay.Visible) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// (Re)creates one MaskOverlay per camera, dropping any previously created overlays.
        /// </summary>
        public void Reinitialize(int cameraCount)
        {
            // A negative count is treated as zero, which leaves the group empty.
            if (cameraCount < 0) cameraCount = 0;

            foreach (MaskOverlay old in _overlays)
            {
                if (old != null) old.Dispose();
            }

            // The fresh arrays also discard earlier coordinate systems and resolutions, so these
            // must be set again. No warp is set here; the next SetFrames or SetCoordinateSystem
            // call positions each overlay.
            _overlays = new MaskOverlay[cameraCount];
            _coordinateSystems = new CoordinateSystem2D[cameraCount];
            _frameResolutions = new Size[cameraCount];
            _lastFrames = null;

            for (int i = 0; i < cameraCount; i++)
            {
                MaskOverlay overlay = new MaskOverlay(_canvas, false);
                overlay.Color = FocusMaskColor;
                overlay.Visible = false;
                _canvas.RegisterOverlay(overlay);
                _overlays[i] = overlay;
            }
        }

        public void SetCoordinateSystem(int cameraIndex, CoordinateSystem2D coordSystem)
        {
            // Out-of-range indices are ignored. A null coordinate system, or one with Unknown
            // status, is still stored and makes the warp fall back to pixel tiling.
            if (!IsValidIndex(cameraIndex)) return;
            _coordinateSystems[cameraIndex] = coordSystem;
            UpdateWarp(cameraIndex);
        }

        public void SetFrames(CameraFrameData[] frames, Size[] frameResolutions)
        {
            // Stored as given, even when null, which makes RefreshMasks pass null frames to the
            // factory.
            _lastFrames = frames;
            // A null resolution array counts as length zero, and only the first min(camera count,
            // array length) entries are copied. For example, with 3 cameras and 2 sizes, cameras 0
            // and 1 are updated and camera 2 keeps its earlier size; every warp is still
            // recomputed.
            int lenRes = frameResolutions != null ? frameResolutions.Length : 0;
            int count = Math.Min(_frameResolutions.Length, lenRes);
            for (int i = 0; i < count; i++)
            {
                _frameResolutions[i] = frameResolutions[i];
            }
            for (int i = 0; i < _overlays.Length; i++)
            {
                UpdateWarp(i);
            }
        }

        public void SetVisible(bool visible)
        {
            foreach (MaskOverlay overlay in _overlays)
            {
                if (overlay != null) overlay.Visible = visible;
            }
        }

        /// <summary>
        /// Regenerates every per-camera mask texture. <paramref name="maskFactory"/> is called once
        /// per camera with that camera's current frame (or null when no frame is available); a null
        /// result leaves that camera's mask unchanged.
        /// </summary>
        public void RefreshMasks(Func<CameraFrameData, bool[,]> maskFactory)
        {
            if (maskFactory == null) return;

            SystemSettings settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // Read once per refresh, so the storage flag applies to all cameras in the same pass.
            bool forceCompatibleStorage = settings.DebuggingParameters.DoNotUseImmutableTextureStorage;

            for (int i = 0; i < _overlays.Length; i++)
            {
                MaskOverlay overlay = _overlays[i];
                if (overlay == null) continue;

                // Cameras beyond the stored frame array receive null, as do all cameras when no
                // frames are stored.
                CameraFrameData frame = _lastFrames != null && i < _lastFrames.Length ? _lastFrames[i] : null;
                bool[,] array = maskFactory.Invoke(frame);
                if (array == null) continue;

                // The overlay's existing texture is passed in to be created or updated. The
                // counted reference is assigned to the overlay inside the using block, so the
                // local reference is released right after that assignment.
                using (CountedRef<ManagedTexture> texture = GLResourceManager.Instance.CreateOrUpdateTexture(
                    overlay.MaskTexture,
                    null,
                    array,
                    0,
                    true,
                    forceCompatibleStorage))
                {
                    overlay.MaskTexture = texture;
                }
            }
        }

        public void Dispose()
        {
            foreach (MaskOverlay overlay in _overlays)
            {
                if (overlay != null) overlay.Dispose();
            }
            // Resetting to empty arrays rather than null lets CameraCount, Visible and every
            // setter still run after disposal, doing nothing until Reinitialize is called again.
            _overlays = new MaskOverlay[0];
            _coordinateSystems = new CoordinateSystem2D[0];
            _frameResolutions = new Size[0];
            _lastFrames = null;
        }

        private bool IsValidIndex(int i)
        {
            return i >= 0 && i < _overlays.Length;
        }

        private void UpdateWarp(int cameraIndex)
        {
            if (!IsValidIndex(cameraIndex)) return;
            MaskOverlay overlay = _overlays[cameraIndex];
            if (overlay == null) return;

            CoordinateSystem2D coordSys = _coordinateSystems[cameraIndex];
            Size resolution = _frameResolutions[cameraIndex];
            if (resolution.Width <= 0 || resolution.Height <= 0)
            {
                // No frame resolution known yet: fall back to the identity layout.
                ApplyIdentityWarp(overlay);
                return;
            }

            // Once the resolution is known, the warp sends pixel (0,0) to the top-left corner and
            // steps along each edge by one pixel's share of that edge.
            CornerMapping corners = GetCornerMapping(coordSys, resolution, cameraIndex);
            AffineWarp warp = ComputeAffineWarp(corners, resolution);
            overlay.SetPerspectiveWarp(warp.Sxx, warp.Sxy, warp.Syx, warp.Syy, warp.Tx, warp.Ty, 0f, 0f);
        }

        private static void ApplyIdentityWarp(MaskOverlay overlay)
        {
            overlay.SetPerspectiveWarp(1f, 0f, 0f, 1f, 0f, 0f, 0f, 0f);
        }

        private static CornerMapping GetCornerMapping(CoordinateSystem2D coordSys, Size resolution, int cameraIndex)
        {
            // Unknown status is handled like a missing coordinate system, so the corners stay in
            // pixel units.
            if (coordSys == null || coordSys.Status == CoordinateSystem2DStatus.Unknown)
            {
                // No usable coordinate system: tile cameras horizontally in pixel units.
                double cellWidthPx = (double)resolution.Width * cameraIndex;
                // For example, with 640x480 frames, camera 2 spans x from 1280 to 1920 and y from
                // 0 to 480.
                return new CornerMapping(
                    new DoublePoint(cellWidthPx, 0),
                    new DoublePoint(cellWidthPx + resolution.Width, 0),
                    new DoublePoint(cellWidthPx, resolution.Height));
            }

            // Three converted corners fix an affine map; the bottom-right corner is not converted
            // and is implied as the fourth vertex of the parallelogram.
            DoublePoint topLeft = coordSys.ConvertPxToMm(new DoublePoint(0, 0));
            DoublePoint topRight = coordSys.ConvertPxToMm(new DoublePoint(resolution.Width, 0));
            DoublePoint bottomLeft = coordSys.ConvertPxToMm(new DoublePoint(0, resolution.Height));
            return new CornerMapping(topLeft, topRight, bottomLeft);
        }

        /// <summary>
        /// Computes the affine transform that carries frame pixel coordinates onto the
        /// imaging-plane parallelogram spanned by the camera's frame corners.
        /// </summary>
        internal static AffineWarp ComputeAffineWarp(CornerMapping corners, Size resolution)
        {
            // Guards the divisions below, where a zero size would otherwise produce infinite or
            // NaN scales.
            if (resolution.Width <= 0 || resolution.Height <= 0)
            {
                return AffineWarp.Identity;
            }

            // ux is the top-edge vector and uy the left-edge vector, both in the corners' units.
            double uxX = corners.TopRight.X - corners.TopLeft.X;
            double uxY = corners.TopRight.Y - corners.TopLeft.Y;
            double uyX = corners.BottomLeft.X - corners.TopLeft.X;
            double uyY = corners.BottomLeft.Y - corners.TopLeft.Y;

            // Dividing by the pixel count gives the step per pixel. For example, top-left (10,20),
            // top-right (74,20) and bottom-left (10,68) at 640x480 give sxx 0.1, syx 0, sxy 0, syy
            // 0.1, tx 10 and ty 20, so pixel (640,480) lands at (74,68).
            float sxx = (float)(uxX / resolution.Width);
            float syx = (float)(uxY / resolution.Width);
            float sxy = (float)(uyX / resolution.Height);
            float syy = (float)(uyY / resolution.Height);
            float tx = (float)corners.TopLeft.X;
            float ty = (float)corners.TopLeft.Y;

            return new AffineWarp(sxx, sxy, syx, syy, tx, ty);
        }

        /// <summary>
        /// Three corners of one camera frame, in millimetres when a usable coordinate system exists
        /// and in pixels otherwise.
        /// </summary>
        internal struct CornerMapping
        {
            public readonly DoublePoint TopLeft;
            public readonly DoublePoint TopRight;
            public readonly DoublePoint BottomLeft;

            public CornerMapping(DoublePoint topLeft, DoublePoint topRight, DoublePoint bottomLeft)
            {
                TopLeft = topLeft;
                TopRight = topRight;
                BottomLeft = bottomLeft;
            }
        }

        /// <summary>
        /// With these coefficients, x' = Sxx*x + Sxy*y + Tx and y' = Syx*x + Syy*y + Ty carry
        /// pixels (0,0), (W,0) and (0,H) to TopLeft, TopRight and BottomLeft.
        /// </summary>
        internal struct AffineWarp
        {
            /// <summary>
            /// Maps every point to itself; ComputeAffineWarp returns it when the resolution is not
            /// positive.
            /// </summary>
            public static AffineWarp Identity { get; } = new AffineWarp(1f, 0f, 0f, 1f, 0f, 0f);

            public readonly float Sxx;
            public readonly float Sxy;
            public readonly float Syx;
            public readonly float Syy;
            public readonly float Tx;
            public readonly float Ty;

            public AffineWarp(float sxx, float sxy, float syx, float syy, float tx, float ty)
            {
                Sxx = sxx;
                Sxy = sxy;
                Syx = syx;
                Syy = syy;
                Tx = tx;
                Ty = ty;
            }
        }
    }
}
