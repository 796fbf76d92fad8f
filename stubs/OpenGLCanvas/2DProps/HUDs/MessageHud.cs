// Stand-in for OpenGLCanvas2DProps.HUDs.MessageHud and MessagePlacementType (the renderer's text HUD, not served):
// a message drawn over the canvas, in the middle or at the top left.
using System.Drawing;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.HUDs
{
    public enum MessagePlacementType
    {
        Center,
        TopLeft
    }

    public class MessageHud : GLHudBase
    {
        private string _message = string.Empty;

        public MessageHud(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value ?? string.Empty;
                Changed();
            }
        }

        /// <summary>Font size in points.</summary>
        public float FontEmSize { get; set; } = 12f;

        public FontStyle FontStyle { get; set; } = FontStyle.Regular;

        public Color TextColor { get; set; } = Color.White;

        /// <summary>Draws a dark box behind the text.</summary>
        public bool BackgroundEnabled { get; set; }

        public MessagePlacementType Placement { get; set; }

        internal override void Draw(Canvas2DContext context)
        {
            if (string.IsNullOrEmpty(_message))
            {
                return;
            }

            Graphics g = context.Graphics;
            using (var font = new Font(context.Font.FontFamily, FontEmSize, FontStyle))
            {
                SizeF size = g.MeasureString(_message, font);
                PointF at = Placement == MessagePlacementType.TopLeft
                    ? new PointF(8, 8)
                    : new PointF((context.Size.Width - size.Width) / 2, (context.Size.Height - size.Height) / 2);
                if (BackgroundEnabled)
                {
                    using (var brush = new SolidBrush(Fade(Color.FromArgb(160, Color.Black))))
                    {
                        g.FillRectangle(brush, at.X - 4, at.Y - 4, size.Width + 8, size.Height + 8);
                    }
                }

                using (var brush = new SolidBrush(Fade(TextColor)))
                {
                    g.DrawString(_message, font, brush, at);
                }
            }
        }
    }
}
