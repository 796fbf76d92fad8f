// Small working replacement for AForge.Imaging (not served): the grayscale filter, a weighted sum of the red,
// green and blue channels of a 24 or 32 bits per pixel image into a new 8 bits per pixel image.
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging.Filters
{
    public class Grayscale
    {
        public Grayscale(double cr, double cg, double cb)
        {
            RedCoefficient = cr;
            GreenCoefficient = cg;
            BlueCoefficient = cb;
        }

        public double RedCoefficient { get; }
        public double GreenCoefficient { get; }
        public double BlueCoefficient { get; }

        public UnmanagedImage Apply(UnmanagedImage image)
        {
            int pixelSize;
            switch (image.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    pixelSize = 3;
                    break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    pixelSize = 4;
                    break;
                default:
                    throw new ArgumentException("Source pixel format is not supported by the filter: " + image.PixelFormat);
            }

            var result = UnmanagedImage.Create(image.Width, image.Height, PixelFormat.Format8bppIndexed);
            var row = new byte[image.Width * pixelSize];
            var grey = new byte[image.Width];
            for (int y = 0; y < image.Height; y++)
            {
                Marshal.Copy(image.ImageData + y * image.Stride, row, 0, row.Length);
                for (int x = 0; x < image.Width; x++)
                {
                    // Bitmap rows hold blue, green, red (and alpha) in that order.
                    int p = x * pixelSize;
                    double value = RedCoefficient * row[p + 2] + GreenCoefficient * row[p + 1] + BlueCoefficient * row[p];
                    grey[x] = (byte)Math.Min(255, Math.Max(0, value));
                }
                Marshal.Copy(grey, 0, result.ImageData + y * result.Stride, grey.Length);
            }
            return result;
        }
    }
}
