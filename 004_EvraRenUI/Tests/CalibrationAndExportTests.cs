using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DigitalImageCorrelation.IO;
using EvraRen.Domain;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Controls;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Wizards;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// Over a project of a speckle image moved by 1 px a frame, with a point probe in its middle.
    /// </summary>
    public class CalibrationAndExportTests : UiFixture
    {
        private ProjectDomainServices OpenComputedProject(out ProjectUiServices ui)
        {
            var project = ImportProject(StartDomain(10), 10, Speckle(), Speckle(1), Speckle(2));
            project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData
                .AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(80, 60)));
            ui = OpenInUi(project);
            bool stopped = false;
            ui.TestManager.TestStateChanged += (s, e) => stopped |= e.TestState == DomainTestState.RecomputeStopped;
            project.TestManager.StartRecomputation(false, false);
            WaitFor(() => stopped, 60000);
            return project;
        }

        /// <summary>
        /// The user's click on a button of a scene panel (some are check boxes, some lie in collapsed groups).
        /// </summary>
        private static void Click(Control button) => typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { System.EventArgs.Empty });

        private static void Next(Form wizard) => User.All<Button>(wizard).Single(b => b.Visible && (b.Text == "Next >" || b.Text == "Finish")).PerformClick();

        /// <summary>
        /// The user sets the calibration grid's parameters, when asked, to a board of 9 x 7 squares of the given size
        /// (the plain chessboard is hidden from the list).
        /// </summary>
        private static void SetsTheBoard(int squareMm) => User.At<Form>(dialog =>
        {
            ((ComboBox)User.Find<Control>(dialog, "_gridType")).SelectedItem = CalibrationGridType.CheckerboardInverse;
            User.Find<NumericUpDown>(dialog, "_gridWidth").Value = 9;
            User.Find<NumericUpDown>(dialog, "_gridHeight").Value = 7;
            User.Find<NumericUpDown>(dialog, "_gridUnitDistance").Value = squareMm;
            User.Find<Button>(dialog, "_okButton").PerformClick();
        }, form => form is ICalibrationParametersView);

        /// <summary>
        /// The export wizard, as the main window shows it for the graph data, takes the series the user adds and the
        /// file typed: the export of the main window's presenter writes them to CSV, a row a frame. The import wizard
        /// reads the user's measured-data CSV of loads, which the import tool, as the main window's presenter shows
        /// it, puts into the frames.
        /// </summary>
        [Test]
        public void ExportWizardWritesTheSeriesToCsv_ImportWizardReadsMeasuredData()
        {
            var project = OpenComputedProject(out var ui);
            var series = project.ProjectStorage.GetReferenceGraphData(ExternalDataBackstopType.None).GetAllEnabledGraphDataUnits().Select(u => u.ToString()).ToList();
            string csv = Path.Combine(NewFolder(), "graph.csv");
            var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().GraphDataCsvExportParameters;
            using (var wizard = new ExportWizard(Services.MessageReporter, series, parameters))
            {
                User.At<ExportWizard>(form =>
                {
                    User.Find<Button>(form, "_addAllAvailable").PerformClick();
                    Next(form);
                    User.Find<TextBox>(form, "_exportedFilePath").Text = csv;
                    Next(form);
                });
                Assert.That(wizard.ShowDialog(), Is.EqualTo(DialogResult.OK), string.Join(" | ", User.Errors.Concat(Messages)));
                Assert.That(wizard.GetSelectedValues(), Is.EquivalentTo(series));
                ui.TestManager.ExportGraphDataToCsv(wizard.OutputFileName, wizard.GetSelectedValues(), parameters, false);
            }
            string[] lines = File.ReadAllLines(csv);
            Assert.That(lines, Has.Length.EqualTo(4), string.Join("\n", lines));
            Assert.That(lines[0].Split(',').Last(), Does.StartWith("T1 - Displacement"));
            // The probe follows the image, a pixel (a millimetre, uncalibrated) a frame.
            Assert.That(lines.Skip(1).Select(line => double.Parse(line.Split(',').Last(), System.Globalization.CultureInfo.InvariantCulture)),
                Is.EqualTo(new[] { 0, 1, 2 }).Within(0.1));

            string loads = Path.Combine(NewFolder(), "loads.csv");
            File.WriteAllLines(loads, new[] { "Load", "10", "20", "30" });
            var import = SettingsLocator.Instance.GetSettings<HiddenSettings>().MeasuredDataImportParameters;
            using (var wizard = new ImportWizard(import))
            {
                User.At<ImportWizard>(form =>
                {
                    User.Find<ComboBox>(form, "_selectedMeasuredType").SelectedItem = MeasuredQuantityType.TestingMachineLoadN;
                    User.Find<NumericUpDownEx>(form, "_measuredValuesCol").Value = 0;
                    User.ChoosesFile(loads);
                    User.Find<Button>(form, "_browseUserMeasuredData").PerformClick();
                    Assert.That(User.Find<TextBox>(form, "_csvFilePreview").Text, Does.Contain("20"));
                    Next(form);
                });
                Assert.That(wizard.ShowDialog(), Is.EqualTo(DialogResult.OK), string.Join(" | ", User.Errors.Concat(Messages)));
                Assert.That(import.SelectedMeasuredType, Is.EqualTo(MeasuredQuantityType.TestingMachineLoadN));

                var formatter = new CsvFormatter();
                formatter.SetFieldSeparator(import.CsvFieldSeparator);
                var importer = new MeasuredDataImporter(project.ProjectStorage.FrameStorage, import.SelectedMeasuredType);
                importer.LoadCsvFile(wizard.MeasuredDataCsvFile, import.CsvMeasuredValuesColumn, formatter);
                using (var tool = Windows.CreateWindow<IMeasuredDataImportToolView>(WindowId.CreateDefaultByType<IMeasuredDataImportToolView>()))
                {
                    tool.AddImportedData(import.SelectedMeasuredType.GetDescription(), importer.XValues, importer.YValues);
                    User.At<Form>(form => User.Find<Button>(form, "_proceedBtn").PerformClick(), form => form is IMeasuredDataImportToolView);
                    Assert.That(tool.ShowModal(), Is.EqualTo(EnhancedDialogResult.Ok), string.Join(" | ", User.Errors.Concat(Messages)));
                    importer.ImportData(tool.ModalData);
                }
            }
            Assert.That(Enumerable.Range(0, 3).Select(i => project.ProjectStorage.FrameStorage.GetMeasuredData(i).TestingMachineSensorData?.ForceN),
                Is.EqualTo(new double?[] { 10, 20, 30 }));
        }

        /// <summary>
        /// The graph configurator, as the graphs panel opens it: the user picks a graph, sets its axes to seconds and
        /// the probe's millimetres, adds the series of the probe over time and closes the dialog,
        /// which saves the graph among the presets, with its series. (The graphs panel reads the licence.) The
        /// preset is stored in the user's documents, as the program keeps them, and deleted again.
        /// </summary>
        [Test]
        public void GraphConfigurator_SavesTheGraphOfTheProbeOverTime()
        {
            // As the start does: the program's folders, where the graph presets are kept.
            new AppFilePaths(RegistrationManager.Instance.CurrentMapper).PrepareFolders();
            var project = OpenComputedProject(out _);
            var displacement = project.ProjectStorage.GetReferenceGraphData(ExternalDataBackstopType.None).GetAllEnabledGraphDataUnits()
                .Single(u => u.PhysicalUnit == GraphPhysicalUnit.Millimeter);
            Services.MessageReporter.ReportWarningYesNo(null, null).ReturnsForAnyArgs(EnhancedDialogResult.Yes);
            // A graph the user made before, as yet empty (the build ships no default graphs, without which the dialog
            // edits nothing).
            var preset = new GraphPreset { Name = "Probe over time" };
            GraphPresetManager.Instance.AddGraphPreset(preset);
            using (var dialog = Windows.CreateWindow<IGraphConfiguratorView>(WindowId.CreateDefaultByType<IGraphConfiguratorView>()))
            {
                User.At<Form>(form =>
                {
                    User.Find<ListBox>(form, "_activeGraphs").SelectedItem = preset;
                    User.Find<ComboBox>(form, "_xAxisUnit").SelectedItem = GraphPhysicalUnit.Second;
                    User.Find<ComboBox>(form, "_yAxisUnit").SelectedItem = GraphPhysicalUnit.Millimeter;
                    User.Find<ComboBox>(form, "_yAxisCategory").SelectedItem = displacement.Category;
                    User.At<SelectSeriesDialog>(select =>
                    {
                        var lists = User.All<ListBox>(select).ToArray();
                        lists[0].SelectedIndex = lists[0].Items.Count - 1;
                        lists[1].SelectedIndex = 0;
                        User.All<Button>(select).First(b => b.DialogResult == DialogResult.OK).PerformClick();
                    });
                    User.Find<Button>(form, "_addSeriesBtn").PerformClick();
                    User.Find<Button>(form, "_closeBtn").PerformClick();
                }, form => form is IGraphConfiguratorView);
                dialog.ShowModal();
            }
            preset = GraphPresetManager.Instance.Presets.Single(p => p.Name == "Probe over time");
            GraphPresetManager.Instance.DeleteGraphPreset(preset);
            Assert.That(User.Errors, Is.Empty);
            Assert.That(preset.AxisYCategory, Is.EqualTo(displacement.Category));
            Assert.That(preset.SeriesDefinitions.Single().YValueIdentifier, Is.EqualTo(displacement.SeriesIdentifier));
        }

        /// <summary>
        /// The markers dialog, as the scene window's group operations panel opens it: the user sets the detection to
        /// round markers without pairing; the panel's detection then finds the two dark dots of the reference frame
        /// as point probes at their centres.
        /// </summary>
        [Test]
        public void MarkersDialog_SetsTheDetectionThatFindsTheDotsAsProbes()
        {
            var dots = new[] { new DoublePoint(50, 40), new DoublePoint(130, 90) };
            var image = new Matrix<byte>(Height, Width);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    image[x, y] = (byte)(dots.Any(d => (x - d.X) * (x - d.X) + (y - d.Y) * (y - d.Y) <= 25) ? 20 : 220);
            var project = ImportProject(StartDomain(10), 10, image);
            OpenInUi(project);
            var scene = ShowMonoScene(out _);
            User.At<Form>(dialog =>
            {
                ((ComboBox)User.Find<Control>(dialog, "_markerType")).SelectedItem = MarkerDetectorType.CircleMarker;
                ((ComboBox)User.Find<Control>(dialog, "_autoPair")).SelectedItem = AutoPairingType.Off;
                User.Find<Button>(dialog, "_acceptButton").PerformClick();
            }, form => form is IMarkerDetectorView);
            Click(User.Find<Control>(scene, "_detectionSettings"));
            Click(User.Find<Control>(scene, "_detectMarkers"));

            Assert.That(User.Errors.Concat(Messages), Is.Empty);
            var found = project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.FindPrimitivesByType(PrimitiveType.PointProbe)
                .Select(p => ((ReferencePointProbe)p).Position).ToArray();
            Assert.That(found, Has.Length.EqualTo(2));
            foreach (var dot in dots)
                Assert.That(found.Min(p => p.DistanceTo(dot)), Is.LessThan(1));
        }

        /// <summary>
        /// The coordinate system window, as the scene's setup panel opens it after the calibration grid's parameters
        /// (a board of 9 x 7 squares of 24 mm): the user detects the board in the reference frame, drawn 12 px a
        /// square, and applies it; the scene's coordinate system then maps pixels to the board's millimetres.
        /// </summary>
        [Test]
        public void CoordinateSystemWindow_DefinesTheSystemFromTheBoardInTheReference()
        {
            var board = new Matrix<byte>(Height, Width);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                {
                    int col = (x - 26) / 12, row = (y - 18) / 12;
                    board[x, y] = (byte)(x < 26 || y < 18 || col >= 9 || row >= 7 || (col + row) % 2 == 1 ? 220 : 30);
                }
            var project = ImportProject(StartDomain(10), 10, board);
            OpenInUi(project);
            var scene = ShowMonoScene(out _);
            SetsTheBoard(24);
            User.At<Form>(window =>
            {
                User.All<ToolStrip>(window).SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.Name == "_detectGrid").PerformClick();
                User.Find<Button>(window, "_applyBtn").PerformClick();
            }, form => form is ICoordinateSystemView);
            Click(User.Find<Control>(scene, "_coordinateSystemBtn"));

            Assert.That(User.Errors.Concat(Messages), Is.Empty);
            var system = ((IMonoStorage)project.ProjectStorage.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0];
            Assert.That(system.Status, Is.EqualTo(CoordinateSystem2DStatus.Calibrated));
            var corner = system.ConvertPxToMm(new DoublePoint(38, 30));
            var far = system.ConvertPxToMm(new DoublePoint(38 + 7 * 12, 30 + 5 * 12));
            Assert.That(far.DistanceTo(corner), Is.EqualTo(new DoublePoint(0, 0).DistanceTo(new DoublePoint(168, 120))).Within(2));
        }

        /// <summary>
        /// The save video dialog, as the scene's canvas opens it by its Save video button (here by the fake canvas's
        /// presenter, with a stand-in for the canvas's pictures, as the canvas reads the licence): the user chooses the
        /// video's file in the file dialog (OK is disabled until then) and presses OK; the video of the three frames is
        /// written there.
        /// </summary>
        [Test]
        public void SaveVideoDialog_WritesTheVideoOfTheFramesToTheChosenFile()
        {
            OpenInUi(ImportProject(StartDomain(10), 10, Speckle(), Speckle(1), Speckle(2)));
            ShowMonoScene(out _);
            var pictures = Substitute.For<IDisplayedCanvasImageProvider>();
            pictures.GetDisplayedImageSize.Returns(new Size(Width, Height));
            pictures.AcquireDisplayedImage(false).Returns(c => new Bitmap(Width, Height, PixelFormat.Format24bppRgb));
            string video = Path.Combine(NewFolder(), "frames.avi");
            bool okBeforeChoosing = true;
            User.At<SaveVideoDialog>(dialog =>
            {
                okBeforeChoosing = User.Find<Button>(dialog, "_okBtn").Enabled;
                User.ChoosesFile(video);
                User.Find<Button>(dialog, "_chooseVideoFile").PerformClick();
                User.Find<Button>(dialog, "_okBtn").PerformClick();
            });
            CanvasPresenter.Value.SaveVideoSequence(pictures);

            WaitFor(() => File.Exists(video) || Messages.Any(), 30000);
            Assert.That(okBeforeChoosing, Is.False, "OK before a file is chosen");
            Assert.That(User.Errors.Concat(Messages), Is.Empty);
            using (var reader = new VideoReader(video))
                Assert.That(reader.FrameCount, Is.EqualTo(3));
        }

        /// <summary>
        /// A board of 9 x 7 squares of 20 mm as a 320 x 240 pinhole camera of focal length 420 px sees it, turned by
        /// ax about x and ay about y, its first corner at (tx, ty, tz) mm, 2 x 2 supersampled.
        /// </summary>
        private static Matrix<byte> Board(double ax, double ay, double tx, double ty, double tz)
        {
            double ca = System.Math.Cos(ax), sa = System.Math.Sin(ax), cb = System.Math.Cos(ay), sb = System.Math.Sin(ay);
            var image = new Matrix<byte>(240, 320);
            for (int v = 0; v < 240; v++)
                for (int u = 0; u < 320; u++)
                    image[u, v] = (byte)Enumerable.Range(0, 4).Average(s =>
                    {
                        // The pixel's ray k * (x, y, 1) meets the board's plane through its corner t.
                        double x = (u + 0.25 + 0.5 * (s % 2) - 160) / 420, y = (v + 0.25 + 0.5 * (s / 2) - 120) / 420;
                        double k = (sb * ca * tx - sa * ty + cb * ca * tz) / (sb * ca * x - sa * y + cb * ca);
                        double qx = k * x - tx, qy = k * y - ty, qz = k - tz;
                        int col = (int)System.Math.Floor((cb * qx - sb * qz) / 20), row = (int)System.Math.Floor((sb * sa * qx + ca * qy + cb * sa * qz) / 20);
                        return col < 0 || col >= 9 || row < 0 || row >= 7 ? 210 : (col + row) % 2 == 0 ? 30 : 220;
                    });
            return image;
        }

        /// <summary>
        /// The calibration window, as the scene's setup panel opens it: the user starts a new calibration (a board of
        /// 9 x 7 squares of 20 mm), loads the images of the board at four poses in the file dialog, computes and
        /// applies; the scene's coordinate system then holds the camera's calibration.
        /// </summary>
        [Test]
        public void CalibrationWindow_CalibratesTheCameraFromBoardImagesAndAppliesIt()
        {
            string poses = SaveImages(Board(0.3, 0, -90, -70, 460), Board(-0.3, 0.1, -90, -60, 480), Board(0.1, 0.35, -100, -70, 500),
                Board(-0.2, -0.3, -80, -70, 470));
            var project = ImportProject(StartDomain(10), 10, Speckle(0, 0, 320, 240));
            OpenInUi(project);
            var scene = ShowMonoScene(out _);
            User.At<Form>(window =>
            {
                ToolStripItem item(string name) => User.All<ToolStrip>(window).SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(i => i.Name == name);
                SetsTheBoard(20);
                item("_startNewCalibration").PerformClick();
                // Mono's file dialog takes several files as quoted names.
                User.ChoosesFile(string.Join(" ", Directory.GetFiles(poses).Select(file => "\"" + file + "\"")));
                item("_loadImagesFromDisk").PerformClick();
                item("_computeCalibration").PerformClick();
                // Computed, the calibration can be applied (else the user's error closes the window).
                var apply = User.Find<Button>(window, "_applyBtn");
                Assert.That(apply.Enabled, User.Find<ListView>(window, "_frameListView").Items.Count + " images");
                apply.PerformClick();
            }, form => form is ICameraCalibrationView);
            Click(User.Find<Control>(scene, "_cameraCalibration"));

            Assert.That(User.Errors.Concat(Messages), Is.Empty);
            var calibration = (MonoCameraCalibration)((IMonoStorage)project.ProjectStorage.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0].CameraCalibration;
            Assert.That(calibration?.ReprojectionError, Is.Not.Null.And.LessThan(0.3));
            Assert.That(calibration.Calibration.Cameras[0].GetCameraMatrix().FocalLengthX, Is.EqualTo(420).Within(10));
        }
    }
}
