/*
 * A base fixture that builds the presentation layer over a started domain. StartUi fills App with
 * a reporter, a view factory, the UI state manager, a project manager and an I/O service manager,
 * and it must run before the helpers that use App. OpenProject and OpenProjectWithProbeAndArea
 * open a project through the listener, and Presenter builds one presenter the way the program's
 * locator does. WaitFor runs an action and blocks until the UI test manager reports a given state.
 * The nested stubs run UI work at once and keep what is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Threading;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.LicenseManager;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.Tests;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Presenter.Base.Tests
{
    /// <summary>
    /// The application services of the presentation layer over the domain of part 006's fixture: a message reporter
    /// and a view factory made for the tests, the UI project manager, the state manager, the I/O service manager.
    /// </summary>
    public abstract class UiFixture : DomainFixture
    {
        /// <summary>
        /// Both fields are null until StartUi has run.
        /// </summary>
        internal Domain DomainServices;
        internal Services App;

        internal void StartUi(double fps, params string[] cameraFolders)
        {
            DomainServices = StartDomain(fps, cameraFolders);
            // As ApplicationDomainServices starts the testing procedures (here from a folder of the test).
            TestingProcedureManager.Instance.Initialize(NewFolder(), new AppFilePaths(RegistrationManager.Instance.CurrentMapper).TestingProcedureFileExtension,
                SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.LastProcedureName);
            var heartBeat = Track(new HeartBeatProvider(() => new ThreadPoolTimer()));
            heartBeat.SetBeatTimerInterval(20);
            var reporter = new Reporter();
            var states = new UiStateManager();
            var projects = Track(new ProjectManager(reporter, states, new ProjectUiServices.Factory(reporter, heartBeat, states), DomainServices));
            // Registered as a listener, so projects the domain opens itself, as in
            // LoadExistingProject, also reach the UI project manager.
            DomainServices.Projects.RegisterListener(projects);
            App = new Services { MessageReporter = reporter, ViewFactory = new ViewFactory(), ProjectManager = projects, UiStateManager = states };
            // Created after App, because it takes the project manager and the testing machine from
            // what was just built.
            App.IoServiceManager = Track(new IoServiceManager(reporter, states, null, DomainServices.TestingMachine, projects, new ApiServerFactory()));
        }

        /// <summary>
        /// Opens a new project of one scene over the first camera as DomainProjectManager.CreateNewProject does after
        /// it has saved (which needs a licence): the listener is told, then the cameras start.
        /// </summary>
        internal ProjectUiServices OpenProject(SceneGroupConfigType type = SceneGroupConfigType.Mono, int cameraCount = 1)
        {
            // Each project gets a new folder, so projects never share files between tests.
            var services = DomainServices.Create(Path.Combine(NewFolder(), "ui.mpr"), type, cameraCount);
            App.ProjectManager.DomainProject = services;
            ((IDomainProjectLifetimeEventListener)App.ProjectManager).OnProjectOpened(services);
            services.TestManager.StartAllCameras();
            return App.ProjectManager.ProjectUiServices;
        }

        internal static void WaitFor(UiTestManager manager, DomainTestState state, Action action)
        {
            using (var reached = new ManualResetEventSlim())
            {
                // The handler is attached before the action runs, so a state raised at once inside
                // the action is still caught. Other states are ignored.
                EventHandler<TestStateEventArgs> handler = (s, e) => { if (e.TestState == state) reached.Set(); };
                manager.TestStateChanged += handler;
                action();
                // Waits up to 30 seconds. The message names the state that was never reached.
                Assert.That(reached.Wait(TimeSpan.FromSeconds(30)), $"{state} was not reached");
                manager.TestStateChanged -= handler;
            }
        }

        /// <summary>
        /// A mono project with a point probe and a grid area over the middle of the images.
        /// </summary>
        internal ProjectUiServices OpenProjectWithProbeAndArea()
        {
            ProjectUiServices project = OpenProject();
            var reference = project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData;
            // The probe sits at (80, 60), the centre of the area below.
            var probe = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(80, 60));
            probe.Name = "P1";
            reference.AddPrimitive(probe);
            // The area starts with vertex (40, 30), and three more vertices close it into a
            // rectangle from x 40 to 120 and y 30 to 90, 80 by 60 in size.
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(40, 30), 1);
            foreach (var vertex in new[] { new DoublePoint(120, 30), new DoublePoint(120, 90), new DoublePoint(40, 90) })
                reference.PolygonalAreaModifier.AddVertex(PrimitiveType.GridArea, 0, vertex);
            // The grid is rebuilt only after the last vertex, so it covers the finished polygon.
            reference.PolygonalAreaModifier.RefreshGridIfAny(PrimitiveType.GridArea);
            // The area computes its selected values: with all values, part 006's grid-area computer fails on the strain
            // rates, which its table of dependencies lacks.
            SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ComputeAllValues = false;
            return project;
        }

        /// <summary>
        /// The presenter as the program's window manager makes it: a locator over the views, the services registered
        /// in its container, the presenters initialized.
        /// </summary>
        internal T Presenter<T>(params IView[] views) where T : IInitializablePresenter
        {
            // Here the services are registered before the locator is made. PresenterLocatorTests
            // checks the reverse order.
            var container = new SingleObjectContainer<IApplicationUiServices>();
            container.Register(App);
            var locator = new PresenterLocator(null, container);
            locator.AddViews(views);
            Lazy<T> presenter = locator.CreatePresenter<T>();
            locator.InitializePresentersIfNotInitialized();
            return presenter.Value;
        }

        /// <summary>
        /// The explicit interface members return the concrete Reporter and ProjectManager, so tests
        /// use them without casts.
        /// </summary>
        internal sealed class Services : IApplicationIoServices
        {
            public IViewFactory ViewFactory { get; set; }

            public Reporter MessageReporter { get; set; }

            IMessageReporter IApplicationUiServices.MessageReporter => MessageReporter;

            public ProjectManager ProjectManager { get; set; }

            UiProjectLifetimeManagerBase IApplicationUiServices.ProjectManager => ProjectManager;

            public IIoServiceManager IoServiceManager { get; set; }

            public UiStateManager UiStateManager { get; set; }
        }

        /// <summary>
        /// Closes the open project as DomainProjectManager.CloseProject does: cameras stopped, the listener told, the
        /// project's services disposed, its ids and names free again.
        /// </summary>
        internal sealed class ProjectManager : UiProjectLifetimeManagerBase
        {
            private readonly Domain _domain;

            public ProjectManager(IMessageReporter reporter, UiStateManager states, ProjectUiServices.Factory factory, Domain domain)
                : base(reporter, states, factory)
            {
                _domain = domain;
            }

            internal ProjectDomainServices DomainProject { get; set; }

            public override void AbsoluteCloseProjectIfAny()
            {
                // With no project open, nothing is stopped or disposed.
                if (ProjectUiServices == null)
                    return;
                DomainProject.TestManager.StopAllCameras();
                ((IDomainProjectLifetimeEventListener)this).OnProjectClosing(DomainProject);
                DomainProject.Dispose();
                UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter();
                UniqueNameRegister.Instance.Reset();
            }

            public override bool LoadExistingProject(string path, bool reportSilent = false)
            {
                // reportSilent is ignored, and the result is always true. A failure inside
                // OpenProject surfaces as an exception.
                _domain.Projects.OpenProject(path);
                return true;
            }
        }

        /// <summary>
        /// Keeps what is reported; runs blocking work at once; answers Yes.
        /// </summary>
        internal sealed class Reporter : IMessageReporter
        {
            /// <summary>
            /// All three lists are written only through Add.
            /// </summary>
            public readonly List<string> Infos = new List<string>();
            public readonly List<string> Warnings = new List<string>();
            public readonly List<Exception> Errors = new List<Exception>();

            public bool SilentMode => false;

            public bool Responsive => true;

            public event EventHandler BlockingOperationStarting;

            public event EventHandler BlockingOperationFinished;

            public void RunBlockingWithReporting(Action blockingOperation, string infoMessage = null)
            {
                BlockingOperationStarting?.Invoke(this, EventArgs.Empty);
                blockingOperation();
                BlockingOperationFinished?.Invoke(this, EventArgs.Empty);
            }

            public void StartProgressAutoReporting() { }

            public void HideProgressBar() { }

            public void ReportOperationProgress(int percentage) { }

            public void ReportInfoSilent(string infoMessageForUi, string infoMessageForLog) => Add(Infos, infoMessageForUi);

            public void ReportInfo(string infoMessageForUi, string infoMessageForLog) => Add(Infos, infoMessageForUi);

            /// <summary>
            /// The loud warning keeps the UI text and the log text joined. The silent one keeps
            /// only the UI text.
            /// </summary>
            public void ReportWarning(string warningMessageForUi, string warningMessageForLog) => Add(Warnings, warningMessageForUi + warningMessageForLog);

            public void ReportWarningSilent(string warningMessageForUi, string warningMessageForLog) => Add(Warnings, warningMessageForUi);

            /// <summary>
            /// Every question gets Yes, so a flow that asks for confirmation always goes on.
            /// </summary>
            public EnhancedDialogResult ReportWarningYesNo(string warningMessageForUi, string warningMessageForLog) => EnhancedDialogResult.Yes;

            /// <summary>
            /// With no exception given, one is made from the UI message, so each reported error
            /// adds one entry.
            /// </summary>
            public void ReportError(string errorMessageForUi, string errorMessageForLog, Exception ex) => Add(Errors, ex ?? new Exception(errorMessageForUi));

            public void ReportErrorSilent(string errorMessageForUi, string errorMessageForLog, Exception ex) => Add(Errors, ex ?? new Exception(errorMessageForUi));

            /// <summary>
            /// Only the summary message is kept. The individual errors are dropped.
            /// </summary>
            public void ReportErrors(string errorMessage, IReadOnlyCollection<string> errors) => Add(Errors, new Exception(errorMessage));

            public bool ShowYesNoDialogIfNecessary<T>(string localizedMessage, T propertyObject, Expression<Func<T, bool>> doNotShowAgainProperty) => true;

            public CustomDialogResult<EnhancedDialogResult> AskYesNoQuestion(string localizedQuestion, bool displayDoNotShowAgain = false) =>
                new CustomDialogResult<EnhancedDialogResult>(EnhancedDialogResult.Yes, false);

            private static void Add<T>(List<T> list, T item)
            {
                // Each list is locked, because reports can come from worker threads while the test
                // thread reads the lists.
                lock (list)
                    list.Add(item);
            }
        }

        /// <summary>
        /// Runs UI work at once; hands out the windows registered with it.
        /// </summary>
        internal sealed class ViewFactory : IViewFactory
        {
            public readonly List<IWindowView> Windows = new List<IWindowView>();

            /// <summary>
            /// Returns the first registered window of the type. With none registered, First throws
            /// InvalidOperationException.
            /// </summary>
            public T CreateWindow<T>(WindowId indexAndGroupId) where T : class, IWindowView => Windows.OfType<T>().First();

            public T CreateStandaloneWindow<T>(WindowId id) where T : class, IWindowView => Windows.OfType<T>().First();

            public void CreateGrouppedWindows(params WindowId[] ids) { }

            public T[] GetWindowsOfType<T>() where T : class, IWindowView => Windows.OfType<T>().ToArray();

            /// <summary>
            /// The group id is ignored, and every registered window is returned.
            /// </summary>
            public IWindowView[] GetWindowsByGroupId(int groupId) => Windows.ToArray();

            public void RunOnUiThread(Action method) => method();

            public void ReleaseWindows(params WindowId[] ids) { }

            public void ChangeWindowId<T>(WindowId newId) where T : class, IWindowView { }

            public void InitializeWindows(params WindowId[] ids) { }
        }

        /// <summary>
        /// What every view of the tests shares: the members of IView, UI work run at once through its link.
        /// </summary>
        internal abstract class View : IView, IUserInterfaceLink, ICursorManager
        {
            /// <summary>
            /// Views start out enabled.
            /// </summary>
            public bool Enabled { get; set; } = true;

            public ICursorManager CursorManager => this;

            public WindowId Id { get; set; }

            /// <summary>
            /// The view is its own link. Setting Link has no effect.
            /// </summary>
            public IUserInterfaceLink Link { get => this; set { } }

            public bool VetoWindowClose { get; set; }

            public IWindowView Window => this as IWindowView;

            public bool ProcessApplicationEventsWhenClosing { get; set; }

            /// <summary>
            /// Handlers and blocking work run at once on the calling thread, with no UI thread
            /// involved.
            /// </summary>
            public void RunEventHandler(Action handler) => handler();

            public void RunBlocking(Action method) => method();

            public void SetBlockingOperationCursor() { }

            public void SetTestInProgressCursor() { }

            public void RestoreCursor() { }

            public void Reinitialize(IPresenterFactory factory) { }

            public void ReleaseResources() { }

            public void Dispose() { }
        }
    }
}
