using OpenGLCanvas2DProps.HUDs;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Primitives;


namespace EvraRen.UI.Base.Controls.Overlays
{
    /// <summary>
    /// Overlay for rendering a resulting field.
    /// </summary>
    public sealed class ResultingFieldOverlay : GridOverlayBase
    {
        /// <summary>
        /// Constructor passes the canvas and the field primitive type to the base overlay.
        /// </summary>
        /// <param name="glCanvas"></param>
        public ResultingFieldOverlay(OpenGLCanvas2DLib.OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.ResultingPivField)
        {
        }

        /// <summary>
        /// Update the overlay.
        /// </summary>
        public override void UpdateRenderables()
        {
            //
            // move a bottom-anchored colour scale to the top when tracked grid area data is present
            //
            if (TrackedDataPxOrMm?.GetGridArea() != null &&
                ColorScaleHud.Anchor == AnchorStyles.Bottom)
            {
                // Only a bottom anchor is moved; any other anchor is left as set, and once moved
                // it stays at the top even if tracked data later disappears.
                ColorScaleHud.Anchor = AnchorStyles.Top;
            }

            var ref1 = RefDataPx.GetPivField();

            // Tracked data may be null; UpdateGrid receives it as is alongside the reference
            // field.
            var trackedResult1 = TrackedDataPxOrMm?.GetPivField();

            //
            //  Update the PIV values (create the mesh and the overlay)
            //
            UpdateGrid(ref1, trackedResult1);
        }
    }
}
