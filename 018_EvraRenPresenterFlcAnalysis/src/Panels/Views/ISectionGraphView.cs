/*
 * View for the section graph: a selectable section list, a set Y scale, sampled and function
 * series, and highlighted points in the normal or emphasized style.
 */
using EvraRen.Presenter.Base;
using System;
using System.Collections.Generic;

namespace EvraRen.Presenter.FlcAnalysis.Panels.Views
{
    public interface ISectionGraphView : IGraphView
    {
        void Clear();
        void SetSelectionItems(IList<string> items);
        void SetAxisYScale(double min, double max);
        void AddSeries(string seriesName, IReadOnlyList<double?> xValues, IReadOnlyList<double?> yValues);
        void AddHighlightedPoint(double xValue, double yValue, bool isRedAndBiggerThanUsual);
        /// <summary>
        /// The function is plotted with n samples between x0 and x1.
        /// </summary>
        void AddFunctionSeries(string seriesName, Func<double, double> function, double x0, double x1, int n);
    }
}
