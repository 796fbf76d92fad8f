using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Where an image is in focus, by the width of its edges: an edge (a local maximum of the grey-value gradient
    /// along a row or a column, at least minEdgeGradient) is sharp when the grey values rise or fall across it over
    /// no more than maxEdgeLength pixels.
    /// </summary>
    public static class BlurMetricComputer
    {
        public const int DefaultMaxEdgeLength = 4;

        public const double DefaultMinEdgeGradient = 20;

        /// <summary>The mask [row, column]: true on the pixels of sharp edges.</summary>
        public static bool[,] ComputeFocusedPixelsMask(Matrix<byte> image, int maxEdgeLength, double minEdgeGradient)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            int w = image.Width, h = image.Height;
            var mask = new bool[h, w];
            for (int y = 0; y < h; y++)
                Mark(w, x => image[x, y], minEdgeGradient, maxEdgeLength, x => mask[y, x] = true);
            for (int x = 0; x < w; x++)
                Mark(h, y => image[x, y], minEdgeGradient, maxEdgeLength, y => mask[y, x] = true);
            return mask;
        }

        /// <summary>Marks the sharp edges of one line of grey values.</summary>
        private static void Mark(int length, Func<int, int> grey, double minGradient, int maxLength, Action<int> mark)
        {
            for (int i = 1; i < length - 1; i++)
            {
                double g = (grey(i + 1) - grey(i - 1)) / 2.0;
                if (Math.Abs(g) < minGradient)
                    continue;
                double before = i > 1 ? Math.Abs(grey(i) - grey(i - 2)) / 2.0 : 0, after = i < length - 2 ? Math.Abs(grey(i + 2) - grey(i)) / 2.0 : 0;
                if (Math.Abs(g) < before || Math.Abs(g) < after)
                    continue;
                int sign = Math.Sign(g);
                // Out to the grey values' extremes on both sides of the edge.
                int start = i, end = i;
                while (start > 0 && Math.Sign(grey(start) - grey(start - 1)) == sign)
                    start--;
                while (end < length - 1 && Math.Sign(grey(end + 1) - grey(end)) == sign)
                    end++;
                if (end - start <= maxLength)
                    mark(i);
            }
        }
    }
}
