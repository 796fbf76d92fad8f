/*
 * Runs a live test on the fake camera in snap mode, starting and recomputing through the domain
 * test manager once the licence-guarded UI calls are refused. The frames left behind feed the CSV,
 * HDF5, STL and VTK exports and a PDF report with one chart image. The run mode in the shared
 * settings is changed only inside try, and the finally block restores it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.Presenter.Base.Tests
{
    /// <summary>
    /// A live test on the fake camera is paused, resumed and stopped, recomputed, exported and reported.
    /// </summary>
    [TestFixture]
    public class UiTestManagerTests : UiFixture
    {
        /// <summary>
        /// Gives the report a blank 200 by 100 PNG in the temp folder.
        /// </summary>
        private sealed class Chart : IDisplayedChartImageProvider
        {
            public string AcquireDisplayedImage()
            {
                string path = Path.ChangeExtension(Path.GetTempFileName(), "png");
                using (var bitmap = new System.Drawing.Bitmap(200, 100))
                    bitmap.Save(path);
                return path;
            }
        }

        [Test]
        public void LiveTestIsPausedResumedStoppedRecomputedExportedAndReported()
        {
            StartUi(10, SaveImages(Speckle(), Speckle(1), Speckle(2)));
            ProjectUiServices project = OpenProjectWithProbeAndArea();
            UiTestManager tests = project.TestManager;
            var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
            // The run mode is kept so the finally block can restore it, since the settings are
            // shared with other tests.
            LiveTestRunMode runMode = parameters.RunMode;
            try
            {
                // No licence, no run and no recomputation: the licence-guarded start is driven directly.
                Assert.That(tests.StartLiveTest(false, false), Is.False);
                Assert.That(App.MessageReporter.Infos, Does.Contain(PresenterBaseStrings.runTestIsNotSupportedWarning));

                // In snap mode the test pauses after each frame.
                parameters.RunMode = LiveTestRunMode.RunInSnapMode;
                WaitFor(tests, DomainTestState.TestPaused, () => App.ProjectManager.DomainProject.TestManager.StartLiveTest(false, false));
                Assert.That(App.UiStateManager.CurrentState, Is.TypeOf<TestPausedState>());
                // In snap mode the resumed test pauses again after its next frame, so this waits
                // for that second pause.
                WaitFor(tests, DomainTestState.TestPaused, tests.ResumePausedLiveTest);
                WaitFor(tests, DomainTestState.TestStopped, () => Assert.That(tests.StopLiveTest(false, false)));
                // The live data is waited for and any buffered frames are saved before the frames
                // are counted.
                tests.WaitForLiveData();
                tests.SaveBufferedFramesIfAny();
                Assert.That(App.UiStateManager.CurrentState, Is.TypeOf<DataProcessingReadyState>());
                var storage = project.ProjectStorage;
                // At least two frames: one before the first pause and one after the resume.
                Assert.That(storage.FrameStorage.Count, Is.GreaterThanOrEqualTo(2));

                // Recomputation through the UI manager is refused as well, so it is started on the
                // domain manager.
                Assert.That(tests.StartRecomputation(false), Is.False);
                WaitFor(tests, DomainTestState.RecomputeStopped, () => App.ProjectManager.DomainProject.TestManager.StartRecomputation(false, false));
                // After recomputation, every stored frame has computed data in the first scene.
                Assert.That(storage.SceneStorages[0].ComputedData.Count(item => item != null), Is.EqualTo(storage.FrameStorage.Count));
            }
            finally
            {
                parameters.RunMode = runMode;
            }

            string folder = NewFolder();
            // The series are named by each enabled unit's ToString. The CSV header below contains
            // the probe's name, P1.
            string[] series = project.ProjectStorage.GetReferenceGraphData().GetAllEnabledGraphDataUnits().Select(item => item.ToString()).ToArray();
            string graphCsv = Path.Combine(folder, "graph.csv");
            Assert.That(tests.ExportGraphDataToCsv(graphCsv, series, new GraphDataCsvExportParameters(), false));
            string[] graphLines = File.ReadAllLines(graphCsv);
            Assert.That(graphLines[0], Does.Contain("P1 - Displacement Euclidean [mm]"));
            // One header line plus one line per frame.
            Assert.That(graphLines.Length, Is.EqualTo(project.ProjectStorage.FrameStorage.Count + 1));
            tests.ExportGraphDataToHdf5(Path.Combine(folder, "graph.h5"), series, new Hdf5ExportParameters());
            // An HDF5 file starts with one non-text byte followed by the letters HDF, and bytes 1
            // to 3 are those letters.
            Assert.That(File.ReadAllBytes(Path.Combine(folder, "graph.h5")).Skip(1).Take(3), Is.EqualTo(Encoding.ASCII.GetBytes("HDF")));
            tests.ExportAreaToCsv(Path.Combine(folder, "area.csv"), "Area", new AreaDataCsvExportParameters { SourceType = AreaExportSourceType.EntireRange });
            string[] areaLines = File.ReadAllLines(Path.Combine(folder, "area.csv"));
            Assert.That(areaLines[0], Does.Contain("Point Index").And.Contain("X [mm]").And.Contain("Strain E1"));
            // The entire range covers every frame, so the file has more lines than there are
            // frames.
            Assert.That(areaLines.Length, Is.GreaterThan(project.ProjectStorage.FrameStorage.Count));
            // STL and VTK: the mesh at the time slice mark.
            project.ProjectStorage.TimeSliceMark = 1;
            tests.ExportAreaToStl(Path.Combine(folder, "area.stl"), "Area", new AreaDataStlExportParameters());
            Assert.That(File.ReadAllText(Path.Combine(folder, "area.stl")), Does.StartWith("solid Area").And.Contain("facet"));
            tests.ExportAreaToVtk(Path.Combine(folder, "area.vtk"), "Area", new AreaDataVtkExportParameters { SourceType = AreaExportSourceType.MarkedSlice });
            Assert.That(File.ReadAllText(Path.Combine(folder, "area.vtk")), Does.StartWith("# vtk DataFile").And.Contain("CELLS"));
            // None of the exports above reported an error.
            Assert.That(App.MessageReporter.Errors, Is.Empty);

            // The report: the notes and the chart; the PDF is written, then handed to the desktop's viewer.
            tests.GenerateReport(new[] { new Chart() }, Path.Combine(folder, "report.pdf"), null, "Notes of the test");
            Assert.That(File.ReadAllText(Path.Combine(folder, "report.pdf")), Does.StartWith("%PDF"));
        }
    }
}
