/*
 * Checks camera calibration and coordinate system definition through the mono scene setup panel on
 * board images drawn in code. Checkerboard renders the board at a chosen pose; the test saves four
 * posed images for calibration and one head-on image that becomes the project's only reference
 * frame. Fake views from the fixture's Views factory create the real presenters, and OnModal
 * handlers act as the user of each dialog. The test calibrates first, then detects the grid and
 * defines the coordinate system on the reference frame.
 */
using System;
using System.IO;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using NSubstitute;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class CalibrationTests : PresenterFixture
    {
        /// <summary>
        /// A board of 9 x 7 squares of 20 mm, seen by a 320 x 240 pinhole camera of focal length 420 px: the board
        /// turned by ax about x and by ay about y, its first corner at (tx, ty, tz) mm from the camera.
        /// </summary>
        private static Matrix<byte> Checkerboard(double ax, double ay, double tx, double ty, double tz)
        {
            double ca = Math.Cos(ax), sa = Math.Sin(ax), cb = Math.Cos(ay), sb = Math.Sin(ay);
            // r1 and r2 are the board's column and row directions in camera coordinates and n its
            // normal, orthonormal for any angles; with ax = ay = 0 they are the camera's x, y and
            // z axes, so the board faces the camera head-on.
            double[] r1 = { cb, 0, -sb }, r2 = { sb * sa, ca, cb * sa }, n = { sb * ca, -sa, cb * ca }, t = { tx, ty, tz };
            Func<double[], double[], double> dot = (a, b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
            // Each pixel averages four samples at quarter-pixel offsets, so a pixel that a
            // square's edge halves gets a grey in between: two samples of 30 and two of 220 give
            // 125.
            return Image(320, 240, (u, v) => Enumerable.Range(0, 4).Average(s =>
            {
                // The pixel's ray meets the board's plane; the point's board coordinates pick the square.
                double[] d = { (u + 0.25 + 0.5 * (s % 2) - 160) / 420, (v + 0.25 + 0.5 * (s / 2) - 120) / 420, 1 };
                // k stretches the ray d until n · (k d − t) = 0, that is until it lies in the
                // board's plane through t.
                double k = dot(n, t) / dot(n, d);
                double[] q = { k * d[0] - tx, k * d[1] - ty, k * d[2] - tz };
                // Projecting onto r1 and r2 gives millimetres along the board; Floor keeps points
                // just before the first corner at −1. Head-on at t = (−90, −70, 450), the centre
                // pixel hits q ≈ (90, 70, 0): column 4, row 3.
                int col = (int)Math.Floor(dot(r1, q) / 20), row = (int)Math.Floor(dot(r2, q) / 20);
                // Odd parity, so that example is light (220); square (0, 0) is dark and off-board
                // pixels are 210.
                return col < 0 || col >= 9 || row < 0 || row >= 7 ? 210 : (col + row) % 2 == 0 ? 30 : 220;
            }));
        }

        /// <summary>
        /// The scene setup panel calibrates the camera from images of the drawn board at several poses
        /// (calibration dialog: new calibration, images from disk, computed, applied) and defines the coordinate
        /// system from the board in the reference frame (coordinate system dialog: grid detected, applied).
        /// </summary>
        [Test]
        public void CameraIsCalibratedFromBoardImagesAndCoordinateSystemDefinedOnTheBoard()
        {
            // Kept to check what the presenter reports to the panel's view.
            var setup = Views.Fake<IMonoSceneSetupPanelView>(Views.Creates<MonoSceneSetupPanelPresenter>());
            Views.Define<IMonoSceneView>(() => new IView[] { Views.Fake<IMonoSceneView>(), setup });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>() });
            Views.Window<ICameraCalibrationView>(Views.Creates<CameraCalibrationPresenter>());
            Views.Window<ICoordinateSystemView>(Views.Creates<CoordinateSystemPresenter>());
            Views.Window<ICalibrationParametersView>();
            // The user's answer matches the drawn board's 9 x 7 squares of 20 mm.
            Views.OnModal<ICalibrationParametersView>(dialog =>
            {
                dialog.ModalData = new CalibrationParameters { GridType = CalibrationGridType.Chessboard, GridWidth = 9, GridHeight = 7,
                    GridNullableUnitDistanceMm = 20, RadialDistortions = 1 };
                return EnhancedDialogResult.Ok;
            });
            // Four poses with differing tilts, 460 to 500 mm away.
            string poses = SaveImages(Checkerboard(0.3, 0, -90, -70, 460), Checkerboard(-0.3, 0.1, -90, -60, 480),
                Checkerboard(0.1, 0.35, -100, -70, 500), Checkerboard(-0.2, -0.3, -80, -70, 470));
            // The board is 180 x 140 mm, so a first corner at (−90, −70) puts its centre on the
            // optical axis.
            Assert.That(Services.ProjectManager.LoadExistingProject(WriteProject((SceneGroupConfigType.Mono,
                new[] { SaveImages(Checkerboard(0, 0, -90, -70, 450)) }))), Is.True);
            var panel = Views.Presenter<MonoSceneSetupPanelPresenter>();

            Views.OnModal<ICameraCalibrationView>(dialog =>
            {
                var calibration = Views.Presenter<CameraCalibrationPresenter>();
                calibration.StartNewCalibration();
                calibration.AddCameraCalibrationImagesFromDisk(Directory.GetFiles(poses));
                // All four images take part.
                calibration.CalibrateSelected(new[] { true, true, true, true });
                return calibration.ApplyCalibration() ? EnhancedDialogResult.Ok : EnhancedDialogResult.Cancel;
            });
            panel.DefineCameraCalibration();
            var system = ((IMonoStorage)Project.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0];
            // Collected reporter messages explain a failure.
            Assert.That(system.CameraCalibration, Is.Not.Null, string.Join("\n", Messages));
            Assert.That(system.CameraCalibration.ReprojectionError, Is.LessThan(0.3));
            setup.Received().SetCameraCalibrationStatus(true, true);

            CoordinateSystemKeypoints detected = null;
            Views.OnModal<ICoordinateSystemView>(dialog =>
            {
                // Captures the keypoints that the grid detection hands to the view, to adjust and
                // apply them.
                dialog.When(d => d.SetKeypoints(0, 0, Arg.Any<CoordinateSystemKeypoints>())).Do(c => detected = c.Arg<CoordinateSystemKeypoints>());
                var coordinates = Views.Presenter<CoordinateSystemPresenter>();
                coordinates.DetectCalibrationGrid();
                detected.AreReference = false;
                return coordinates.ApplyCoordinateSystems(new System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<CoordinateSystemKeypoints>>
                    { { 0, new System.Collections.Generic.List<CoordinateSystemKeypoints> { detected } } }) ? EnhancedDialogResult.Ok : EnhancedDialogResult.Cancel;
            });
            panel.DefineCoordinateSystem();
            system = ((IMonoStorage)Project.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0];
            Assert.That(system.Status, Is.EqualTo(CoordinateSystem2DStatus.Calibrated), string.Join("\n", Messages));
            // The board's corners map to their millimetres on the board.
            DoublePoint mm = system.ConvertPxToMm(detected.PointCoordinatesPx[9]);
            // Corner 9's pixel position must convert to its board millimetres within half a
            // millimetre.
            Assert.That(mm.X, Is.EqualTo(detected.PointCoordinatesMm[9].X).Within(0.5));
            Assert.That(mm.Y, Is.EqualTo(detected.PointCoordinatesMm[9].Y).Within(0.5));
        }
    }
}
