using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Sobriety.Geometry;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Utiliity methods for copying rasterpictures from and to <see cref="Bitmap"/>s. Within these
    /// bitmaps, the following channels are supported:
    /// 
    /// <list type="bullet">
    /// <item>grayscale (8bits)</item>
    /// <item>color (RGB 8bits/channel)</item>
    /// </list>
    /// 
    /// <para>
    /// The <see cref="Matrix{T}"/> type doesn't matter, everything is blindly memcopied; therefore
    /// it may act as RGB matrix or monochromatic matrix.
    /// </para>
    /// </summary>
    public static class BitmapUtils
    {
        /// <summary>
        /// Copies raw bytes with no type or bounds checking; callers must size both regions
        /// themselves.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, uint byteLength);

        /// <summary>
        /// Creates a <see cref="Bitmap"/> for storing a grayscale pcitures of the requested size.
        /// </summary>
        public static Bitmap CreateGrayscaleBitmap(int width, int height)
        {
            //1..compose greyscale bitmap
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            //2..get palette
            ColorPalette pal = bmp.Palette;

            //3..fill in grays
            for (int grayIdx = 0; grayIdx < pal.Entries.Length; ++grayIdx)
            {
                // Entry i maps to gray level i at full opacity, so a byte value in the matrix
                // displays as that intensity.
                pal.Entries[grayIdx] = System.Drawing.Color.FromArgb(255, grayIdx, grayIdx, grayIdx);
            }

            //4..Update it with the bitmap itself
            bmp.Palette = pal;

            return bmp;
        }

        /// <summary>
        /// Copies the whole matrix contents to the bitmap. The matrix and bitmap must be of the same
        /// width and height.
        /// </summary>
        /// <exception cref="ArgumentException">Bitmap and matrix sizes differ.</exception>
        /// <exception cref="ArgumentException">The bitmap does not posess <see cref="PixelFormat.Format8bppIndexed"/> flag.</exception>
        public static void CopyMatrixToBitmap(Matrix<byte> matrix, Bitmap bitmap)
        {
            if (matrix.Height != bitmap.Height || matrix.Width != bitmap.Width)
            {
                throw new ArgumentException("matrix and bitmap must have same size");
            }

            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                throw new ArgumentException("bitmap.PixelFormat must be PixelFormat.Format8bppIndexed");
            }

            // Work with locked bits, i.e. 'really' unsafely.
            BitmapData buffer = bitmap.LockBits(ImageLockMode.WriteOnly);
            try
            {
                // When rows carry no padding, one block copy covers the whole image; otherwise
                // each row starts at a Stride offset.
                if (buffer.Stride == bitmap.Width)
                {
                    Marshal.Copy(matrix.Data, 0, buffer.Scan0, matrix.Data.Length);
                }
                else
                {
                    for (int row = 0; row < bitmap.Height; ++row)
                    {
                        // Matrix rows are packed at Width bytes, bitmap rows at Stride bytes, so
                        // source and destination offsets advance differently.
                        Marshal.Copy(matrix.Data, row * bitmap.Width, buffer.Scan0 + row * buffer.Stride, bitmap.Width);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(buffer);
            }

        }

        /// <summary>
        /// Copies the whole bitmap to the matrix.
        /// </summary>
        public unsafe static void CopyBitmapToMatrix(Bitmap bitmap, Matrix<Sobriety.Geometry.Color> matrix)
        {
            if (matrix.Height != bitmap.Height || matrix.Width != bitmap.Width)
            {
                throw new ArgumentException("matrix and bitmap must have same size");
            }

            if (bitmap.PixelFormat != PixelFormat.Format24bppRgb)
            {
                throw new ArgumentException("bitmap.PixelFormat must be PixelFormat.Format24bppRgb");
            }

            // Work with locked bits, i.e. 'really' unsafely.
            BitmapData buffer = bitmap.LockBits(ImageLockMode.ReadOnly);
            try
            {
                // Pinning keeps the matrix array from moving while native code writes into it.
                fixed (void* matrixDataStart = &matrix.Data[0])
                {
                    // A 24bpp pixel is 3 bytes, so a 100-pixel row is 300 bytes; Stride equal to
                    // that means no row padding.
                    if (buffer.Stride == 3 * bitmap.Width)
                    {
                        // Relies on the matrix element being exactly 3 bytes laid out in the
                        // bitmap's channel order, since bytes are copied unconverted.
                        CopyMemory(new IntPtr(matrixDataStart), buffer.Scan0, (uint)(buffer.Stride * buffer.Height));
                    }
                    else
                    {
                        for (int row = 0; row < bitmap.Height; ++row)
                        {
                            // Matrix rows are packed at 3 * Width bytes, while bitmap rows may be
                            // padded out to Stride.
                            IntPtr rowMatrixStart = new IntPtr(matrixDataStart) + row * 3 * matrix.Width;
                            IntPtr rowBufferStart = buffer.Scan0 + row * buffer.Stride;

                            CopyMemory(rowMatrixStart, rowBufferStart, (uint)(3 * matrix.Width));
                        }
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(buffer);
            }

        }

        /// <summary>
        /// Locks the whole image in its own pixel format, so no format conversion happens during
        /// the copy.
        /// </summary>
        private static BitmapData LockBits(this Bitmap bitmap, ImageLockMode lockMode)
        {
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            return bitmap.LockBits(rect, lockMode, bitmap.PixelFormat);
        }
    }
}
