using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.DataTypes;
using EvraRen.FlcAnalysis.Panels;
using EvraRen.FlcAnalysis.Windows;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Presenter.FlcAnalysis.Tests;
using EvraRen.Presenter.FlcAnalysis.Windows.Views;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Base.Tests;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;
using OxyPlot.Series;
using OxyPlot.WindowsForms;

namespace EvraRen.FlcAnalysis.Tests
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
            // As ApplicationDomainServices does: the testing procedures, whose specimen the measured data reads.
            var appPaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            TestingProcedureManager.Instance.Initialize(appPaths.TestingProceduresFolder, appPaths.TestingProcedureFileExtension, TestingProcedure.DefaultName);
        }

        [OneTimeTearDown]
        public void StopLicence() => RegistrationManager.DisposeInstance();
    }

    /// <summary>
    /// The main form with its panels and presenters, made as Program.Run makes them behind the licence check (the
    /// application services over the window manager, the main view created as RunApplication creates it), on a folder
    /// of two projects: P1 (50 mm, sections A and B) and P2 (20 mm, section A). The message reporter is the tests'.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MainFormTests : FlcProjectFixture
    {
        private readonly List<string> _messages = new List<string>();
        private FlcApplicationUiServices _services;
        private MainForm _form;
        private string _folder;
        private Exception _failure;

        [SetUp]
        public void StartMainForm()
        {
            _failure = null;
            _messages.Clear();
            var reporter = Substitute.For<IMessageReporter>();
            reporter.When(r => r.RunBlockingWithReporting(Arg.Any<Action>(), Arg.Any<string>())).Do(c => c.Arg<Action>()());
            reporter.When(r => r.ReportInfo(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            reporter.When(r => r.ReportWarning(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            reporter.When(r => r.ReportError(Arg.Any<string>(), Arg.Any<string>(), Arg.Any<Exception>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            // The theme, as the start's licence dialog (or the first progress dialog) picks it.
            using (var start = new Form())
                ColorSetupFactory.SetFormColorSettings(start);
            var container = new SingleObjectContainer<IApplicationUiServices>();
            var views = new WindowManager(typeof(MainForm).Assembly, container);
            _services = new FlcApplicationUiServices(views, reporter);
            container.Register(_services);
            _form = (MainForm)views.CreateWindow<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IWindowView>());

            var domain = StartDomain(10);
            _folder = NewFolder();
            MakeProject(domain, _folder, "P1", 50, 0.25, 0.2);
            MakeProject(domain, _folder, "P2", 20, 0.3);
        }

        [TearDown]
        public void StopMainForm()
        {
            _form.Dispose();
            _services.Dispose();
        }

        private T Find<T>(string name) where T : Control => UserAtTheScreen.Find<T>(_form, name);

        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        /// <summary>
        /// The user's first steps: the folder analysed as Program's OnMainFormShown analyses it, then P1 opened as a
        /// click in the measurements list opens it (Next: the first project).
        /// </summary>
        private UserAtTheScreen WithP1Open() => new UserAtTheScreen()
            .Then<MainForm>(Step(form => form.AnalyseProjectDataInFolder(_folder)))
            .Then<MainForm>(Step(form => Find<Button>("_nextBtn").PerformClick()));

        /// <summary>
        /// Shows the main form until the user's last step closes it, or a step fails.
        /// </summary>
        private void Run(UserAtTheScreen user)
        {
            using (user)
            using (var guard = new System.Windows.Forms.Timer { Interval = 30000 })
            {
                // A window that never comes fails the test instead of holding the run: its windows are closed.
                guard.Tick += (s, e) =>
                {
                    _failure = _failure ?? new TimeoutException("The user's steps did not end.");
                    Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(open => open.Close());
                };
                guard.Start();
                _form.ShowDialog();
                Assert.That(_failure, Is.Null, _failure?.ToString());
                Assert.That(user.Done, Is.True);
            }
        }

        /// <summary>
        /// A step of the user at the main form; a step that fails closes it.
        /// </summary>
        private Action<MainForm> Step(Action<MainForm> act) => form =>
        {
            try
            {
                act(form);
            }
            catch (Exception e)
            {
                _failure = _failure ?? e;
                form.Close();
            }
        };

        [Test]
        public void ChangeWorkingFolder_AnalysesItAndListsItsProjects()
        {
            string[] listed = null;

            Run(new UserAtTheScreen()
                .Then<MainForm>(Step(form =>
                {
                    // The user browses to the folder in the dialog that the button opens.
                    Field<FolderBrowserDialog>(form, "_folderBrowserDialog").SelectedPath = _folder;
                    Field<ToolStripButton>(form, "_changeWorkingDir").PerformClick();
                }))
                .Then<Form>(dialog => dialog.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick())
                .Then<MainForm>(Step(form =>
                {
                    listed = Nodes(Find<TreeView>("_projectTreeView"));
                    form.Close();
                })));

            Assert.That(listed, Is.EqualTo(new[] { "P1", "  Geometry [mm]: 50", "  Sections: 2", "P2", "  Geometry [mm]: 20", "  Sections: 1" }));
            Assert.That(_messages, Is.EqualTo(new[] { "Summarization info:" + Environment.NewLine + Environment.NewLine + "2 projects found." }));
        }

        [Test]
        public void SectionEditor_DrawsTheCrackLineSetsSectionsAndGeometryAndStepsFrames()
        {
            var seen = new List<string>();
            string State() => string.Join(" ", new[] { "_sectionCount", "_markedFrameBtn", "_nextFrameBtn" }.Select(name => Find<Control>(name).Enabled)) +
                              " " + Find<NumericUpDown>("_geometry").Value + " " + Find<Label>("_averageSegmentCount").Text;

            Run(WithP1Open()
                .Then<MainForm>(Step(form =>
                {
                    seen.Add(State());
                    // The crack line, clicked at its start and at its end.
                    Find<CheckBox>("_enterCrackLine").Checked = true;
                    var canvas = Find<Control>("_openGLCanvas");
                    foreach (var (handler, x, y) in new[] { ("OnMouseDown", 60, 50), ("OnMouseUp", 60, 50), ("OnMouseMove", 120, 90), ("OnMouseDown", 120, 90), ("OnMouseUp", 120, 90) })
                        Mouse(canvas, handler, x, y);
                    seen.Add(State());
                    Find<NumericUpDown>("_sectionCount").Value = 5;
                    Find<NumericUpDown>("_sectionSpacing").Value = 1.5m;
                    Find<NumericUpDown>("_geometry").Value = 30;
                    Find<Button>("_nextFrameBtn").PerformClick();
                    seen.Add(State());
                    Find<Button>("_markedFrameBtn").PerformClick();
                    seen.Add(State());
                    seen.AddRange(Nodes(Find<TreeView>("_projectTreeView")).Take(3));
                    form.Close();
                })));

            // Sections are set across a crack line: their count waits for it. Frames 0..2, marked 1.
            Assert.That(seen, Is.EqualTo(new[] { "False False True 50 48", "True False True 50 48", "True True False 30 48", "True False True 30 48",
                "P1 *", "  Geometry [mm]: 30", "  Sections: 2" }));
            var stored = ObjectSerializer<FlcStorage>.DeserializeFromFile(new ProjectFilePaths(Path.Combine(_folder, "P1.mpr")).FlcXmlFilePath);
            Assert.That(stored.CrackLine.IsValid, Is.True);
            Assert.That(new[] { stored.SectionParameters.Count, stored.SectionParameters.SpacingMm, stored.GeometryMm }, Is.EqualTo(new[] { 5, 1.5, 30 }));
            Assert.That(_messages.Skip(1), Is.Empty);
        }

        [Test]
        public void SectionGraph_ShowsTheStrainsOfTheChosenSectionAndTheCrack()
        {
            var peaks = new List<double>();
            var crack = new List<string>();

            Run(WithP1Open()
                .Then<MainForm>(Step(form =>
                {
                    var graph = Plot("_sectionGraphPanel");
                    peaks.Add(graph.Series.OfType<LineSeries>().First().Points.Max(point => point.Y));
                    crack.AddRange(graph.Series.OfType<ScatterSeries>().Where(series => series.MarkerFill.R == 255).Select(series => $"{series.Points[0].X:0.###}"));
                    var sections = Find<ComboBox>("_selectionCmb");
                    crack.AddRange(sections.Items.Cast<string>());
                    sections.SelectedIndex = 1;
                    peaks.Add(graph.Series.OfType<LineSeries>().First().Points.Max(point => point.Y));
                    form.Close();
                })));

            // The measured strains peak above the FLC point (the neck's bump of 0.15).
            Assert.That(peaks, Is.EqualTo(new[] { 0.4, 0.35 }).Within(1e-9));
            // The crack on both fitted curves, at 12 mm.
            Assert.That(crack, Is.EqualTo(new[] { "12", "12", "Section A", "Section B" }));
        }

        [Test]
        public void FlcGraph_ShowsEachSectionAndTheCurveOfTheGeometries()
        {
            string[] points = null, curve = null, axes = null;

            Run(WithP1Open()
                .Then<MainForm>(Step(form =>
                {
                    var graph = Plot("_flcGraphPanel");
                    points = graph.Series.OfType<ScatterSeries>().Where(series => series.Points[0].Tag is string name && name.StartsWith("P"))
                        .Select(series => $"{series.Points[0].Tag} {series.Points[0].X:0.###} {series.Points[0].Y:0.###} {series.Points[0].Size} {series.MarkerFill.R},{series.MarkerFill.B}").ToArray();
                    curve = graph.Series.OfType<LineSeries>().Single().Points.Select(point => $"{point.X:0.####} {point.Y:0.####}").ToArray();
                    axes = graph.Axes.Select(axis => axis.Title).ToArray();
                    form.Close();
                })));

            // P1 is open: its sections in red; the points averaged per geometry are tagged with their sections' projects.
            Assert.That(points, Is.EquivalentTo(new[] { "P1 -0.125 0.25 6 255,0", "P1 -0.1 0.2 6 255,0", "P2 -0.15 0.3 3 0,255",
                "P1,P1 -0.113 0.225 5 51,44", "P2 -0.15 0.3 5 51,44" }));
            Assert.That(curve, Is.EqualTo(new[] { "-0.15 0.3", "-0.1125 0.225" }));
            Assert.That(axes, Is.EquivalentTo(new[] { "Minor strain [%]", "Major strain [%]" }));
        }

        [Test]
        public void Export_WritesTheCsvOfTheAnalysis()
        {
            string file = Path.Combine(NewFolder(), "flc.csv");

            Run(new UserAtTheScreen()
                .Then<MainForm>(Step(form => form.AnalyseProjectDataInFolder(_folder)))
                .Then<MainForm>(Step(form => Field<ToolStripButton>(form, "_export").PerformClick()))
                .ThenChooseFile(file)
                .Then<MainForm>(Step(form => form.Close())));

            var formatter = new CsvFormatter();
            var rows = File.ReadAllLines(file).Select(line => formatter.Split(line).ToArray()).ToArray();
            Assert.That(rows.Skip(1).Select(row => string.Join(" ", row.Skip(10))), Is.EqualTo(new[] { "50 P1 A", "50 P1 B", "20 P2 A" }));
            Assert.That(_messages.Last(), Is.EqualTo(PresenterBaseStrings.dataExportedInfo));
        }

        [Test]
        public void SaveGraphAs_WritesThePictureOfTheShownGraph()
        {
            string file = Path.Combine(NewFolder(), "flc.png");

            Run(new UserAtTheScreen()
                .Then<MainForm>(Step(form =>
                {
                    form.AnalyseProjectDataInFolder(_folder);
                    Find<TabControl>("_tabControl").SelectedIndex = 2;
                }))
                // The user's click on the item raises its menu's ItemClicked (Mono's PerformClick raises only the item's Click).
                .Then<MainForm>(Step(form =>
                {
                    var menu = PlotOf("_flcGraphPanel").ContextMenuStrip;
                    typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[]
                        { new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(item => item.Tag.ToString() == "SaveGraphAs")) });
                }))
                .ThenChooseFile(file)
                // The picture's size and background, as the chart asks for them.
                .Then<Form>(dialog => dialog.AcceptButton.PerformClick())
                .Then<MainForm>(Step(form => form.Close())));

            using (var picture = new System.Drawing.Bitmap(file))
                Assert.That(picture.Width, Is.GreaterThan(100));
        }

        private System.Windows.Forms.Control PlotOf(string panel) => _form.Controls.Find(panel, true).Single();

        private OxyPlot.PlotModel Plot(string panel) =>
            PlotOf(panel).Controls.Find("_graph", true).Single().Controls.OfType<PlotView>().Single().Model;

        /// <summary>
        /// The user's mouse over a control, in its own coordinates.
        /// </summary>
        private static void Mouse(Control control, string handler, int x, int y) =>
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

        private static string[] Nodes(TreeView tree) =>
            tree.Nodes.Cast<TreeNode>().SelectMany(node => new[] { node.Text + (node.StateImageIndex == 0 ? " *" : "") }
                .Concat(node.Nodes.Cast<TreeNode>().Select(child => "  " + child.Text))).ToArray();
    }
}
