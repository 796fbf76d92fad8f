/*
 * Shows a chart control docked to fill a 400 x 300 form, lets the form lay out and paint, and then
 * finds the chart's single PlotView, draws it into a bitmap and counts the pixels of one colour.
 * Show must come before Picture, because the view only gets its size from docking in a shown form.
 * The Test chart subclasses expose each chart's PlotModel as a public Model property.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OxyPlot;
using OxyPlot.WindowsForms;

namespace EvraRen.UI.Charts.Tests
{
    /// <summary>
    /// Shows a chart in a window, as the program's panels do, and takes its picture.
    /// </summary>
    internal static class ChartHost
    {
        public static Form Show(Control chart)
        {
            var form = new Form { ClientSize = new Size(400, 300) };
            chart.Dock = DockStyle.Fill;
            form.Controls.Add(chart);
            form.Show();
            // Handles the pending window messages so the docked chart is laid out and given its
            // size before anyone takes its picture.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Single throws unless the chart has exactly one PlotView among its direct child controls.
        /// </summary>
        public static PlotView View(Control chart) => chart.Controls.OfType<PlotView>().Single();

        public static Bitmap Picture(Control chart)
        {
            PlotView view = View(chart);
            // Forces a repaint so the bitmap shows the model's current state.
            view.Refresh();
            var picture = new Bitmap(view.Width, view.Height);
            view.DrawToBitmap(picture, new Rectangle(Point.Empty, view.Size));
            return picture;
        }

        public static int CountPixels(Bitmap picture, OxyColor color)
        {
            int count = 0;
            for (int x = 0; x < picture.Width; x++)
                for (int y = 0; y < picture.Height; y++)
                {
                    Color c = picture.GetPixel(x, y);
                    // Alpha is ignored and the match must be exact, so anti-aliased edges drawn in
                    // blended shades are not counted.
                    if (c.R == color.R && c.G == color.G && c.B == color.B) count++;
                }
            return count;
        }
    }

    /// <summary>The charts with their plot model in reach of the tests.</summary>
    internal class TestLineChart : LineChart
    {
        public PlotModel Model => PlotModel;
    }

    internal class TestStemChart : StemChart
    {
        public PlotModel Model => PlotModel;
    }

    internal class TestHeatMapChart : HeatMapChart
    {
        public PlotModel Model => PlotModel;
    }
}
