using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Computation.Geometry;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Windows;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The CAD/FEA validation tool as the Tools menu opens it (the same form with its presenter, made by the window
    /// manager) over a computed stereo project that the project manager holds.
    /// </summary>
    public class ValidationToolTests : UiFixture
    {
        private ProjectDomainServices _project;

        [TearDown]
        public void CloseProject()
        {
            if (_project != null)
                ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectClosing(_project);
            _project = null;
        }

        /// <summary>
        /// Two pinhole cameras 20 mm apart (1 px is 1 mm at the plane 1000 mm away) see a speckled plane move 1 mm along X;
        /// a grid area is drawn on it (its corners dragged in both views) and the project is recomputed. Neither comparison
        /// can be ticked before a model is imported. The user imports a CSV of FEA nodes every 10 mm on a plane 2 mm nearer,
        /// whose value is X / 100: the geometry comparison shows each measured grid point 2 mm from its node; the value
        /// comparison (the geometry one cleared first) shows the measured value less the node's. A cross section that leaves
        /// the grid does not keep the tool from opening.
        /// </summary>
        [Test]
        public void CadFeaValidation_ComparesTheMeasuredGridWithTheImportedNodes()
        {
            var config = new SceneGroupConfig(SceneGroupConfigType.Stereo);
            foreach (var dx in new[] { 0, -20 })
                config.AddImportedCamera(string.Join(Environment.NewLine, Directory.GetFiles(SaveImages(Speckle(dx), Speckle(dx + 1)))));
            var domain = StartDomain(5);
            _project = Track(domain.Factory.CreateImported(Path.Combine(NewFolder(), "stereo.mpr"), new PresentationSettings(), new ComputationSettings(),
                new SceneSetup(new[] { config }), new DataImporter(new FpsTimestampProvider(5)), false));
            var scene = (StereoSceneStorage)_project.ProjectStorage.SceneStorages[0];
            var intrinsics = new IntrinsicCameraInfo(new CameraMatrix(1000, 1000, 80, 60), new RadialDistortionCoefficients(0, 0, 0));
            scene.SetCalibration(new CameraCalibration[] { new StereoCameraCalibration(new CalibrationInfo(new[] { 0, -20 }.Select(x =>
                new CameraInfo(intrinsics, new ExtrinsicCameraInfo(new Vector3<double>(0, 0, 0), new Vector3<double>(x, 0, 0)))).ToArray(), null, new CalibrationProperties(1, 0))) });
            using (var left = Frame(Speckle()))
            using (var right = Frame(Speckle(-20)))
                scene.UpdateLastShownFrames(new[] { left, right });
            scene.CameraStorages[0].ReferenceData.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(50, 30), 4);
            foreach (var (camera, dx) in new[] { (0, 0), (1, -20) })
                scene.CameraStorages[camera].ReferenceData.PolygonalAreaModifier.MoveVertices(PrimitiveType.GridArea, 0, new[]
                    { new DoublePoint(50 + dx, 30), new DoublePoint(120 + dx, 30), new DoublePoint(120 + dx, 90), new DoublePoint(50 + dx, 90) });
            ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectOpened(_project);
            bool stopped = false;
            _project.TestManager.TestStateChanged += (s, e) => stopped |= e.TestState == DomainTestState.RecomputeStopped;
            _project.TestManager.StartRecomputation(false, false);
            WaitFor(() => stopped, 60000);
            _project.ProjectStorage.TimeSliceMark = 1;
            var grid = ((DeformedTrackedData)scene.ComputedData[1]).GetGridArea();
            var measured = grid.Values.Get(scene.CameraStorages[0].ReferenceData.GetGridArea().DisplayedDataType);
            // A cross section drawn past both ends of the grid, committed as the area overlay commits one: the samples
            // off the grid are null points, which the tool's section series reads as points without a position.
            double middle = grid.GridPoints.Average(p => p.Y);
            var section = SimpleSectionGenerator.TransformSectionToPath(new DoubleLine(new DoublePoint(grid.GridPoints.Min(p => p.X) - 10, middle),
                new DoublePoint(grid.GridPoints.Max(p => p.X) + 10, middle)), grid.GridPoints, grid.Triangles, "A", 100);
            Assert.That(section.Points, Has.Some.Null.And.Some.Not.Null);
            scene.CameraStorages[0].ReferenceData.ResultingGridModifier.AddSelectedPath(PrimitiveType.GridArea, section);

            string csv = Path.Combine(NewFolder(), "fea.csv");
            File.WriteAllLines(csv, new[] { "X;Y;Z;Value" }.Concat(
                from x in Enumerable.Range(-5, 12) from y in Enumerable.Range(-5, 12)
                select FormattableString.Invariant($"{10 * x + 1};{10 * y};{-998};{(10 * x + 1) / 100.0}")));
            float[] distances = null, differences = null;
            bool comparableBeforeImport = true;
            using (var tool = Windows.CreateWindow<ICadFeaValidationToolView>(WindowId.CreateDefaultByType<ICadFeaValidationToolView>()))
            {
                User.At<CadFeaValidationTool>(form =>
                {
                    comparableBeforeImport = new[] { "_compareGeometryChb", "_compareValuesChb" }.Any(name => User.Find<CheckBox>(form, name).Enabled);
                    User.ChoosesFile(csv);
                    User.At<Form>(dialog => dialog.AcceptButton.PerformClick(), f => f.GetType().Name == "CsvModelSettingsDialog");
                    User.Find<Button>(form, "_importBtn").PerformClick();
                    User.Find<CheckBox>(form, "_compareGeometryChb").Checked = true;
                    distances = NodeValues(form);
                    User.Find<CheckBox>(form, "_compareGeometryChb").Checked = false;
                    User.Find<CheckBox>(form, "_compareValuesChb").Checked = true;
                    differences = NodeValues(form);
                    form.Close();
                });
                tool.ShowModal();
            }

            Assert.That(comparableBeforeImport, Is.False, "a comparison can be ticked before a model is imported");
            Assert.That(distances, Is.Not.Null, string.Join(" | ", User.Errors.Concat(Messages)));
            Assert.That(distances, Has.Length.EqualTo(grid.GridPoints.Length).And.All.EqualTo(2).Within(0.1));
            var expected = grid.GridPoints.Select((p, i) => measured[i] - (10 * Math.Round((p.X - 1) / 10) + 1) / 100).ToArray();
            Assert.That(differences, Is.EqualTo(expected).Within(1e-4));
        }

        /// <summary>
        /// The values that the tool shows at the measured grid's visible nodes.
        /// </summary>
        private static float[] NodeValues(CadFeaValidationTool form)
        {
            dynamic overlay = typeof(CadFeaValidationTool).GetField("_componentsOverlay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return ((IEnumerable)overlay.InnerPolys[0].Nodes).Cast<dynamic>().Where(n => (bool)n.Visible).Select(n => (float)n.Value).ToArray();
        }
    }
}
