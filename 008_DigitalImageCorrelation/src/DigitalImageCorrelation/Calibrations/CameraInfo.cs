/*
 * Holds a calibrated camera's model in public form and converts it to and from the engine's
 * camera. Intrinsics are the focal lengths, principal point and three radial coefficients.
 * Extrinsics store the pose as a rotation vector and translation, and rebuild the row-major
 * rotation matrix on each request. CameraInfo pairs the two. Its ToEngine and FromEngine are the
 * bridge that the calibration routines use in both directions.
 */
using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// Focal lengths and principal point of a camera, in pixels.
    /// </summary>
    public struct CameraMatrix
    {
        public CameraMatrix(double focalLengthX, double focalLengthY, double centerX, double centerY)
        {
            FocalLengthX = focalLengthX;
            FocalLengthY = focalLengthY;
            CenterX = centerX;
            CenterY = centerY;
        }

        public double FocalLengthX { get; set; }

        public double FocalLengthY { get; set; }

        public double CenterX { get; set; }

        public double CenterY { get; set; }
    }

    /// <summary>
    /// Radial lens distortion: a point r from the principal point (normalised) is seen at r·(1 + k1 r² + k2 r⁴ + k3 r⁶).
    /// </summary>
    public struct RadialDistortionCoefficients
    {
        public RadialDistortionCoefficients(double k1, double k2, double k3)
        {
            K1 = k1;
            K2 = k2;
            K3 = k3;
        }

        public double K1 { get; set; }

        public double K2 { get; set; }

        public double K3 { get; set; }
    }

    public partial class IntrinsicCameraInfo
    {
        /// <summary>
        /// Defaults when nothing is given: unit focal lengths, the principal point at the origin
        /// and, through the struct default, zero distortion.
        /// </summary>
        private CameraMatrix _cameraMatrix = new CameraMatrix(1, 1, 0, 0);
        private RadialDistortionCoefficients _distortion;

        public IntrinsicCameraInfo()
        {
        }

        public IntrinsicCameraInfo(CameraMatrix cameraMatrix, RadialDistortionCoefficients distortion)
        {
            _cameraMatrix = cameraMatrix;
            _distortion = distortion;
        }

        public CameraMatrix GetCameraMatrix() => _cameraMatrix;

        public RadialDistortionCoefficients GetRadialDistortionCoefficients() => _distortion;

        /// <summary>The engine's camera with these intrinsics and the identity pose.</summary>
        internal dic.Camera ToEngine()
        {
            // Passes three distortion coefficients, unused ones as 0; the pose is not set here.
            return new dic.Camera
            {
                Fx = _cameraMatrix.FocalLengthX,
                Fy = _cameraMatrix.FocalLengthY,
                Cx = _cameraMatrix.CenterX,
                Cy = _cameraMatrix.CenterY,
                K = new[] { _distortion.K1, _distortion.K2, _distortion.K3 },
            };
        }
    }

    /// <summary>
    /// Pose of a camera: a world point X is at R·X + t in the camera, R given by its rotation vector (axis times
    /// angle in radians).
    /// </summary>
    public class ExtrinsicCameraInfo
    {
        private readonly Vector3<double> _rotation;
        private readonly Vector3<double> _translation;

        public ExtrinsicCameraInfo(Vector3<double> rotationVector, Vector3<double> translationVector)
        {
            _rotation = rotationVector;
            _translation = translationVector;
        }

        /// <summary>
        /// Stores the matrix as a rotation vector, so a pose taken from the engine and back goes
        /// matrix to vector to matrix.
        /// </summary>
        internal ExtrinsicCameraInfo(double[] rotationMatrix, double[] translation)
            : this(ToVector(dic.Camera.RotationVector(rotationMatrix)), ToVector(translation))
        {
        }

        public Vector3<double> GetRotationVector() => _rotation;

        public Vector3<double> GetTranslationVector() => _translation;

        /// <summary>
        /// Rebuilt from the rotation vector on every access.
        /// </summary>
        internal double[] RotationMatrix => dic.Camera.Rodrigues(_rotation.X, _rotation.Y, _rotation.Z);

        internal double[] Translation => new[] { _translation.X, _translation.Y, _translation.Z };

        /// <summary>World to camera coordinates.</summary>
        public Transformation3D GetWorldToCameraMatrix()
        {
            return ToTransformation(RotationMatrix, Translation);
        }

        /// <summary>Camera to world coordinates.</summary>
        public Transformation3D GetCameraToWorldMatrix()
        {
            double[] r = RotationMatrix, t = Translation;
            // Inverse of a rigid pose: rotation Rᵀ, translation −Rᵀ·t. E.g. R = I, t = (0, 0, 100)
            // gives (0, 0, −100), the camera centre in world coordinates.
            var rt = new[] { r[0], r[3], r[6], r[1], r[4], r[7], r[2], r[5], r[8] };
            var back = new double[3];
            for (int i = 0; i < 3; i++)
                back[i] = -(rt[i * 3] * t[0] + rt[i * 3 + 1] * t[1] + rt[i * 3 + 2] * t[2]);
            return ToTransformation(rt, back);
        }

        internal static Vector3<double> ToVector(double[] v) => new Vector3<double>(v[0], v[1], v[2]);

        private static Transformation3D ToTransformation(double[] r, double[] t)
        {
            // Rows 0 to 2 get R in columns 0 to 2 and t in column 3; the fourth row stays as
            // created.
            Transformation3D result = Transformation3D.CreateIndetity();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    result.Set(i, j, r[i * 3 + j]);
                result.Set(i, 3, t[i]);
            }
            return result;
        }
    }

    /// <summary>
    /// A calibrated camera: its intrinsics and its pose in the calibration's world.
    /// </summary>
    public class CameraInfo
    {
        private readonly IntrinsicCameraInfo _intrinsics;
        private readonly ExtrinsicCameraInfo _extrinsics;

        public CameraInfo(IntrinsicCameraInfo intrinsics, ExtrinsicCameraInfo extrinsics)
        {
            _intrinsics = intrinsics ?? throw new ArgumentNullException(nameof(intrinsics));
            _extrinsics = extrinsics ?? throw new ArgumentNullException(nameof(extrinsics));
        }

        public IntrinsicCameraInfo GetIntrinsics() => _intrinsics;

        public ExtrinsicCameraInfo GetExtrinsics() => _extrinsics;

        public CameraMatrix GetCameraMatrix() => _intrinsics.GetCameraMatrix();

        public RadialDistortionCoefficients GetRadialDistortionCoefficients() => _intrinsics.GetRadialDistortionCoefficients();

        /// <summary>The engine's camera: these intrinsics at this pose.</summary>
        internal dic.Camera ToEngine()
        {
            dic.Camera camera = _intrinsics.ToEngine();
            // The stored pose replaces whatever pose the intrinsic conversion left.
            camera.R = _extrinsics.RotationMatrix;
            camera.T = _extrinsics.Translation;
            return camera;
        }

        internal static CameraInfo FromEngine(dic.Camera camera)
        {
            return new CameraInfo(
                new IntrinsicCameraInfo(new CameraMatrix(camera.Fx, camera.Fy, camera.Cx, camera.Cy), new RadialDistortionCoefficients(camera.K[0], camera.K[1], camera.K[2])),
                new ExtrinsicCameraInfo(camera.R, camera.T));
        }
    }

    /// <summary>
    /// Standard deviations of a camera's calibrated intrinsics.
    /// </summary>
    public class IntrinsicsDeviations
    {
        /// <summary>
        /// Parameters that were not estimated, such as a fixed principal point, coefficients beyond
        /// the calibrated count or all intrinsics of the known-intrinsics path, report 0.
        /// </summary>
        public CameraMatrix CameraMatrixDeviations { get; set; }

        public RadialDistortionCoefficients RadialDistortionCoefficientDeviations { get; set; }
    }
}
