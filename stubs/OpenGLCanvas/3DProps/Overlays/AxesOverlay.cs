// Stand-in for OpenGLCanvas3DProps.Overlays.AxesOverlay (the renderer's 3D axes, not served): the X, Y and Z axes
// along the edges of the canvas's bounding box (or from zero), each labelled with its end values times a multiplier.
using System.Drawing;
using System.Globalization;
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Overlays
{
    public class AxesOverlay : GLOverlay3DBase
    {
        public AxesOverlay(OpenGLCanvas3D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public Color AxisLineColor { get; set; } = Color.DarkSlateGray;

        public Color TextColor { get; set; } = Color.Black;

        /// <summary>The axes start at zero instead of at the corner of the bounding box.</summary>
        public bool AxesLockedAtZero { get; set; }

        /// <summary>The labels show the coordinates times these.</summary>
        public float XLabelMultiplier { get; set; } = 1f;

        public float YLabelMultiplier { get; set; } = 1f;

        public float ZLabelMultiplier { get; set; } = 1f;

        internal override void Draw(Canvas3DContext context)
        {
            RectangleF3D box = context.Canvas.BoundingBox;
            var origin = AxesLockedAtZero ? new PointF3D() : new PointF3D(box.X, box.Y, box.Z);
            var ends = new[]
            {
                (new PointF3D(box.X + box.SizeX, origin.Y, origin.Z), "X", box.X + box.SizeX, XLabelMultiplier),
                (new PointF3D(origin.X, box.Y + box.SizeY, origin.Z), "Y", box.Y + box.SizeY, YLabelMultiplier),
                (new PointF3D(origin.X, origin.Y, box.Z + box.SizeZ), "Z", box.Z + box.SizeZ, ZLabelMultiplier)
            };
            PointF start = context.Project(origin);
            using (var pen = new Pen(Fade(AxisLineColor), 1.5f))
            using (var brush = new SolidBrush(Fade(TextColor)))
            {
                foreach (var (end, name, value, multiplier) in ends)
                {
                    PointF e = context.Project(end);
                    context.Graphics.DrawLine(pen, start, e);
                    if (!context.HideLabels)
                    {
                        context.Graphics.DrawString(name + " " + (value * multiplier).ToString("0.##", CultureInfo.CurrentCulture), context.Font, brush, e);
                    }
                }
            }
        }
    }
}
