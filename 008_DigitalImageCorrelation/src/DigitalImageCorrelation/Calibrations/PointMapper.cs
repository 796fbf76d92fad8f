using System;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// Intrinsic parameters of a camera.
    /// </summary>
    public partial class IntrinsicCameraInfo
    {
        /// <summary>An ideal camera: no lens distortion to correct.</summary>
        public static IntrinsicCameraInfo CreateDefault()
        {
            return new IntrinsicCameraInfo();
        }
    }

    /// <summary>
    /// Mapping between the image of one camera and the scene plane.
    /// </summary>
    public partial class PointMapper2D
    {
        private PointMapper2D(dic.PointMapper2D native)
        {
            Native = native;
        }

        internal dic.PointMapper2D Native { get; }

        /// <summary>
        /// The mapping of the (undistorted) image points onto the scene points: one pair gives a shift, two a
        /// similarity, three an affine map, four and more a projective one.
        /// </summary>
        public static PointMapper2D Create(IntrinsicCameraInfo intrinsics, Point2<float>[] imagePoints, Point2<double>[] scenePoints)
        {
            if (intrinsics == null) throw new ArgumentNullException(nameof(intrinsics));
            return new PointMapper2D(dic.PointMapper2D.Create(imagePoints, scenePoints, intrinsics.ToEngine()));
        }

        public Point2<double> MapToScene(Point2<float> imagePoint)
        {
            return Native.MapToScene(imagePoint);
        }

        public Point2<float> MapToImage(Point2<double> scenePoint)
        {
            return Native.MapToImage(scenePoint);
        }

        /// <summary>Moves the scene origin to the image point.</summary>
        public void CenterToPoint(Point2<float> imagePoint)
        {
            Point2<double> q = MapToScene(imagePoint);
            Native.TransformScene(new double[,] { { 1, 0, -q.X }, { 0, 1, -q.Y }, { 0, 0, 1 } });
        }

        /// <summary>Turns the scene about its origin so that the image point lies on the positive x axis.</summary>
        public void RotateToPoint(Point2<float> imagePoint)
        {
            Point2<double> q = MapToScene(imagePoint);
            double angle = Math.Atan2(q.Y, q.X), c = Math.Cos(angle), s = Math.Sin(angle);
            Native.TransformScene(new double[,] { { c, s, 0 }, { -s, c, 0 }, { 0, 0, 1 } });
        }

        /// <summary>Mirrors the scene's y axis when the image point lies on its negative side.</summary>
        public void FlipToPoint(Point2<float> imagePoint)
        {
            if (MapToScene(imagePoint).Y < 0)
                Native.TransformScene(new double[,] { { 1, 0, 0 }, { 0, -1, 0 }, { 0, 0, 1 } });
        }
    }

    /// <summary>
    /// Mapping between the images of all cameras and the scene.
    /// </summary>
    public partial class PointMapper
    {
        private PointMapper(dic.PointMapper native)
        {
            Native = native;
        }

        internal dic.PointMapper Native { get; }

        public int NumberOfCameras => Native.NumberOfCameras;

        /// <summary>
        /// One camera per view, in order. A point seen by several cameras lies at the mean of their mappings, and
        /// is rejected when one of them is farther than maxError from it (0: no limit).
        /// </summary>
        public static PointMapper CombinePointMappers2D(PointMapper2D[] mappers, double maxError = 0)
        {
            if (mappers == null) throw new ArgumentNullException(nameof(mappers));
            return new PointMapper(dic.PointMapper.Combine(mappers.Select(item => item?.Native).ToArray(), maxError));
        }

        /// <summary>
        /// The calibrated cameras, in order: a scene point seen by two or more of them is triangulated, and is
        /// rejected when it reprojects farther than maxError pixels from one of its image points (0: no limit).
        /// </summary>
        public static PointMapper Create3D(CameraInfo[] cameras, double maxError)
        {
            if (cameras == null) throw new ArgumentNullException(nameof(cameras));
            return new PointMapper(dic.PointMapper.Create3D(cameras.Select(c => c?.ToEngine()).ToArray(), maxError));
        }

        /// <summary>The scene point of its image points (one per camera, null where a camera does not see it); null when they give none.</summary>
        public Point3<double>? ReconstructPoint(Point2<float>?[] imagePoints)
        {
            if (imagePoints == null) throw new ArgumentNullException(nameof(imagePoints));
            return Native.Reconstruct(imagePoints);
        }

        /// <summary>Where the camera sees the scene point.</summary>
        public Point2<float> ProjectPoint(Point3<double> scenePoint, int camera)
        {
            if (camera < 0 || camera >= NumberOfCameras) throw new ArgumentOutOfRangeException(nameof(camera));
            return Native.Project(scenePoint, camera);
        }
    }
}
