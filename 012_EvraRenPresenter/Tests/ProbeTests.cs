using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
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
    public class ProbeTests : PresenterFixture
    {
        /// <summary>
        /// Behind the licence check: in a mono scene, the probes panel picks the probe type that the canvas
        /// draws; the group operations panel, its detection set to round markers in the marker dialog, finds the
        /// two dark dots of the reference frame as point probes at their centres; the canvas may then add no more
        /// point probes, and no line or polyline probe (the licence's limits without a licence: two point probes,
        /// no lines); the main window's filtering panels set the point filter and add, activate and delete a value
        /// filter over a probe's series.
        /// </summary>
        [Test]
        public void ProbesAreDrawnMarkersDetectedAndValuesFiltered()
        {
            var dots = new[] { new DoublePoint(50, 40), new DoublePoint(130, 90) };
            var image = Image(200, 150, (x, y) => dots.Any(d => (x - d.X) * (x - d.X) + (y - d.Y) * (y - d.Y) <= 25) ? 20 : 220);
            var probes = Views.Fake<IProbesAndMarkersView>(Views.Creates<ProbesAndMarkersPresenter>());
            Views.Define<IMonoSceneView>(() => new IView[] { Views.Fake<IMonoSceneView>(), probes,
                Views.Fake<IGroupOperationsPanelView>(Views.Creates<GroupOperationsPanelPresenter>()) });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>() });
            var pointFilter = Views.Fake<IPointFilteringView>(Views.Creates<PointFilteringPresenter>());
            var valueFilter = Views.Fake<IValueFilteringView>(Views.Creates<ValueFilteringPresenter>());
            Views.Define<IApplicationMainWindowView>(() => new IView[] { Views.Fake<IApplicationMainWindowView>(), pointFilter, valueFilter });
            Views.Load(Views.CreateStandaloneWindow<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IWindowView>()));
            Assert.That(Services.ProjectManager.LoadExistingProject(WriteProject((SceneGroupConfigType.Mono, new[] { SaveImages(image) }))), Is.True);
            var reference = Project.SceneStorages[0].CameraStorages[0].ReferenceData;
            var panel = Views.Presenter<ProbesAndMarkersPresenter>();

            Assert.That(panel.SetActivePrimitiveType(PrimitiveType.PointProbe, false), Is.True, string.Join("\n", Messages));
            probes.Received().SetActivePrimitiveTypeInUi(PrimitiveType.PointProbe, false);
            Views.Window<IMarkerDetectorView>(Views.Creates<MarkerDetectorPresenter>());
            Views.OnModal<IMarkerDetectorView>(dialog =>
            {
                dialog.MarkerType = MarkerDetectorType.CircleMarker;
                dialog.AutoPair = AutoPairingType.Off;
                return EnhancedDialogResult.Ok;
            });
            var group = Views.Presenter<GroupOperationsPanelPresenter>();
            group.ModifyDetectionSettings();
            group.DetectMarkers();
            var points = reference.FindPrimitivesByType(PrimitiveType.PointProbe).Select(p => ((ReferencePointProbe)p).Position).ToArray();
            Assert.That(points, Has.Length.EqualTo(2), string.Join("\n", Messages));
            foreach (var dot in dots)
                Assert.That(points.Min(p => p.DistanceTo(dot)), Is.LessThan(1));

            // Without a licence the canvas may hold two point probes and no line or polyline probe.
            int refused = 0;
            reference.LicensingLimitsExceeded += (sender, e) => refused++;
            panel.SetActivePrimitiveType(PrimitiveType.LineProbe, false);
            Assert.That(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.LineProbe, new DoublePoint(20, 20), new DoublePoint(180, 20))), Is.False);
            panel.SetActivePrimitiveType(PrimitiveType.PolylineProbe, false);
            Assert.That(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PolylineProbe,
                new DoublePoint(20, 130), new DoublePoint(100, 140), new DoublePoint(180, 130))), Is.False);
            panel.SetActivePrimitiveType(PrimitiveType.PointProbe, false);
            Assert.That(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(170, 100))), Is.False);
            Assert.That(refused, Is.EqualTo(3));

            Views.Presenter<PointFilteringPresenter>().SetPointFilterType(FilterType.GaussianSmoothing);
            pointFilter.Received().SetPointFilteringParams(Arg.Is<PointFilteringParameters>(p => p.FilterType == FilterType.GaussianSmoothing));
            var values = Views.Presenter<ValueFilteringPresenter>();
            var series = values.GetAvailableDataSeries();
            Assert.That(series, Is.Not.Empty);
            // The filter is stored in the user's documents, as the program keeps its filters, and deleted again.
            var filter = new ValueFilter("smooth", GraphDataSelectorType.Average, 0.5, series.Take(1).ToArray());
            values.AddValueFilter(filter);
            values.SetValueFilterActive(filter.Name, true);
            Assert.That(filter.IsActive, Is.True);
            valueFilter.Received().UpdateFilterList(Arg.Is<IReadOnlyList<ValueFilter>>(f => f.Contains(filter)));
            values.DeleteValueFilter(filter);
            Assert.That(values.GetExistingFilterNames(), Does.Not.Contain(filter.Name));
        }
    }
}
