/*
 * Tests LiteView's project manager and presenters against substitute views and a substitute
 * message reporter. A one-time setup starts the registration manager with a fixed version and
 * registers the settings that the tests read. Each test records its warnings and infos in
 * _messages and makes projects in one of two ways. Either it writes a zipped project file and
 * loads it through the manager, or Start opens a live project through the manager's listener
 * callbacks and then starts its cameras. Work that ends later on timers or cameras is awaited by
 * polling with WaitFor, and Close must be called in the reverse of Start's order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Tests;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.LiteView.Panels;
using EvraRen.Presenter.LiteView.Panels.Views;
using EvraRen.Presenter.LiteView.Services;
using EvraRen.Presenter.LiteView.Windows;
using EvraRen.Presenter.LiteView.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.LiteView.Tests
{
    /// <summary>
    /// As the program starts: the licence manager without a licence and the settings in the locator.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        private class FixedVersion : IVersionProvider
        {
            /// <summary>
            /// A constant version, 99.96, whichever assembly runs the tests.
            /// </summary>
            public Version GetVersion() => new Version(99, 96);
        }

        [OneTimeSetUp]
        public void StartLicenceAndSettings()
        {
            // The registration instance lives for the whole run and is disposed only by
            // StopLicence, so all tests share one licence state.
            RegistrationManager.CreateInstance(new FixedVersion());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new SystemSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            // HiddenSettings is registered without history and kept for the whole run, so service
            // values added to it by one test stay visible to later tests.
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());
        }

        [OneTimeTearDown]
        public void StopLicence() => RegistrationManager.DisposeInstance();
    }

    /// <summary>
    /// LiteView's project manager and presenters with fake views, behind the licence check (no licence is made); the
    /// projects come from part 006's fixture over the project's fake camera.
    /// </summary>
    [TestFixture]
    public class LiteViewTests : DomainFixture
    {
        /// <summary>
        /// Filled by the reporter substitute and cleared in every SetUp, so indexes such as
        /// _messages[0] count from the start of the current test.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        private IMessageReporter _reporter;
        private IViewFactory _views;
        private IApplicationMainWindowView _main;

        /// <summary>
        /// Resolves LiteView's own message keys from the assembly that holds
        /// LiteViewUiProjectManager, in the current UI culture, so expected texts match what the
        /// code reports.
        /// </summary>
        private static readonly ResourceManager LiteViewStrings =
            new ResourceManager("EvraRen.Presenter.LiteView.Properties.Resources", typeof(LiteViewUiProjectManager).Assembly);

        [SetUp]
        public void MakeViews()
        {
            _messages.Clear();
            _reporter = Substitute.For<IMessageReporter>();
            _reporter.Responsive.Returns(true);
            // Runs the blocking action inline on the test thread, so a load has finished before
            // the reporting call returns.
            _reporter.When(r => r.RunBlockingWithReporting(Arg.Any<Action>(), Arg.Any<string>())).Do(c => c.Arg<Action>()());
            // Only the first argument, the message text, is kept; the second argument is ignored.
            _reporter.When(r => r.ReportWarning(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            _reporter.When(r => r.ReportInfoSilent(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            _reporter.When(r => r.ReportInfo(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            _main = Substitute.For<IApplicationMainWindowView>();
            // The default id is what the refused-project test expects the window to be changed
            // back to.
            _main.Id = WindowId.CreateDefaultByType<IApplicationMainWindowView>();
            _views = Substitute.For<IViewFactory>();
            // UI-thread work also runs inline, so presenters update the substitutes synchronously.
            _views.When(v => v.RunOnUiThread(Arg.Any<Action>())).Do(c => c.Arg<Action>()());
            // Presenters that look up the main window find this one substitute.
            _views.GetWindowsOfType<IApplicationMainWindowView>().Returns(new[] { _main });
        }

        /// <summary>
        /// A project of one scene over the fake camera, written as DomainProjectManager's SaveProject writes it (which
        /// reads the licence, of which the tests have none).
        /// </summary>
        private string WriteProject(Domain domain, ProjectType type)
        {
            string path = Path.Combine(NewFolder(), "preset.mpr");
            var config = new SceneGroupConfig(SceneGroupConfigType.Mono);
            config.AddLiveCamera(domain.Cameras.GetConnectedCamerasInfo().First());
            // The project type is what LiteView accepts or refuses: Measurement loads,
            // ExtensometerCalibration does not.
            using (var project = domain.Factory.CreateLive(path, new PresentationSettings(), new ComputationSettings(), new SceneSetup(new[] { config }), type))
            {
                string xml = Path.GetTempFileName();
                ObjectSerializer<ProjectStorage>.Serialize(xml, project.ProjectStorage, false);
                using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                    zip.CreateEntryFromFile(xml, Path.ChangeExtension(Path.GetFileName(path), "xml"));
                File.Delete(xml);
            }
            // The shared register is reset after the project is disposed, so a later project in
            // the same test starts from an empty register.
            UniqueNameRegister.Instance.Reset();
            return path;
        }

        private LiteViewUiProjectManager StartProjectManager(Domain domain)
        {
            var states = new UiStateManager();
            var heartBeat = Track(new HeartBeatProvider(() => new ThreadPoolTimer()));
            // The factory returns its base type; the cast throws if it builds anything other than
            // LiteView's manager.
            var manager = (LiteViewUiProjectManager)Track(new UiProjectManagerFactory().Create(_reporter, _views, domain.Projects, states,
                new ProjectUiServices.Factory(_reporter, heartBeat, states)));
            // Without this registration the domain's project open and close events would not reach
            // the manager.
            domain.Projects.RegisterListener(manager);
            return manager;
        }

        /// <summary>
        /// The application services as 017's Program makes them, the presenter made and shown as its form does, and a
        /// project over the fake camera opened as DomainProjectManager's CreateNewProject tells its listener after it
        /// has saved.
        /// </summary>
        private (LiteViewApplicationUiServices Services, T Presenter, ProjectDomainServices Project) Start<T>(IView view, IOServiceParameters io = null)
            where T : IInitializablePresenter
        {
            // With no io argument the services get empty IO parameters, so no services are linked.
            var services = Track(new LiteViewApplicationUiServices(_views, _reporter, io ?? new IOServiceParameters()));
            var container = new SingleObjectContainer<IApplicationUiServices>();
            container.Register(services);
            var locator = new PresenterLocator(null, container);
            locator.AddViews(new[] { view });
            Lazy<T> presenter = locator.CreatePresenter<T>();
            // Presenters are initialized before any project exists; the project opened below
            // reaches them through the manager's events.
            locator.InitializePresentersIfNotInitialized();

            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1), Speckle(2)));
            var project = Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono));
            ((IDomainProjectLifetimeEventListener)services.ProjectManager).OnProjectOpened(project);
            // Cameras start only after the manager has been told of the project, so its first
            // frames already have a listener.
            project.TestManager.StartAllCameras();
            return (services, presenter.Value, project);
        }

        private static void Close(LiteViewApplicationUiServices services, ProjectDomainServices project)
        {
            // Cameras stop before the closing event, so no frame arrives while the manager tears
            // the project down.
            project.TestManager.StopAllCameras();
            ((IDomainProjectLifetimeEventListener)services.ProjectManager).OnProjectClosing(project);
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Example: the condition is checked about every 10 ms, roughly 1000 times, before the
            // 10-second deadline fails the test.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.That(DateTime.Now, Is.LessThan(end), "Timed out.");
                // Pumps Windows Forms messages so work posted to the UI thread can run while the
                // test thread waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Test]
        public void ProjectManagerOpensAProjectAndInitializesItsWindow()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            string path = WriteProject(domain, ProjectType.Measurement);
            var manager = StartProjectManager(domain);

            // The written project is a Measurement project over a connected camera, so loading
            // succeeds.
            Assert.That(manager.LoadExistingProject(path), Is.True);

            Assert.That(manager.ProjectUiServices.ProjectStorage.FilePaths.ProjectFilePath, Is.EqualTo(path));
            _views.Received().ReleaseWindows(_main.Id);
            // The main window takes the id of the project's single field scene, then is initialized with it.
            var id = new WindowId(typeof(IApplicationMainWindowView), 0, 1, false, ProjectType.Measurement, SceneGroupConfigType.Field, 0);
            _views.Received().ChangeWindowId<IApplicationMainWindowView>(Arg.Is<WindowId>(w => w.EqualsTotally(id)));
            _views.Received().InitializeWindows(Arg.Is<WindowId[]>(ids => ids.Single().EqualsTotally(id)));
            Assert.That(_messages, Has.Member(string.Format(PresenterBaseStrings.projectLoadedInfo, path)));
            // The camera streams: frames are shown.
            WaitFor(() => manager.ProjectUiServices.FrameRateCounter.GetFps() > 0);
            manager.AbsoluteCloseProjectIfAny();
            // Closing clears the manager's project services, so it is null afterwards.
            Assert.That(manager.ProjectUiServices, Is.Null);
        }

        [Test]
        public void ProjectThatIsNotALiteViewProjectIsRefused()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            string path = WriteProject(domain, ProjectType.ExtensometerCalibration);
            var manager = StartProjectManager(domain);

            // An ExtensometerCalibration project is refused with false and leaves no services
            // open.
            Assert.That(manager.LoadExistingProject(path), Is.False);

            Assert.That(manager.ProjectUiServices, Is.Null);
            // The warning, then its silent record.
            Assert.That(_messages[0], Does.StartWith(string.Format(PresenterBaseStrings.failedToLoadProjectStr, path)));
            // The warning text joins the generic load failure for the path with LiteView's
            // invalid-project reason.
            Assert.That(_messages[0], Does.EndWith(LiteViewStrings.GetString("projectFileInvalidStr")));
            // The main window goes back to its default id.
            _views.Received().ChangeWindowId<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IApplicationMainWindowView>());
        }

        [Test]
        public void PresetControlLoadsPresetsAndStartsAndStopsTheTest()
        {
            var view = Substitute.For<IPresetControlView>();
            var (services, presenter, project) = Start<PresetControlPresenter>(view);
            // The view gets the manager's current UI state as soon as the project opens.
            view.Received().ChangeUiState(services.UiStateManager.CurrentState);
            view.Received().ShowPresetsInFolder(project.ProjectStorage.FilePaths.ProjectDirPath, project.ProjectStorage.FilePaths.ProjectFilePath);

            // The licence check refuses the start; the test is then started below it, as the check would let it.
            presenter.StartTest();
            // Without a licence StartTest only reports this warning and leaves the test stopped.
            Assert.That(_messages, Has.Member(PresenterBaseStrings.runTestIsNotSupportedWarning));
            Assert.That(project.TestManager.LiveTestRunning, Is.False);
            // Starting the test on the test manager directly skips the licence check.
            project.TestManager.StartLiveTest(false, false);
            WaitFor(() => project.TestManager.LiveTestRunning);
            view.Received().EnableUiForRunningState(false);
            // A non-empty storage shows the running test has recorded data.
            WaitFor(() => !project.ProjectStorage.IsEmpty);

            presenter.StopTest();
            // The re-enable call with true comes asynchronously after the stop, so received calls
            // are searched by method name and first argument.
            WaitFor(() => view.ReceivedCalls().Any(c => c.GetMethodInfo().Name == "EnableUiForRunningState" && (bool)c.GetArguments()[0]));
            Assert.That(project.TestManager.LiveTestRunning, Is.False);
            // The storage is cleared when the test has stopped.
            Assert.That(project.ProjectStorage.IsEmpty, Is.True);
            Close(services, project);

            // A preset over a camera that is not connected here (without a licence the program's cameras are off) is not
            // a LiteView project.
            _messages.Clear();
            presenter.LoadPreset(WriteProject(StartDomain(10, SaveImages(Speckle(), Speckle(1))), ProjectType.Measurement));
            Assert.That(_messages[0], Does.EndWith(LiteViewStrings.GetString("projectFileInvalidStr")));
        }

        [Test]
        public void ResultsDisplayShowsTheReferenceDataAndTheLinkedServices()
        {
            var view = Substitute.For<ILiteResultsDisplayView>();
            // The same field-scene id that the manager gives the main window, so the display takes
            // this project's data.
            view.Id = new WindowId(typeof(IApplicationMainWindowView), 0, 1, false, ProjectType.Measurement, SceneGroupConfigType.Field, 0);
            var io = new IOServiceParameters();
            // Service id 7 is the key that the stored output values below refer to.
            io.ServiceParametersList.Add(new DigitalOutputServiceParameters { ServiceId = 7 });
            var (services, presenter, project) = Start<LiteResultsDisplayPresenter>(view, io);
            view.Received().SetDisplayedData(Arg.Any<GraphFrameData>());

            // A probe added to the reference is shown at once.
            var shown = new List<GraphFrameData>();
            // From here every displayed data set is recorded, so the probe's effect can be read
            // from the last one.
            view.When(v => v.SetDisplayedData(Arg.Any<GraphFrameData>())).Do(c => shown.Add(c.Arg<GraphFrameData>()));
            var probe = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] { new DoublePoint(40, 30) });
            probe.Name = "P1";
            project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.AddPrimitive(probe);
            // The probe's series is found by its name containing P1; First throws if the new
            // reference data was not shown.
            GraphDataUnitBase unit = shown.Last().GetAllEnabledGraphDataUnits().First(u => u.SeriesName.Contains("P1"));

            // The service sends that series.
            SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.ServiceValues.Add(
                new GenericServiceValues { ServiceId = 7, A = unit.SeriesIdentifier });
            // The values stored for service 7 name the probe's series identifier, so that series
            // maps to exactly that service's description, and a series with no stored values maps
            // to none.
            Assert.That(presenter.GetAssociatedServiceNames(unit.SeriesName), Is.EqualTo(new[] { services.IoServiceManager.Services[0].Description }));
            Assert.That(presenter.GetAssociatedServiceNames("another series"), Is.Empty);
            Close(services, project);
            // Closing the project clears the results display.
            view.Received().ClearDisplay();
        }

        [Test]
        public void MainPresenterShowsProductProjectAndFpsInTheTitle()
        {
            var (services, presenter, project) = Start<MainPresenter>(_main);

            string product = RegistrationManager.Instance.CurrentMapper.ProductName;
            // The title reads product, LITEVIEW, [live] and the frame rate; the wait ends once the
            // rate differs from 0.00, for example "… FPS 9.87".
            WaitFor(() => _main.Text != null && _main.Text.StartsWith($"{product} LITEVIEW: [live], FPS ") && !_main.Text.EndsWith("FPS 0.00"));
            // The last space-separated word of the title is the rate, such as 9.87, which must be
            // positive.
            Assert.That(double.Parse(_main.Text.Split(' ').Last()), Is.GreaterThan(0));
            Close(services, project);
        }
    }
}
