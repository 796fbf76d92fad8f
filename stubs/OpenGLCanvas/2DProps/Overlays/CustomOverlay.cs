// Stand-in for OpenGLCanvas2DProps.Overlays.CustomOverlay (the renderer's free-drawing layer, not served): dots (with
// their correlation templates) and plain lines.
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class CustomOverlay : GLOverlayBase
    {
        public CustomOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>Points drawn as dots; null draws none.</summary>
        public PointF[] Dots { get; set; }

        /// <summary>Diameter of the dots in window pixels (0: only their templates).</summary>
        public float DotSize { get; set; } = 4f;

        /// <summary>The correlation template drawn around each dot, in image units.</summary>
        public SizeF TemplateSize { get; set; }

        public Color TemplateColor { get; set; } = Color.White;

        public ComponentList<SimpleLine> Lines { get; } = new ComponentList<SimpleLine>(() => new SimpleLine());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (PointF dot in Dots ?? new PointF[0])
            {
                Draw2D.Dot(context, dot, Fade(Color.Yellow), DotSize);
                Draw2D.Template(context, dot, TemplateSize, Fade(TemplateColor));
            }

            foreach (SimpleLine line in Lines)
            {
                line.Draw(context, Opacity);
            }
        }
    }
}
