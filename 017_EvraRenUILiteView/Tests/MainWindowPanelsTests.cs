using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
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
using EvraRen.Presenter.LiteView.Services;
using EvraRen.Presenter.LiteView.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Panels;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.LiteView.Panels;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.UI.LiteView.Tests
{
    /// <summary>
    /// As the program starts: the licence manager without a licence and the settings in the locator.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        private class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(99, 96);
        }

        [OneTimeSetUp]
        public void StartLicenceAndSettings()
        {
            RegistrationManager.CreateInstance(new FixedVersion());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new SystemSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());
        }

        [OneTimeTearDown]
        public void StopLicence() => RegistrationManager.DisposeInstance();
    }

    /// <summary>
    /// The main window's panels with their presenters, made as Program.Run makes them behind the licence check (the
    /// application services over the window manager, with the program's I/O services; the main view created as
    /// RunApplication creates it). MainWindow itself cannot be made without a licence: its merged canvas panel reads the
    /// current licence's designation in its constructor. The panels stand here in a main window of the tests, set as
    /// MainWindow's designer sets them. Without a licence the program's device factory switches its cameras off: the UI
    /// project manager opens the presets through the domain of part 006's fixture over the project's fake camera.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MainWindowPanelsTests : DomainFixture
    {
        /// <summary>The main window of the tests: MainWindow's panels but the merged canvas.</summary>
        private sealed class PanelsWindow : Form, IApplicationMainWindowView
        {
            public PanelsWindow()
            {
                Size = new Size(600, 500);
                var io = new IoServicesPanel { ButtonsVisible = false, EditationEnabled = false, TitleVisible = false, Dock = DockStyle.Bottom };
                Controls.AddRange(new Control[] { new LiteResultsDisplay { Dock = DockStyle.Fill }, io, new PresetControl { Dock = DockStyle.Top } });
            }

            private ICursorManager _cursorManager;

            public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

            public WindowId Id { get; set; }

            public IUserInterfaceLink Link { get; set; }

            public bool VetoWindowClose { get; set; }

            public void Reinitialize(IPresenterFactory factory)
            {
            }

            public void ReleaseResources()
            {
            }

            public bool CanClose() => true;

            public void ShowPresetsInFolderAndOpenFirst(string folderPath) => throw new NotSupportedException("MainWindow's own.");
        }

        /// <summary>Hands on to the UI project manager what the domain tells of its projects, keeping the open one.</summary>
        private sealed class OpenedProject : IDomainProjectLifetimeEventListener
        {
            private readonly IDomainProjectLifetimeEventListener _next;

            public OpenedProject(IDomainProjectLifetimeEventListener next) => _next = next;

            public ProjectDomainServices Current { get; private set; }

            public void OnProjectOpened(ProjectDomainServices services)
            {
                Current = services;
                _next.OnProjectOpened(services);
            }

            public void OnProjectClosing(ProjectDomainServices services)
            {
                _next.OnProjectClosing(services);
                Current = null;
            }
        }

        private readonly List<string> _messages = new List<string>();
        private OpenedProject _opened;
        private LiteViewApplicationUiServices _services;
        private PanelsWindow _window;
        private Domain _domain;
        private string _folder;

        [SetUp]
        public void StartMainWindow()
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (var first = new Form())
                ColorSetupFactory.SetFormColorSettings(first);
            _messages.Clear();
            var reporter = Substitute.For<IMessageReporter>();
            reporter.Responsive.Returns(true);
            reporter.When(r => r.RunBlockingWithReporting(Arg.Any<Action>(), Arg.Any<string>())).Do(c => c.Arg<Action>()());
            reporter.When(r => r.ReportInfo(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            reporter.When(r => r.ReportWarning(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            reporter.When(r => r.ReportError(Arg.Any<string>(), Arg.Any<string>(), Arg.Any<Exception>())).Do(c => _messages.Add(c.ArgAt<string>(0) + ": " + c.Arg<Exception>()));

            // The program's I/O services (Settings.IOServiceParameters): one digital output.
            var io = new IOServiceParameters();
            io.ServiceParametersList.Add(new DigitalOutputServiceParameters { ServiceId = 7 });
            var container = new SingleObjectContainer<IApplicationUiServices>();
            var views = new WindowManager(typeof(PanelsWindow).Assembly, container);
            _services = new LiteViewApplicationUiServices(views, reporter, io);
            container.Register(_services);
            _window = (PanelsWindow)views.CreateWindow<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IWindowView>());

            // The UI project manager's domain project manager: the fixture's, over the fake camera.
            _domain = StartDomain(10, SaveImages(Speckle(), Speckle(1), Speckle(2)));
            typeof(LiveUiProjectManagerBase).GetField("<ReadOnlyProjectManager>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(_services.ProjectManager, _domain.Projects);
            _opened = new OpenedProject(_services.ProjectManager);
            _domain.Projects.RegisterListener(_opened);
            _folder = NewFolder();
            WritePreset("A");
            WritePreset("B");
            _window.Show();
            Application.DoEvents();
        }

        [TearDown]
        public void StopMainWindow()
        {
            _services.ProjectManager.AbsoluteCloseProjectIfAny();
            _window.Dispose();
            _services.Dispose();
        }

        /// <summary>
        /// A preset: a project of one scene over the fake camera, written as DomainProjectManager's SaveProject writes
        /// it (which reads the licence).
        /// </summary>
        private void WritePreset(string name)
        {
            string path = Path.Combine(_folder, name + ".mpr");
            using (var project = _domain.Create(path, SceneGroupConfigType.Mono))
            {
                string xml = Path.GetTempFileName();
                ObjectSerializer<ProjectStorage>.Serialize(xml, project.ProjectStorage, false);
                using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                    zip.CreateEntryFromFile(xml, name + ".xml");
                File.Delete(xml);
            }
            UniqueNameRegister.Instance.Reset();
        }

        private T Find<T>(string name) where T : Control => (T)_window.Controls.Find(name, true).Single();

        private string OpenPreset => _services.ProjectManager.ProjectUiServices?.ProjectStorage.FilePaths.ProjectFilePath;

        private static void WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.That(DateTime.Now, Is.LessThan(end), "Timed out.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The presets of the folder listed and the first one opened, as MainWindow's ShowPresetsInFolderAndOpenFirst
        /// does for the folder given to the launcher.
        /// </summary>
        private PresetControl OpenFirstPreset()
        {
            var presets = _window.Controls.OfType<PresetControl>().Single();
            presets.ShowPresetsInFolder(_folder);
            presets.LoadSelectedPreset();
            return presets;
        }

        [Test]
        public void PresetControl_LoadsThePresetsOfTheFolderAndStartsAndStopsTheTest()
        {
            OpenFirstPreset();
            var presets = Find<ComboBox>("_presets");
            Assert.That(presets.Items.Cast<object>().Select(item => item.ToString()), Is.EqualTo(new[] { "A", "B" }));
            Assert.That(OpenPreset, Is.EqualTo(Path.Combine(_folder, "A.mpr")));

            // The user picks the other preset.
            presets.SelectedIndex = 1;
            Assert.That(OpenPreset, Is.EqualTo(Path.Combine(_folder, "B.mpr")));
            Assert.That(presets.SelectedIndex, Is.EqualTo(1));

            // The licence check refuses the start; the test is then started below it, as the check would let it.
            var start = Find<CheckBox>("_start");
            start.Checked = true;
            Assert.That(_messages, Has.Member(PresenterBaseStrings.runTestIsNotSupportedWarning));
            var test = _opened.Current.TestManager;
            Assert.That(test.LiveTestRunning, Is.False);
            test.StartLiveTest(false, false);
            WaitUntil(() => test.LiveTestRunning && !presets.Enabled && start.Text == UIBaseResources.stop);

            start.Checked = false;
            WaitUntil(() => !test.LiveTestRunning && presets.Enabled && start.Text == UIBaseResources.start);
        }

        [Test]
        public void ResultsDisplay_ShowsTheValuesOfTheRunningTest()
        {
            OpenFirstPreset();
            var probe = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] { new DoublePoint(80, 60) });
            probe.Name = "P1";
            _opened.Current.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.AddPrimitive(probe);
            var item = Find<FlowLayoutPanel>("_panel").Controls.Cast<ScrollableResultItem>().Single();
            var value = item.Controls.Find("_textBox", true).Single();
            Assert.That(item.Title, Is.EqualTo("P1 - Displacement Euclidean [mm]"));
            Assert.That(value.Text, Is.Empty);

            // The fake camera replays the speckle moved by 0, 1 and 2 pixels.
            _opened.Current.TestManager.StartLiveTest(false, false);
            WaitUntil(() => value.Text == "1.0000" || value.Text == "2.0000");
            _opened.Current.TestManager.StopLiveTest(false, false);
            WaitUntil(() => Find<ComboBox>("_presets").Enabled);
        }

        [Test]
        public void IoServicesPanel_ListsTheProgramsServicesWhichAnyButtonSelects()
        {
            var list = Find<ListBox>("_serviceListBox");
            Assert.That(list.Items.Cast<IService>().Select(service => service.Id), Is.EqualTo(new[] { 7 }));

            // Without editing, the left button selects too.
            list.SelectedIndex = -1;
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            Assert.That(list.SelectedIndex, Is.EqualTo(0));
        }
    }
}
