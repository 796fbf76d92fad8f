// Stand-in for the native correlation engine (not available): the scene point tracker. Each scene point is
// followed in every camera that sees it by a subset of that camera's reference image; its scene position is
// reconstructed by the point mapper from the image positions found.
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    public unsafe struct IScenePointTracker
    {
        private IntPtr m_engine;

        private SceneTracker Engine => NativeHeap.Get<SceneTracker>(m_engine);

        /// <summary>
        /// Points of each camera, tracked in that camera; with estimates (a 3x3 row-major transform per point),
        /// also in the next camera, and from the last camera in the first when these share a view.
        /// </summary>
        public static IScenePointTracker* CreateSequence(PointMapper mapper, Matrix<byte>[] images, Point2<float>[][] points,
            double[][][] estimatesToNextCamera, bool firstAndLastCameraShareView, int templateWidth, int templateHeight,
            Func<double, double, bool>[] areas)
        {
            int cameras = images.Length;
            var subsets = new List<Subset[]>();
            for (int camera = 0; camera < cameras; camera++)
            {
                Point2<float>[] cameraPoints = points[camera] ?? new Point2<float>[0];
                int next = camera + 1 < cameras ? camera + 1 : (firstAndLastCameraShareView && cameras > 1 ? 0 : -1);
                for (int i = 0; i < cameraPoints.Length; i++)
                {
                    var perCamera = new Subset[cameras];
                    perCamera[camera] = Subset.Create(images[camera], cameraPoints[i], templateWidth, templateHeight, AreaOf(areas, camera));
                    double[][] estimates = estimatesToNextCamera?[camera];
                    double[] estimate = estimates?[i];
                    if (next >= 0 && estimate != null)
                    {
                        perCamera[next] = Subset.Create(images[next], Map(estimate, cameraPoints[i]), templateWidth, templateHeight, AreaOf(areas, next));
                    }
                    else if (next >= 0 && estimates != null && perCamera[camera] != null)
                    {
                        // A point without an estimate (a grid point) is searched for in the next camera from where
                        // the estimate of the nearest point that has one puts it.
                        int nearest = Enumerable.Range(0, cameraPoints.Length).Where(j => estimates[j] != null)
                            .OrderBy(j => Math.Pow(cameraPoints[j].X - cameraPoints[i].X, 2) + Math.Pow(cameraPoints[j].Y - cameraPoints[i].Y, 2))
                            .DefaultIfEmpty(-1).First();
                        Subset search = nearest < 0 ? null : Subset.Create(images[camera], cameraPoints[i], templateWidth, templateHeight, AreaOf(areas, camera));
                        search?.StartAt(Map(estimates[nearest], cameraPoints[i]));
                        if (search != null && search.Track(images[next]))
                            perCamera[next] = Subset.Create(images[next], search.Current.Value, templateWidth, templateHeight, AreaOf(areas, next));
                    }
                    subsets.Add(perCamera);
                }
            }
            return Wrap(new SceneTracker(mapper, subsets.ToArray(), 0));
        }

        /// <summary>Points of the left image, tracked in the left image and, from their estimates, in the right one.</summary>
        public static IScenePointTracker* CreateStereo(PointMapper mapper, Matrix<byte> left, Matrix<byte> right, Point2<float>[] points,
            Point2<float>?[] rightEstimates, int templateWidth, int templateHeight, Func<double, double, bool>[] areas)
        {
            var subsets = new Subset[points.Length][];
            for (int i = 0; i < points.Length; i++)
            {
                subsets[i] = new[]
                {
                    Subset.Create(left, points[i], templateWidth, templateHeight, AreaOf(areas, 0)),
                    rightEstimates[i].HasValue ? Subset.Create(right, rightEstimates[i].Value, templateWidth, templateHeight, AreaOf(areas, 1)) : null,
                };
            }
            return Wrap(new SceneTracker(mapper, subsets, 0));
        }

        /// <summary>
        /// Scene points (the dividers of a gauge line) projected into every camera and tracked there. A camera
        /// that keeps fewer than requiredShare of them loses all of them.
        /// </summary>
        public static IScenePointTracker* CreateTensile(PointMapper mapper, Matrix<byte>[] images, Point3<double>[] scenePoints,
            double requiredShare, int templateWidth, int templateHeight)
        {
            var subsets = scenePoints
                .Select(point => images
                    .Select((image, camera) => Subset.Create(image, mapper.Project(point, camera), templateWidth, templateHeight, null))
                    .ToArray())
                .ToArray();
            return Wrap(new SceneTracker(mapper, subsets, requiredShare));
        }

        /// <summary>The point moved by the estimate (a 3x3 row-major transform).</summary>
        private static Point2<float> Map(double[] estimate, Point2<float> p)
        {
            double w = estimate[6] * p.X + estimate[7] * p.Y + estimate[8];
            return new Point2<float>(
                (float)((estimate[0] * p.X + estimate[1] * p.Y + estimate[2]) / w),
                (float)((estimate[3] * p.X + estimate[4] * p.Y + estimate[5]) / w));
        }

        private static Func<double, double, bool> AreaOf(Func<double, double, bool>[] areas, int camera)
        {
            return areas != null && camera < areas.Length ? areas[camera] : null;
        }

        private static IScenePointTracker* Wrap(SceneTracker engine)
        {
            IScenePointTracker* native = NativeHeap.New<IScenePointTracker>();
            native->m_engine = NativeHeap.Hold(engine);
            return native;
        }

        public void ComputeNext(Matrix<byte>[] images, Func<bool> cancelled)
        {
            Engine.ComputeNext(images, cancelled);
        }

        public Point3<double>?[] GetCurrentPositions()
        {
            return Engine.Positions();
        }

        public Point3<double>[] GetCurrentPositionsDeviations()
        {
            return Engine.Deviations();
        }

        public Point2<float>?[] GetCurrentImagePositions(int camera)
        {
            return Engine.ImagePositions(camera);
        }

        internal void Release()
        {
            NativeHeap.Release(ref m_engine);
        }

        /// <summary>
        /// The correlated area of one camera: inside one of the included polygons (anywhere when there are none)
        /// and inside none of the excluded ones.
        /// </summary>
        public static Func<double, double, bool> CreateArea(Point2<int>[][] included, Point2<int>[][] excluded)
        {
            included = included ?? new Point2<int>[0][];
            excluded = excluded ?? new Point2<int>[0][];
            return (x, y) => (included.Length == 0 || included.Any(p => Inside(p, x, y))) && !excluded.Any(p => Inside(p, x, y));
        }

        private static bool Inside(Point2<int>[] polygon, double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if ((polygon[i].Y > y) != (polygon[j].Y > y)
                    && x < (polygon[j].X - polygon[i].X) * (y - polygon[i].Y) / (double)(polygon[j].Y - polygon[i].Y) + polygon[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

    internal sealed class SceneTracker
    {
        private readonly PointMapper _mapper;
        private readonly Subset[][] _subsets;
        private readonly double _requiredShare;

        public SceneTracker(PointMapper mapper, Subset[][] subsets, double requiredShare)
        {
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _subsets = subsets;
            _requiredShare = requiredShare;
        }

        public void ComputeNext(Matrix<byte>[] images, Func<bool> cancelled)
        {
            foreach (Subset[] perCamera in _subsets)
            {
                // A cancelled step stops here; the points not reached keep their last results.
                if (cancelled != null && cancelled())
                    return;
                for (int camera = 0; camera < perCamera.Length && camera < images.Length; camera++)
                    perCamera[camera]?.Track(images[camera]);
            }
            if (_requiredShare <= 0)
                return;
            for (int camera = 0; camera < images.Length; camera++)
            {
                Subset[] column = _subsets.Select(s => camera < s.Length ? s[camera] : null).Where(s => s != null).ToArray();
                if (column.Length > 0 && column.Count(s => s.Current.HasValue) < _requiredShare * column.Length)
                {
                    foreach (Subset s in column)
                        s.Lose();
                }
            }
        }

        public Point3<double>?[] Positions()
        {
            return _subsets.Select(s => _mapper.Reconstruct(s.Select(c => c?.Current).ToArray())).ToArray();
        }

        /// <summary>The pixel deviations of the first camera that has the point, carried into the scene by the mapper.</summary>
        public Point3<double>[] Deviations()
        {
            var nan = new Point3<double>(double.NaN, double.NaN, double.NaN);
            return _subsets.Select(perCamera =>
            {
                int camera = Array.FindIndex(perCamera, s => s?.Current != null);
                if (camera < 0)
                    return nan;
                Subset s = perCamera[camera];
                Point2<float> p = s.Current.Value;
                Point3<double>? at = Moved(perCamera, camera, p.X, p.Y);
                Point3<double>? ax = Moved(perCamera, camera, p.X + s.SigmaX, p.Y);
                Point3<double>? ay = Moved(perCamera, camera, p.X, p.Y + s.SigmaY);
                if (at == null || ax == null || ay == null)
                    return nan;
                return new Point3<double>(
                    Hypot(ax.Value.X - at.Value.X, ay.Value.X - at.Value.X),
                    Hypot(ax.Value.Y - at.Value.Y, ay.Value.Y - at.Value.Y),
                    Hypot(ax.Value.Z - at.Value.Z, ay.Value.Z - at.Value.Z));
            }).ToArray();
        }

        /// <summary>Tracked position in the camera; a point that camera does not track is projected into it.</summary>
        public Point2<float>?[] ImagePositions(int camera)
        {
            return _subsets.Select(perCamera =>
            {
                Subset s = camera < perCamera.Length ? perCamera[camera] : null;
                if (s != null)
                    return s.Current;
                Point3<double>? scene = _mapper.Reconstruct(perCamera.Select(c => c?.Current).ToArray());
                return scene.HasValue && camera < _mapper.NumberOfCameras ? _mapper.Project(scene.Value, camera) : (Point2<float>?)null;
            }).ToArray();
        }

        /// <summary>
        /// The scene point with the camera's image point moved: from that camera alone where it maps by itself
        /// (plane views), else with the other cameras' points as they are (triangulation).
        /// </summary>
        private Point3<double>? Moved(Subset[] perCamera, int camera, double x, double y)
        {
            var points = new Point2<float>?[perCamera.Length];
            points[camera] = new Point2<float>((float)x, (float)y);
            Point3<double>? alone = _mapper.Reconstruct(points);
            if (alone.HasValue)
                return alone;
            for (int c = 0; c < perCamera.Length; c++)
            {
                if (c != camera)
                    points[c] = perCamera[c]?.Current;
            }
            return _mapper.Reconstruct(points);
        }

        private static double Hypot(double a, double b)
        {
            return Math.Sqrt(a * a + b * b);
        }
    }
}
