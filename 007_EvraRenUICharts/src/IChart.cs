/*
 * Interfaces through which views drive charts. IChart covers axes, pan and zoom switches, redraw,
 * antialiasing, clearing, export, series visibility and annotations. IDataPointSeriesChart adds
 * point-based series, extreme-value markers, regression lines, yield-strength lines and fixed line
 * annotations. ILineChart adds series type and point highlighting, and IStemChart adds a base
 * value.
 */
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.UI.Charts.Annotations;
using EvraRen.UI.Charts.Common;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace EvraRen.UI.Charts
{
    /// <summary>
    /// The chart is IDisposable, so its owner must dispose it when done.
    /// </summary>
    public interface IChart : IDisplayedChartImageProvider, IDisposable
    {
        IAxis AxisX { get; }
        IAxis AxisY { get; }
        string Title { get; set; }
        bool IsEnabledVPan { set; get; }
        bool IsEnabledHPan { set; get; }
        bool IsEnabledVZoom { set; get; }
        bool IsEnabledHZoom { set; get; }
        bool UseSuperExponentialFormat { set; get; }
        bool UseExactNumberOfDecimalPlaces { set; get; }
        int NumberOfDecimalPlaces { get; set; }

        void InvalidateChart();
        void UpdateChart();
        void TurnOnAntialiasingIfPossible();
        void TurnOffAntialiasing();
        /// <summary>
        /// resetAxes defaults to true, so a plain Clear() also resets the axes.
        /// </summary>
        void Clear(bool resetAxes = true);
        void SetAxisYAutoScale(double minBound, double maxBound);
        void SetAxisXAutoScale(double minBound, double maxBound);
        void AdjustAxisAbsoluteMinMaxToDataRange();
        void ClearAxisAbsoluteMinMaxLimit();
        void SetAxisTitles(string xAxisTitle, string yAxisTitle);
        void CopyToClipboard();
        void SaveToFile(string fileName);
        void EnableInteractivity(bool enabled);
        void SetSeriesVisibilityFlags(Dictionary<string, bool> visibilityFlags);
        void AddChartAnnotation(IChartAnnotation annotationLine);
        void SetCursor(Cursor cursor);
        void ResetAxes();
        string[] GetSeriesNames();
        bool[] GetSeriesVisibilityFlags();
        /// <summary>
        /// The positional counterpart to the string-keyed overload above.
        /// </summary>
        void SetSeriesVisibilityFlags(bool[] flags);
    }

    public interface IDataPointSeriesChart : IChart
    {
        int HighQualityPointCount { get; set; }

        double MinX();
        double MaxX();
        double MinY();
        double MaxY();
        void AddPoint(string seriesName, double x, double y);
        /// <summary>
        /// Both AddPoint overloads add one x/y point. They differ only in naming the target series
        /// by a plain string or by a SeriesNamePair.
        /// </summary>
        void AddPoint(SeriesNamePair seriesNamePair, double x, double y);
        void AddFunctionSeries(string seriesName, Func<double, double> function, double x0, double x1, int n);
        void SetLineThickness(int thickness);
        void SetMarkersVisibility(bool showMarkers);
        void ShowSeriesMaxY(string desc);
        void HideSeriesMaxY();
        void ShowSeriesMinY(string desc);
        void HideSeriesMinY();
        /// <summary>
        /// Each regression and yield-strength pair mirrors the two YieldStrengthAnnotation
        /// constructors. One takes a bounded band and the other only a lower bound. When isRelative
        /// is true, those take 0–1 fractions of the largest value.
        /// </summary>
        void ShowLinearRegressionLine(string label, double slopeFactor, double minimum, double maximum, bool isRelative, bool xAxisNotY);
        void ShowLinearRegressionLine(string label, double slopeFactor, double minimum, bool isRelative, bool xAxisNotY);
        void HideLinearRegressionLine();
        void ShowYieldStrength(double minimum, double maximum, bool isRelative, bool xAxisNotY);
        void ShowYieldStrength(double minimum, bool isRelative, bool xAxisNotY);
        void HideYieldStrength();
        void ShowLineAnnotation(string label, double value, bool xAxisNotY);
        void HideLineAnnotation();
        int GetTotalPoints();
    }

    public interface ILineChart : IDataPointSeriesChart
    {
        void SetSeriesType(SeriesType type);
        void UnhighlightAllPoints();
        /// <summary>
        /// The three overloads choose the point's series by SeriesNamePair, by name, or not at all
        /// with an explicit color. In each, the description is optional and defaults to null.
        /// </summary>
        void HighlightPoint(
            SeriesNamePair series,
            double x, double y,
            string description = null);
        void HighlightPoint(
            string series,
            double x, double y,
            string description = null);
        void HighlightPoint(
            double x, double y, Color color,
            string description = null);
    }

    public interface IStemChart : IDataPointSeriesChart
    {
        double BaseValue { get; set; }
    }
}
