/*
 * Tests for the line, stem and heat map charts, each shown in a host form and drawn to a bitmap
 * through ChartHost. The assertions read the series and axes of the chart's OxyPlot model, or
 * count the pixels of one colour in the picture. Each test builds a new chart and feeds it points,
 * and most call InvalidateChart before they read the model or take a picture. Mouse input goes
 * straight to the view's controller as down, move and up events. The fixture runs in a
 * single-threaded apartment, which Windows Forms needs.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using NUnit.Framework;

namespace EvraRen.UI.Charts.Tests
{
    /// <summary>
    /// The line, stem and heat map charts take the data given to them and draw it.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class ChartTests
    {
        /// <summary>
        /// Expected pixel colours of the first and second series added to a line chart. The pixel
        /// counts depend on the series taking these colours in the order they are added, and the
        /// stem test reuses First for its single series.
        /// </summary>
        private static readonly OxyColor First = OxyColor.FromRgb(0x33, 0xA0, 0x2C);
        private static readonly OxyColor Second = OxyColor.FromRgb(0x1F, 0x78, 0xB4);

        [Test]
        public void LineChartDrawsTwoSeriesOfGivenPointsAndHidesOne()
        {
            var chart = new TestLineChart();
            using (Form form = ChartHost.Show(chart))
            {
                for (int i = 0; i < 5; i++)
                {
                    chart.AddPoint("strain", i, i * i);
                    chart.AddPoint("stress", i, 10 - i);
                }
                chart.InvalidateChart();

                Assert.That(chart.GetSeriesNames(), Is.EqualTo(new[] { "strain", "stress" }));
                // Five points in each of two series give ten.
                Assert.That(chart.GetTotalPoints(), Is.EqualTo(10));
                // The bounds cover both series: x runs from 0 to 4, and y from 0 (the lowest i*i)
                // to 16 (4*4). The stress values, 10 down to 6, lie inside that range.
                Assert.That(new[] { chart.MinX(), chart.MaxX(), chart.MinY(), chart.MaxY() }, Is.EqualTo(new[] { 0.0, 4, 0, 16 }));
                using (var picture = ChartHost.Picture(chart))
                {
                    Assert.That(ChartHost.CountPixels(picture, First), Is.GreaterThan(50));
                    Assert.That(ChartHost.CountPixels(picture, Second), Is.GreaterThan(50));
                }

                // One flag per series, in the order the series were added, so the second series
                // (stress) is hidden.
                chart.SetSeriesVisibilityFlags(new[] { true, false });
                chart.InvalidateChart();
                using (var picture = ChartHost.Picture(chart))
                {
                    // The hidden series must leave fewer than five pixels of its colour, not none
                    // at all.
                    Assert.That(ChartHost.CountPixels(picture, Second), Is.LessThan(5));
                }
            }
        }

        [Test]
        public void LineChartDrawsAliasedWhenAZoomShowsMorePointsThanTheHighQualityCount()
        {
            // 11 points stay well below a HighQualityPointCount of 100, so this first picture is
            // the antialiased reference.
            var chart = new TestLineChart { HighQualityPointCount = 100 };
            using (Form form = ChartHost.Show(chart))
            {
                for (int i = 0; i <= 10; i++) chart.AddPoint("a", i, i * 0.7);
                chart.TurnOnAntialiasingIfPossible();
                // Antialiased edges blend into the background, so this count of distinct colours
                // is high.
                int smooth = ColoursAlongTheLine(chart);

                // With the count lowered to 5, a zoom to 0 ... 10 leaves all 11 points visible,
                // which is more than 5. The line is then expected to be drawn aliased, with fewer
                // than half as many colours.
                chart.HighQualityPointCount = 5;
                chart.Model.Axes.First(axis => axis.IsHorizontal()).Zoom(0, 10);
                Assert.That(ColoursAlongTheLine(chart), Is.LessThan(smooth / 2));
            }
        }

        [Test]
        public void LineChartPansAlongTheAxesWhosePanIsOn()
        {
            // Vertical panning is off, so a drag may move only the x axis.
            var chart = new TestLineChart { IsEnabledVPan = false };
            using (Form form = ChartHost.Show(chart))
            {
                for (int i = 0; i <= 10; i++) chart.AddPoint("a", i, i);
                chart.EnableInteractivity(true);
                chart.InvalidateChart();
                // The chart is drawn once so that ActualMinimum and the screen transforms hold
                // real values before the drag.
                ChartHost.Picture(chart).Dispose();
                Axis x = chart.Model.Axes.First(axis => axis.IsHorizontal());
                Axis y = chart.Model.Axes.First(axis => axis.IsVertical());
                double xMinimum = x.ActualMinimum, yMinimum = y.ActualMinimum;

                // Drag the plot with the left button, down and to the right.
                var view = ChartHost.View(chart);
                ScreenPoint from = chart.Model.Series.OfType<LineSeries>().Single().Transform(new DataPoint(5, 5));
                // The drag ends 40 pixels right of and 40 pixels below the data point (5, 5).
                var to = new ScreenPoint(from.X + 40, from.Y + 40);
                view.ActualController.HandleMouseDown(view, new OxyMouseDownEventArgs { ChangedButton = OxyMouseButton.Left, Position = from, ClickCount = 1 });
                view.ActualController.HandleMouseMove(view, new OxyMouseEventArgs { Position = to });
                view.ActualController.HandleMouseUp(view, new OxyMouseEventArgs { Position = to });

                // Dragging right brings lower x values into view, so the x minimum falls. The y
                // minimum stays where it was even though the drag also went down.
                Assert.That(x.ActualMinimum, Is.LessThan(xMinimum));
                Assert.That(y.ActualMinimum, Is.EqualTo(yMinimum));
            }
        }

        /// <summary>The number of different colours near the middle of the series' line.</summary>
        private static int ColoursAlongTheLine(TestLineChart chart)
        {
            // The chart is drawn afresh so that the picture shows the current quality setting and
            // zoom.
            chart.InvalidateChart();
            using (var picture = ChartHost.Picture(chart))
            {
                var series = chart.Model.Series.OfType<LineSeries>().Single();
                // Both corners lie on the line y = 0.7x (0.7 * 4.2 = 2.94, 0.7 * 5.8 = 4.06), so
                // the box between them holds the middle stretch of the line. Screen y grows
                // downward, so to.Y is the top of the box and from.Y - to.Y is its height.
                ScreenPoint from = series.Transform(new DataPoint(4.2, 2.94));
                ScreenPoint to = series.Transform(new DataPoint(5.8, 4.06));
                // Counts the distinct ARGB values over every pixel in the box. The int casts
                // truncate, so the box can be a pixel short at an edge.
                return Enumerable.Range((int)from.X, (int)(to.X - from.X))
                    .SelectMany(x => Enumerable.Range((int)to.Y, (int)(from.Y - to.Y)).Select(y => picture.GetPixel(x, y).ToArgb()))
                    .Distinct().Count();
            }
        }

        [Test]
        public void LineChartOfNegativeValuesKeepsItsHighestPointWithinTheAbsoluteMaximum()
        {
            var chart = new TestLineChart();
            using (Form form = ChartHost.Show(chart))
            {
                chart.AddPoint("force", 0, -300);
                chart.AddPoint("force", 1, -200);
                // The highest point is -200. This call must leave AbsoluteMaximum above that
                // value, so the top of the data can still be reached.
                chart.AdjustAxisAbsoluteMinMaxToDataRange();

                Assert.That(chart.AxisY.AbsoluteMaximum, Is.GreaterThan(-200));
            }
        }

        [Test]
        public void StemChartDrawsStemsFromItsBaseValue()
        {
            // BaseValue is set before any point is added and set again below, and the series must
            // end up with the last value, -1.
            var chart = new TestStemChart { BaseValue = -2 };
            using (Form form = ChartHost.Show(chart))
            {
                chart.AddPoint("spectrum", 1, 3);
                chart.AddPoint("spectrum", 2, 5);
                chart.BaseValue = -1;
                // Fixed axis ranges keep the whole stem, from -1 up to 5, inside the plot.
                chart.AxisX.Minimum = 0;
                chart.AxisX.Maximum = 3;
                chart.AxisY.Minimum = -2;
                chart.AxisY.Maximum = 6;
                chart.InvalidateChart();

                var series = chart.Model.Series.OfType<StemSeries>().Single();
                Assert.That(series.Base, Is.EqualTo(-1));
                Assert.That(series.Points.Select(p => p.Y), Is.EqualTo(new[] { 3.0, 5 }));
                using (var picture = ChartHost.Picture(chart))
                {
                    // Each stem is a vertical line from the base (-1) up to its point.
                    ScreenPoint top = series.Transform(new DataPoint(2, 5));
                    ScreenPoint foot = series.Transform(new DataPoint(2, -1));
                    int x = (int)top.X;
                    // Scans the pixel column at the stem's x, leaving out two pixels at each end,
                    // and counts the pixels of exactly the series colour.
                    int stem = Enumerable.Range((int)top.Y + 2, (int)(foot.Y - top.Y) - 4)
                        .Count(y => picture.GetPixel(x, y).ToArgb() == System.Drawing.Color.FromArgb(255, First.R, First.G, First.B).ToArgb());
                    // At least 80 % of the height between the point and the base must be in that
                    // colour.
                    Assert.That(stem, Is.GreaterThan((foot.Y - top.Y) * 0.8));
                }
            }
        }

        [Test]
        public void HeatMapChartMapsValuesToItsColours()
        {
            var chart = new TestHeatMapChart();
            using (Form form = ChartHost.Show(chart))
            {
                // Two rows of two cells holding the values 0 to 3.
                var data = new double[,] { { 0, 1 }, { 2, 3 } };
                // Two RGBA colours: red, then blue.
                chart.SetData("map", data, new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 });
                chart.InvalidateChart();

                var series = chart.Model.Series.OfType<HeatMapSeries>().Single();
                // The values fall into two categories split at 1.5, halfway between 0 and 3. Cells
                // 0 and 1 go to category 0, and cells 2 and 3 go to category 1.
                Assert.That(series.Data, Is.EqualTo(new double[,] { { 0, 0 }, { 1, 1 } }));
                var colourAxis = chart.Model.Axes.OfType<CategoryColorAxis>().Single();
                // The palette comes out in the reverse of the order the colours were given.
                Assert.That(colourAxis.Palette.Colors, Is.EqualTo(new[] { OxyColors.Blue, OxyColors.Red }));
                // The labels mark the lowest value, the split and the highest value.
                Assert.That(colourAxis.Labels, Is.EqualTo(new[] { "0", "1.5", "3" }));

                using (var picture = ChartHost.Picture(chart))
                {
                    Assert.That(ChartHost.CountPixels(picture, OxyColors.Blue), Is.GreaterThan(100));
                    Assert.That(ChartHost.CountPixels(picture, OxyColors.Red), Is.GreaterThan(100));
                }

                // On the logarithmic scale zero has no colour.
                chart.SetLogColorScale();
                // Zero turns into -1, outside both categories, and the cells 1, 2 and 3 all land
                // in the upper category.
                Assert.That(series.Data, Is.EqualTo(new double[,] { { -1, 1 }, { 1, 1 } }));
            }
        }
    }
}
