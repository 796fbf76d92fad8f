using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Domain.Tests;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Windows;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The licence manager starts without a licence: the tests drive what its check guards.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        private class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(99, 96);
        }

        [OneTimeSetUp]
        public void StartLicenceManager() => RegistrationManager.CreateInstance(new FixedVersion());

        [OneTimeTearDown]
        public void StopLicenceManager() => RegistrationManager.DisposeInstance();
    }

    /// <summary>
    /// The program as Program.Run joins it behind the licence check: the settings in the locator, the application
    /// services over the window manager of this assembly's forms; the reporter's messages are collected.
    /// </summary>
    [Apartment(ApartmentState.STA)]
    public abstract class UiFixture : DomainFixture
    {
        protected readonly List<string> Messages = new List<string>();
        protected EvraRenApplicationUiServices Services;
        protected IViewFactory Windows;

        [SetUp]
        public void StartApplication()
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();
            // As on the program's UI thread (Application.Run): background work reports back to this thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var system = new SystemSettings();
            system.DebuggingParameters.DoNotAutoSaveProjects = true;
            SettingsLocator.Instance.RegisterSettingsWithHistory(system);
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());

            // The first window that the program themes picks the colour theme of the settings (the built-in themes
            // of the edition); the windows made later take it.
            using (var first = new Form())
                ColorSetupFactory.SetFormColorSettings(first);

            Messages.Clear();
            var reporter = Substitute.For<IMessageReporter>();
            reporter.When(r => r.RunBlockingWithReporting(Arg.Any<Action>(), Arg.Any<string>())).Do(c => c.Arg<Action>()());
            reporter.When(r => r.ReportWarning(Arg.Any<string>(), Arg.Any<string>())).Do(c => Messages.Add(c.ArgAt<string>(0)));
            reporter.When(r => r.ReportError(Arg.Any<string>(), Arg.Any<string>(), Arg.Any<Exception>()))
                .Do(c => Messages.Add(c.ArgAt<string>(0) + ": " + c.Arg<Exception>()));

            var container = new SingleObjectContainer<IApplicationUiServices>();
            Windows = new WindowManager(typeof(MainForm).Assembly, container);
            Services = Track(new EvraRenApplicationUiServices(Windows, reporter, TestersExe, new IOServiceParameters()));
            container.Register(Services);
        }

        [TearDown]
        public void CloseWindows()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Close();
        }

        /// <summary>
        /// Opens the domain's project in the program's project manager, as DomainProjectManager tells it after it
        /// has saved, and closes it there when the test ends.
        /// </summary>
        internal ProjectUiServices OpenInUi(ProjectDomainServices project)
        {
            var listener = (IDomainProjectLifetimeEventListener)Services.ProjectManager;
            listener.OnProjectOpened(project);
            Track(new Disposer(() => listener.OnProjectClosing(project)));
            return ((UiProjectLifetimeManagerBase)Services.ProjectManager).ProjectUiServices;
        }

        /// <summary>
        /// The presenter of the fake canvas of <see cref="ShowMonoScene"/>, which the canvas's buttons call.
        /// </summary>
        internal Lazy<GLCanvasWithToolsPresenter> CanvasPresenter;

        /// <summary>
        /// Shows the window of the project's mono scene as the project manager has WindowManager make the scene's
        /// group (the scene window, then its camera window on the group's locator), with a fake canvas in place of
        /// the camera window's, which reads the licence: the fake creates the canvas presenter as the canvas does.
        /// </summary>
        internal Form ShowMonoScene(out IGLCanvasWithToolsView canvas)
        {
            var container = new SingleObjectContainer<IApplicationUiServices>();
            container.Register(Services);
            var form = new MonoSceneForm();
            var link = new WindowLink(new WindowId(typeof(IMonoSceneView), 0, 1, false, ProjectType.Measurement, SceneGroupConfigType.Mono, 0), form);
            canvas = Substitute.For<IGLCanvasWithToolsView>();
            canvas.Id = new WindowId(typeof(ICameraView), 0, 1, false, ProjectType.Measurement, SceneGroupConfigType.Mono, 0);
            canvas.When(c => c.Reinitialize(Arg.Any<IPresenterFactory>())).Do(c => CanvasPresenter = c.Arg<IPresenterFactory>()
                .CreatePresenter<GLCanvasWithToolsMonoPresenter, GLCanvasWithToolsPresenter>());
            var locator = new PresenterLocator(null, container);
            locator.AddViews(link.Views);
            locator.AddViews(new IView[] { canvas });
            link.Initialize(locator);
            locator.SetRequiredView(canvas);
            canvas.Reinitialize(locator);
            locator.SetRequiredView(null);
            ((WindowManager)Windows).Links.Add(link);
            var main = new MainWindowPlace();
            ((WindowManager)Windows).Links.Add(new WindowLink(WindowId.CreateDefaultByType<ICommonApplicationMainView>(), main));
            form.Show();
            return form;
        }

        /// <summary>
        /// Shows the panel in the main window's place, linked as WindowManager links a window: the panel's presenter is
        /// made with the link and initialised when the window loads.
        /// </summary>
        internal void ShowInMainWindowPlace(Control panel)
        {
            var container = new SingleObjectContainer<IApplicationUiServices>();
            container.Register(Services);
            var main = new MainWindowPlace();
            main.Controls.Add(panel);
            var link = new WindowLink(WindowId.CreateDefaultByType<ICommonApplicationMainView>(), main);
            var locator = new PresenterLocator(null, container);
            locator.AddViews(link.Views);
            link.Initialize(locator);
            ((WindowManager)Windows).Links.Add(link);
            main.Show();
        }

        /// <summary>
        /// The main window's place in the window manager (MainForm reads the licence): it runs what the presenters
        /// hand to the UI thread.
        /// </summary>
        private sealed class MainWindowPlace : Form, ICommonApplicationMainView
        {
            public ICursorManager CursorManager => null;
            public WindowId Id { get; set; }
            public IUserInterfaceLink Link { get; set; }
            public bool VetoWindowClose { get; set; }
            public void Reinitialize(IPresenterFactory factory) { }
            public void ReleaseResources() { }
            public bool CanClose() => true;
        }

        private sealed class Disposer : IDisposable
        {
            private readonly Action _dispose;
            public Disposer(Action dispose) => _dispose = dispose;
            public void Dispose() => _dispose();
        }

        /// <summary>
        /// Pumps the window messages until the condition holds.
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
    }
}

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The user at the screen: acts once on the first visible form of the given type that a modal call opens.
    /// </summary>
    internal static class User
    {
        public static readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

        public static void At<TForm>(System.Action<TForm> act, System.Func<TForm, bool> which = null) where TForm : System.Windows.Forms.Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = System.Windows.Forms.Application.OpenForms.OfType<TForm>().LastOrDefault(f => f.Visible && (which == null || which(f)));
                if (form == null)
                    return;
                timer.Dispose();
                form.BeginInvoke(new System.Action(() =>
                {
                    try
                    {
                        act(form);
                    }
                    catch (System.Exception e)
                    {
                        // The test then fails on what the user met instead of waiting for the dialog.
                        Errors.Add(e.ToString());
                        form.Close();
                    }
                }));
            };
            timer.Start();
        }

        /// <summary>
        /// Closes every message box that appears until the returned timer is disposed; their texts are collected.
        /// </summary>
        public static System.IDisposable ClosingMessageBoxes(System.Collections.Generic.List<string> texts)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                             .Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    // Mono's message box keeps its text in this field.
                    var text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    texts.Add(box.Text + ": " + text?.GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            return timer;
        }

        public static System.Collections.Generic.IEnumerable<T> All<T>(System.Windows.Forms.Control parent) where T : System.Windows.Forms.Control =>
            parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(All<T>(c)));

        /// <summary>
        /// Chooses the file in the file dialog that is open (Mono's own dialog): types its path and accepts it.
        /// </summary>
        public static void ChoosesFile(string path) => At<System.Windows.Forms.Form>(dialog =>
        {
            var nameLabel = All<System.Windows.Forms.Label>(dialog).First(label => label.Text == "File name:");
            All<System.Windows.Forms.ComboBox>(dialog).First(box => System.Math.Abs(box.Top - nameLabel.Top) < 10).Text = path;
            All<System.Windows.Forms.Button>(dialog).First(button => button.Text == "Open" || button.Text == "Save").PerformClick();
        }, form => form.GetType().Name == "DialogForm");

        public static T Find<T>(System.Windows.Forms.Control parent, string name) where T : System.Windows.Forms.Control =>
            (T)parent.Controls.Find(name, true).Single();
    }
}
