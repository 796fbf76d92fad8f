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
            return new PointMapper2D(dic.PointMapper2D.Create(imagePoints, scenePoints));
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
    }
}
