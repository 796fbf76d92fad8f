/*
 * Ties the grid overlay to the resulting-area primitive and adds a sections overlay on the same
 * canvas that is shown and hidden with the grid. Rendering passes the reference grid area as grid
 * info and the tracked grid area as grid data.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public abstract class ResultingAreaOverlayBase : GridOverlayBase
    {
        protected ResultingAreaOverlayBase(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.ResultingArea)
        {
            SectionsOverlay = new CustomOverlay(glCanvas, false);
            glCanvas.RegisterOverlay(SectionsOverlay);
        }

        protected CustomOverlay SectionsOverlay { get; }
        protected abstract IPathInfo PathInfo { get; }

        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;
                SectionsOverlay.Visible = value;
            }
        }

        public override void UpdateRenderables()
        {
            ReferenceGridArea refGridArea = RefDataPx.GetGridArea();
            // Before SetTrackedData this is null, and UpdateGrid then clears the polygons and
            // hides the legend.
            DeformedGridArea trackedGridArea = TrackedDataPxOrMm?.GetGridArea();

            UpdateGrid(refGridArea, trackedGridArea);
        }
    }
}
