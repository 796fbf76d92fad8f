/*
 * Plays the user of two modal dialogs: each OnModal callback runs when the graphs panel presenter
 * shows that dialog, works the dialog's presenter and returns the result that ShowModal hands
 * back. The points are captured from the substituted panel view, and the export is read back from
 * the CSV file it writes. The preset and expression it creates are then removed through the same
 * dialogs, whose new callbacks replace the first ones for the same dialog types.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows.Views;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class GraphTests : PresenterFixture
    {
        /// <summary>
        /// Over a computed project of a speckle image moved by 1 px a frame, the graph configurator adds a
        /// graph of the point probe's displacement over time, which the graphs panel then draws with a point per
        /// frame; the custom series dialog adds a series twice the time; the export writes both to CSV. The graph
        /// and the series are stored in the user's documents, as the program keeps them, and removed again.
        /// </summary>
        [Test]
        public void GraphOfAProbeOverTimeCustomSeriesAndCsvExport()
        {
            // At 10 fps, with a probe at (80, 60) px, five speckle frames are shifted by 0 to 4
            // px, so the probe should move 4 px, which is 4 mm at the fixture's scale of a
            // millimetre a pixel.
            OpenImportedProject(10, 80, 60, Speckle(), Speckle(1), Speckle(2), Speckle(3), Speckle(4));
            Recompute();
            var graphs = Views.Fake<IGraphsPanelView>(Views.Creates<GraphsPanelPresenter>());
            var results = Views.Fake<IScrollableResultsDisplayView>();
            // The view returns an empty dictionary instead of the substitute's default.
            results.GetVisibilityFlags().Returns(new Dictionary<string, bool>());
            Views.Define<IApplicationMainWindowView>(() => new IView[] { Views.Fake<IApplicationMainWindowView>(), graphs, results });
            Views.Load(Views.CreateStandaloneWindow<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IWindowView>()));
            var panel = Views.Presenter<GraphsPanelPresenter>();

            var preset = new GraphPreset { Name = "Probe over time", AxisXUnit = GraphPhysicalUnit.Second, AxisYUnit = GraphPhysicalUnit.Millimeter };
            Views.Window<IGraphConfiguratorView>(Views.Creates<GraphConfiguratorPresenter>());
            // Runs inside panel.ShowGraphConfigurator below, when the configurator's ShowModal is
            // called.
            Views.OnModal<IGraphConfiguratorView>(dialog =>
            {
                var configurator = Views.Presenter<GraphConfiguratorPresenter>();
                // The user picks the unit and category of each axis, then a value of them.
                var units = Project.GetReferenceGraphData(ExternalDataBackstopType.None).GetAllEnabledGraphDataUnits();
                // Single throws unless exactly one enabled unit has that physical unit, and
                // likewise for one available value per axis below.
                var time = units.Single(u => u.PhysicalUnit == GraphPhysicalUnit.Second);
                var displacement = units.Single(u => u.PhysicalUnit == GraphPhysicalUnit.Millimeter);
                preset.AxisXCategory = time.Category;
                preset.AxisYCategory = displacement.Category;
                preset.SeriesDefinitions.Add(new GraphSeriesDefinition(configurator.GetAvailableValues(time.PhysicalUnit, time.Category).Single(),
                    configurator.GetAvailableValues(displacement.PhysicalUnit, displacement.Category).Single()));
                configurator.AddNewGraphPreset(preset);
                return EnhancedDialogResult.Ok;
            });
            var points = new List<double?>();
            // Argument 2 holds the Y values of each added point; the first of them is the probe's
            // displacement.
            graphs.When(g => g.AddPoints(preset.Name, Arg.Any<IReadOnlyList<GraphDataUnitBase>>(), Arg.Any<IReadOnlyList<GraphDataUnitBase>>()))
                .Do(c => points.Add(c.ArgAt<IReadOnlyList<GraphDataUnitBase>>(2)[0].DataValue));
            panel.ShowGraphConfigurator();
            graphs.Received().ShowGraphs(Arg.Is<IReadOnlyList<GraphPreset>>(shown => shown.Contains(preset)));
            // One point a frame gives five; the collected reporter messages become the failure
            // text.
            Assert.That(points, Has.Count.EqualTo(5), string.Join("\n", Messages));
            // Four frames at 1 mm each: about 4 mm, within 0.2.
            Assert.That(points.Last() - points.First(), Is.EqualTo(4).Within(0.2));

            // Kept outside the callback so that the expression can be removed again at the end.
            ValueExpression twice = null;
            Views.Window<ICustomSeriesView>(Views.Creates<CustomSeriesPresenter>());
            Views.OnModal<ICustomSeriesView>(dialog =>
            {
                var series = Views.Presenter<CustomSeriesPresenter>();
                twice = series.AddExpression("Twice");
                // The expression is twice the frame's relative time, so at 10 fps frame 3 at 0.3 s
                // gives 0.6.
                Assert.That(series.UpdateExpression(twice, "Twice", "2 * #FrameRelativeTimeSeconds#", false,
                    GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None), Is.True, string.Join("\n", Messages));
                // The user ticks it in the dialog's list.
                twice.IsActive = true;
                return EnhancedDialogResult.Ok;
            });
            panel.ConfigureCustomSeries();

            string csv = Path.Combine(NewFolder(), "graph.csv");
            // The names are read after the custom series was added, so the export includes it.
            var names = Project.GetReferenceGraphData(ExternalDataBackstopType.None).GetAllEnabledGraphDataUnits().Select(u => u.ToString()).ToList();
            Assert.That(ProjectServices.TestManager.ExportGraphDataToCsv(csv, names, new GraphDataCsvExportParameters(), false), Is.True, string.Join("\n", Messages));
            string[] lines = File.ReadAllLines(csv);
            Assert.That(lines[0], Does.Contain("Twice"));
            // A header line and a line for each of the five frames.
            Assert.That(lines, Has.Length.GreaterThanOrEqualTo(6));

            // Replaces the first callback for this dialog type, because the callbacks are keyed by
            // type.
            Views.OnModal<ICustomSeriesView>(dialog =>
            {
                Views.Presenter<CustomSeriesPresenter>().RemoveExpressionWithConfirmation(twice);
                return EnhancedDialogResult.Ok;
            });
            panel.ConfigureCustomSeries();
            Views.OnModal<IGraphConfiguratorView>(dialog =>
            {
                Views.Presenter<GraphConfiguratorPresenter>().DeletePresetWithConfirmation(preset);
                return EnhancedDialogResult.Ok;
            });
            panel.ShowGraphConfigurator();
            // Only the expression is checked here; the preset's deletion is not asserted.
            Assert.That(ProjectServices.ExpressionsManager.Presets, Does.Not.Contain(twice));
        }
    }
}
