// Stand-in for OpenGLCanvasBase.ManagedTexture (the renderer's GPU texture, not served): the picture kept as a
// GDI+ bitmap, with its size and the raw values of value maps and masks.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenGLCanvasBase
{
    public sealed class ManagedTexture : IDisposable
    {
        internal ManagedTexture(Bitmap image, bool interpolationEnabled)
        {
            Image = image;
            InterpolationEnabled = interpolationEnabled;
        }

        public int Width => Image?.Width ?? Values?.GetLength(1) ?? 0;

        public int Height => Image?.Height ?? Values?.GetLength(0) ?? 0;

        /// <summary>Whether the texture is drawn smoothly (true) or pixel by pixel (false) when zoomed in.</summary>
        public bool InterpolationEnabled { get; }

        /// <summary>The picture in 32-bit ARGB; null for a value map.</summary>
        public Bitmap Image { get; private set; }

        /// <summary>The values of a value map (rows, columns); null for pictures.</summary>
        public float[,] Values { get; internal set; }

        private byte[] _pixels;

        /// <summary>The colour of the picture at texture coordinate (u, v), both 0..1.</summary>
        internal Color PixelAt(float u, float v)
        {
            if (Image == null || float.IsNaN(u) || float.IsNaN(v))
            {
                return Color.Gray;
            }

            lock (Image)
            {
                _pixels = _pixels ?? ToBgra(Image);
            }

            int x = Math.Max(0, Math.Min(Image.Width - 1, (int)(u * Image.Width)));
            int y = Math.Max(0, Math.Min(Image.Height - 1, (int)(v * Image.Height)));
            int i = (y * Image.Width + x) * 4;
            return Color.FromArgb(_pixels[i + 3], _pixels[i + 2], _pixels[i + 1], _pixels[i]);
        }

        /// <summary>The colour at <paramref name="t"/> (0..1) along the texture's longer side, as for a colour scale.</summary>
        internal Color Sample(float t)
        {
            if (Image == null)
            {
                return Color.Gray;
            }

            if (float.IsNaN(t))
            {
                t = 0;
            }

            t = Math.Max(0f, Math.Min(1f, t));
            bool horizontal = Image.Width >= Image.Height;
            int length = horizontal ? Image.Width : Image.Height;
            int i = Math.Min(length - 1, (int)(t * length));
            lock (Image)
            {
                return horizontal ? Image.GetPixel(i, Image.Height / 2) : Image.GetPixel(Image.Width / 2, Image.Height - 1 - i);
            }
        }

        public void Dispose()
        {
            Image?.Dispose();
            Image = null;
            Values = null;
            _pixels = null;
        }

        /// <summary>A 32-bit ARGB bitmap from <paramref name="pixels"/> (BGRA bytes, one row after the other).</summary>
        internal static Bitmap FromBgra(byte[] pixels, int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1), PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(pixels, y * width * 4, data.Scan0 + y * data.Stride, width * 4);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return bitmap;
        }

        /// <summary>The BGRA bytes of a 32-bit ARGB bitmap, one row after the other.</summary>
        internal static byte[] ToBgra(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            var pixels = new byte[width * height * 4];
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width * 4, width * 4);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return pixels;
        }
    }
}
