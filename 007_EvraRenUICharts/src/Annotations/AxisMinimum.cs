/*
 * Marks the smallest Y value of a series with a labelled line annotation, added to the series'
 * plot model only when that minimum is a number.
 */
using System;
using OxyPlot;
using OxyPlot.Series;

namespace EvraRen.UI.Charts.Annotations
{
    internal class AxisMinimum : ChartLineAnnotation
    {
        public AxisMinimum(DataPointSeries series, string description) : base(series)
        {
            if (description == null) throw new ArgumentNullException("description");

            // A NaN minimum leaves the annotation unattached.
            if (!double.IsNaN(AssociatedSeries.MinY))
            {
                Intercept = AssociatedSeries.MinY;
                Text = $"{description} = {AssociatedSeries.MinY:0.0000}";
                // Apart from using MinY, this vertical text alignment is the only difference from
                // the maximum marker.
                TextVerticalAlignment = VerticalAlignment.Bottom;

                AssociatedSeries.PlotModel.Annotations.Add(this);
            }
        }
    }
}
