// Stand-in for the native correlation engine (not available): subset correlation of grey images. A subset of the
// reference image around a point is found again in a later image by an integer search of the zero-normalised
// cross-correlation, then refined to sub-pixel accuracy by Gauss-Newton least squares (shift, gain and offset).
using System;
using System.Collections.Generic;
using Sobriety.Geometry;

namespace DigitalImageCorrelationNative
{
    internal sealed class Subset
    {
        /// <summary>Zero-normalised cross-correlation under which a subset counts as lost.</summary>
        private const double MinCorrelation = 0.6;
        private const int MaxIterations = 30;

        private readonly int[] _dx;
        private readonly int[] _dy;
        private readonly double[] _ref;
        private readonly int _search;

        private Subset(int[] dx, int[] dy, double[] reference, int search, Point2<float> center)
        {
            _dx = dx;
            _dy = dy;
            _ref = reference;
            _search = search;
            Current = center;
            LastKnown = center;
        }

        /// <summary>Position in the latest image; null once the subset is lost.</summary>
        public Point2<float>? Current { get; private set; }

        /// <summary>Where the next search starts.</summary>
        public Point2<float> LastKnown { get; private set; }

        /// <summary>Standard deviations of the position found last, in pixels.</summary>
        public double SigmaX { get; private set; }

        public double SigmaY { get; private set; }

        /// <summary>
        /// Takes the subset of width x height pixels around center; pixels outside the image or outside the
        /// correlated area are left out. Null when too little textured area remains.
        /// </summary>
        public static Subset Create(Matrix<byte> image, Point2<float> center, int width, int height, Func<double, double, bool> inArea)
        {
            int hw = Math.Max(1, width / 2), hh = Math.Max(1, height / 2);
            var dx = new List<int>();
            var dy = new List<int>();
            var values = new List<double>();
            for (int y = -hh; y <= hh; y++)
            {
                for (int x = -hw; x <= hw; x++)
                {
                    double px = center.X + x, py = center.Y + y;
                    double v = Sample(image, px, py);
                    if (double.IsNaN(v) || (inArea != null && !inArea(px, py)))
                        continue;
                    dx.Add(x);
                    dy.Add(y);
                    values.Add(v);
                }
            }
            int full = (2 * hw + 1) * (2 * hh + 1);
            if (values.Count < Math.Max(9, full / 4) || Spread(values.ToArray()) < 1e-6)
                return null;
            return new Subset(dx.ToArray(), dy.ToArray(), values.ToArray(), Math.Max(hw, hh), center);
        }

        /// <summary>Marks the subset lost in the latest image.</summary>
        public void Lose()
        {
            Current = null;
        }

        /// <summary>The next search starts at this position.</summary>
        public void StartAt(Point2<float> position)
        {
            LastKnown = position;
        }

        /// <summary>Finds the subset in the image, starting at its last known position.</summary>
        public bool Track(Matrix<byte> image)
        {
            int n = _ref.Length;
            int cx = (int)Math.Round(LastKnown.X), cy = (int)Math.Round(LastKnown.Y);
            double best = double.MinValue;
            int bx = cx, by = cy;
            var cur = new double[n];
            for (int oy = -_search; oy <= _search; oy++)
            {
                for (int ox = -_search; ox <= _search; ox++)
                {
                    if (!Read(image, cx + ox, cy + oy, false, cur))
                        continue;
                    double c = Zncc(_ref, cur);
                    if (c > best)
                    {
                        best = c;
                        bx = cx + ox;
                        by = cy + oy;
                    }
                }
            }
            if (best < MinCorrelation || !Refine(image, bx, by))
            {
                Current = null;
                return false;
            }
            return true;
        }

        /// <summary>Gauss-Newton refinement of image(p + offset) = a * reference + b over p, a and b.</summary>
        private bool Refine(Matrix<byte> image, int startX, int startY)
        {
            int n = _ref.Length;
            var cur = new double[n];
            if (!Read(image, startX, startY, false, cur))
                return false;
            double a = Math.Max(Spread(cur) / Spread(_ref), 1e-3);
            double b = Mean(cur) - a * Mean(_ref);
            double px = startX, py = startY;
            var jtj = new double[4, 4];
            double residual = 0;
            for (int iteration = 0; iteration < MaxIterations; iteration++)
            {
                Array.Clear(jtj, 0, jtj.Length);
                var jtr = new double[4];
                residual = 0;
                for (int k = 0; k < n; k++)
                {
                    double x = px + _dx[k], y = py + _dy[k];
                    double v = Sample(image, x, y);
                    double gx = (Sample(image, x + 0.5, y) - Sample(image, x - 0.5, y));
                    double gy = (Sample(image, x, y + 0.5) - Sample(image, x, y - 0.5));
                    if (double.IsNaN(v) || double.IsNaN(gx) || double.IsNaN(gy))
                        return false;
                    double r = v - a * _ref[k] - b;
                    double[] j = { gx, gy, -_ref[k], -1 };
                    for (int p = 0; p < 4; p++)
                    {
                        jtr[p] += j[p] * r;
                        for (int q = 0; q < 4; q++)
                            jtj[p, q] += j[p] * j[q];
                    }
                    residual += r * r;
                }
                for (int p = 0; p < 4; p++)
                    jtr[p] = -jtr[p];
                double[] step = Dense.Solve(jtj, jtr);
                if (step == null)
                    return false;
                px += step[0];
                py += step[1];
                a += step[2];
                b += step[3];
                if (Math.Abs(px - startX) > 2 || Math.Abs(py - startY) > 2)
                    return false;
                if (step[0] * step[0] + step[1] * step[1] < 1e-10)
                    break;
            }
            if (!Read(image, px, py, true, cur) || Zncc(_ref, cur) < MinCorrelation)
                return false;
            double[,] covariance = Dense.Inverse(jtj);
            double variance = residual / Math.Max(1, n - 4);
            SigmaX = covariance == null ? double.NaN : Math.Sqrt(Math.Abs(variance * covariance[0, 0]));
            SigmaY = covariance == null ? double.NaN : Math.Sqrt(Math.Abs(variance * covariance[1, 1]));
            Current = new Point2<float>((float)px, (float)py);
            LastKnown = Current.Value;
            return true;
        }

        /// <summary>Reads the subset at (x, y), interpolated or at whole pixels; false when it leaves the image.</summary>
        private bool Read(Matrix<byte> image, double x, double y, bool interpolate, double[] target)
        {
            for (int k = 0; k < _ref.Length; k++)
            {
                double v;
                if (!interpolate)
                {
                    int ix = (int)x + _dx[k], iy = (int)y + _dy[k];
                    if (ix < 0 || iy < 0 || ix >= image.Width || iy >= image.Height)
                        return false;
                    v = image.Data[iy * image.Width + ix];
                }
                else
                {
                    v = Sample(image, x + _dx[k], y + _dy[k]);
                    if (double.IsNaN(v))
                        return false;
                }
                target[k] = v;
            }
            return true;
        }

        /// <summary>Bicubic (Keys, a = -0.5) grey value at a sub-pixel position; NaN outside the image.</summary>
        public static double Sample(Matrix<byte> image, double x, double y)
        {
            if (x < 0 || y < 0 || x > image.Width - 1 || y > image.Height - 1)
                return double.NaN;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            double fx = x - x0, fy = y - y0;
            double sum = 0;
            for (int j = -1; j <= 2; j++)
            {
                int yy = Math.Min(Math.Max(y0 + j, 0), image.Height - 1);
                double wy = Keys(j - fy);
                double row = 0;
                for (int i = -1; i <= 2; i++)
                {
                    int xx = Math.Min(Math.Max(x0 + i, 0), image.Width - 1);
                    row += Keys(i - fx) * image.Data[yy * image.Width + xx];
                }
                sum += wy * row;
            }
            return sum;
        }

        private static double Keys(double t)
        {
            t = Math.Abs(t);
            if (t <= 1)
                return (1.5 * t - 2.5) * t * t + 1;
            if (t < 2)
                return ((-0.5 * t + 2.5) * t - 4) * t + 2;
            return 0;
        }

        private static double Zncc(double[] f, double[] g)
        {
            double mf = Mean(f), mg = Mean(g), sfg = 0, sff = 0, sgg = 0;
            for (int k = 0; k < f.Length; k++)
            {
                double a = f[k] - mf, b = g[k] - mg;
                sfg += a * b;
                sff += a * a;
                sgg += b * b;
            }
            return sff <= 0 || sgg <= 0 ? -1 : sfg / Math.Sqrt(sff * sgg);
        }

        private static double Mean(double[] values)
        {
            double s = 0;
            foreach (double v in values)
                s += v;
            return s / values.Length;
        }

        private static double Spread(double[] values)
        {
            double m = Mean(values), s = 0;
            foreach (double v in values)
                s += (v - m) * (v - m);
            return Math.Sqrt(s / values.Length);
        }
    }
}
