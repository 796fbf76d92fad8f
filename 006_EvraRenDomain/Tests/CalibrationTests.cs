/*
 * Each test builds its input with known geometry, so the expected numbers follow by hand. A
 * chessboard is rendered through a pinhole camera of focal length F for the mono calibrator. Point
 * pairs of an exact scale feed the 2D system. A stereo project over the fake camera, with a
 * hand-made calibration, carries the 3D system. Folders, frames and the domain come from
 * DomainFixture, whose teardown disposes what Track registered and deletes what NewFolder made.
 */
using System;
using System.IO;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// Camera calibration from grids drawn in code, coordinate systems and their scale, measurement and thermal calibration.
    /// </summary>
    [TestFixture]
    public class CalibrationTests : DomainFixture
    {
        /// <summary>
        /// The drawn camera in pixels, with the principal point at the centre of the 480 x 360
        /// image, and the side of one board square in millimetres. The mono test checks the
        /// calibrated focal length and centre against F and Cx.
        /// </summary>
        private const double F = 700, Cx = 240, Cy = 180, Square = 20;

        /// <summary>
        /// An 8 x 6 squares checkerboard seen by a pinhole camera at the pose board -> camera (rotation about X and Y,
        /// translation), 2 x 2 supersampled.
        /// </summary>
        private static Matrix<byte> Checkerboard(double rx, double ry, double tx, double ty, double tz)
        {
            double cx = Math.Cos(rx), sx = Math.Sin(rx), cy = Math.Cos(ry), sy = Math.Sin(ry);
            // R = Ry * Rx, columns r0 (board X) and r1 (board Y).
            double[] r0 = { cy, 0, -sy }, r1 = { sy * sx, cx, cy * sx };
            // The board normal is r0 x r1, the third column of R; with the translation t it fixes
            // the board plane that each ray is intersected with below.
            double[] n = { r0[1] * r1[2] - r0[2] * r1[1], r0[2] * r1[0] - r0[0] * r1[2], r0[0] * r1[1] - r0[1] * r1[0] };
            // 360 rows by 480 columns, written as image[u, v] with u running across, the same way
            // Speckle indexes its images.
            var image = new Matrix<byte>(360, 480);
            for (int v = 0; v < 360; v++)
                for (int u = 0; u < 480; u++)
                {
                    double sum = 0;
                    // Four samples per pixel: s % 2 and s / 2 each pick an offset of -0.25 or
                    // +0.25 px, so the samples sit at (u ± 0.25, v ± 0.25).
                    for (int s = 0; s < 4; s++)
                    {
                        // The ray direction, scaled to z = 1 through the inverse pinhole model;
                        // for the sample at u = 240.25 its x is 0.25 / 700.
                        double[] d = { (u + (s % 2 - 0.5) / 2 - Cx) / F, (v + (s / 2 - 0.5) / 2 - Cy) / F, 1 };
                        // Ray k * d meets the board plane n . (X - t) = 0.
                        double k = (n[0] * tx + n[1] * ty + n[2] * tz) / (n[0] * d[0] + n[1] * d[1] + n[2] * d[2]);
                        // The hit point relative to the board origin, in camera axes. Its dot
                        // products with the orthonormal r0 and r1 are its board coordinates in mm,
                        // and dividing by Square gives the square index.
                        double[] p = { k * d[0] - tx, k * d[1] - ty, k * d[2] - tz };
                        int col = (int)Math.Floor((p[0] * r0[0] + p[1] * r0[1] + p[2] * r0[2]) / Square);
                        int row = (int)Math.Floor((p[0] * r1[0] + p[1] * r1[1] + p[2] * r1[2]) / Square);
                        // Outside the 8 x 6 squares the ground is 210. Inside, squares with an
                        // even col + row are dark (30) and the others light (220), so the square
                        // at the board origin is dark.
                        sum += col < 0 || col >= 8 || row < 0 || row >= 6 ? 210 : (col + row) % 2 == 0 ? 30 : 220;
                    }
                    // The mean of the four samples smooths edges: a pixel half on a dark square
                    // and half on a light one gets (30 + 30 + 220 + 220) / 4 = 125.
                    image[u, v] = (byte)(sum / 4);
                }
            return image;
        }

        [Test]
        public void MonoCalibrationFromDrawnGridsHasASmallReprojectionError()
        {
            // The calibrator is told the same grid the renderer draws: 8 by 6 with 20 mm squares.
            var pars = new CalibrationParameters
            {
                GridType = CalibrationGridType.Chessboard,
                GridWidth = 8,
                GridHeight = 6,
                GridNullableUnitDistanceMm = Square,
            };
            // Each row is rx and ry in radians, then tx, ty and tz in mm. A t of about minus half
            // the 160 x 120 mm board keeps its centre near the optical axis. At tz = 560 the board
            // spans about 160 * 700 / 560 = 200 of the 480 px.
            double[][] poses =
            {
                new[] { 0.3, 0.0, -80.0, -60.0, 560.0 },
                new[] { -0.25, 0.2, -70.0, -50.0, 600.0 },
                new[] { 0.1, -0.35, -90.0, -70.0, 520.0 },
                new[] { -0.1, 0.3, -60.0, -40.0, 640.0 },
            };
            using (var calibrator = new GenericCameraCalibrator(CalibrationType.Mono, pars))
            {
                // Each pose goes to AddImages alone and Single takes its one flag, so found holds
                // one entry per pose, in order.
                bool[] found = poses.Select(p =>
                {
                    using (var frame = Frame(Checkerboard(p[0], p[1], p[2], p[3], p[4])))
                        return calibrator.AddImages(new[] { frame.Value }).Single();
                }).ToArray();
                Assert.That(found, Is.All.True);
                Assert.That(calibrator.CanCompute(found));

                var calibration = (MonoCameraCalibration)calibrator.Compute(found);
                Assert.That(calibrator.IsCalibrated);
                Assert.That(calibration.ReprojectionError, Is.LessThan(0.3));
                var camera = calibration.Calibration.Cameras.Single().GetCameraMatrix();
                // The focal length must come back within 2 %, which is 14 px of F, and the centre
                // within 5 px of Cx.
                Assert.That(camera.FocalLengthX, Is.EqualTo(F).Within(F * 0.02));
                Assert.That(camera.CenterX, Is.EqualTo(Cx).Within(5));

                // Saved and loaded again, it is the same calibration.
                string path = Path.Combine(NewFolder(), "calibration.xml");
                calibration.Save(path);
                var loaded = new MonoCameraCalibration(path);
                Assert.That(loaded.ReprojectionError, Is.EqualTo(calibration.ReprojectionError).Within(1e-9));
                Assert.That(loaded.Calibration.Cameras[0].GetCameraMatrix().FocalLengthY, Is.EqualTo(camera.FocalLengthY).Within(1e-6));
            }
        }

        [Test]
        public void CoordinateSystem2DMapsPixelsToTheMillimetresOfItsPointPairs()
        {
            var system = new CoordinateSystem2D(true);
            // 2 px per mm, origin at pixel (100, 50), Y up.
            var pointsPx = new[] { new DoublePoint(100, 50), new DoublePoint(300, 50), new DoublePoint(100, 250), new DoublePoint(300, 250) };
            // Pixel x from 100 to 300 maps to 0 to 100 mm, and pixel y from 50 to 250 maps to 0 to
            // -100 mm, so mm y falls as pixel y grows.
            var pointsMm = new[] { new DoublePoint(0, 0), new DoublePoint(100, 0), new DoublePoint(0, -100), new DoublePoint(100, -100) };
            Assert.That(system.SetFromPointPairs(pointsPx, pointsMm, new DoublePoint(0, 0)));

            // (200, 150) is 100 px right of and 100 px below the origin pixel, so it maps to (100
            // / 2, -100 / 2) = (50, -50).
            DoublePoint mm = system.ConvertPxToMm(new DoublePoint(200, 150));
            Assert.That(mm.X, Is.EqualTo(50).Within(1e-6));
            Assert.That(mm.Y, Is.EqualTo(-50).Within(1e-6));
            Assert.That(system.ConvertMmToPx(mm).X, Is.EqualTo(200).Within(1e-6));
            // The scalar overload converts a length only, with no origin or sign: 10 px at 2 px
            // per mm is 5 mm.
            Assert.That(system.ConvertPxToMm(10.0), Is.EqualTo(5).Within(1e-6));

            // A new system scaled by a caliper of 30 mm over 100 px, as the caliper's overlay does: 0.3 mm a pixel.
            var scaled = new CoordinateSystem2D(true);
            // The distance GetNewCoordinateSystemDistance returns for 30 mm over 100 px becomes
            // the system's millimetre distance. The next assert shows it equals 0.3 times the
            // system's own DistancePx.
            scaled.ChangeDistanceMm(scaled.GetNewCoordinateSystemDistance(30, 100), ScaleFactorDistanceChangedSource.ScaleCaliperNudChange);
            Assert.That(scaled.DistanceMm, Is.EqualTo(0.3 * scaled.DistancePx).Within(1e-6));
            // PointXPx and Point0Px, once converted, must lie DistanceMm apart, so the conversion
            // itself uses the new scale.
            Assert.That(scaled.ConvertPxToMm(scaled.PointXPx).DistanceTo(scaled.ConvertPxToMm(scaled.Point0Px)), Is.EqualTo(0.3 * scaled.DistancePx).Within(1e-3));
        }

        [Test]
        public void CoordinateSystem3DMarkedOnStereoReferenceFramesMapsPointsToItsAxes()
        {
            // Two pinhole cameras 20 mm apart look at a speckled plane 1000 mm away: 1 px is 1 mm, the right image is
            // the left one moved 20 px to the left.
            var intrinsics = new IntrinsicCameraInfo(new CameraMatrix(1000, 1000, 80, 60), new RadialDistortionCoefficients(0, 0, 0));
            // The second camera's second vector, (-20, 0, 0), moves a point 20 mm to its left. At
            // Z = 1000 with f = 1000 that is the 20 px shift of the right images.
            var calibration = new CalibrationInfo(new[]
            {
                new CameraInfo(intrinsics, new ExtrinsicCameraInfo(new Vector3<double>(0, 0, 0), new Vector3<double>(0, 0, 0))),
                new CameraInfo(intrinsics, new ExtrinsicCameraInfo(new Vector3<double>(0, 0, 0), new Vector3<double>(-20, 0, 0))),
            }, null, new CalibrationProperties(1, 0));
            // Each camera folder holds two frames for the fake camera to replay; the right
            // speckles are drawn 20 px to the left.
            string left = SaveImages(Speckle(), Speckle()), right = SaveImages(Speckle(-20), Speckle(-20));
            var domain = StartDomain(5, left, right);
            var services = Track(domain.Create(Path.Combine(NewFolder(), "stereo.mpr"), SceneGroupConfigType.Stereo, 2));
            var scene = (StereoSceneStorage)services.ProjectStorage.SceneStorages[0];
            // The hand-built calibration is set directly, so no calibration is computed for the
            // stereo scene.
            scene.SetCalibration(new CameraCalibration[] { new StereoCameraCalibration(calibration) });
            // The same images as in the folders become the scene's last shown frames; the using
            // blocks release both once the call returns.
            using (var leftFrame = Frame(Speckle()))
            using (var rightFrame = Frame(Speckle(-20)))
                scene.UpdateLastShownFrames(new[] { leftFrame, rightFrame });

            // As the overlays do: origin and axis ends dragged in the left view, then onto the same spots in the right
            // one; as the scene setup panel does: activated and enabled.
            var system = scene.CoordinateSystem.Value;
            // The origin is at pixel (50 + dx, 80); the X axis ends 60 px to the right of it and
            // the Y axis 50 px up the image.
            void mark(bool isLeft, double dx) => system.Set2DPoints(isLeft, new DoublePoint(50 + dx, 80),
                new DoubleLine(new DoublePoint(50 + dx, 80), new DoublePoint(110 + dx, 80)),
                new DoubleLine(new DoublePoint(50 + dx, 80), new DoublePoint(50 + dx, 30)), true, true);
            mark(true, 0);
            // dx = -20 puts the marks on the same speckles in the right view, matching the 20 px
            // disparity.
            mark(false, -20);
            system.ActivateCoordinateSystem();
            system.IsEnabled = true;

            // Origin (-30, 20, 1000) in the left camera, X towards +X (60 mm to its end), Y up the image (50 mm).
            DoublePoint[] mm = system.Convert(new[]
            {
                new DoublePoint(-30, 20, 1000), new DoublePoint(30, 20, 1000), new DoublePoint(-30, -30, 1000), new DoublePoint(0, 0, 970),
            });
            // Pixel (50, 80) back-projects at Z = 1000 to (50 - 80, 80 - 60) = (-30, 20). X is
            // camera +X and Y is camera -Y, so Z = X x Y is camera -Z. The last point lies (30,
            // -20, -30) from the origin in camera axes, which gives (30, 20, 30).
            double[][] expected = { new[] { 0.0, 0, 0 }, new[] { 60.0, 0, 0 }, new[] { 0.0, 50, 0 }, new[] { 30.0, 20, 30 } };
            for (int i = 0; i < expected.Length; i++)
                Assert.That(new[] { mm[i].X, mm[i].Y, mm[i].Z }, Is.EqualTo(expected[i]).Within(0.5), $"point {i}");
        }

        [Test]
        public void MeasurementAndThermalCalibrationsInterpolateTheirTables()
        {
            var measurement = new MeasurementCalibration(new[]
            {
                new MeasurementCalibrationUnit { MeasuredPosition = 10, ActualPosition = 11 },
                new MeasurementCalibrationUnit { MeasuredPosition = 20, ActualPosition = 19 },
            }, MeasurementCalibrationAxis.X);
            // X = 12.5 lies a quarter of the way from the entry 10 -> 11 to the entry 20 -> 19,
            // giving 11 + 0.25 * 8 = 13. The axis is X, so Y stays 7.
            DoublePoint corrected = measurement.CorrectPoint(new DoublePoint(12.5, 7));
            Assert.That(corrected.X, Is.EqualTo(13).Within(1e-9));
            Assert.That(corrected.Y, Is.EqualTo(7));

            // 15 lies between (10, 1) and (20, 3), giving 1 + 0.5 * 2 = 2. 25 is past the highest
            // entry, and that segment's slope of 0.2 per unit carries on: 3 + 5 * 0.2 = 4.
            var thermal = new ThermalCalibration(new[] { new ThermalCalibrationUnit(0, 0), new ThermalCalibrationUnit(20, 3), new ThermalCalibrationUnit(10, 1) });
            Assert.That(thermal.MapTemperatureChangeToExtensionPercent(15), Is.EqualTo(2).Within(1e-9));
            Assert.That(thermal.MapTemperatureChangeToExtensionPercent(25), Is.EqualTo(4).Within(1e-9));
        }
    }
}
