/*
 * Draws an arrow whose head sits where a straight line crosses a series' data, labelled with the Y
 * of that crossing. The constructor computes the crossing once and adds the annotation to the
 * series' plot model only when the crossing is valid. The tail is placed on the first render that
 * has a defined head. After that, a Ctrl+left press bolds the label, mouse moves drag the tail and
 * mouse up restores normal weight.
 */
using System.Drawing;
using System.Linq;
using EvraRen.Domain.Computation.Geometry;
using EvraRen.Domain.DataTypes.Geometry;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;

namespace EvraRen.UI.Charts.Annotations
{
    public class IntersectionAnnotation : ArrowAnnotation
    {
        private readonly DataPointSeries _associatedSeries;
        /// <summary>
        /// Set once the tail has been placed; until then hit testing returns a placeholder and
        /// Ctrl-click emphasis is ignored.
        /// </summary>
        private bool _arrowPosCalculated;

        public IntersectionAnnotation(DataPointSeries associatedSeries, string label, DoubleLineEquation lineEquation,
            double minY)
        {
            _associatedSeries = associatedSeries;
            AddIntersection(lineEquation, label, minY);
        }

        private void AddIntersection(DoubleLineEquation lineEquation, string label, double minY)
        {
            // A NaN coefficient or minimum leaves the annotation unattached.
            if (double.IsNaN(lineEquation.A) || double.IsNaN(lineEquation.B) || double.IsNaN(minY))
            {
                return;
            }

            // Undefined points are dropped, then leading points below minY are skipped; SkipWhile
            // stops at the first point at or above minY, so later low points remain. Example: Y
            // values 1, 5, 2 with minY 3 keep 5 and 2.
            var points = _associatedSeries.Points
                .Where(p => p.IsDefined())
                .SkipWhile(p => (float)p.Y < minY)
                .Select(p => new PointF((float)p.X, (float)p.Y));

            // The coordinates are narrowed to float to build the PointF array the intersection
            // routine takes.
            var intersection = Intersections.LineAndDatasetIntersection(lineEquation, points.ToArray());
            // An invalid crossing stores NaN coordinates, which fail the IsDefined check in
            // Render.
            EndPoint = new DataPoint(intersection.IsValid ? intersection.X : double.NaN,
                intersection.IsValid ? intersection.Y : double.NaN);

            if (intersection.IsValid)
            {
                // Label with four decimals, e.g. "label = 12.3457".
                Text = $"{label} = {EndPoint.Y:0.0000}";
                _associatedSeries.PlotModel.Annotations.Add(this);
            }
        }

        public override void Render(IRenderContext rc)
        {
            if (_associatedSeries == null || _associatedSeries.IsVisible)
            {
                if (_associatedSeries != null && !_arrowPosCalculated)
                {
                    if (EndPoint.IsDefined())
                    {
                        var measuredEndPoint = _associatedSeries.Transform(EndPoint);
                        // Screen Y grows downward, so the tail sits 100 pixels right of and 100
                        // below the head.
                        var measuredStartPoint = new ScreenPoint(measuredEndPoint.X + 100, measuredEndPoint.Y + 100);
                        // Converted back to data coordinates, so the tail stays fixed in data
                        // space and its pixel offset changes after zooming.
                        StartPoint = _associatedSeries.InverseTransform(measuredStartPoint);
                        _arrowPosCalculated = true;
                    }
                }

                base.Render(rc);
            }
        }

        protected override void OnMouseDown(OxyMouseDownEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.ChangedButton == OxyMouseButton.Left && e.IsControlDown && _arrowPosCalculated)
            {
                FontWeight = 700;
                _associatedSeries.PlotModel.InvalidatePlot(false);
                e.Handled = true;
            }
        }

        protected override void OnMouseUp(OxyMouseEventArgs e)
        {
            base.OnMouseUp(e);
            FontWeight = 400;
            _associatedSeries.PlotModel.InvalidatePlot(false);
            e.Handled = true;
        }

        protected override void OnMouseMove(OxyMouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves only the tail (StartPoint) to the pointer; the head stays on the crossing.
            StartPoint = new DataPoint(InverseTransform(e.Position).X, InverseTransform(e.Position).Y);
            _associatedSeries.PlotModel.InvalidatePlot(false);
            e.Handled = true;
        }

        protected override HitTestResult HitTestOverride(HitTestArguments args)
        {
            return _arrowPosCalculated
                ? base.HitTestOverride(args)
                : new HitTestResult(this, ScreenPoint.Undefined, null, 0);
        }
    }
}
