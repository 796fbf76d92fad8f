// Small working replacement for AForge.Imaging (not served): an image in unmanaged memory, either over the
// locked data of a bitmap (not owned) or allocated by a filter (owned and freed on Dispose).
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging
{
    public class UnmanagedImage : IDisposable
    {
        private bool _mustBeDisposed;

        public UnmanagedImage(BitmapData bitmapData)
            : this(bitmapData.Scan0, bitmapData.Width, bitmapData.Height, bitmapData.Stride, bitmapData.PixelFormat)
        {
        }

        public UnmanagedImage(IntPtr imageData, int width, int height, int stride, PixelFormat pixelFormat)
        {
            ImageData = imageData;
            Width = width;
            Height = height;
            Stride = stride;
            PixelFormat = pixelFormat;
        }

        public IntPtr ImageData { get; private set; }
        public int Width { get; }
        public int Height { get; }
        public int Stride { get; }
        public PixelFormat PixelFormat { get; }

        /// <summary>Allocates a zeroed image whose rows are packed (stride = width times the bytes per pixel).</summary>
        public static UnmanagedImage Create(int width, int height, PixelFormat pixelFormat)
        {
            int stride = width * (System.Drawing.Image.GetPixelFormatSize(pixelFormat) / 8);
            IntPtr data = Marshal.AllocHGlobal(stride * height);
            Marshal.Copy(new byte[stride * height], 0, data, stride * height);
            return new UnmanagedImage(data, width, height, stride, pixelFormat) { _mustBeDisposed = true };
        }

        public void Dispose()
        {
            if (_mustBeDisposed && ImageData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ImageData);
                ImageData = IntPtr.Zero;
            }
        }
    }
}
