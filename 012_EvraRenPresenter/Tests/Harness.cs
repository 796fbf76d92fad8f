using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Tests;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Presenter.Tests
{
    /// <summary>
    /// The licence manager starts without a licence, as in every test: the presenters are driven behind its check.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        private class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(99, 96);
        }

        [OneTimeSetUp]
        public void StartLicenceManager()
        {
            RegistrationManager.CreateInstance(new FixedVersion());
            // As the start does: the program's folders, where the presets and filters are kept.
            new AppFilePaths(RegistrationManager.Instance.CurrentMapper).PrepareFolders();
        }

        [OneTimeTearDown]
        public void StopLicenceManager() => RegistrationManager.DisposeInstance();
    }

    /// <summary>
    /// The program as 004's Program joins it, with fake views: the settings in the locator, the application
    /// services and the view factory; messages of the reporter are collected, questions are answered yes. Projects
    /// come from the domain of part 006's fixture over the project's fake camera. The main window's presenter is not
    /// started: it reads the licence's customer for its title, and the tests have no licence.
    /// </summary>
    public abstract class PresenterFixture : DomainFixture
    {
        protected readonly List<string> Messages = new List<string>();
        protected Views Views;
        protected IMessageReporter Reporter;
        protected EvraRenApplicationUiServices Services;
        private ProjectDomainServices _liveProject;

        [SetUp]
        public void StartApplication()
        {
            var system = new SystemSettings();
            system.DebuggingParameters.DoNotAutoSaveProjects = true;
            SettingsLocator.Instance.RegisterSettingsWithHistory(system);
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());

            Messages.Clear();
            Reporter = Substitute.For<IMessageReporter>();
            Reporter.Responsive.Returns(true);
            Reporter.When(r => r.RunBlockingWithReporting(Arg.Any<Action>(), Arg.Any<string>())).Do(c => c.Arg<Action>()());
            Reporter.When(r => r.ReportWarning(Arg.Any<string>(), Arg.Any<string>())).Do(c => Messages.Add(c.ArgAt<string>(0)));
            Reporter.When(r => r.ReportError(Arg.Any<string>(), Arg.Any<string>(), Arg.Any<Exception>()))
                .Do(c => Messages.Add(c.ArgAt<string>(0) + ": " + c.Arg<Exception>()));
            Reporter.ShowYesNoDialogIfNecessary(Arg.Any<string>(), Arg.Any<DebuggingParameters>(), null).ReturnsForAnyArgs(true);
            Reporter.AskYesNoQuestion(null).ReturnsForAnyArgs(new CustomDialogResult<EnhancedDialogResult>(EnhancedDialogResult.Yes, false));

            Views = new Views();
            Services = Track(new EvraRenApplicationUiServices(Views, Reporter, TestersExe, new IOServiceParameters()));
            Views.Services.Register(Services);
        }

        [TearDown]
        public void CloseProject()
        {
            if (_liveProject != null)
                ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectClosing(_liveProject);
            _liveProject = null;
            Services.ProjectManager.AbsoluteCloseProjectIfAny();
        }

        protected ProjectStorage Project => ((UiProjectLifetimeManagerBase)Services.ProjectManager).ProjectUiServices?.ProjectStorage;

        /// <summary>
        /// The domain's services of the project that OpenLiveProject or OpenImportedProject opened.
        /// </summary>
        internal ProjectDomainServices LiveProject => _liveProject;

        protected ProjectUiServices ProjectServices => ((UiProjectLifetimeManagerBase)Services.ProjectManager).ProjectUiServices;

        /// <summary>
        /// A project of the given scenes, each camera importing the images of one folder at 10 fps, made by the
        /// domain's project factory and written as its SaveProject writes it (SaveProject reads the licence, of which
        /// the tests have none).
        /// </summary>
        protected string WriteProject(params (SceneGroupConfigType Type, string[] Folders)[] scenes)
        {
            string path = Path.Combine(NewFolder(), "project.mpr");
            var setup = new SceneSetup(scenes.Select(scene =>
            {
                var config = new SceneGroupConfig(scene.Type);
                foreach (string folder in scene.Folders)
                    config.AddImportedCamera(string.Join(Environment.NewLine, Directory.GetFiles(folder).OrderBy(f => f)));
                return config;
            }).ToArray());
            var factory = new ProjectDomainServices.Factory(Services.CameraLibrary, Services.TestingMachineManager, Services.DeviceManager);
            using (var project = factory.CreateImported(path, new PresentationSettings(), new ComputationSettings(), setup,
                       new DataImporter(new FpsTimestampProvider(10)), false))
            {
                string xml = Path.GetTempFileName();
                ObjectSerializer<ProjectStorage>.Serialize(xml, project.ProjectStorage, false);
                using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                    zip.CreateEntryFromFile(xml, Path.ChangeExtension(Path.GetFileName(path), "xml"));
                File.Delete(xml);
            }
            UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter();
            UniqueNameRegister.Instance.Reset();
            return path;
        }

        /// <summary>
        /// Opens a new project of one scene over the fake cameras replaying the folders, as DomainProjectManager's
        /// CreateNewProject does after it has saved: the project manager is told, the cameras start.
        /// </summary>
        protected ProjectStorage OpenLiveProject(SceneGroupConfigType type, params string[] cameraFolders)
        {
            var domain = StartDomain(10, cameraFolders);
            _liveProject = Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), type, cameraFolders.Length));
            ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectOpened(_liveProject);
            _liveProject.TestManager.StartAllCameras();
            return Project;
        }

        /// <summary>
        /// Opens a new mono project of the images imported at the frame rate, as DomainProjectManager's
        /// CreateImportedProject does after it has saved, with a point probe at (x, y) px drawn in its reference and
        /// a scale of a millimetre a pixel.
        /// </summary>
        protected ProjectStorage OpenImportedProject(double fps, double x, double y, params Matrix<byte>[] images)
        {
            var config = new SceneGroupConfig(SceneGroupConfigType.Mono);
            config.AddImportedCamera(string.Join(Environment.NewLine, Directory.GetFiles(SaveImages(images)).OrderBy(f => f)));
            _liveProject = Track(StartDomain(fps).Factory.CreateImported(Path.Combine(NewFolder(), "imported.mpr"), new PresentationSettings(),
                new ComputationSettings(), new SceneSetup(new[] { config }), new DataImporter(new FpsTimestampProvider(fps)), false));
            _liveProject.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData
                .AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(x, y)));
            ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectOpened(_liveProject);
            // Millimetres as pixels, as the scene setup panel's distance box sets them.
            var system = ((IMonoStorage)Project.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0];
            system.ChangeDistanceMm(system.DistanceMm, ScaleFactorDistanceChangedSource.CoordinateSystem2DChange);
            return Project;
        }

        /// <summary>
        /// Computes every frame again in the domain (the main window's recomputation needs the licensed feature
        /// Recompute) and waits until the presenters have heard that it stopped.
        /// </summary>
        protected void Recompute()
        {
            bool stopped = false;
            EventHandler<TestStateEventArgs> handler = (s, e) => stopped |= e.TestState == DomainTestState.RecomputeStopped;
            ProjectServices.TestManager.TestStateChanged += handler;
            _liveProject.TestManager.StartRecomputation(false, false);
            WaitFor(() => stopped, 60000);
            ProjectServices.TestManager.TestStateChanged -= handler;
        }

        /// <summary>
        /// The ids of a scene group's windows as the project manager gives them (group 0).
        /// </summary>
        protected static WindowId Id<T>(int camera = 0, SceneGroupConfigType scene = SceneGroupConfigType.Mono) =>
            new WindowId(typeof(T), camera, 1, false, ProjectType.Measurement, scene, 0);

        /// <summary>
        /// Pumps the window messages (the heartbeat timer ticks through them) until the condition holds.
        /// </summary>
        protected static void WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.That(DateTime.Now, Is.LessThan(end), "Timed out.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// A grey image whose pixel (x, y) is given by the function.
        /// </summary>
        protected static Matrix<byte> Image(int width, int height, Func<int, int, double> grey)
        {
            var image = new Matrix<byte>(height, width);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    image[x, y] = (byte)Math.Max(0, Math.Min(255, grey(x, y)));
            return image;
        }
    }

    /// <summary>
    /// The view factory as 010's WindowManager does it, with fake views: each window interface is made with the
    /// panels that its form holds, the views of a window (or of a scene group) share one presenter locator, each
    /// view creates its presenters on Reinitialize as the form does, and the presenters start when the window is
    /// shown (its Load) and stop when it closes.
    /// </summary>
    public sealed class Views : IViewFactory
    {
        private sealed class Link : IUserInterfaceLink
        {
            public IWindowView Window { get; set; }
            public IView[] Views;
            public PresenterLocator Locator;
            public bool ProcessApplicationEventsWhenClosing { get; set; }
            public void RunEventHandler(Action handler) => handler();
            public void RunBlocking(Action method) => method();
        }

        private readonly Dictionary<Type, Func<IView[]>> _makers = new Dictionary<Type, Func<IView[]>>();
        private readonly List<Link> _links = new List<Link>();
        private readonly Dictionary<Type, Func<IWindowView, EnhancedDialogResult>> _modal =
            new Dictionary<Type, Func<IWindowView, EnhancedDialogResult>>();
        private readonly Dictionary<Type, Func<object>> _presenters = new Dictionary<Type, Func<object>>();
        private readonly HashSet<object> _wired = new HashSet<object>();

        public readonly SingleObjectContainer<IApplicationUiServices> Services = new SingleObjectContainer<IApplicationUiServices>();

        /// <summary>
        /// Creates the presenter on Reinitialize, as the form does, and keeps it for the test.
        /// </summary>
        public Action<IPresenterFactory> Creates<T>() where T : IInitializablePresenter => Creates<T, T>();

        public Action<IPresenterFactory> Creates<T, TBase>() where T : IInitializablePresenter, TBase
            where TBase : IInitializablePresenter => factory =>
        {
            var presenter = factory.CreatePresenter<T, TBase>();
            _presenters[typeof(T)] = () => presenter.Value;
        };

        /// <summary>
        /// Creates the presenter unless the group has it already, as the forms of a scene's panels do.
        /// </summary>
        public Action<IPresenterFactory> CreatesOnce<T>() where T : IInitializablePresenter => CreatesOnce<T, T>();

        /// <summary>
        /// Creates a TCreated as a T unless the group has a T already.
        /// </summary>
        public Action<IPresenterFactory> CreatesOnce<T, TCreated>() where T : IInitializablePresenter
            where TCreated : IInitializablePresenter, T => factory =>
        {
            var presenter = factory.GetPresenter<T>() ?? factory.CreatePresenter<TCreated, T>();
            _presenters[typeof(T)] = () => presenter.Value;
        };

        public T Presenter<T>() where T : IInitializablePresenter => (T)_presenters[typeof(T)]();

        /// <summary>
        /// The fake view of an interface, which creates the given presenters on Reinitialize.
        /// </summary>
        public static T Fake<T>(params Action<IPresenterFactory>[] presenters) where T : class, IView
        {
            var view = Substitute.For<T>();
            view.When(v => v.Reinitialize(Arg.Any<IPresenterFactory>()))
                .Do(c => presenters.ToList().ForEach(create => create(c.Arg<IPresenterFactory>())));
            return view;
        }

        /// <summary>
        /// Makes windows of type T from the window view (and its panels) that the function returns each time.
        /// </summary>
        public void Define<T>(Func<IView[]> make) where T : class, IWindowView => _makers[typeof(T)] = make;

        /// <summary>
        /// Defines a single window of type T and returns it (it is made once).
        /// </summary>
        public T Window<T>(params Action<IPresenterFactory>[] presenters) where T : class, IWindowView
        {
            var window = Fake<T>(presenters);
            Define<T>(() => new IView[] { window });
            return window;
        }

        /// <summary>
        /// What the user does while the modal dialog of type T is shown; its result is what ShowModal returns.
        /// </summary>
        public void OnModal<T>(Func<T, EnhancedDialogResult> user) where T : class, IWindowView =>
            _modal[typeof(T)] = window => user((T)window);

        public T CreateWindow<T>(WindowId id) where T : class, IWindowView
        {
            PresenterLocator group = null;
            if (id.SceneGroupIndex != WindowId.NoSceneGroupId)
                group = _links.First(link => link.Window.Id.SceneGroupIndex == id.SceneGroupIndex).Locator.PrimaryLocatorOrSelf;
            return Create<T>(id, group);
        }

        public T CreateStandaloneWindow<T>(WindowId id) where T : class, IWindowView => Create<T>(id, null);

        private T Create<T>(WindowId id, PresenterLocator group) where T : class, IWindowView
        {
            var link = Make(new WindowId(typeof(T), id.CamStorageIndex, id.CameraCount, id.IsCameraOrSceneThermal,
                id.ProjectType, id.SceneType, id.SceneGroupIndex));
            link.Locator = new PresenterLocator(group, Services);
            link.Locator.AddViews(link.Views);
            Reinitialize(link);
            return (T)link.Window;
        }

        public void CreateGrouppedWindows(params WindowId[] ids)
        {
            var links = ids.Select(Make).ToArray();
            var locator = new PresenterLocator(null, Services);
            links.ToList().ForEach(link => locator.AddViews(link.Views));
            links.ToList().ForEach(link =>
            {
                link.Locator = locator;
                Reinitialize(link);
            });
        }

        public T[] GetWindowsOfType<T>() where T : class, IWindowView => _links.Select(l => l.Window).OfType<T>().ToArray();

        public IWindowView[] GetWindowsByGroupId(int groupId) =>
            _links.Where(l => l.Window.Id.SceneGroupIndex == groupId).Select(l => l.Window).ToArray();

        public void RunOnUiThread(Action method) => method();

        public void ReleaseWindows(params WindowId[] ids) =>
            Links(ids).Select(l => l.Locator).Distinct().ToList().ForEach(l => l.ReleasePresentersIfInitialized());

        public void ChangeWindowId<T>(WindowId newId) where T : class, IWindowView =>
            _links.Single(l => l.Window is T).Views.ToList().ForEach(v => v.Id = newId);

        public void InitializeWindows(params WindowId[] ids)
        {
            var links = Links(ids);
            links.ForEach(Reinitialize);
            links.Select(l => l.Locator).Distinct().ToList().ForEach(l => l.InitializePresentersIfNotInitialized());
        }

        /// <summary>
        /// Shows the window as its form does on Load: its presenters start.
        /// </summary>
        public void Load(IWindowView window) => LinkOf(window).Locator.InitializePresentersIfNotInitialized();

        /// <summary>
        /// Closes the window as its form does: its presenters stop and it leaves the factory.
        /// </summary>
        public void Close(IWindowView window)
        {
            var link = LinkOf(window);
            link.Locator.ReleasePresentersIfInitialized();
            _links.Remove(link);
        }

        private Link LinkOf(IWindowView window) => _links.Last(l => l.Window == window);

        private List<Link> Links(WindowId[] ids) => _links.Where(l => ids.Any(id => id.EqualsTotally(l.Window.Id))).ToList();

        private Link Make(WindowId id)
        {
            var views = _makers[id.ViewType]();
            var link = new Link { Window = (IWindowView)views[0], Views = views };
            foreach (var view in views)
            {
                view.Id = id;
                view.Link = link;
            }
            _links.Add(link);
            // A window made again (the test's single fake) keeps its first wiring, which looks its link up.
            if (!_wired.Add(link.Window))
                return link;
            // Showing the window (its Load) starts the presenters; a modal dialog runs what the test's user does.
            Action load = () => LinkOf(link.Window).Locator.InitializePresentersIfNotInitialized();
            if (link.Window is IMainSceneView scene)
                scene.When(w => w.Show()).Do(c => load());
            if (link.Window is IDockableWindowView dockable)
                dockable.When(w => w.ShowDocked(Arg.Any<IDockContainer>())).Do(c => load());
            if (link.Window is IModalDialog modal)
                modal.ShowModal().Returns(c =>
                {
                    load();
                    var result = _modal.TryGetValue(modal.Id.ViewType, out var user) ? user(modal) : EnhancedDialogResult.Ok;
                    Close(modal);
                    return result;
                });
            var window = link.Window;
            window.When(w => w.Close()).Do(c => Close(window));
            return link;
        }

        private static void Reinitialize(Link link)
        {
            foreach (var view in Enumerable.Reverse(link.Views))
            {
                link.Locator.SetRequiredView(view);
                view.Reinitialize(link.Locator);
                link.Locator.SetRequiredView(null);
            }
        }
    }
}
