// Stand-in for OpenGLCanvas2DProps.Overlays.TargeterOverlay (the renderer's cross-hair layer, not served): vertical
// and horizontal lines across the image through given points; a line can be dragged across (with
// AreLinesEquidistantFromCenter, the other line of its pair follows mirrored about the image centre).
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Overlays
{
    public class TargeterOverlay : GLSceneOverlayBase
    {
        private float _lineWidth = DefaultLineWidth;
        private Color _lineColor = Color.Red;

        public TargeterOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>Raised while a line is dragged.</summary>
        public event EventHandler TargeterMoved;

        public static float DefaultLineWidth { get; } = 1f;

        /// <summary>A vertical line is drawn through the X of each point.</summary>
        public List<PointF> VerticalLineOrigins { get; } = new List<PointF>();

        /// <summary>A horizontal line is drawn through the Y of each point.</summary>
        public List<PointF> HorizontalLineOrigins { get; } = new List<PointF>();

        public Color LineColor
        {
            get => _lineColor;
            set
            {
                _lineColor = value;
                Changed();
            }
        }

        /// <summary>Pen width in window pixels.</summary>
        public float LineWidth
        {
            get => _lineWidth;
            set
            {
                _lineWidth = value;
                Changed();
            }
        }

        public bool AreLinesEquidistantFromCenter { get; set; }

        internal override bool IsComponentOverlay => true;

        internal override void Draw(Canvas2DContext context)
        {
            RectangleF area = Area(context);
            Color color = Fade(_lineColor);
            foreach (PointF origin in VerticalLineOrigins)
            {
                Draw2D.Line(context, Warp(new PointF(origin.X, area.Top)), Warp(new PointF(origin.X, area.Bottom)), color, _lineWidth);
            }

            foreach (PointF origin in HorizontalLineOrigins)
            {
                Draw2D.Line(context, Warp(new PointF(area.Left, origin.Y)), Warp(new PointF(area.Right, origin.Y)), color, _lineWidth);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            float tolerance = input.Tolerance(_lineWidth + 4);
            return TakeLine(VerticalLineOrigins, input, p => p.X, (p, v) => new PointF(v, p.Y), tolerance)
                || TakeLine(HorizontalLineOrigins, input, p => p.Y, (p, v) => new PointF(p.X, v), tolerance);
        }

        private bool TakeLine(List<PointF> origins, CanvasInput input, Func<PointF, float> coordinate, Func<PointF, float, PointF> withCoordinate, float tolerance)
        {
            for (int i = origins.Count - 1; i >= 0; i--)
            {
                if (Math.Abs(coordinate(input.Location) - coordinate(origins[i])) > tolerance)
                {
                    continue;
                }

                int index = i;
                DragAction = drag =>
                {
                    origins[index] = withCoordinate(origins[index], coordinate(drag.Location));
                    int pair = index ^ 1;
                    if (AreLinesEquidistantFromCenter && pair < origins.Count)
                    {
                        RectangleF bounds = Canvas is OpenGLCanvas2D canvas ? canvas.BoundingRectangle : RectangleF.Empty;
                        float center = coordinate(new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                        origins[pair] = withCoordinate(origins[pair], 2 * center - coordinate(drag.Location));
                    }

                    TargeterMoved?.Invoke(this, EventArgs.Empty);
                };
                return true;
            }

            return false;
        }

        private RectangleF Area(Canvas2DContext context)
        {
            RectangleF bounds = context.Canvas.BoundingRectangle;
            return bounds.IsEmpty ? new RectangleF(-1e5f, -1e5f, 2e5f, 2e5f) : bounds;
        }
    }
}
