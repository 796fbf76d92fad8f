// Stand-in for OpenGLCanvas2DProps.HUDs.HistogramHud (the renderer's histogram HUD, not served): the histogram of
// the grey levels of the image data, in a box at the top right of the canvas.
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.HUDs
{
    public class HistogramHud : GLHudBase
    {
        private byte[] _imageData;
        private int[] _counts = new int[256];

        public HistogramHud(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>The grey bytes of the image; null shows an empty histogram.</summary>
        public byte[] ImageData
        {
            get => _imageData;
            set
            {
                _imageData = value;
                _counts = new int[256];
                foreach (byte b in value ?? new byte[0])
                {
                    _counts[b]++;
                }

                Changed();
            }
        }

        internal override void Draw(Canvas2DContext context)
        {
            var box = new Rectangle(context.Size.Width - 268, 8, 260, 100);
            Graphics g = context.Graphics;
            using (var background = new SolidBrush(Fade(Color.FromArgb(160, Color.Black))))
            using (var pen = new Pen(Fade(Color.White)))
            {
                g.FillRectangle(background, box);
                double max = _counts.Max();
                for (int i = 0; i < 256 && max > 0; i++)
                {
                    pen.Color = Fade(i == 0 ? Color.Blue : i == 255 ? Color.Red : Color.White);
                    int height = (int)((box.Height - 4) * (_counts[i] / max));
                    g.DrawLine(pen, box.X + 2 + i, box.Bottom - 2, box.X + 2 + i, box.Bottom - 2 - height);
                }
            }
        }
    }
}
