// Stand-in for OxyPlot.WindowsForms (not served): OxyPlot's render-context interface carried out on a GDI+
// Graphics (lines, polygons, rectangles, ellipses, text, images, clipping).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace OxyPlot.WindowsForms
{
    internal class GraphicsRenderContext : RenderContextBase, IDisposable
    {
        private readonly Stack<GraphicsState> _clips = new Stack<GraphicsState>();
        private readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();
        private readonly Dictionary<OxyImage, Image> _images = new Dictionary<OxyImage, Image>();
        private readonly StringFormat _format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces };
        private Graphics _graphics;

        public GraphicsRenderContext(Graphics graphics)
        {
            SetGraphicsTarget(graphics);
        }

        public override int ClipCount => _clips.Count;

        /// <summary>The graphics that the next frame is drawn on.</summary>
        public void SetGraphicsTarget(Graphics graphics)
        {
            _graphics = graphics;
            _clips.Clear();
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || !stroke.IsVisible() || thickness <= 0) return;
            _graphics.SmoothingMode = ShouldUseAntiAliasingForLine(edgeRenderingMode, points) ? SmoothingMode.HighQuality : SmoothingMode.None;
            using (var pen = CreatePen(stroke, thickness, dashArray, lineJoin))
            {
                _graphics.DrawLines(pen, ToPoints(points));
            }
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2) return;
            _graphics.SmoothingMode = ShouldUseAntiAliasingForLine(edgeRenderingMode, points) ? SmoothingMode.HighQuality : SmoothingMode.None;
            var pts = ToPoints(points);
            FillAndStroke(fill, stroke, thickness, dashArray, lineJoin, brush => _graphics.FillPolygon(brush, pts), pen => _graphics.DrawPolygon(pen, pts));
        }

        public override void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode)
        {
            _graphics.SmoothingMode = ShouldUseAntiAliasingForRect(edgeRenderingMode) ? SmoothingMode.HighQuality : SmoothingMode.None;
            var r = ToRectangle(rect);
            FillAndStroke(fill, stroke, thickness, null, LineJoin.Miter, brush => _graphics.FillRectangle(brush, r), pen => _graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height));
        }

        public override void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode)
        {
            _graphics.SmoothingMode = ShouldUseAntiAliasingForEllipse(edgeRenderingMode) ? SmoothingMode.HighQuality : SmoothingMode.None;
            var r = ToRectangle(rect);
            FillAndStroke(fill, stroke, thickness, null, LineJoin.Miter, brush => _graphics.FillEllipse(brush, r), pen => _graphics.DrawEllipse(pen, r));
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate,
            HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || !fill.IsVisible()) return;
            var font = GetFont(fontFamily, fontSize, fontWeight);
            var size = _graphics.MeasureString(text, font, PointF.Empty, _format);
            if (maxSize != null)
            {
                size = new SizeF(Math.Min(size.Width, (float)maxSize.Value.Width), Math.Min(size.Height, (float)maxSize.Value.Height));
            }

            float dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
            float dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;

            var state = _graphics.Save();
            _graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            _graphics.TranslateTransform((float)p.X, (float)p.Y);
            if (Math.Abs(rotate) > double.Epsilon)
            {
                _graphics.RotateTransform((float)rotate);
            }

            _graphics.TranslateTransform(dx, dy);
            using (var brush = new SolidBrush(ToColor(fill)))
            {
                _graphics.DrawString(text, font, brush, new RectangleF(0, 0, size.Width + 1, size.Height + 1), _format);
            }

            _graphics.Restore(state);
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text)) return OxySize.Empty;
            var size = _graphics.MeasureString(text, GetFont(fontFamily, fontSize, fontWeight), PointF.Empty, _format);
            return new OxySize(size.Width, size.Height);
        }

        public override void DrawImage(OxyImage source, double srcX, double srcY, double srcWidth, double srcHeight,
            double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
        {
            if (destWidth <= 0 || destHeight <= 0 || opacity <= 0) return;
            if (!_images.TryGetValue(source, out var image))
            {
                image = Image.FromStream(new MemoryStream(source.GetData()));
                _images[source] = image;
            }

            var dest = new Rectangle((int)Math.Round(destX), (int)Math.Round(destY), (int)Math.Round(destWidth), (int)Math.Round(destHeight));
            if (dest.Width <= 0 || dest.Height <= 0) return;
            var state = _graphics.Save();
            _graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            using (var attributes = new ImageAttributes())
            {
                if (opacity < 1)
                {
                    attributes.SetColorMatrix(new ColorMatrix { Matrix33 = (float)opacity });
                }

                if (interpolate)
                {
                    _graphics.DrawImage(image, dest, (float)srcX, (float)srcY, (float)srcWidth, (float)srcHeight, GraphicsUnit.Pixel, attributes);
                }
                else
                {
                    // GDI+ under Mono blends pixels even when asked for the nearest one, so the image is
                    // scaled to the destination size here, pixel by pixel.
                    using (var scaled = ScaleToNearest(image, srcX, srcY, srcWidth, srcHeight, dest.Size))
                    {
                        _graphics.DrawImage(scaled, dest, 0, 0, dest.Width, dest.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
            }

            _graphics.Restore(state);
        }

        public override void PushClip(OxyRect clippingRectangle)
        {
            _clips.Push(_graphics.Save());
            _graphics.IntersectClip(ToRectangle(clippingRectangle));
        }

        public override void PopClip()
        {
            _graphics.Restore(_clips.Pop());
        }

        /// <summary>Images not drawn in the last frame are let go.</summary>
        public override void CleanUp()
        {
            // This stub disposes and drops every cached image, whatever the last frame drew, so
            // each frame decodes its images again; OxyPlot's own WinForms context releases only
            // the images that were not used since the previous clean-up.
            foreach (var image in _images.Values)
            {
                image.Dispose();
            }

            _images.Clear();
        }

        public void Dispose()
        {
            CleanUp();
            foreach (var font in _fonts.Values)
            {
                font.Dispose();
            }

            _fonts.Clear();
            _format.Dispose();
        }

        private static Bitmap ScaleToNearest(Image image, double srcX, double srcY, double srcWidth, double srcHeight, Size size)
        {
            using (var source = new Bitmap(image))
            {
                var sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var pixels = new int[source.Width * source.Height];
                System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, pixels, 0, pixels.Length);
                source.UnlockBits(sourceData);

                var result = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                var scaled = new int[size.Width * size.Height];
                for (int y = 0; y < size.Height; y++)
                {
                    int sy = Math.Min(source.Height - 1, Math.Max(0, (int)(srcY + (y + 0.5) * srcHeight / size.Height)));
                    for (int x = 0; x < size.Width; x++)
                    {
                        int sx = Math.Min(source.Width - 1, Math.Max(0, (int)(srcX + (x + 0.5) * srcWidth / size.Width)));
                        scaled[y * size.Width + x] = pixels[sy * source.Width + sx];
                    }
                }

                var resultData = result.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                System.Runtime.InteropServices.Marshal.Copy(scaled, 0, resultData.Scan0, scaled.Length);
                result.UnlockBits(resultData);
                return result;
            }
        }

        internal static Color ToColor(OxyColor c) => Color.FromArgb(c.A, c.R, c.G, c.B);

        private static RectangleF ToRectangle(OxyRect rect) => new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);

        /// <summary>Fills the shape where the fill is visible, then strokes its outline where the stroke is.</summary>
        private static void FillAndStroke(OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, Action<Brush> fillShape, Action<Pen> strokeShape)
        {
            if (fill.IsVisible())
            {
                using (var brush = new SolidBrush(ToColor(fill)))
                {
                    fillShape(brush);
                }
            }

            if (stroke.IsVisible() && thickness > 0)
            {
                using (var pen = CreatePen(stroke, thickness, dashArray, lineJoin))
                {
                    strokeShape(pen);
                }
            }
        }

        private static PointF[] ToPoints(IList<ScreenPoint> points) => points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();

        private static Pen CreatePen(OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin)
        {
            var pen = new Pen(ToColor(stroke), (float)thickness);
            if (dashArray != null && dashArray.Length > 0)
            {
                pen.DashPattern = dashArray.Select(d => (float)Math.Max(d, 0.1)).ToArray();
            }

            pen.LineJoin = lineJoin == LineJoin.Round ? System.Drawing.Drawing2D.LineJoin.Round
                : lineJoin == LineJoin.Bevel ? System.Drawing.Drawing2D.LineJoin.Bevel
                : System.Drawing.Drawing2D.LineJoin.Miter;
            return pen;
        }

        /// <summary>OxyPlot sizes are in device-independent pixels; a weight of 700 or more is bold.</summary>
        private Font GetFont(string fontFamily, double fontSize, double fontWeight)
        {
            var style = fontWeight >= FontWeights.Bold ? FontStyle.Bold : FontStyle.Regular;
            string key = $"{fontFamily}|{fontSize}|{style}";
            if (!_fonts.TryGetValue(key, out var font))
            {
                font = new Font(fontFamily ?? FontFamily.GenericSansSerif.Name, (float)Math.Max(fontSize, 1), style, GraphicsUnit.Pixel);
                _fonts[key] = font;
            }

            return font;
        }
    }
}
