// Part of the OpenGL canvas stand-in (OpenGLCanvasBase.Colors, not served): the colour-scale legend that the 2D and
// 3D colour-scale HUDs share: the three ranges it can show, the one it shows, and how it is drawn and clicked.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace OpenGLCanvasBase.Colors
{
    public sealed class ColorScaleBar
    {
        internal ColorScaleBar()
        {
        }

        internal ScaleRangeType RangeType { get; set; }

        internal float GlobalMin { get; set; }

        internal float GlobalMax { get; set; }

        internal float LocalMin { get; set; }

        internal float LocalMax { get; set; }

        /// <summary>The custom range.</summary>
        internal float MinValue { get; set; }

        /// <summary>The custom range.</summary>
        internal float MaxValue { get; set; }

        /// <summary>Whether a click on the legend switches its range (global, local, custom in turn).</summary>
        internal bool ControlEnabled { get; set; }

        internal AnchorStyles Anchor { get; set; } = AnchorStyles.Bottom;

        /// <summary>The range shown.</summary>
        internal float ShownMin => RangeType == ScaleRangeType.Global ? GlobalMin : RangeType == ScaleRangeType.Local ? LocalMin : MinValue;

        internal float ShownMax => RangeType == ScaleRangeType.Global ? GlobalMax : RangeType == ScaleRangeType.Local ? LocalMax : MaxValue;

        /// <summary>Where the legend is drawn in a window of <paramref name="size"/>.</summary>
        internal Rectangle Area(Size size)
        {
            int width = Math.Min(320, Math.Max(size.Width - 40, 40));
            int x = (size.Width - width) / 2;
            int y = Anchor.HasFlag(AnchorStyles.Top) ? 8 : size.Height - 58;
            return new Rectangle(x, y, width, 50);
        }

        /// <summary>Switches to the next range and tells it; null when the legend cannot be switched.</summary>
        internal ScaleChangedEventArgs Click()
        {
            if (!ControlEnabled)
            {
                return null;
            }

            RangeType = (ScaleRangeType)(((int)RangeType + 1) % 3);
            return new ScaleChangedEventArgs(RangeType, ShownMin, ShownMax);
        }

        internal void Draw(Graphics g, Size size, ManagedTexture scale, string title, Font font, int opacity)
        {
            Rectangle area = Area(size);
            var bar = new Rectangle(area.X, area.Y + 18, area.Width, 12);
            for (int x = 0; x < bar.Width; x++)
            {
                Color color = scale?.Sample((x + 0.5f) / bar.Width) ?? Color.FromArgb(255 * x / Math.Max(bar.Width, 1), 0, 255 - 255 * x / Math.Max(bar.Width, 1));
                using (var pen = new Pen(Color.FromArgb(opacity, color)))
                {
                    g.DrawLine(pen, bar.X + x, bar.Y, bar.X + x, bar.Bottom);
                }
            }

            using (var brush = new SolidBrush(Color.FromArgb(opacity, Color.White)))
            using (var pen = new Pen(Color.FromArgb(opacity, Color.Black)))
            {
                g.DrawRectangle(pen, bar);
                g.DrawString(title ?? string.Empty, font, brush, area.X, area.Y);
                string min = ShownMin.ToString("0.###", CultureInfo.CurrentCulture);
                string max = ShownMax.ToString("0.###", CultureInfo.CurrentCulture);
                g.DrawString(min, font, brush, bar.X, bar.Bottom + 2);
                SizeF maxSize = g.MeasureString(max, font);
                g.DrawString(max, font, brush, bar.Right - maxSize.Width, bar.Bottom + 2);
                string range = RangeType.ToString();
                SizeF rangeSize = g.MeasureString(range, font);
                g.DrawString(range, font, brush, bar.X + (bar.Width - rangeSize.Width) / 2, bar.Bottom + 2);
            }
        }

        /// <summary>A colour ring (for circular values such as phases) with its title.</summary>
        internal static void DrawRing(Graphics g, Size size, ManagedTexture scale, string title, Font font, int opacity)
        {
            const int diameter = 60;
            var ring = new Rectangle(size.Width - diameter - 12, size.Height - diameter - 12, diameter, diameter);
            for (int a = 0; a < 360; a += 3)
            {
                Color color = scale?.Sample(a / 360f) ?? Color.Gray;
                using (var pen = new Pen(Color.FromArgb(opacity, color), 10))
                {
                    g.DrawArc(pen, ring, a - 90, 4);
                }
            }

            using (var brush = new SolidBrush(Color.FromArgb(opacity, Color.White)))
            {
                SizeF titleSize = g.MeasureString(title ?? string.Empty, font);
                g.DrawString(title ?? string.Empty, font, brush, Math.Max(0, ring.Right - titleSize.Width), ring.Y - titleSize.Height - 6);
            }
        }
    }
}
