/*
 * Tests for saving a chart as a picture through its export dialog, and for feeding a chart through
 * ChartRealtimeService. SaveToFile shows a modal dialog, so the export test drives it from a
 * Windows Forms timer. The timer ticks on the same thread while the dialog's message loop runs,
 * edits the export parameters in the dialog's property grid and accepts the dialog. The realtime
 * test shows no form and checks the points and axis bounds of the model after each Invalidate.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvraRen.UI.Charts.Services;
using OxyPlot;
using OxyPlot.Series;
using NUnit.Framework;
using Timer = System.Windows.Forms.Timer;

namespace EvraRen.UI.Charts.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class ExportAndRealtimeTests
    {
        [Test]
        public void ExportDialogSavesTheChartAsAPicture()
        {
            var chart = new TestLineChart();
            string file = Path.Combine(Path.GetTempPath(), "EvraRenChartExport.png");
            // Without this, a file left from an earlier run could pass for the result.
            File.Delete(file);
            Size shown;
            using (Form form = ChartHost.Show(chart))
            using (var timer = new Timer { Interval = 100 })
            {
                for (int i = 0; i < 5; i++) chart.AddPoint("a", i, i);
                chart.InvalidateChart();
                ChartHost.Picture(chart).Dispose();
                // The size of the plot view after one drawing, which the dialog must offer
                // unchanged.
                shown = ChartHost.View(chart).ClientSize;
                Form dialog = null;
                object offered = null;
                // The dialog offers the size of the chart on screen; the user makes it narrower
                // and yellow in its property grid and exports.
                timer.Tick += (s, e) =>
                {
                    // Ticks that come before the dialog opens find no modal form and return, and
                    // the timer keeps polling.
                    dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (dialog == null) return;
                    timer.Stop();
                    // The parameters are read and changed by property name through TypeDescriptor,
                    // the way the property grid reaches them.
                    object parameters = dialog.Controls[0].Controls.OfType<PropertyGrid>().Single().SelectedObject;
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(parameters);
                    offered = new Size((int)properties["Width"].GetValue(parameters), (int)properties["Height"].GetValue(parameters));
                    properties["Width"].SetValue(parameters, 300);
                    properties["BackColor"].SetValue(parameters, Color.Yellow);
                    dialog.AcceptButton.PerformClick();
                };
                timer.Start();

                // This call returns only after the dialog closes, which the tick above makes
                // happen.
                chart.SaveToFile(file);

                Assert.That(dialog, Is.Not.Null);
                Assert.That(dialog.Text, Is.EqualTo("Export graph image"));
                Assert.That(offered, Is.EqualTo(shown));
            }

            using (var picture = new Bitmap(file))
            {
                // The width comes from the edit in the dialog, and the height stays as offered.
                Assert.That(picture.Size, Is.EqualTo(new Size(300, shown.Height)));
                Assert.That(picture.GetPixel(1, 1).ToArgb(), Is.EqualTo(Color.Yellow.ToArgb()));
                Assert.That(ChartHost.CountPixels(picture, OxyColor.FromRgb(0x33, 0xA0, 0x2C)), Is.GreaterThan(50));
            }
            File.Delete(file);
        }

        [Test]
        public void RealtimeServiceShowsArrivingPointsWithinItsHistory()
        {
            var chart = new TestLineChart();
            var service = new ChartRealtimeService(chart);
            // Each series keeps at most three points.
            service.SetHistorySize(3);
            service.SetAxisYAutoScale(0, 10);

            for (int i = 1; i <= 3; i++) service.PushPointToHistory("force", i, i);
            service.Invalidate();
            Assert.That(chart.GetTotalPoints(), Is.EqualTo(3));

            // The chart is full: each new point pushes out the oldest one.
            service.PushPointToHistory("force", 4, 12);
            service.Invalidate();
            var series = chart.Model.Series.OfType<LineSeries>().Single();
            // Points 1 to 4 arrived with a history of 3, so x = 1 has dropped out.
            Assert.That(series.Points.Select(p => p.X), Is.EqualTo(new[] { 2.0, 3, 4 }));
            // A point above the auto-scale bound frees the axis.
            Assert.That(chart.AxisY.Minimum, Is.EqualTo(0));
            Assert.That(chart.AxisY.Maximum, Is.NaN);
            // A second series keeps its own history beside the full first one.
            service.PushPointToHistory("strain", 1, 1);
            service.Invalidate();
            // Three points of the first series plus one of the second give four.
            Assert.That(chart.GetTotalPoints(), Is.EqualTo(4));
        }
    }
}
