// Stand-in for the native correlation engine (not available): grey-value edges along a line of an image. The
// profile along the line (averaged over a strip across it) is differentiated; each edge is a local extreme of the
// derivative that is strong enough, placed to sub-pixel precision by a parabola through its neighbours.
using System;
using System.Collections.Generic;
using System.Linq;
using Sobriety.Geometry;

namespace dic
{
    public static class EdgeSearch
    {
        /// <summary>Least grey-level change per pixel of an edge.</summary>
        private const double MinGradient = 8;

        /// <summary>
        /// Edges from the start towards the end, nearest to the start first; stripWidth pixels across the line are
        /// averaged (1: the line alone).
        /// </summary>
        public static Point2<float>[] Find(Matrix<byte> image, double startX, double startY, double endX, double endY, int stripWidth)
        {
            double length = Math.Sqrt((endX - startX) * (endX - startX) + (endY - startY) * (endY - startY));
            if (length < 2)
                return new Point2<float>[0];
            const double step = 0.5;
            double ux = (endX - startX) / length, uy = (endY - startY) / length, nx = -uy, ny = ux;
            int count = (int)(length / step) + 1;
            int half = Math.Max(0, (stripWidth - 1) / 2);
            var profile = new double[count];
            for (int i = 0; i < count; i++)
            {
                double sum = 0;
                int used = 0;
                for (int k = -half; k <= half; k++)
                {
                    double v = Sample(image, startX + i * step * ux + k * nx, startY + i * step * uy + k * ny);
                    if (double.IsNaN(v))
                        continue;
                    sum += v;
                    used++;
                }
                profile[i] = used == 0 ? double.NaN : sum / used;
            }
            var gradient = new double[count];
            for (int i = 1; i < count - 1; i++)
                gradient[i] = (profile[i + 1] - profile[i - 1]) / (2 * step);
            double strongest = gradient.Where(g => !double.IsNaN(g)).Select(Math.Abs).DefaultIfEmpty(0).Max();
            double threshold = Math.Max(MinGradient, strongest / 4);
            var edges = new List<Point2<float>>();
            for (int i = 2; i < count - 2; i++)
            {
                double g = Math.Abs(gradient[i]);
                if (double.IsNaN(g) || g < threshold || g < Math.Abs(gradient[i - 1]) || g <= Math.Abs(gradient[i + 1]))
                    continue;
                double a = Math.Abs(gradient[i - 1]), c = Math.Abs(gradient[i + 1]);
                double den = a - 2 * g + c;
                double offset = den < 0 ? 0.5 * (a - c) / den : 0;
                double t = (i + offset) * step;
                edges.Add(new Point2<float>((float)(startX + t * ux), (float)(startY + t * uy)));
            }
            return edges.ToArray();
        }

        /// <summary>Bilinear grey value; NaN outside the image.</summary>
        public static double Sample(Matrix<byte> image, double x, double y)
        {
            if (x < 0 || y < 0 || x > image.Width - 1 || y > image.Height - 1)
                return double.NaN;
            int x0 = Math.Min((int)x, image.Width - 2), y0 = Math.Min((int)y, image.Height - 2);
            if (image.Width < 2 || image.Height < 2)
                return image[0, 0];
            double fx = x - x0, fy = y - y0;
            return (1 - fx) * (1 - fy) * image[x0, y0] + fx * (1 - fy) * image[x0 + 1, y0] + (1 - fx) * fy * image[x0, y0 + 1] + fx * fy * image[x0 + 1, y0 + 1];
        }
    }
}
