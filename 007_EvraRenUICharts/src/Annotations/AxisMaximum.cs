/*
 * Marks the largest Y value of a series with a labelled line annotation, which adds itself to that
 * series' plot model only when the maximum is a number.
 */
using System;
using OxyPlot;
using OxyPlot.Series;

namespace EvraRen.UI.Charts.Annotations
{
    internal class AxisMaximum : ChartLineAnnotation
    {
        public AxisMaximum(DataPointSeries series, string description) : base(series)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // A NaN maximum leaves the annotation built but never added, so nothing is shown; a
            // null description still throws first.
            if (!double.IsNaN(AssociatedSeries.MaxY))
            {
                Intercept = AssociatedSeries.MaxY;
                // Four decimals, e.g. description "Peak" with 1.23456 gives "Peak = 1.2346".
                Text = $"{description} = {AssociatedSeries.MaxY:0.0000}";
                AssociatedSeries.PlotModel.Annotations.Add(this);
            }
        }
    }
}
