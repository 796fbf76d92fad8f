/*
 * Line chart on an OxyPlot model that adds highlighted points, each drawn as its own one-point
 * scatter series on top of the line series. Highlights are tracked in a list; a highlight tied to
 * a line series is tagged with it, so visibility changes add or remove the highlight from the plot
 * together with its series. A Ctrl+left click on a highlight with a description shows that text as
 * a temporary annotation, which the next mouse-up anywhere on the plot removes; a plain left click
 * reports the highlight's index instead. New line series get decimation, matched broken-line
 * styling and the chart's line thickness and marker settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.UI.Charts.Common;
using EvraRen.Utilities;

namespace EvraRen.UI.Charts
{
    public class LineChart : DataPointSeriesChart, ILineChart
    {
        private const double DefaultHighlightedSymbolSize = 5;
        private const string TextAnnotationId = "TextAnnotation";

        /// <summary>
        /// Holds every highlight created, including those for hidden series, which are kept here
        /// but not in PlotModel.Series.
        /// </summary>
        private readonly IList<ScatterSeries> _highlightedPoints;

        public event EventHandler<SeriesPointClickedEventArgs> HighlightedPointClicked;

        public LineChart()
        {
            _highlightedPoints = new List<ScatterSeries>();

            PlotModel.MouseUp += PlotModelOnMouseUp;
        }

        [DefaultValue(DefaultHighlightedSymbolSize)]
        public double HighlightedSymbolSize { get; set; } = DefaultHighlightedSymbolSize;

        public void SetSeriesType(SeriesType type)
        {
            // Only line series change; highlight scatter series keep their square markers.
            foreach (LineSeries lineSeries in PlotModel.Series.OfType<LineSeries>()) {
                SetSeriesType(lineSeries, type);
            }
        }

        public override void Clear(bool resetAxes = true)
        {
            // Highlights are removed first so their series and click handlers are detached before
            // the base class clears the model.
            UnhighlightAllPoints();

            foreach (var linesSeries in PlotModel.Series.Where(item => item is LineSeries)) {
                linesSeries.MouseDown -= Series_MouseDown;
            }
            
            base.Clear(resetAxes);
        }

        public override int GetTotalPoints()
        {
            // Counts only defined points of line series, so gaps such as NaN points and highlight
            // markers are not counted.
            return PlotModel.Series.OfType<LineSeries>()
                            .SelectMany(item => item.Points.Where(point => point.IsDefined()))
                            .ToList()
                            .Count;
        }

        /// <summary>
        /// Detaches the click handler and removes each highlight from the plot; Remove on a hidden
        /// series' highlight, which is not in the plot, just finds nothing.
        /// </summary>
        public void UnhighlightAllPoints()
        {
            foreach (ScatterSeries symbol in _highlightedPoints) {
                symbol.MouseDown -= ScatterSeriesOnMouseDown;
                PlotModel.Series.Remove(symbol);
            }

            _highlightedPoints.Clear();
        }

        public void HighlightPoint(SeriesNamePair series, double x, double y, string description = null)
        {
            HighlightPoint(series.ToString(), x, y, description);
        }

        /// <summary>
        /// Highlight a chart point for an existing line series. The point is highlighted in the corresponding series color.
        /// </summary>
        public void HighlightPoint(string seriesName, double x, double y, string description = null)
        {
            Series series = GetSeries(seriesName);
            LineSeries lineSeries = series as LineSeries;
            if (lineSeries == null) {
                return;
            }

            // The position among line series, wrapped by the palette size, picks the same default
            // color the line itself gets; for example, with 12 default colors the 14th line series
            // (index 13) uses color 1.
            int index = PlotModel.Series
                                 .OfType<LineSeries>()
                                 .IndexOfFirst(p => p == lineSeries) % PlotModel.DefaultColors.Count;

            ScatterSeries highlightedSeries = CreateHighlightedSeries(x, y, PlotModel.DefaultColors[index], description);

            // Highlight only available series when the series is hidden.
            if (lineSeries.IsVisible) {
                PlotModel.Series.Add(highlightedSeries);
            }
            highlightedSeries.Tag = lineSeries;
            _highlightedPoints.Add(highlightedSeries);
        }

        /// <summary>
        /// Highlights made here carry no series Tag, so visibility changes never hide them; they go
        /// only when highlights are cleared.
        /// </summary>
        public void HighlightPoint(double x, double y, Color color, string description = null)
        {
            var oxyColor = OxyColor.FromRgb(color.R, color.G, color.B);
            ScatterSeries highlightedSeries = CreateHighlightedSeries(x, y, oxyColor, description);
            PlotModel.Series.Add(highlightedSeries);
            _highlightedPoints.Add(highlightedSeries);
        }

        public override void SetSeriesVisibilityFlags(Dictionary<string, bool> visibilityFlags)
        {
            Series[] lineSeries = PlotModel.Series.Where(item => item is LineSeries).ToArray();
            for (var i = 0; i < lineSeries.Length; ++i) {
                var series = lineSeries[i];
                bool visibility = IsSeriesVisible(series, visibilityFlags);
                series.IsVisible = visibility;

                // Highlights follow their series: added to the plot when it becomes visible and
                // removed when hidden, with a membership check so a highlight is never added
                // twice.
                foreach (ScatterSeries highlightedPoint in _highlightedPoints.Where(item => item.Tag == series)) {
                    bool highlightedPointVisibility = PlotModel.Series.Contains(highlightedPoint);
                    if (visibility && !highlightedPointVisibility) {
                        PlotModel.Series.Add(highlightedPoint);
                    }
                    else if (!visibility && highlightedPointVisibility) {
                        PlotModel.Series.Remove(highlightedPoint);
                    }
                }
            }
        }

        protected override OxyPlot.Series.Series AddSeries(object moniker)
        {
            var lineSeries = new LineSeries {
                                                Tag = moniker,
                                                Title = moniker.ToString(),
                                                Decimator = Decimator.Decimate,
                                                CanTrackerInterpolatePoints = false,
                                                BrokenLineStyle = LineStyle.Automatic,
                                                BrokenLineColor = OxyColors.Automatic,
                                                TrackerFormatString = DefaultTrackerFormatString
                                            };

            // The series must be in the collection before SetDefaultBrokenLineStyle, which throws
            // otherwise and uses the series' position there.
            PlotModel.Series.Add(lineSeries);
            lineSeries.MouseDown += Series_MouseDown;
            SetDefaultBrokenLineStyle(lineSeries);

            SetLineThickness(lineSeries, LineThickness);

            SetMarkersVisibility(lineSeries, ShowMarkers);

            return lineSeries;
        }

        private void SetDefaultBrokenLineStyle(LineSeries series)
        {
            if (!PlotModel.Series.Contains(series)) {
                throw new ArgumentException("Series must be added in Series collection.");
            }

            // Broken line style will follow the plot line style until the plot line style is explicitly changed
            LineStyle lineStyle = series.LineStyle;
            if (lineStyle == LineStyle.Automatic) {
                // The style moves on once per full cycle of the default colors, so series that
                // repeat a color differ in dash pattern; with 12 colors, series 0–11 give 0, 12–23
                // give 1, and the count wraps after ten cycles.
                int index = PlotModel.Series.OfType<LineSeries>().IndexOfFirst(p => p == series) / PlotModel.DefaultColors.Count % 10;
                lineStyle = (LineStyle)index;
            }
            series.BrokenLineStyle = lineStyle;
        }

        protected override void SetLineThickness(LineSeries lineSeries, int thickness)
        {
            // Broken segments keep the same thickness as the line itself.
            lineSeries.BrokenLineThickness = thickness;
            base.SetLineThickness(lineSeries, thickness);
        }

        private void SetSeriesType(LineSeries lineSeries, SeriesType type)
        {
            // Point mode hides both the line and its broken segments and shows square markers;
            // other modes restore an automatic line style and broken style, but do not reset the
            // marker type.
            if (type == SeriesType.Point) {
                lineSeries.LineStyle = LineStyle.None;
                lineSeries.BrokenLineStyle = LineStyle.None;
                lineSeries.MarkerType = MarkerType.Square;
            }
            else {
                lineSeries.LineStyle = LineStyle.Automatic;
                SetDefaultBrokenLineStyle(lineSeries);
            }

            // Only Spline uses an interpolation algorithm here. Other types clear it.
            if (type == SeriesType.Spline) {
                lineSeries.InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline;
            }
            else {
                lineSeries.InterpolationAlgorithm = null;
            }
        }

        private ScatterSeries CreateHighlightedSeries(double x, double y, OxyColor color, string description)
        {
            // If either coordinate is NaN both become NaN, so a highlight is never placed with one
            // real and one undefined coordinate.
            x = double.IsNaN(y) ? double.NaN : x;
            y = double.IsNaN(x) ? double.NaN : y;
            var markerSeries = new ScatterSeries {
                                                     MarkerType = MarkerType.Square,
                                                     MarkerFill = color,
                                                     MarkerStroke = OxyColors.Black,
                                                     MarkerStrokeThickness = 1,
                                                     TrackerFormatString = DefaultTrackerFormatString
                                                 };
            var point = new ScatterPoint(x, y, HighlightedSymbolSize);
            // The description is kept in the point's Tag, which the Ctrl+click handler reads back
            // as the annotation text.
            if (!string.IsNullOrEmpty(description)) {
                point.Tag = description;
            }
            markerSeries.MouseDown += ScatterSeriesOnMouseDown;

            markerSeries.Points.Add(point);
            return markerSeries;
        }

        /// <summary>
        /// Counts only points that IsPointVisible accepts, across all line series; the limit is
        /// reached only when the count is strictly greater than HighQualityPointCount.
        /// </summary>
        protected override bool IsMaxHighQualityPointCountReached()
        {
            IEnumerable<LineSeries> lineSeries = PlotModel.Series.Where(item => item is LineSeries).Cast<LineSeries>();

            var pointsCount = 0;

            foreach (LineSeries line in lineSeries) {
                foreach (DataPoint point in line.Points) {
                    if (IsPointVisible(point)) {
                        ++pointsCount;
                    }
                }
            }

            return pointsCount > HighQualityPointCount;
        }

        private void ScatterSeriesOnMouseDown(object sender, OxyMouseDownEventArgs args)
        {
            if (args.ChangedButton != OxyMouseButton.Left) {
                return;
            }

            var series = sender as ScatterSeries;
            if (series == null) {
                return;
            }

            // Ctrl+click shows the point's description as an annotation tagged with
            // TextAnnotationId so PlotModelOnMouseUp can find and remove it; a point without a
            // description does nothing.
            if (args.IsControlDown) {
                // Show annotation
                int pointNum = (int)Math.Round(args.HitTestResult.Index);
                ScatterPoint point = series.Points[pointNum];

                string text = point.Tag as string;
                if (string.IsNullOrEmpty(text)) {
                    return;
                }

                var textAnnotation = new TextAnnotation {
                                                            Text = text,
                                                            TextPosition = new DataPoint(point.X, point.Y),
                                                            TextVerticalAlignment = VerticalAlignment.Bottom,
                                                            Offset = new ScreenVector(0, -10),
                                                            StrokeThickness = 0,
                                                            Tag = TextAnnotationId
                                                        };

                if (IsInteractivityEnabled) {
                    // The tracker is switched off while the annotation is shown and switched back
                    // on at mouse-up.
                    TrackerManipulator.SetEnabled(false);
                }
                PlotModel.Annotations.Add(textAnnotation);
                InvalidateChart();
                // Marks the event as handled so the click on the highlight is not passed on to
                // other OxyPlot handling.
                args.Handled = true;
            }
            else {
                // Select point
                var pointSeries = PlotModel.Series.OfType<ScatterSeries>().ToList();
                // The index counts the scatter series now in the plot, so highlights of hidden
                // series are skipped and the value can differ from the position in
                // _highlightedPoints.
                var highlightedIndex = pointSeries.IndexOf(series);
                HighlightedPointClicked?.Invoke(this, new SeriesPointClickedEventArgs(highlightedIndex));
            }
        }

        private void PlotModelOnMouseUp(object sender, OxyMouseEventArgs args)
        {
            // Runs on every mouse-up, so the annotation shown by a Ctrl+click lasts only while the
            // button is held.
            TextAnnotation annotation = PlotModel.Annotations.OfType<TextAnnotation>().FirstOrDefault(o => o.Tag as string == TextAnnotationId);
            if (annotation != null) {
                PlotModel.Annotations.Remove(annotation);
            }

            if (IsInteractivityEnabled) {
                TrackerManipulator.SetEnabled(true);
            }

            InvalidateChart();
        }
    }
}
