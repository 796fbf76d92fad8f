/*
 * Serves as the base for line annotations tied to one data series: they render only while that
 * series is visible, and their label can be grabbed and moved. A left press with Ctrl held bolds
 * the label, each mouse move places the label at the pointer, and mouse up restores normal weight;
 * every step redraws the plot.
 */
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;

namespace EvraRen.UI.Charts.Annotations
{
    internal class ChartLineAnnotation : LineAnnotation
    {
        /// <summary>
        /// Set by the first render; until then hit testing returns a placeholder result and
        /// Ctrl-click emphasis is ignored.
        /// </summary>
        private bool _rendered;

        protected ChartLineAnnotation(DataPointSeries series)
        {
            AssociatedSeries = series;
        }

        public DataPointSeries AssociatedSeries { get; }

        public override void Render(IRenderContext rc)
        {
            // A null series counts as visible, so the line is drawn.
            if (AssociatedSeries == null || AssociatedSeries.IsVisible)
            {
                base.Render(rc);
                _rendered = true;
            }
        }

        protected override void OnMouseDown(OxyMouseDownEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.ChangedButton == OxyMouseButton.Left && e.IsControlDown && _rendered)
            {
                // Weight 700 is bold and 400 normal; the bold lasts until the mouse-up handler
                // resets it.
                FontWeight = 700;
                AssociatedSeries.PlotModel.InvalidatePlot(false);
                e.Handled = true;
            }
        }

        protected override void OnMouseUp(OxyMouseEventArgs e)
        {
            base.OnMouseUp(e);
            FontWeight = 400;
            AssociatedSeries.PlotModel.InvalidatePlot(false);
            e.Handled = true;
        }

        protected override void OnMouseMove(OxyMouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves only the label: TextPosition follows the pointer in data coordinates while the
            // line stays where it is.
            TextPosition = new DataPoint(InverseTransform(e.Position).X, InverseTransform(e.Position).Y);
            AssociatedSeries.PlotModel.InvalidatePlot(false);
            e.Handled = true;
        }

        protected override HitTestResult HitTestOverride(HitTestArguments args)
        {
            // Before rendering, a result with an undefined point and no item stands in for the
            // base hit test.
            return _rendered
                ? base.HitTestOverride(args)
                : new HitTestResult(this, ScreenPoint.Undefined, null, 0);
        }
    }
}
