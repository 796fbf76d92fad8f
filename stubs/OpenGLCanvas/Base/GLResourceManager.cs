// Stand-in for OpenGLCanvasBase.GLResourceManager (the renderer's texture store, not served): makes textures from
// bitmaps, colour tables, camera frames, masks and value maps, and keeps the labelled ones to be found again.
// Every call gives the caller its own reference, which the caller disposes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenGLCanvasBase
{
    public sealed class GLResourceManager
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, CountedRef<ManagedTexture>> _labelled = new Dictionary<string, CountedRef<ManagedTexture>>();

        private GLResourceManager()
        {
        }

        public static GLResourceManager Instance { get; } = new GLResourceManager();

        /// <summary>A new reference to the texture stored under <paramref name="label"/>, or null.</summary>
        public CountedRef<ManagedTexture> FindTexture(string label)
        {
            lock (_lock)
            {
                return label != null && _labelled.TryGetValue(label, out var texture) ? texture.Copy() : null;
            }
        }

        /// <summary>A texture holding a copy of <paramref name="bitmap"/>.</summary>
        public CountedRef<ManagedTexture> CreateOrUpdateTexture(CountedRef<ManagedTexture> texture, string label, Bitmap bitmap,
            int level, bool isScale, bool linearFiltering, bool isProcessedImage = true, bool doNotUseImmutableTextureStorage = false)
        {
            if (bitmap == null)
            {
                return null;
            }

            var copy = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(copy))
            {
                g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }

            return Store(label, new ManagedTexture(copy, linearFiltering));
        }

        /// <summary>
        /// A one-row texture of <paramref name="length"/> colours, 4 bytes each (the bytes of a 32-bit ARGB value,
        /// low byte first), as colour scales are given.
        /// </summary>
        public CountedRef<ManagedTexture> CreateOrUpdateTexture(CountedRef<ManagedTexture> texture, string label, byte[] data,
            int length, bool isScale, bool linearFiltering, bool doNotUpdateIfCreateSucceeded = false, bool oldDataIsObsolete = true,
            bool doNotUseImmutableTextureStorage = false)
        {
            if (data == null)
            {
                return null;
            }

            int count = length > 0 ? Math.Min(length, data.Length / 4) : data.Length / 4;
            return Store(label, new ManagedTexture(ManagedTexture.FromBgra(data, count, 1), linearFiltering));
        }

        /// <summary>
        /// A texture of a camera frame: <paramref name="data"/> from <paramref name="offset"/> holds
        /// <paramref name="height"/> rows of <paramref name="width"/> pixels, one grey byte each or three bytes
        /// (blue, green, red) when <paramref name="isRgb"/>.
        /// </summary>
        public CountedRef<ManagedTexture> CreateOrUpdateTexture(CountedRef<ManagedTexture> texture, string label, byte[] data,
            int offset, int width, int height, bool isRgb, bool isScale, bool interpolationEnabled, bool isProcessedImage,
            bool doNotUseImmutableTextureStorage)
        {
            if (data == null || width <= 0 || height <= 0)
            {
                return null;
            }

            int bytesPerPixel = isRgb ? 3 : 1;
            int pixelCount = Math.Min(width * height, (data.Length - offset) / bytesPerPixel);
            var pixels = new byte[width * height * 4];
            for (int i = 0; i < pixelCount; i++)
            {
                int s = offset + i * bytesPerPixel;
                pixels[i * 4] = data[s];
                pixels[i * 4 + 1] = isRgb ? data[s + 1] : data[s];
                pixels[i * 4 + 2] = isRgb ? data[s + 2] : data[s];
                pixels[i * 4 + 3] = 255;
            }

            return Store(label, new ManagedTexture(ManagedTexture.FromBgra(pixels, width, height), interpolationEnabled));
        }

        /// <summary>A mask texture (rows, columns): set pixels are opaque white, the others transparent.</summary>
        public CountedRef<ManagedTexture> CreateOrUpdateTexture(CountedRef<ManagedTexture> texture, string label, bool[,] mask,
            int level, bool linearFiltering, bool doNotUseImmutableTextureStorage = false)
        {
            if (mask == null)
            {
                return null;
            }

            int height = mask.GetLength(0), width = mask.GetLength(1);
            var pixels = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    byte v = mask[y, x] ? (byte)255 : (byte)0;
                    int i = (y * width + x) * 4;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = pixels[i + 3] = v;
                }
            }

            return Store(label, new ManagedTexture(ManagedTexture.FromBgra(pixels, width, height), linearFiltering));
        }

        /// <summary>A value-map texture (rows, columns); overlays colour it with their colour scale.</summary>
        public CountedRef<ManagedTexture> CreateOrUpdateTexture(CountedRef<ManagedTexture> texture, string label, float[,] values,
            int level, bool linearFiltering, bool doNotUseImmutableTextureStorage = false)
        {
            if (values == null)
            {
                return null;
            }

            return Store(label, new ManagedTexture(null, linearFiltering) { Values = (float[,])values.Clone() });
        }

        private CountedRef<ManagedTexture> Store(string label, ManagedTexture texture)
        {
            var reference = new CountedRef<ManagedTexture>(texture);
            if (label == null)
            {
                return reference;
            }

            lock (_lock)
            {
                if (_labelled.TryGetValue(label, out var old))
                {
                    old.Dispose();
                }

                _labelled[label] = reference;
                return reference.Copy();
            }
        }
    }
}
