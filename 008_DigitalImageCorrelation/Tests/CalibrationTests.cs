/*
 * Tests calibration against synthetic cameras with known intrinsics. Checkerboard renders a board
 * through a pinhole camera with K1 distortion by inverting that model for every pixel, and the
 * first test checks that grid finding plus calibration recover the camera. The second test builds
 * the grid image points directly with Apply and Project for two cameras with known intrinsics. It
 * then checks the recovered relative pose and the triangulation of a known point. Rotation turns
 * an axis-angle vector into the row-major 3 x 3 matrix that both tests use.
 */
using System;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using NUnit.Framework;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Tests
{
    [TestFixture]
    public class CalibrationTests
    {
        /// <summary>
        /// The true intrinsics that the images are drawn with and that calibration must find again;
        /// Width and Height give the image size in pixels.
        /// </summary>
        private const double Fx = 800, Fy = 790, Cx = 330, Cy = 235, K1 = -0.12;
        private const int Width = 640, Height = 480;

        /// <summary>
        /// A 9 x 7 squares checkerboard of 20 mm squares (dark first square), seen through a pinhole camera with radial
        /// distortion k1 at the pose board -> camera (rotation vector rx, ry, rz; translation t), 3x3 supersampled.
        /// </summary>
        internal static Matrix<byte> Checkerboard(double rx, double ry, double rz, double tx, double ty, double tz)
        {
            double[] r = Rotation(rx, ry, rz);
            var image = new Matrix<byte>(Height, Width);
            for (int v = 0; v < Height; v++)
            {
                for (int u = 0; u < Width; u++)
                {
                    double sum = 0;
                    for (int s = 0; s < 9; s++)
                    {
                        // Undistort the pixel, then intersect its ray with the board plane z = 0.
                        double xd = (u + (s % 3 - 1) / 3.0 - Cx) / Fx, yd = (v + (s / 3 - 1) / 3.0 - Cy) / Fy, x = xd, y = yd;
                        // Fixed-point iteration that solves xd = x·(1 + K1·(x² + y²)) for the
                        // undistorted x and y: each round divides the distorted point by the
                        // factor taken at the current estimate.
                        for (int i = 0; i < 20; i++)
                        {
                            double f = 1 + K1 * (x * x + y * y);
                            x = xd / f;
                            y = yd / f;
                        }
                        // Board point X = Rᵀ(s·d - t), with z = 0.
                        double dz = r[2] * x + r[5] * y + r[8], tzb = r[2] * tx + r[5] * ty + r[8] * tz, k = tzb / dz;
                        double bx = r[0] * (k * x - tx) + r[3] * (k * y - ty) + r[6] * (k - tz);
                        double by = r[1] * (k * x - tx) + r[4] * (k * y - ty) + r[7] * (k - tz);
                        // Squares are 20 mm wide, and columns 0..8 and rows 0..6 lie on the board.
                        // Squares where col + row is even are dark (30), the others light (220),
                        // and points off the board read 210.
                        int col = (int)Math.Floor(bx / 20), row = (int)Math.Floor(by / 20);
                        bool board = col >= 0 && col < 9 && row >= 0 && row < 7;
                        sum += !board ? 210 : (col + row) % 2 == 0 ? 30 : 220;
                    }
                    // The mean of the nine samples gives anti-aliased edges: for example, 3 dark
                    // and 6 light samples give (90 + 1320) / 9 = 156.67, which rounds to 157.
                    image[u, v] = (byte)Math.Round(sum / 9);
                }
            }
            return image;
        }

        internal static double[] Rotation(double rx, double ry, double rz)
        {
            // Rodrigues' formula R = c·I + (1 − c)·n·nᵀ + s·[n]×, where t is the rotation angle.
            // The zero vector returns the identity before the division by t.
            double t = Math.Sqrt(rx * rx + ry * ry + rz * rz), c = Math.Cos(t), s = Math.Sin(t), w = 1 - c;
            if (t == 0)
                return new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            double x = rx / t, y = ry / t, z = rz / t;
            return new[]
            {
                c + x * x * w, x * y * w - z * s, x * z * w + y * s,
                y * x * w + z * s, c + y * y * w, y * z * w - x * s,
                z * x * w - y * s, z * y * w + x * s, c + z * z * w,
            };
        }

        [Test]
        public void CalibrationFromDrawnGridsRecoversTheCamera()
        {
            // Each row holds a rotation vector in radians and a translation in millimetres,
            // putting the board 500–600 mm in front of the camera at varied tilts.
            var poses = new[]
            {
                new[] { 0.35, 0.0, 0.05, -80.0, -60.0, 520.0 },
                new[] { -0.3, 0.25, -0.1, -90.0, -70.0, 560.0 },
                new[] { 0.1, -0.4, 0.2, -60.0, -80.0, 500.0 },
                new[] { -0.2, -0.3, 0.0, -100.0, -50.0, 600.0 },
            };
            // Set up with the same 20 and 9 x 7 that Checkerboard draws with.
            GridFinder finder = GridFinder.Create(GridFinderType.Checkerboard, GridFindingMethod.SmartCorrect, 20, new Size2<int>(9, 7), true);
            var views = new Calibrations.Calibrations.TargetViews();
            foreach (double[] p in poses)
            {
                Grid grid = finder.Find(Checkerboard(p[0], p[1], p[2], p[3], p[4], p[5]), true);
                Assert.That(grid, Is.Not.Null, "grid not found");
                // A board of 9 x 7 squares has 8 x 6 = 48 inner corners.
                Assert.That(grid.ImagePoints.Length, Is.EqualTo(8 * 6));
                views.AddTargetPose(new[] { grid });
            }
            Assert.That(finder.Find(new Matrix<byte>(Height, Width), true), Is.Null, "a blank image has no grid");

            // Set to 1, matching the images, which carry only the K1 term.
            CalibrationInfo calibration = Calibrations.Calibrations.CalibrateCameras(views, new CalibrationParams { NumberOfCalibratedDistortions = 1 }, out double[] errors);

            // One error per target pose.
            Assert.That(errors.Length, Is.EqualTo(poses.Length));
            // Focal lengths must come within 1 % (8 px and 7.9 px), Cx within 5 px and K1 within
            // 0.02; Cy is not checked.
            Assert.That(calibration.Properties.ReprojectionError, Is.LessThan(0.15));
            CameraMatrix m = calibration.Cameras[0].GetCameraMatrix();
            Assert.That(m.FocalLengthX, Is.EqualTo(Fx).Within(Fx * 0.01));
            Assert.That(m.FocalLengthY, Is.EqualTo(Fy).Within(Fy * 0.01));
            Assert.That(m.CenterX, Is.EqualTo(Cx).Within(5));
            Assert.That(calibration.Cameras[0].GetRadialDistortionCoefficients().K1, Is.EqualTo(K1).Within(0.02));
        }

        /// <summary>Pixel of the world point seen by the camera (intrinsics as above, pose world -> camera).</summary>
        private static Point2<float> Project(double[] r, double[] t, double x, double y, double z)
        {
            // Applies the pose, divides by depth, scales the normalized point by 1 + K1·r² and
            // then applies the intrinsics. This is the forward form of the model that Checkerboard
            // inverts.
            double cx = r[0] * x + r[1] * y + r[2] * z + t[0], cy = r[3] * x + r[4] * y + r[5] * z + t[1], cz = r[6] * x + r[7] * y + r[8] * z + t[2];
            double xn = cx / cz, yn = cy / cz, f = 1 + K1 * (xn * xn + yn * yn);
            return new Point2<float>((float)(Fx * xn * f + Cx), (float)(Fy * yn * f + Cy));
        }

        [Test]
        public void StereoPoseFromOneSharedGridTriangulatesAKnownPoint()
        {
            // The right camera 120 mm to the right of the left one, turned 0.2 rad towards it; the grid 500 mm away.
            double[] identity = { 1, 0, 0, 0, 1, 0, 0, 0, 1 }, rightR = Rotation(0, -0.2, 0), rightT = { -120, 0, 10 };
            double[] gridR = Rotation(0.3, 0.1, 0), gridT = { -70, -50, 500 };
            // An 8 x 6 grid of points 20 mm apart on z = 0, in row order (j outer, i inner).
            var objectPoints = (from j in Enumerable.Range(0, 6) from i in Enumerable.Range(0, 8) select new Point3<float>(i * 20, j * 20, 0)).ToArray();
            // Moves each grid point into the left camera with gridR and gridT, then into the
            // camera given by r and t. It then projects with the identity pose, because the point
            // is already in that camera's frame.
            Func<double[], double[], Grid> view = (r, t) => new Grid
            {
                ObjectPoints = objectPoints,
                ImagePoints = objectPoints.Select(p =>
                {
                    // Grid -> left camera -> this camera.
                    double[] c = Apply(gridR, gridT, p.X, p.Y, p.Z);
                    double[] w = Apply(r, t, c[0], c[1], c[2]);
                    return Project(identity, new double[3], w[0], w[1], w[2]);
                }).ToArray(),
            };
            var intrinsics = new IntrinsicCameraInfo(new CameraMatrix(Fx, Fy, Cx, Cy), new RadialDistortionCoefficients(K1, 0, 0));
            // Both cameras start with zero rotation and translation, so the right camera's pose
            // has to come from the single grid view the two cameras share.
            var unplaced = new ExtrinsicCameraInfo(new Vector3<double>(), new Vector3<double>());
            var views = new Calibrations.Calibrations.TargetViews();
            views.AddTargetPose(new[] { view(identity, new double[3]), view(rightR, rightT) });

            CalibrationInfo stereo = Calibrations.Calibrations.CalibrateCameras(new[] { new CameraInfo(intrinsics, unplaced), new CameraInfo(intrinsics, unplaced) }, views);

            // The recovered translation must match rightT (−120, 0, 10) within 0.5 mm on X and Z.
            Vector3<double> baseline = stereo.Cameras[1].GetExtrinsics().GetTranslationVector();
            Assert.That(baseline.X, Is.EqualTo(-120).Within(0.5));
            Assert.That(baseline.Z, Is.EqualTo(10).Within(0.5));
            PointMapper mapper = PointMapper.Create3D(stereo.Cameras, 0.5);
            // A point 480 mm deep, imaged by both cameras through the same Project, so its image
            // points agree exactly.
            var known = new Point3<double>(35, -20, 480);
            double[] inRight = Apply(rightR, rightT, known.X, known.Y, known.Z);
            Point2<float> left = Project(identity, new double[3], known.X, known.Y, known.Z), right = Project(identity, new double[3], inRight[0], inRight[1], inRight[2]);

            Point3<double> found = mapper.ReconstructPoint(new Point2<float>?[] { left, right }).Value;

            Assert.That(found.X, Is.EqualTo(known.X).Within(0.05));
            Assert.That(found.Y, Is.EqualTo(known.Y).Within(0.05));
            Assert.That(found.Z, Is.EqualTo(known.Z).Within(0.3));
            // Index 1 is the right camera, in the order the cameras were passed to calibration.
            Point2<float> back = mapper.ProjectPoint(found, 1);
            Assert.That(Math.Abs(back.X - right.X) + Math.Abs(back.Y - right.Y), Is.LessThan(0.05));
            // One camera alone gives no depth; image points that miss each other by pixels are rejected.
            Assert.That(mapper.ReconstructPoint(new Point2<float>?[] { left, null }), Is.Null);
            // Moving the right image point 5 px vertically leaves two rays that do not meet, and
            // reconstruction returns null.
            Assert.That(mapper.ReconstructPoint(new Point2<float>?[] { left, new Point2<float>(right.X, right.Y + 5) }), Is.Null);
        }

        private static double[] Apply(double[] r, double[] t, double x, double y, double z)
        {
            // Row-major R·p + t.
            return new[] { r[0] * x + r[1] * y + r[2] * z + t[0], r[3] * x + r[4] * y + r[5] * z + t[1], r[6] * x + r[7] * y + r[8] * z + t[2] };
        }
    }
}
