/*
 * Wraps an OxyPlot RectangleAnnotation as a shaded range whose four edges can be dragged with the
 * left mouse button. On a left press, each edge that has dragging enabled and lies within 20
 * pixels of the pointer is flagged; later mouse moves write the pointer's data coordinate into
 * every flagged bound through the public setters. Each setter stores the value, snaps it to the
 * nearest data point coordinate when Snap is on, redraws and raises RangeChanged. Bounds set
 * before the rectangle belongs to a plot model are kept raw, with no snapping or redraw.
 */
using System;
using System.Drawing;
using System.Linq;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using Color = System.Drawing.Color;

namespace EvraRen.UI.Charts.Annotations
{
    public class DraggableRangeAnnotation : IChartAnnotation
    {
        /// <summary>
        /// Exposed through Annotation so callers can add it to a plot.
        /// </summary>
        private readonly RectangleAnnotation _annotation = new RectangleAnnotation();

        /// <summary>
        /// All four flags are recomputed together on each left press and stay as they are until the
        /// next one; several can be true at once, e.g. near a corner both an X and a Y edge move.
        /// </summary>
        private bool _maxXIsDragging;
        private bool _maxYIsDragging;
        private bool _minXIsDragging;
        private bool _minYIsDragging;
        /// <summary>
        /// Screen distance from an edge within which a press grabs it.
        /// </summary>
        private const int TolerancePx = 20;

        public DraggableRangeAnnotation()
        {
            // Default fill with alpha 50 of 255, so data behind the range stays visible.
            Fill = Color.FromArgb(50, 126, 214, 146);
            _annotation.MouseDown += (s, e) =>
            {
                if (e.ChangedButton == OxyMouseButton.Left)
                {
                    _maxXIsDragging = MaxXIsDragging(e.Position.X);
                    _maxYIsDragging = MaxYIsDragging(e.Position.Y);
                    _minXIsDragging = MinXIsDragging(e.Position.X);
                    _minYIsDragging = MinYIsDragging(e.Position.Y);

                    // Only a press near an enabled edge is consumed; other presses stay unhandled.
                    if (_maxXIsDragging || _maxYIsDragging || _minXIsDragging || _minYIsDragging)
                    {
                        e.Handled = true;
                    }
                }
            };

            _annotation.MouseMove += (s, e) =>
            {
                // Each flagged bound follows the pointer; unflagged bounds keep their values.
                if (_maxXIsDragging)
                {
                    MaximumX = _annotation.InverseTransform(e.Position).X;
                }

                if (_maxYIsDragging)
                {
                    MaximumY = _annotation.InverseTransform(e.Position).Y;
                }

                if (_minXIsDragging)
                {
                    MinimumX = _annotation.InverseTransform(e.Position).X;
                }

                if (_minYIsDragging)
                {
                    MinimumY = _annotation.InverseTransform(e.Position).Y;
                }

                // Marked handled even when no edge is flagged.
                e.Handled = true;
            };
        }

        public Color Fill
        {
            // Converted channel by channel, so a named color set here reads back as an unnamed
            // ARGB color with the same values.
            get
            {
                var fill = _annotation.Fill;
                return Color.FromArgb(fill.A, fill.R, fill.G, fill.B);
            }
            set { _annotation.Fill = OxyColor.FromArgb(value.A, value.R, value.G, value.B); }
        }

        /// <summary>
        /// Takes effect only inside the bound setters and only once the rectangle has a plot model.
        /// </summary>
        public bool Snap { get; set; }

        public double MaximumX
        {
            get { return _annotation.MaximumX; }
            set
            {
                // The raw value is stored first and kept when there is no plot model, since
                // snapping needs the model's series.
                _annotation.MaximumX = value;

                if (_annotation.PlotModel != null)
                {
                    if (Snap)
                    {
                        // Example: 3.4 with series X values 1, 3 and 5 snaps to 3.
                        _annotation.MaximumX = SnapToNearest(value, dp => dp.X);
                    }

                    _annotation.PlotModel.InvalidatePlot(false);
                }

                // Raised on every set, even when the value is unchanged or there is no plot model.
                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double MaximumY
        {
            get { return _annotation.MaximumY; }
            set
            {
                // Same sequence as MaximumX, snapping against the points' Y values.
                _annotation.MaximumY = value;

                if (_annotation.PlotModel != null)
                {
                    if (Snap)
                    {
                        _annotation.MaximumY = SnapToNearest(value, dp => dp.Y);
                    }

                    _annotation.PlotModel.InvalidatePlot(false);
                }

                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double MinimumX
        {
            get { return _annotation.MinimumX; }
            set
            {
                // Same sequence as MaximumX; nothing keeps MinimumX below MaximumX.
                _annotation.MinimumX = value;

                if (_annotation.PlotModel != null)
                {
                    if (Snap)
                    {
                        _annotation.MinimumX = SnapToNearest(value, dp => dp.X);
                    }

                    _annotation.PlotModel.InvalidatePlot(false);
                }

                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double MinimumY
        {
            get { return _annotation.MinimumY; }
            set
            {
                // Same sequence as MaximumY; nothing keeps MinimumY below MaximumY.
                _annotation.MinimumY = value;

                if (_annotation.PlotModel != null)
                {
                    if (Snap)
                    {
                        _annotation.MinimumY = SnapToNearest(value, dp => dp.Y);
                    }

                    _annotation.PlotModel.InvalidatePlot(false);
                }

                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Auto-properties that start false, so no edge can be dragged until it is enabled.
        /// </summary>
        public bool MaxXDraggingEnabled { get; set; }

        public bool MaxYDraggingEnabled { get; set; }

        public bool MinXDraggingEnabled { get; set; }

        public bool MinYDraggingEnabled { get; set; }

        public Annotation Annotation
        {
            get { return _annotation; }
        }

        public event EventHandler RangeChanged;

        private bool MinXIsDragging(double x)
        {
            // Only the screen X of the transformed point is read, so the 0 used for Y does not
            // matter.
            var position = _annotation.Transform(new DataPoint(MinimumX, 0)).X;
            // Example: with the edge at screen x 200, presses from 180 to 220 grab it.
            return MinXDraggingEnabled && Math.Abs(x - position) <= TolerancePx;
        }

        private bool MaxXIsDragging(double x)
        {
            var position = _annotation.Transform(new DataPoint(MaximumX, 0)).X;
            return MaxXDraggingEnabled && Math.Abs(x - position) <= TolerancePx;
        }

        private bool MinYIsDragging(double y)
        {
            // Only the screen Y is read here; the 0 used for X does not matter.
            var position = _annotation.Transform(new DataPoint(0, MinimumY)).Y;
            return MinYDraggingEnabled && Math.Abs(y - position) <= TolerancePx;
        }

        private bool MaxYIsDragging(double y)
        {
            var position = _annotation.Transform(new DataPoint(0, MaximumY)).Y;
            return MaxYDraggingEnabled && Math.Abs(y - position) <= TolerancePx;
        }

        /// <summary>
        /// For each series it finds the point coordinate nearest to the value, then keeps the
        /// nearest of these per-series results. Series without points are passed over; with no
        /// points at all it returns double.MaxValue.
        /// </summary>
        private double SnapToNearest(double value, Func<DataPoint, double> selectValue)
        {
            // Starting from double.MaxValue lets the nearest point of the first non-empty series
            // replace it.
            double snappedValue = double.MaxValue;

            foreach (var dataPointSeries in _annotation.PlotModel.Series.OfType<DataPointSeries>())
            {
                var pointValues = dataPointSeries.Points.Select(selectValue).ToList();
                if (pointValues.Count == 0)
                    continue;
                var nearestIndex = FindNearestIndex(pointValues, value);
                // Strict less-than: on a tie between series, the earlier series' value is kept.
                if (Math.Abs(selectValue(dataPointSeries.Points[nearestIndex]) - value) < Math.Abs(snappedValue - value))
                {
                    snappedValue = selectValue(dataPointSeries.Points[nearestIndex]);
                }
            }

            return snappedValue;
        }

        private static int FindNearestIndex(System.Collections.Generic.IList<double> valueList, double searchedValue)
        {
            // Keeps a only when it is strictly closer, so on a tie the later value wins. Example:
            // values 1, 3, 5 searched for 4: 3 and 5 tie at distance 1 and 5 is chosen. Aggregate
            // needs a non-empty list, which the caller ensures by skipping empty series.
            var nearestValue = valueList.Aggregate((a, b) => Math.Abs(a - searchedValue) <
                                                             Math.Abs(b - searchedValue)
                                                                 ? a
                                                                 : b);

            // IndexOf returns the first position of that value, so with duplicates the earliest
            // index comes back.
            return valueList.IndexOf(nearestValue);
        }
    }
}
