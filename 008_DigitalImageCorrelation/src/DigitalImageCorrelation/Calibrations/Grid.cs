using System;
using System.Collections.Generic;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// The points of a calibration target found in one image: each image point with its position on the target
    /// (object points, millimetres, z = 0 for a plane target).
    /// </summary>
    public class Grid
    {
        public Point2<float>[] ImagePoints { get; set; }

        public Point3<float>[] ObjectPoints { get; set; }
    }

    /// <summary>
    /// The calibration targets: a checkerboard (dark first square) or its inverse, a grid of dark dots, or a grid of
    /// light circles on a dark target.
    /// </summary>
    public enum GridFinderType
    {
        Checkerboard,
        CheckerboardInverse,
        UnconnectedPointsGrid,
        SymmetricCirclesGridInverse,
    }

    /// <summary>
    /// Fast: one scale of the corner search; SmartCorrect: also coarser scales when the first finds no grid.
    /// </summary>
    public enum GridFindingMethod
    {
        Fast,
        SmartCorrect,
    }

    /// <summary>
    /// Finds a calibration target in grey images. A checkerboard of width x height squares gives its
    /// (width - 1) x (height - 1) inner corners (saddle points of the smoothed grey values, refined to sub-pixel
    /// positions); a dot grid gives its width x height dot centres (grey-weighted centroids of the dots). The points
    /// are ordered row after row by growing the grid from its middle, the first square of a checkerboard in the
    /// corner where it has the target's colour.
    /// </summary>
    public sealed class GridFinder : IDisposable
    {
        private readonly GridFinderType _type;
        private readonly GridFindingMethod _method;
        private readonly float _spacing;
        private readonly int _columns;
        private readonly int _rows;
        private readonly bool _tryHarder;

        private GridFinder(GridFinderType type, GridFindingMethod method, float spacing, Size2<int> size, bool tryHarder)
        {
            _type = type;
            _method = method;
            _spacing = spacing;
            bool checkerboard = type == GridFinderType.Checkerboard || type == GridFinderType.CheckerboardInverse;
            _columns = checkerboard ? size.Width - 1 : size.Width;
            _rows = checkerboard ? size.Height - 1 : size.Height;
            _tryHarder = tryHarder;
        }

        /// <summary>A finder of the target of size (squares or dots) with the spacing (millimetres) of its points.</summary>
        public static GridFinder Create(GridFinderType type, GridFindingMethod method, float spacing, Size2<int> size, bool tryHarder)
        {
            if (spacing <= 0) throw new ArgumentOutOfRangeException(nameof(spacing));
            if (size.Width < 3 || size.Height < 3) throw new ArgumentOutOfRangeException(nameof(size));
            return new GridFinder(type, method, spacing, size, tryHarder);
        }

        /// <summary>The target's points in the image (sub-pixel when refine is set); null when it is not found whole.</summary>
        public Grid Find(Matrix<byte> image, bool refine)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            bool checkerboard = _type == GridFinderType.Checkerboard || _type == GridFinderType.CheckerboardInverse;
            var scales = _method == GridFindingMethod.Fast && !_tryHarder ? new[] { 1.5 } : new[] { 1.5, 3.0, 5.0 };
            foreach (double sigma in scales)
            {
                double[] smooth = GridImage.Smooth(image, sigma);
                List<Point2<double>> candidates = checkerboard
                    ? GridImage.Saddles(smooth, image.Width, image.Height, sigma, refine)
                    : GridImage.Dots(image, _type == GridFinderType.SymmetricCirclesGridInverse);
                Point2<double>[,] nodes = Order(candidates);
                if (nodes == null)
                    continue;
                if (checkerboard)
                    nodes = PlaceFirstSquare(nodes, smooth, image.Width, image.Height);
                var imagePoints = new List<Point2<float>>();
                var objectPoints = new List<Point3<float>>();
                for (int j = 0; j < _rows; j++)
                {
                    for (int i = 0; i < _columns; i++)
                    {
                        imagePoints.Add(new Point2<float>((float)nodes[i, j].X, (float)nodes[i, j].Y));
                        objectPoints.Add(new Point3<float>(i * _spacing, j * _spacing, 0));
                    }
                }
                return new Grid { ImagePoints = imagePoints.ToArray(), ObjectPoints = objectPoints.ToArray() };
            }
            return null;
        }

        /// <summary>
        /// The candidates as a columns x rows grid, grown from the candidate nearest their middle along its two
        /// nearest non-parallel neighbours; each next point is sought where its neighbours predict it. Null when
        /// the grown grid is not exactly the target's.
        /// </summary>
        private Point2<double>[,] Order(List<Point2<double>> candidates)
        {
            int expected = _columns * _rows;
            if (candidates.Count < expected)
                return null;
            double mx = candidates.Average(p => p.X), my = candidates.Average(p => p.Y);
            Point2<double> seed = candidates.OrderBy(p => Sq(p.X - mx) + Sq(p.Y - my)).First();
            var near = candidates.Where(p => !p.Equals(seed)).OrderBy(p => Sq(p.X - seed.X) + Sq(p.Y - seed.Y)).Take(8).ToList();
            if (near.Count < 2)
                return null;
            var u = new Point2<double>(near[0].X - seed.X, near[0].Y - seed.Y);
            Point2<double>? vFound = near.Skip(1)
                .Select(p => new Point2<double>(p.X - seed.X, p.Y - seed.Y))
                .Where(d => Math.Abs(u.X * d.X + u.Y * d.Y) / (Norm(u) * Norm(d)) < 0.5)
                .Select(d => (Point2<double>?)d)
                .FirstOrDefault();
            if (!vFound.HasValue)
                return null;
            Point2<double> v = vFound.Value;

            var nodes = new Dictionary<(int, int), Point2<double>>();
            var steps = new Dictionary<(int, int), (Point2<double> u, Point2<double> v)>();
            var used = new HashSet<Point2<double>>();
            var queue = new Queue<(int, int)>();
            nodes[(0, 0)] = seed;
            steps[(0, 0)] = (u, v);
            used.Add(seed);
            queue.Enqueue((0, 0));
            while (queue.Count > 0)
            {
                var at = queue.Dequeue();
                Point2<double> p = nodes[at];
                var (su, sv) = steps[at];
                var moves = new[] { (1, 0, su, 1), (-1, 0, su, -1), (0, 1, sv, 1), (0, -1, sv, -1) };
                foreach (var (di, dj, step, sign) in moves)
                {
                    var next = (at.Item1 + di, at.Item2 + dj);
                    if (nodes.ContainsKey(next))
                        continue;
                    var predicted = new Point2<double>(p.X + sign * step.X, p.Y + sign * step.Y);
                    double radius = 0.3 * Math.Min(Norm(su), Norm(sv));
                    Point2<double>? best = null;
                    double bestDistance = radius * radius;
                    foreach (Point2<double> c in candidates)
                    {
                        double d = Sq(c.X - predicted.X) + Sq(c.Y - predicted.Y);
                        if (d < bestDistance && !used.Contains(c))
                        {
                            bestDistance = d;
                            best = c;
                        }
                    }
                    if (!best.HasValue)
                        continue;
                    Point2<double> found = best.Value;
                    var newStep = new Point2<double>(sign * (found.X - p.X), sign * (found.Y - p.Y));
                    nodes[next] = found;
                    steps[next] = di != 0 ? (newStep, sv) : (su, newStep);
                    used.Add(found);
                    queue.Enqueue(next);
                    if (nodes.Count > expected)
                        return null;
                }
            }
            if (nodes.Count != expected)
                return null;
            int minI = nodes.Keys.Min(k => k.Item1), maxI = nodes.Keys.Max(k => k.Item1);
            int minJ = nodes.Keys.Min(k => k.Item2), maxJ = nodes.Keys.Max(k => k.Item2);
            int width = maxI - minI + 1, height = maxJ - minJ + 1;
            bool swap;
            if (width == _columns && height == _rows)
                swap = false;
            else if (width == _rows && height == _columns)
                swap = true;
            else
                return null;
            var grid = new Point2<double>[_columns, _rows];
            foreach (var node in nodes)
            {
                int i = node.Key.Item1 - minI, j = node.Key.Item2 - minJ;
                if (swap)
                    grid[j, i] = node.Value;
                else
                    grid[i, j] = node.Value;
            }
            // Rows follow the columns clockwise in the image (x right, y down), as the target seen from its front.
            var du = new Point2<double>(grid[_columns - 1, 0].X - grid[0, 0].X, grid[_columns - 1, 0].Y - grid[0, 0].Y);
            var dv = new Point2<double>(grid[0, _rows - 1].X - grid[0, 0].X, grid[0, _rows - 1].Y - grid[0, 0].Y);
            if (du.X * dv.Y - du.Y * dv.X < 0)
            {
                var mirrored = new Point2<double>[_columns, _rows];
                for (int i = 0; i < _columns; i++)
                    for (int j = 0; j < _rows; j++)
                        mirrored[i, j] = grid[i, _rows - 1 - j];
                grid = mirrored;
            }
            return grid;
        }

        /// <summary>
        /// Turns the grid half round when its first square (between the first two points of the first two rows) has
        /// not the colour of the target's first square: dark for a checkerboard, light for its inverse.
        /// </summary>
        private Point2<double>[,] PlaceFirstSquare(Point2<double>[,] grid, double[] smooth, int width, int height)
        {
            double first = CellGrey(grid, 0, 0, smooth, width, height);
            double opposite = CellGrey(grid, _columns - 2, _rows - 2, smooth, width, height);
            bool darkFirst = _type == GridFinderType.Checkerboard;
            bool turn = darkFirst ? first > opposite : first < opposite;
            if (!turn)
                return grid;
            var turned = new Point2<double>[_columns, _rows];
            for (int i = 0; i < _columns; i++)
                for (int j = 0; j < _rows; j++)
                    turned[i, j] = grid[_columns - 1 - i, _rows - 1 - j];
            return turned;
        }

        private static double CellGrey(Point2<double>[,] grid, int i, int j, double[] smooth, int width, int height)
        {
            double x = (grid[i, j].X + grid[i + 1, j].X + grid[i, j + 1].X + grid[i + 1, j + 1].X) / 4;
            double y = (grid[i, j].Y + grid[i + 1, j].Y + grid[i, j + 1].Y + grid[i + 1, j + 1].Y) / 4;
            int xi = Math.Max(0, Math.Min(width - 1, (int)Math.Round(x))), yi = Math.Max(0, Math.Min(height - 1, (int)Math.Round(y)));
            return smooth[yi * width + xi];
        }

        private static double Sq(double x) => x * x;

        private static double Norm(Point2<double> p) => Math.Sqrt(p.X * p.X + p.Y * p.Y);

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The image steps of the grid finder.
    /// </summary>
    internal static class GridImage
    {
        /// <summary>Gauss smoothing with the standard deviation (pixels), row-major.</summary>
        public static double[] Smooth(Matrix<byte> image, double sigma)
        {
            int w = image.Width, h = image.Height, r = (int)Math.Ceiling(3 * sigma);
            double[] kernel = Enumerable.Range(-r, 2 * r + 1).Select(i => Math.Exp(-i * i / (2 * sigma * sigma))).ToArray();
            double sum = kernel.Sum();
            for (int i = 0; i < kernel.Length; i++)
                kernel[i] /= sum;
            var rows = new double[w * h];
            var result = new double[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    double s = 0;
                    for (int k = -r; k <= r; k++)
                        s += kernel[k + r] * image[Math.Max(0, Math.Min(w - 1, x + k)), y];
                    rows[y * w + x] = s;
                }
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    double s = 0;
                    for (int k = -r; k <= r; k++)
                        s += kernel[k + r] * rows[Math.Max(0, Math.Min(h - 1, y + k)) * w + x];
                    result[y * w + x] = s;
                }
            return result;
        }

        /// <summary>
        /// Checkerboard corners: local maxima of the saddle strength -det(Hessian) of the smoothed image above a
        /// share of the strongest, around which the grey values change side four times (an X, not an L corner of the
        /// board's border); refined by a Newton step to the saddle point when refine is set.
        /// </summary>
        public static List<Point2<double>> Saddles(double[] s, int w, int h, double sigma, bool refine)
        {
            var response = new double[w * h];
            double max = 0;
            for (int y = 1; y < h - 1; y++)
                for (int x = 1; x < w - 1; x++)
                {
                    int i = y * w + x;
                    double ixx = s[i + 1] - 2 * s[i] + s[i - 1], iyy = s[i + w] - 2 * s[i] + s[i - w];
                    double ixy = (s[i + w + 1] - s[i + w - 1] - s[i - w + 1] + s[i - w - 1]) / 4;
                    double r = ixy * ixy - ixx * iyy;
                    response[i] = r;
                    max = Math.Max(max, r);
                }
            var result = new List<Point2<double>>();
            if (max <= 0)
                return result;
            int n = Math.Max(2, (int)Math.Round(sigma * 1.5));
            int ring = Math.Max(3, (int)Math.Round(2.5 * sigma));
            for (int y = ring + 1; y < h - ring - 1; y++)
                for (int x = ring + 1; x < w - ring - 1; x++)
                {
                    double r = response[y * w + x];
                    if (r < 0.15 * max)
                        continue;
                    bool peak = true;
                    for (int dy = -n; dy <= n && peak; dy++)
                        for (int dx = -n; dx <= n; dx++)
                        {
                            double o = response[(y + dy) * w + x + dx];
                            if (o > r || (o == r && (dy < 0 || (dy == 0 && dx < 0))))
                            {
                                peak = false;
                                break;
                            }
                        }
                    if (!peak || SideChanges(s, w, x, y, ring) != 4)
                        continue;
                    result.Add(refine ? Refine(s, w, h, x, y) : new Point2<double>(x, y));
                }
            return result;
        }

        /// <summary>How often the grey values on a circle around the point cross their mean.</summary>
        private static int SideChanges(double[] s, int w, int x, int y, int radius)
        {
            const int samples = 24;
            var values = new double[samples];
            for (int k = 0; k < samples; k++)
            {
                double a = 2 * Math.PI * k / samples;
                values[k] = s[(int)Math.Round(y + radius * Math.Sin(a)) * w + (int)Math.Round(x + radius * Math.Cos(a))];
            }
            double mean = values.Average();
            int changes = 0;
            for (int k = 0; k < samples; k++)
            {
                if ((values[k] > mean) != (values[(k + 1) % samples] > mean))
                    changes++;
            }
            return changes;
        }

        /// <summary>Newton steps to where the smoothed image's gradient vanishes.</summary>
        private static Point2<double> Refine(double[] s, int w, int h, int x0, int y0)
        {
            double x = x0, y = y0;
            for (int iteration = 0; iteration < 5; iteration++)
            {
                int xi = (int)Math.Round(x), yi = (int)Math.Round(y);
                if (xi < 2 || yi < 2 || xi > w - 3 || yi > h - 3)
                    break;
                // Quadratic fit of the 3x3 neighbourhood, centred on (xi, yi).
                int i = yi * w + xi;
                double gx = (s[i + 1] - s[i - 1]) / 2, gy = (s[i + w] - s[i - w]) / 2;
                double ixx = s[i + 1] - 2 * s[i] + s[i - 1], iyy = s[i + w] - 2 * s[i] + s[i - w];
                double ixy = (s[i + w + 1] - s[i + w - 1] - s[i - w + 1] + s[i - w - 1]) / 4;
                double det = ixx * iyy - ixy * ixy;
                if (Math.Abs(det) < 1e-12)
                    break;
                double dx = -(iyy * gx - ixy * gy) / det, dy = -(ixx * gy - ixy * gx) / det;
                if (Math.Abs(dx) > 1.5 || Math.Abs(dy) > 1.5)
                    break;
                double nx = xi + dx, ny = yi + dy;
                bool settled = Math.Abs(nx - x) < 1e-3 && Math.Abs(ny - y) < 1e-3;
                x = nx;
                y = ny;
                if (settled || (Math.Abs(dx) <= 0.5 && Math.Abs(dy) <= 0.5))
                    break;
            }
            return new Point2<double>(x, y);
        }

        /// <summary>
        /// Centres of the dots (dark on light, or light on dark): grey-weighted centroids of the connected areas on
        /// the dots' side of Otsu's threshold, of a size near the median of them.
        /// </summary>
        public static List<Point2<double>> Dots(Matrix<byte> image, bool light)
        {
            int w = image.Width, h = image.Height;
            byte threshold = Otsu(image.Data);
            var label = new int[w * h];
            var blobs = new List<(double sx, double sy, double sw, int area, bool border)>();
            var stack = new Stack<int>();
            for (int start = 0; start < w * h; start++)
            {
                if (label[start] != 0 || (image.Data[start] > threshold) != light)
                    continue;
                int id = blobs.Count + 1;
                double sx = 0, sy = 0, sw = 0;
                int area = 0;
                bool border = false;
                label[start] = id;
                stack.Push(start);
                while (stack.Count > 0)
                {
                    int i = stack.Pop();
                    int x = i % w, y = i / w;
                    double weight = light ? image.Data[i] - threshold : threshold - image.Data[i] + 1;
                    sx += weight * x;
                    sy += weight * y;
                    sw += weight;
                    area++;
                    border |= x == 0 || y == 0 || x == w - 1 || y == h - 1;
                    foreach (int j in new[] { i - 1, i + 1, i - w, i + w })
                    {
                        if (j < 0 || j >= w * h || label[j] != 0 || Math.Abs(j % w - x) > 1 || (image.Data[j] > threshold) != light)
                            continue;
                        label[j] = id;
                        stack.Push(j);
                    }
                }
                blobs.Add((sx, sy, sw, area, border));
            }
            var inner = blobs.Where(b => !b.border && b.area >= 4 && b.area < w * h / 20).ToList();
            if (inner.Count == 0)
                return new List<Point2<double>>();
            double median = inner.Select(b => (double)b.area).OrderBy(a => a).ElementAt(inner.Count / 2);
            return inner
                .Where(b => b.area > median / 3 && b.area < median * 3)
                .Select(b => new Point2<double>(b.sx / b.sw, b.sy / b.sw))
                .ToList();
        }

        private static byte Otsu(byte[] data)
        {
            var histogram = new double[256];
            foreach (byte b in data)
                histogram[b]++;
            double total = data.Length, sum = Enumerable.Range(0, 256).Sum(i => i * histogram[i]);
            double sumB = 0, weightB = 0, best = -1;
            byte threshold = 127;
            for (int t = 0; t < 256; t++)
            {
                weightB += histogram[t];
                if (weightB == 0)
                    continue;
                double weightF = total - weightB;
                if (weightF == 0)
                    break;
                sumB += t * histogram[t];
                double mB = sumB / weightB, mF = (sum - sumB) / weightF;
                double between = weightB * weightF * (mB - mF) * (mB - mF);
                if (between > best)
                {
                    best = between;
                    threshold = (byte)t;
                }
            }
            return threshold;
        }
    }
}
