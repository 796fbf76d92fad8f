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
    /// Job 2: a live test on the fake camera is paused, resumed and stopped, recomputed, exported and reported.
    /// </summary>
    [TestFixture]
    public class UiTestManagerTests : UiFixture
    {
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
            tests.ComputationFailedAsync += (s, e) => Console.WriteLine("FAILED " + e.Exception);
            var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
            LiveTestRunMode runMode = parameters.RunMode;
            Console.WriteLine("SELECTED " + string.Join(",", project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.GetGridArea().SelectedValueTypes));
            try
            {
                // No licence, no run and no recomputation: the licence-guarded start is driven directly.
                Assert.That(tests.StartLiveTest(false, false), Is.False);
                Assert.That(App.MessageReporter.Infos, Does.Contain(PresenterBaseStrings.runTestIsNotSupportedWarning));

                // In snap mode the test pauses after each frame.
                parameters.RunMode = LiveTestRunMode.RunInSnapMode;
                WaitFor(tests, DomainTestState.TestPaused, () => App.ProjectManager.DomainProject.TestManager.StartLiveTest(false, false));
                Assert.That(App.UiStateManager.CurrentState, Is.TypeOf<TestPausedState>());
                WaitFor(tests, DomainTestState.TestPaused, tests.ResumePausedLiveTest);
                WaitFor(tests, DomainTestState.TestStopped, () => Assert.That(tests.StopLiveTest(false, false)));
                tests.WaitForLiveData();
                tests.SaveBufferedFramesIfAny();
                Assert.That(App.UiStateManager.CurrentState, Is.TypeOf<DataProcessingReadyState>());
                var storage = project.ProjectStorage;
                Assert.That(storage.FrameStorage.Count, Is.GreaterThanOrEqualTo(2));
                Console.WriteLine("LIVE frames " + storage.FrameStorage.Count + " computed " + storage.SceneStorages[0].ComputedData.Count(item => item != null) + " saved " + parameters.FramesSaved + " ref " + storage.ReferenceFrameIndexOrNegative);

                Assert.That(tests.StartRecomputation(false), Is.False);
                WaitFor(tests, DomainTestState.RecomputeStopped, () => App.ProjectManager.DomainProject.TestManager.StartRecomputation(false, false));
                Assert.That(storage.SceneStorages[0].ComputedData.Count(item => item != null), Is.EqualTo(storage.FrameStorage.Count));
            }
            finally
            {
                parameters.RunMode = runMode;
            }

            string folder = NewFolder();
            string[] series = project.ProjectStorage.GetReferenceGraphData().GetAllEnabledGraphDataUnits().Select(item => item.ToString()).ToArray();
            Assert.That(tests.ExportGraphDataToCsv(Path.Combine(folder, "graph.csv"), series, new GraphDataCsvExportParameters(), false));
            tests.ExportGraphDataToHdf5(Path.Combine(folder, "graph.h5"), series, new Hdf5ExportParameters());
            tests.ExportAreaToCsv(Path.Combine(folder, "area.csv"), "Grid", new AreaDataCsvExportParameters { SourceType = AreaExportSourceType.EntireRange });
            project.ProjectStorage.TimeSliceMark = 1;
            tests.ExportAreaToStl(Path.Combine(folder, "area.stl"), "Grid", new AreaDataStlExportParameters());
            tests.ExportAreaToVtk(Path.Combine(folder, "area.vtk"), "Grid", new AreaDataVtkExportParameters { SourceType = AreaExportSourceType.MarkedSlice });
            tests.GenerateReport(new[] { new Chart() }, Path.Combine(folder, "report.pdf"), null, "Notes of the test");
            Console.WriteLine("AREA NAME " + project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.GetGridArea().Name);
            Console.WriteLine(string.Join(Environment.NewLine, App.MessageReporter.Errors));
            Console.WriteLine(string.Join(Environment.NewLine, Directory.GetFiles(folder)));
            Console.WriteLine(File.ReadAllText(Path.Combine(folder, "graph.csv")));
            Console.WriteLine(File.ReadAllText(Path.Combine(folder, "area.csv")).Substring(0, 300));
        }
    }
}
