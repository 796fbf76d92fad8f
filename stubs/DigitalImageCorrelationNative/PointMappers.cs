// Stand-in for the native correlation engine (not available): point mappers between image pixels and scene
// coordinates. A view maps its image plane onto the scene plane by a projective transform fitted to point pairs;
// a mapper of several views reconstructs a scene point from the image points it has.
using System;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    /// <summary>One view: image plane to scene plane (z = 0).</summary>
    public sealed class PointMapper2D
    {
        private double[,] _toScene;
        private double[,] _toImage;

        /// <summary>The calibrated lens whose distortion the mapping removes first; null for none.</summary>
        private Camera _lens;

        private PointMapper2D(double[,] toScene)
        {
            _toScene = toScene;
            _toImage = Dense.Inverse(toScene) ?? throw new ArgumentException("The points give no invertible mapping.");
        }

        /// <summary>As Create, on the image points freed of the lens distortion.</summary>
        public static PointMapper2D Create(Point2<float>[] imagePoints, Point2<double>[] scenePoints, Camera lens)
        {
            if (lens == null || !lens.HasDistortion)
                return Create(imagePoints, scenePoints);
            PointMapper2D mapper = Create(imagePoints?.Select(p =>
            {
                Point2<double> u = lens.Undistort(p.X, p.Y);
                return new Point2<float>((float)u.X, (float)u.Y);
            }).ToArray(), scenePoints);
            mapper._lens = lens;
            return mapper;
        }

        /// <summary>The image to scene transform (3x3), without the lens.</summary>
        public double[,] ToScene => (double[,])_toScene.Clone();

        /// <summary>Moves the scene coordinates by a plane transform (3x3): scene point s becomes transform·s.</summary>
        public void TransformScene(double[,] transform)
        {
            double[,] toScene = Multiply(transform, _toScene);
            _toImage = Dense.Inverse(toScene) ?? throw new ArgumentException("The transform is not invertible.");
            _toScene = toScene;
        }

        /// <summary>
        /// Fits the mapping of image points onto scene points: one pair gives a shift, two a similarity, three an
        /// affine map, four and more a projective transform (least squares beyond four).
        /// </summary>
        public static PointMapper2D Create(Point2<float>[] imagePoints, Point2<double>[] scenePoints)
        {
            if (imagePoints == null) throw new ArgumentNullException(nameof(imagePoints));
            if (scenePoints == null) throw new ArgumentNullException(nameof(scenePoints));
            if (imagePoints.Length != scenePoints.Length || imagePoints.Length == 0)
                throw new ArgumentException("One scene point is needed for each image point, and at least one pair.");

            double[] x = imagePoints.Select(p => (double)p.X).ToArray(), y = imagePoints.Select(p => (double)p.Y).ToArray();
            double[] u = scenePoints.Select(p => p.X).ToArray(), v = scenePoints.Select(p => p.Y).ToArray();
            switch (x.Length)
            {
                case 1:
                    return new PointMapper2D(new double[,] { { 1, 0, u[0] - x[0] }, { 0, 1, v[0] - y[0] }, { 0, 0, 1 } });
                case 2:
                    return new PointMapper2D(Similarity(x, y, u, v));
                case 3:
                    return new PointMapper2D(Affine(x, y, u, v));
                default:
                    return new PointMapper2D(Projective(x, y, u, v));
            }
        }

        public Point2<double> MapToScene(Point2<float> imagePoint)
        {
            double x = imagePoint.X, y = imagePoint.Y;
            if (_lens != null)
            {
                Point2<double> u = _lens.Undistort(x, y);
                x = u.X;
                y = u.Y;
            }
            Apply(_toScene, x, y, out double sx, out double sy);
            return new Point2<double>(sx, sy);
        }

        public Point2<float> MapToImage(Point2<double> scenePoint)
        {
            Apply(_toImage, scenePoint.X, scenePoint.Y, out double ix, out double iy);
            if (_lens != null)
            {
                Point2<double> d = _lens.Distort(ix, iy);
                ix = d.X;
                iy = d.Y;
            }
            return new Point2<float>((float)ix, (float)iy);
        }

        private static void Apply(double[,] h, double x, double y, out double u, out double v)
        {
            double w = h[2, 0] * x + h[2, 1] * y + h[2, 2];
            u = (h[0, 0] * x + h[0, 1] * y + h[0, 2]) / w;
            v = (h[1, 0] * x + h[1, 1] * y + h[1, 2]) / w;
        }

        private static double[,] Similarity(double[] x, double[] y, double[] u, double[] v)
        {
            // u = a x - b y + tx, v = b x + a y + ty
            var m = new double[,]
            {
                { x[0], -y[0], 1, 0 }, { y[0], x[0], 0, 1 },
                { x[1], -y[1], 1, 0 }, { y[1], x[1], 0, 1 },
            };
            double[] s = Dense.Solve(m, new[] { u[0], v[0], u[1], v[1] }) ?? throw new ArgumentException("The two points coincide.");
            return new double[,] { { s[0], -s[1], s[2] }, { s[1], s[0], s[3] }, { 0, 0, 1 } };
        }

        private static double[,] Affine(double[] x, double[] y, double[] u, double[] v)
        {
            var m = new double[,] { { x[0], y[0], 1 }, { x[1], y[1], 1 }, { x[2], y[2], 1 } };
            double[] a = Dense.Solve(m, u) ?? throw new ArgumentException("The three points are collinear.");
            double[] b = Dense.Solve(m, v);
            return new double[,] { { a[0], a[1], a[2] }, { b[0], b[1], b[2] }, { 0, 0, 1 } };
        }

        /// <summary>Direct linear transform with h33 = 1 on normalised points, by least squares.</summary>
        private static double[,] Projective(double[] x, double[] y, double[] u, double[] v)
        {
            double[,] ts = Normalisation(x, y), td = Normalisation(u, v);
            var ata = new double[8, 8];
            var atb = new double[8];
            for (int i = 0; i < x.Length; i++)
            {
                Apply(ts, x[i], y[i], out double a, out double b);
                Apply(td, u[i], v[i], out double c, out double d);
                double[][] rows = { new[] { a, b, 1, 0, 0, 0, -c * a, -c * b }, new[] { 0, 0, 0, a, b, 1, -d * a, -d * b } };
                double[] rhs = { c, d };
                for (int r = 0; r < 2; r++)
                {
                    for (int p = 0; p < 8; p++)
                    {
                        atb[p] += rows[r][p] * rhs[r];
                        for (int q = 0; q < 8; q++)
                            ata[p, q] += rows[r][p] * rows[r][q];
                    }
                }
            }
            double[] h = Dense.Solve(ata, atb) ?? throw new ArgumentException("The points give no projective mapping.");
            var hn = new double[,] { { h[0], h[1], h[2] }, { h[3], h[4], h[5] }, { h[6], h[7], 1 } };
            return Multiply(Dense.Inverse(td), Multiply(hn, ts));
        }

        private static double[,] Normalisation(double[] x, double[] y)
        {
            double cx = x.Average(), cy = y.Average();
            double d = x.Select((xi, i) => Math.Sqrt((xi - cx) * (xi - cx) + (y[i] - cy) * (y[i] - cy))).Average();
            double s = d > 0 ? Math.Sqrt(2) / d : 1;
            return new double[,] { { s, 0, -s * cx }, { 0, s, -s * cy }, { 0, 0, 1 } };
        }

        private static double[,] Multiply(double[,] a, double[,] b)
        {
            var r = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++)
                        r[i, j] += a[i, k] * b[k, j];
            return r;
        }
    }

    /// <summary>
    /// Several views of one scene, each camera with its own view: either views of one scene plane, or calibrated
    /// cameras that triangulate the scene point.
    /// </summary>
    public sealed class PointMapper
    {
        private readonly PointMapper2D[] _views;
        private readonly Camera[] _cameras;
        private readonly double _maxError;

        private PointMapper(PointMapper2D[] views, double maxError)
        {
            _views = views;
            _maxError = maxError;
        }

        private PointMapper(Camera[] cameras, double maxError)
        {
            _cameras = cameras;
            _maxError = maxError;
        }

        /// <summary>
        /// Calibrated cameras in camera order. A scene point is triangulated from two or more cameras, and is
        /// rejected when it projects farther than maxError pixels from one of its image points (0: no limit).
        /// </summary>
        public static PointMapper Create3D(Camera[] cameras, double maxError)
        {
            if (cameras == null || cameras.Length == 0 || cameras.Any(c => c == null))
                throw new ArgumentException("Each camera needs its calibration.", nameof(cameras));
            return new PointMapper(cameras.Select(c => c.Clone()).ToArray(), maxError);
        }

        /// <summary>
        /// Joins the views in camera order. A scene point seen by several cameras is the mean of their mappings,
        /// and is rejected when one of them lies farther than maxError from it (no check when maxError is 0).
        /// </summary>
        public static PointMapper Combine(PointMapper2D[] views, double maxError)
        {
            if (views == null || views.Length == 0 || views.Any(v => v == null))
                throw new ArgumentException("Each camera needs a view.", nameof(views));
            return new PointMapper((PointMapper2D[])views.Clone(), maxError);
        }

        public int NumberOfCameras => _cameras?.Length ?? _views.Length;

        public Point3<double>? Reconstruct(Point2<float>?[] imagePoints)
        {
            if (_cameras != null)
                return Triangulate(imagePoints);
            var mapped = imagePoints
                .Select((p, camera) => p.HasValue && camera < _views.Length ? _views[camera].MapToScene(p.Value) : (Point2<double>?)null)
                .Where(p => p.HasValue)
                .Select(p => p.Value)
                .ToArray();
            if (mapped.Length == 0)
                return null;
            double x = mapped.Average(p => p.X), y = mapped.Average(p => p.Y);
            if (_maxError > 0 && mapped.Any(p => Math.Sqrt((p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y)) > _maxError))
                return null;
            return new Point3<double>(x, y, 0);
        }

        public Point2<float> Project(Point3<double> scenePoint, int camera)
        {
            if (_cameras != null)
            {
                Point2<double> p = _cameras[camera].Project(scenePoint.X, scenePoint.Y, scenePoint.Z);
                return new Point2<float>((float)p.X, (float)p.Y);
            }
            return _views[camera].MapToImage(new Point2<double>(scenePoint.X, scenePoint.Y));
        }

        /// <summary>
        /// Least-squares intersection of the rays of the cameras that see the point (x·(r3·X + t3) = r1·X + t1 on
        /// the undistorted normalised image plane, likewise for y); null with fewer than two rays.
        /// </summary>
        private Point3<double>? Triangulate(Point2<float>?[] imagePoints)
        {
            var ata = new double[3, 3];
            var atb = new double[3];
            int rays = 0;
            for (int c = 0; c < _cameras.Length && c < imagePoints.Length; c++)
            {
                if (!imagePoints[c].HasValue)
                    continue;
                Camera cam = _cameras[c];
                cam.PixelToNormalised(imagePoints[c].Value.X, imagePoints[c].Value.Y, out double xn, out double yn);
                double[] r = cam.R, t = cam.T;
                double[][] rows =
                {
                    new[] { xn * r[6] - r[0], xn * r[7] - r[1], xn * r[8] - r[2], t[0] - xn * t[2] },
                    new[] { yn * r[6] - r[3], yn * r[7] - r[4], yn * r[8] - r[5], t[1] - yn * t[2] },
                };
                foreach (double[] row in rows)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        atb[i] += row[i] * row[3];
                        for (int j = 0; j < 3; j++)
                            ata[i, j] += row[i] * row[j];
                    }
                }
                rays++;
            }
            if (rays < 2)
                return null;
            double[] x = Dense.Solve(ata, atb);
            if (x == null)
                return null;
            var point = new Point3<double>(x[0], x[1], x[2]);
            if (_maxError > 0)
            {
                for (int c = 0; c < _cameras.Length && c < imagePoints.Length; c++)
                {
                    if (!imagePoints[c].HasValue)
                        continue;
                    Point2<double> p = _cameras[c].Project(x[0], x[1], x[2]);
                    double dx = p.X - imagePoints[c].Value.X, dy = p.Y - imagePoints[c].Value.Y;
                    if (Math.Sqrt(dx * dx + dy * dy) > _maxError)
                        return null;
                }
            }
            return point;
        }
    }
}
