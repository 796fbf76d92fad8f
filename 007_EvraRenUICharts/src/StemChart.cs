/*
 * Draws each data series as stems that run from a shared base value to every point. BaseValue is
 * stored for series added later and is also pushed into every series already on the plot. Each
 * added series gets a mouse-down handler that Clear detaches again.
 */
namespace EvraRen.UI.Charts
{
    using OxyPlot;
    using OxyPlot.Series;
    using EvraRen.Utilities;

    /// <summary>
    /// Base class for all stem chart panels (this is a plot panel which draws a stem chart).
    /// </summary>
    public class StemChart : DataPointSeriesChart, IStemChart
    {
        private double _baseValue = 0.0;

        public double BaseValue 
        {
            get
            {
                return _baseValue;
            }
            set
            {
                _baseValue = value;
                // The setter casts every plot series to a stem series, which holds as long as
                // AddSeries is the only place series are created.
                SetSeriesBaseValueIfAny(value);
            }
        }

        public override void Clear(bool resetAxes = true)
        {
            // Handlers are detached before base.Clear removes the series, so the removed series no
            // longer call back into this chart.
            this.PlotModel.Series.ForEach(item => item.MouseDown -= this.Series_MouseDown);
            base.Clear(resetAxes);
        }

        private void SetSeriesBaseValueIfAny(double baseValue)
        {
            this.PlotModel.Series.ForEach(item => ((OxyPlot.Series.StemSeries)item).Base = baseValue);
        }

        protected override Series AddSeries(object moniker)
        {
            var series = new OxyPlot.Series.StemSeries()
            {
                Title = moniker.ToString(),
                Base = BaseValue,
                Decimator = OxyPlot.Decimator.Decimate,
                CanTrackerInterpolatePoints = false,
                TrackerFormatString = DefaultTrackerFormatString,
            };

            SetLineThickness(series, LineThickness);
            SetMarkersVisibility(series, ShowMarkers);
            series.MouseDown += this.Series_MouseDown;

            this.PlotModel.Series.Add(series);
            return series;
        }

        protected override bool IsMaxHighQualityPointCountReached()
        {
            var visiblePointCount = 0;
            foreach (StemSeries series in this.PlotModel.Series)
            {
                foreach (DataPoint point in series.Points)
                {
                    if (IsPointVisible(point))
                    {
                        ++visiblePointCount;
                    }
                }
            }
            // Visible points are counted across all series, not per series; two series with 600
            // visible points each total 1200, which exceeds a limit of 1000.
            return visiblePointCount > HighQualityPointCount;
        }
    }
}
