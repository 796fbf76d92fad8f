using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls.Triggers;
using EvraRen.UI.Panels;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The triggers panel with its presenter, over the trigger monitor that the application services make with the
    /// licensed feature TriggerIOConfigurationModes (made here as they make it). The graph data settings dialog shows the
    /// panel's tab only with the licensed feature TriggerHardware, so the panel stands in the main window's place and is
    /// committed as the dialog's close commits it. The fake camera replays a speckle image moved by 0 to 6 px.
    /// </summary>
    public class TriggersTests : UiFixture
    {
        [Test]
        public void TriggerAddedInThePanel_FiresWhenTheValueReachesItsThreshold_AndIsUndoneAtTheStop()
        {
            var domain = StartDomain(10, SaveImages(Enumerable.Range(0, 7).Select(dx => Speckle(dx)).ToArray()));
            var project = Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono));
            // A point probe that shows its displacement in X, as the probe's menu on the canvas selects it.
            var reference = project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData;
            reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(80, 60)));
            reference.DataTypeModifier.ToggleGraphDataValueType(PrimitiveType.PointProbe, 0, GraphDataValueType.DisplacementInX);
            Track(new TriggerMonitor(Services.ProjectManager));
            OpenInUi(project);
            var panel = new TriggersPanel { Dock = DockStyle.Fill };
            ShowInMainWindowPlace(panel);

            // "Add trigger", then its condition "if T1 - displacement in X >= 2" and its effect "saving interval 5".
            User.All<Button>(panel).Single().PerformClick();
            Assert.That(User.All<GroupBox>(panel).Single().Text, Is.EqualTo("Trigger #1"));
            var condition = User.All<ConditionItem>(panel).Single();
            var series = User.Find<ComboBox>(condition, "_graphDataCmb").Items.OfType<PrimitiveGraphDataSeriesIdentifier>()
                .Single(item => item.ValueType == GraphDataValueType.DisplacementInX);
            User.Find<ComboBox>(condition, "_graphDataCmb").SelectedItem = series;
            User.Find<ComboBox>(condition, "_comparisonTypeCmb").SelectedItem = ValueComparisonType.GreaterOrEqual;
            // A condition row is wider than its trigger: the user scrolls the trigger's rows to their end, sees the threshold
            // box within each control that holds it, and types the threshold.
            var rows = (ScrollableControl)condition.Parent;
            rows.AutoScrollPosition = new Point(rows.DisplayRectangle.Width, 0);
            var threshold = User.Find<NumericUpDown>(condition, "_valueNum");
            var box = threshold.RectangleToScreen(threshold.ClientRectangle);
            for (Control holder = threshold.Parent; holder != panel.Parent; holder = holder.Parent)
                Assert.That(holder.RectangleToScreen(holder.ClientRectangle).Contains(box), $"threshold box at {box} out of {holder.Name}'s sight");
            threshold.Text = "2";
            var effect = User.All<EffectItem>(panel).Single();
            User.Find<ComboBox>(effect, "_targetCmb").SelectedItem = TriggerTargetType.SavingInterval;
            User.Find<NumericUpDown>(effect, "_valueNum").Value = 5;
            Assert.That(panel.ValidateAndCommit(), Is.True, string.Join(" | ", Messages));

            // Each computed frame: the probe's displacement and the saving interval after the monitor has seen the frame.
            var live = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
            int interval = live.SavingIntervalFrames;
            var frames = new ConcurrentQueue<(double? Dx, int Interval)>();
            project.ProjectStorage.ComputedDataSet += (s, e) => frames.Enqueue((project.ProjectStorage.GetGraphData(e.Index, ExternalDataBackstopType.None)
                .GetAllEnabledGraphDataUnits().SingleOrDefault(unit => unit.SeriesIdentifier == series)?.DataValue, live.SavingIntervalFrames));
            project.TestManager.StartAllCameras();
            project.TestManager.StartLiveTest(false, false);
            WaitFor(() => live.SavingIntervalFrames == 5, 30000);
            project.TestManager.StopLiveTest(false, false);
            // Stopped: the monitor has restored the interval as the test's state changed.
            WaitFor(() => project.TestManager.ProcessingReady);
            Assert.That(live.SavingIntervalFrames, Is.EqualTo(interval));

            // It fired at the first frame whose displacement reached 2 px.
            var before = frames.TakeWhile(frame => frame.Interval == interval).ToArray();
            Assert.That(before.Count(frame => frame.Dx >= 2), Is.Zero, string.Join(", ", frames));
            Assert.That(frames.ElementAt(before.Length).Dx, Is.GreaterThanOrEqualTo(2), string.Join(", ", frames));
        }
    }
}
