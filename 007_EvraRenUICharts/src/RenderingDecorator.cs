/*
 * Wraps an OxyPlot render context so a caller can switch antialiasing of edges on and off between
 * drawing passes. Each override hands its arguments to the wrapped context; only the edge
 * rendering mode of lines and polygons is ever replaced.
 */
using System.Collections.Generic;
using OxyPlot;

namespace EvraRen.UI.Charts
{
    /// <summary>
    /// Render context that passes every drawing call to the wrapped context, lines and polygons
    /// without antialiasing while Aliased is set.
    /// </summary>
    internal class RenderingDecorator : RenderContextBase
    {
        private readonly IRenderContext _rc;

        public RenderingDecorator(IRenderContext rc)
        {
            _rc = rc;
            // Copied once here; later changes to the wrapped context's setting do not show
            // through.
            RendersToScreen = rc.RendersToScreen;
        }

        /// <summary>
        /// Read on every line and polygon call, so it can be switched between calls.
        /// </summary>
        public bool Aliased { get; set; }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness,
            EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            // Only the edge mode changes; points, stroke, thickness, dashes and joins pass through
            // as given.
            _rc.DrawLine(points, stroke, thickness, Aliased ? EdgeRenderingMode.PreferSpeed : edgeRenderingMode, dashArray, lineJoin);
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness,
            EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            // Same substitution as DrawLine, applied to polygon edges; the fill is passed
            // unchanged.
            _rc.DrawPolygon(points, fill, stroke, thickness, Aliased ? EdgeRenderingMode.PreferSpeed : edgeRenderingMode, dashArray, lineJoin);
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            return _rc.MeasureText(text, fontFamily, fontSize, fontWeight);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize,
            double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            // Text is forwarded as is, whatever Aliased holds.
            _rc.DrawText(p, text, fill, fontFamily, fontSize, fontWeight, rotate, halign, valign, maxSize);
        }

        public override void DrawImage(OxyImage source, double srcX, double srcY, double srcWidth, double srcHeight,
            double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
        {
            _rc.DrawImage(source, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, opacity,
                interpolate);
        }

        public override void SetToolTip(string text)
        {
            _rc.SetToolTip(text);
        }

        public override void CleanUp()
        {
            // Cleanup is left to the wrapped context.
            _rc.CleanUp();
        }

        public override void PopClip()
        {
            _rc.PopClip();
        }

        public override void PushClip(OxyRect clippingRectangle)
        {
            // Clipping goes straight to the wrapped context, which keeps the clip stack.
            _rc.PushClip(clippingRectangle);
        }

        public override int ClipCount
        {
            // Reports the wrapped context's clip depth, matching PushClip and PopClip, which also
            // go there.
            get { return _rc.ClipCount; }
        }
    }
}
