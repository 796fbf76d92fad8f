using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvraRen.UI.Charts.Annotations;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.WindowsForms;
using NUnit.Framework;

namespace EvraRen.UI.Charts.Tests
{
    /// <summary>
    /// The draggable lines and range, the regression line and the yield strength compute their values.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class AnnotationTests
    {
        [Test]
        public void DraggedLineAndSnappedRangeFollowTheMouseAndTheData()
        {
            var chart = new TestLineChart();
            using (Form form = ChartHost.Show(chart))
            {
                for (int i = 0; i <= 10; i++) chart.AddPoint("a", i, i);
                // A second series far from the dragged edge: the edge snaps to the nearest point of either.
                chart.AddPoint("b", 0.5, 1);
                // A series with no points yet is passed over.
                ChartHost.View(chart).Model.Series.Add(new OxyPlot.Series.LineSeries());
                var line = new DraggableVAnnotationLine();
                var range = new DraggableRangeAnnotation { Snap = true };
                chart.AddChartAnnotation(line);
                chart.AddChartAnnotation(range);
                int moves = 0;
                line.PositionChanged += (s, e) => moves++;
                line.Position = 2;
                range.MaximumX = 6.3;
                chart.InvalidateChart();
                ChartHost.Picture(chart).Dispose();

                var annotation = (LineAnnotation)line.Annotation;
                Assert.That(range.MaximumX, Is.EqualTo(6));
                Assert.That(annotation.Text, Is.EqualTo("2.000"));

                // Drag the line from x = 2 to x = 7 with the left button, as the plot view hands the mouse on.
                PlotView view = ChartHost.View(chart);
                ScreenPoint from = annotation.Transform(new DataPoint(2, 5));
                ScreenPoint to = annotation.Transform(new DataPoint(7, 5));
                view.ActualController.HandleMouseDown(view, new OxyMouseDownEventArgs { ChangedButton = OxyMouseButton.Left, Position = from, ClickCount = 1 });
                Assert.That(annotation.StrokeThickness, Is.EqualTo(4));
                view.ActualController.HandleMouseMove(view, new OxyMouseEventArgs { Position = to });
                view.ActualController.HandleMouseUp(view, new OxyMouseEventArgs { Position = to });

                Assert.That(line.Position, Is.EqualTo(7).Within(0.05));
                Assert.That(annotation.Text, Is.EqualTo($"{line.Position:0.000}"));
                Assert.That(annotation.StrokeThickness, Is.EqualTo(2));
                Assert.That(moves, Is.EqualTo(2));

                line.Visible = false;
                Assert.That(annotation.Text, Is.Null);
            }
        }

        [Test]
        public void RegressionLineFitsTheChosenPartOfTheSeries()
        {
            var chart = new TestLineChart();
            // y = 1 + 2x up to x = 5, then flat.
            for (int i = 0; i <= 10; i++) chart.AddPoint("a", i, i <= 5 ? 1 + 2 * i : 11);

            // From 10 % to 80 % of the highest y (1.1 to 8.8): the points x = 1 ... 3.
            chart.ShowLinearRegressionLine("E", 0.5, 0.1, 0.8, true, false);

            var line = chart.Model.Annotations.OfType<LineAnnotation>().Single();
            Assert.That(line.Slope, Is.EqualTo(2).Within(1e-9));
            Assert.That(line.Intercept, Is.EqualTo(1).Within(1e-9));
            Assert.That(line.Text, Is.EqualTo($"E = {1.0:0.0000}"));

            chart.HideLinearRegressionLine();
            Assert.That(chart.Model.Annotations, Is.Empty);
        }

        [Test]
        public void YieldStrengthIsWhereTheOffsetLineMeetsTheCurve()
        {
            var chart = new TestLineChart();
            chart.SetAxisTitles("Strain [%]", "Stress [MPa]");
            // Elastic up to 0.5 % strain (1000 MPa per %), then hardening by 10 MPa per %.
            for (int i = 0; i <= 20; i++)
            {
                double strain = i * 0.1;
                chart.AddPoint("test", strain, strain <= 0.5 ? 1000 * strain : 500 + 10 * (strain - 0.5));
            }

            chart.ShowYieldStrength(0.1, 0.4, false, true);

            // The line of the elastic part, moved by 0.2 % strain: stress = 1000 (strain - 0.2).
            var offsetLine = chart.Model.Annotations.OfType<LineAnnotation>().Single();
            Assert.That(offsetLine.Slope, Is.EqualTo(1000).Within(1e-3));
            Assert.That(offsetLine.Intercept, Is.EqualTo(-200).Within(1e-3));
            // It meets the hardening part at 1000 (e - 0.2) = 500 + 10 (e - 0.5): e = 0.70202, 502.02 MPa.
            var yield = chart.Model.Annotations.OfType<ArrowAnnotation>().Single();
            Assert.That(yield.EndPoint.X, Is.EqualTo(0.70202).Within(1e-4));
            Assert.That(yield.Text, Is.EqualTo($"Yield Strength Stress [MPa] = {502.0202:0.0000}"));

            chart.HideYieldStrength();
            Assert.That(chart.Model.Annotations, Is.Empty);
        }
    }
}
