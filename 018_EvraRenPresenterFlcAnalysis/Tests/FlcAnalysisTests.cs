/*
 * Runs the FLC Analysis presenters against substitute views and checks what each presenter tells
 * its view. A namespace-wide setup creates the licence manager and registers the settings once.
 * Before each test, a locator creates the four presenters over the application services, with a
 * reporter that records warnings and information messages. Each test then analyses a folder of
 * projects, built through the fixture's domain, through the main presenter and checks the calls
 * that reach the measurements, section editor, section graph and main views. The messages list,
 * the substitutes and the presenters are remade for every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using EvraRen.Domain;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Tests;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.FlcAnalysis.Panels;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Presenter.FlcAnalysis.Windows;
using EvraRen.Presenter.FlcAnalysis.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.FlcAnalysis.Tests
{
    /// <summary>
    /// As the program starts: the licence manager without a licence and the settings in the locator.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        /// <summary>
        /// Gives the registration manager a fixed version of 99.96.
        /// </summary>
        private class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(99, 96);
        }

        /// <summary>
        /// A SetUpFixture's one-time setup runs once before all fixtures of its namespace.
        /// </summary>
        [OneTimeSetUp]
        public void StartLicenceAndSettings()
        {
            RegistrationManager.CreateInstance(new FixedVersion());
            // Three settings objects are registered with history and HiddenSettings without it.
            SettingsLocator.Instance.RegisterSettingsWithHistory(new SystemSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());
        }

        /// <summary>
        /// Disposes the registration manager's single instance after every test of the namespace
        /// has run.
        /// </summary>
        [OneTimeTearDown]
        public void StopLicence() => RegistrationManager.DisposeInstance();
    }

    /// <summary>
    /// The FLC Analysis presenters over the application services as 002's Program makes them, with fake views, behind
    /// the licence check (no licence is made). The analysed folder holds projects imported from images drawn by the
    /// test, with a grid area whose strains at the time slice mark the test sets, written as the domain writes them.
    /// </summary>
    [TestFixture]
    public class FlcAnalysisTests : FlcProjectFixture
    {
        /// <summary>
        /// Collects the text of every warning and information message, which lets tests assert that
        /// a run was silent or reported one thing.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        private IMessageReporter _reporter;
        private FlcApplicationUiServices _services;
        private IApplicationMainWindowView _main;
        private IMeasurementsView _measurements;
        private ISectionEditorView _editor;
        private ISectionGraphView _graph;
        private PresenterLocator _locator;
        private object[] _presenters;

        /// <summary>
        /// Reads the same string resources that the FLC presenters report from, so the expected
        /// texts match in any culture.
        /// </summary>
        private static readonly ResourceManager FlcStrings =
            new ResourceManager("EvraRen.Presenter.FlcAnalysis.Properties.Resources", typeof(FlcAnalysisUiProjectManager).Assembly);

        [SetUp]
        public void StartApplication()
        {
            _messages.Clear();
            _reporter = Substitute.For<IMessageReporter>();
            // The reporter and the view factory run the given action at once on the calling
            // thread. This way an analysis has finished, and its view calls have happened, before
            // the next line of a test.
            _reporter.When(r => r.RunBlockingWithReporting(Arg.Any<Action>(), Arg.Any<string>())).Do(c => c.Arg<Action>()());
            // Only warnings and information messages are recorded, because ReportError is not set
            // up.
            _reporter.When(r => r.ReportWarning(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            _reporter.When(r => r.ReportInfo(Arg.Any<string>(), Arg.Any<string>())).Do(c => _messages.Add(c.ArgAt<string>(0)));
            var views = Substitute.For<IViewFactory>();
            views.When(v => v.RunOnUiThread(Arg.Any<Action>())).Do(c => c.Arg<Action>()());
            _services = new FlcApplicationUiServices(views, _reporter);

            _main = Substitute.For<IApplicationMainWindowView>();
            _measurements = Substitute.For<IMeasurementsView>();
            _editor = Substitute.For<ISectionEditorView>();
            _graph = Substitute.For<ISectionGraphView>();
            var container = new SingleObjectContainer<IApplicationUiServices>();
            container.Register(_services);
            // The four substitute views are registered so that each presenter the locator creates
            // is bound to its view.
            _locator = new PresenterLocator(null, container);
            _locator.AddViews(new IView[] { _main, _measurements, _editor, _graph });
            // As the main form and its panels create them, then show.
            _presenters = new object[]
            {
                _locator.CreatePresenter<MainPresenter>(), _locator.CreatePresenter<MeasurementsPresenter>(),
                _locator.CreatePresenter<SectionEditorPresenter>(), _locator.CreatePresenter<SectionGraphPresenter>(),
            };
            // Presenters are initialised only after all four exist, as the main form and its
            // panels do it.
            _locator.InitializePresentersIfNotInitialized();
        }

        [TearDown]
        public void StopApplication()
        {
            // Presenters are released before the services they use are disposed.
            _locator.ReleasePresentersIfInitialized();
            _services.Dispose();
        }

        /// <summary>
        /// CreatePresenter returns Lazy wrappers, as the OfType filter shows, so Value yields the
        /// presenter. Single fails if there is no presenter of that type or more than one.
        /// </summary>
        private T Presenter<T>() => _presenters.OfType<Lazy<T>>().Single().Value;

        /// <summary>
        /// P1 (50 mm, sections A and B) and P2 (20 mm, section A) analysed through the main presenter.
        /// </summary>
        private string AnalyseTwoProjects()
        {
            // The number passed is the same one used in the other tests' StartDomain calls.
            var domain = StartDomain(10);
            string folder = NewFolder();
            // Each value after the geometry adds one section, which is why the rows expect 2
            // sections for P1 and 1 for P2.
            MakeProject(domain, folder, "P1", 50, 0.25, 0.2);
            MakeProject(domain, folder, "P2", 20, 0.3);
            Presenter<MainPresenter>().AnalyseProjectData(folder);
            return folder;
        }

        /// <summary>
        /// Turns a measurements row into text such as "P1 50 2", meaning project, geometry in mm
        /// and section count.
        /// </summary>
        private static IEnumerable<string> Rows(IEnumerable<FlcMeasurementData> rows) => rows.Select(r => $"{r.ProjectName} {r.GeometryMm} {r.SectionCount}");

        [Test]
        public void AnalysisFillsTheMeasurementsList()
        {
            var list = new List<IEnumerable<FlcMeasurementData>>();
            // The list is copied at each call, so later changes to the analysis do not alter what
            // was captured.
            _measurements.When(v => v.ShowProjectInfo(Arg.Any<IEnumerable<FlcMeasurementData>>(), Arg.Any<string>()))
                .Do(c => list.Add(c.Arg<IEnumerable<FlcMeasurementData>>().ToList()));

            AnalyseTwoProjects();

            // Two projects were analysed and no message was reported.
            _main.Received().ShowAggregatedDataInfo(2);
            Assert.That(Rows(list.Single()), Is.EqualTo(new[] { "P1 50 2", "P2 20 1" }));
            Assert.That(_messages, Is.Empty);
        }

        [Test]
        public void SectionEditorSetsSectionsAndGeometryAndStepsFrames()
        {
            string folder = AnalyseTwoProjects();
            var editor = Presenter<SectionEditorPresenter>();
            var measurements = Presenter<MeasurementsPresenter>();

            // Selecting P1 must enable the editor and load that project's geometry, segment count,
            // area data and frame.
            Assert.That(measurements.ChangeSelectedProject("P1"), Is.True);
            _measurements.Received().SelectProject("P1");
            _editor.Received().EnableUi(true);
            _editor.Received().SetGeometryMm(50);
            _editor.Received().SetAverageSegmentCount(SectionLength - 1);
            _editor.Received().DisplayAreaData(Arg.Any<uint[]>(), Arg.Any<ReferenceTrackedData>(), Arg.Is<ImageTrackedData>(d => d != null));
            // The marked frame (1 of 0..2), then the next one, which is the last.
            _editor.Received().DisplaySceneImage(Arg.Is<CameraFrameData>(f => f != null), true, false);
            editor.AdvanceToNextFrame();
            _editor.Received().DisplaySceneImage(Arg.Is<CameraFrameData>(f => f != null), false, true);

            // Each edit is stored in the project's FLC file and committed to the analysis.
            var list = new List<IEnumerable<FlcMeasurementData>>();
            _measurements.When(v => v.ShowProjectInfo(Arg.Any<IEnumerable<FlcMeasurementData>>(), Arg.Any<string>()))
                .Do(c => list.Add(c.Arg<IEnumerable<FlcMeasurementData>>().ToList()));
            // After three edits, the last list shows the new geometry of 30. Its section count is
            // still 2, because that column counts sections A and B, not SetSectionCount.
            editor.SetSectionCount(5);
            editor.SetSectionSpacingMm(1.5);
            editor.SetGeometryMm(30);
            Assert.That(Rows(list.Last()), Is.EqualTo(new[] { "P1 30 2", "P2 20 1" }));
            _measurements.Received().ShowProjectInfo(Arg.Any<IEnumerable<FlcMeasurementData>>(), "P1");
            // The edits are read back from P1's FLC XML file to prove that each one was written to
            // disk.
            var stored = ObjectSerializer<FlcStorage>.DeserializeFromFile(new ProjectFilePaths(Path.Combine(folder, "P1.mpr")).FlcXmlFilePath);
            Assert.That(new[] { stored.SectionParameters.Count, stored.SectionParameters.SpacingMm, stored.GeometryMm }, Is.EqualTo(new[] { 5, 1.5, 30 }));

            // Closing the project disables the editor and clears the selection in the measurements
            // view.
            measurements.CloseSelectedProject();
            _editor.Received().EnableUi(false);
            _measurements.Received().SelectProject(null);
        }

        [Test]
        public void SectionGraphShowsTheStrainsAndTheirFitAcrossTheSection()
        {
            AnalyseTwoProjects();

            Presenter<MeasurementsPresenter>().ChangeSelectedProject("P1");

            // Each section of P1 becomes one choice in the graph's selection list.
            _graph.Received().SetSelectionItems(Arg.Is<IList<string>>(items => items.SequenceEqual(new[] { "Section A", "Section B" })));
            // The measured E1 values across section A must equal the fixture's Necked profile for
            // a peak of 0.25.
            _graph.Received().AddSeries(Arg.Is<string>(s => s.EndsWith(GraphDataValueType.StrainE1.GetDescription())), Arg.Any<IReadOnlyList<double?>>(),
                Arg.Is<IReadOnlyList<double?>>(y => y.SequenceEqual(Necked(0.25))));
            // The fitted E1 curve is drawn from 0 to 24, with SectionLength as the last argument.
            _graph.Received().AddFunctionSeries(Arg.Is<string>(s => s.EndsWith(PresenterBaseStrings.strainE1CurveStr)), Arg.Any<Func<double, double>>(), 0, 24, SectionLength);
            // The crack at 12 mm on both fitted curves.
            _graph.Received().AddHighlightedPoint(Arg.Is<double>(x => Math.Abs(x - 12) < 1e-6), Arg.Is<double>(y => Math.Abs(y - 0.25) < 1e-6), true);
            // On the second curve the point lies at −0.125, which is half of 0.25 with the sign
            // reversed. Both points are compared within 1e-6 because they come from fitted values.
            _graph.Received().AddHighlightedPoint(Arg.Is<double>(x => Math.Abs(x - 12) < 1e-6), Arg.Is<double>(y => Math.Abs(y + 0.125) < 1e-6), true);
            _graph.Received().FinalizeGraph();
        }

        [Test]
        public void FolderWithoutProjectsAndInvalidProjectsAreReported()
        {
            var main = Presenter<MainPresenter>();
            // A folder without projects gives exactly one warning and an aggregated count of 0.
            main.AnalyseProjectData(NewFolder());
            Assert.That(_messages, Is.EqualTo(new[] { FlcStrings.GetString("directoryMustBeOpenForAnalysis") }));
            _main.Received().ShowAggregatedDataInfo(0);

            // A file that is no project, beside a valid one.
            var domain = StartDomain(10);
            string folder = NewFolder();
            MakeProject(domain, folder, "P1", 50, 0.25);
            // P0.mpr holds plain text, not a zip, so it fails to load while P1 still loads.
            File.WriteAllText(Path.Combine(folder, "P0.mpr"), "no project");
            _messages.Clear();
            main.AnalyseProjectData(folder);
            // The single message starts with the load-failure text for P0's path and ends with the
            // invalid-project text.
            Assert.That(_messages.Single(), Does.StartWith(string.Format(PresenterBaseStrings.failedToLoadProjectStr, Path.Combine(folder, "P0.mpr"))));
            Assert.That(_messages.Single(), Does.EndWith(FlcStrings.GetString("invalidProject")));
            _main.Received().ShowAggregatedDataInfo(1);
            // The invalid project is left out of the analysis, so it cannot be selected.
            Assert.That(Presenter<MeasurementsPresenter>().ChangeSelectedProject("P0"), Is.False);
        }
    }
}
