/*
 * Provides line-chart operations over OxyPlot data-point series: appending points and creating
 * series on demand, reading data extents, fitting axis limits to the data, restyling lines and
 * markers, and showing or hiding overlay annotations for each line series. Each overlay kind is
 * tracked in its own private list, so its Hide call removes from the plot model exactly what that
 * list holds and then empties the list. Clear empties every list before delegating to the base
 * chart. Point appends lock PlotModel.SyncRoot, and SeriesNamePair supplies the title that paired
 * points are filed under.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.UI.Charts.Annotations;
using EvraRen.UI.Charts.Common;
using EvraRen.Utilities;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EvraRen.UI.Charts.Properties;

namespace EvraRen.UI.Charts
{
	/// <summary>
	/// Copies the two units' series names at construction; its ToString result is the title that
	/// AddPoint uses both to look up and to create a series, so pairs with equal trimmed names
	/// share one series.
	/// </summary>
	public class SeriesNamePair
	{
		public SeriesNamePair(GraphDataUnitBase xValue, GraphDataUnitBase yValue)
		{
			XValueName = xValue.SeriesName;
			YValueName = yValue.SeriesName;
		}

		public string XValueName { get; }

		public string YValueName { get; }

		public override string ToString()
		{
			// Names are trimmed only in this title; XValueName and YValueName keep any surrounding
			// whitespace.
			return string.Format(ChartsStrings.versus, YValueName.Trim(), XValueName.Trim());
		}
	}

	public abstract class DataPointSeriesChart : Chart, IDataPointSeriesChart
	{
		/// <summary>
		/// Filled only by AddIntersectionAnnotations, from the yield-strength annotations, and
		/// therefore emptied together with them in HideYieldStrength.
		/// </summary>
		private readonly List<Annotation> _intersectionAnnotations = new List<Annotation>();
		private readonly List<Annotation> _linRegressLineAnnotations = new List<Annotation>();
		private readonly List<Annotation> _maxYAnnotations = new List<Annotation>();
		private readonly List<Annotation> _minYAnnotations = new List<Annotation>();
		private readonly List<Annotation> _yieldStrengthAnnotations = new List<Annotation>();

		[DefaultValue(10000)]
		public int HighQualityPointCount { get; set; } = 10000;

		/// <summary>
		/// Placeholders {2} and {4} print up to six decimals with trailing zeros dropped, so 1.5
		/// prints as "1.5".
		/// </summary>
		protected const string DefaultTrackerFormatString = "{0}\n{1}: {2:0.######}\n{3}: {4:0.######}";
		/// <summary>
		/// Holds the last value passed to SetMarkersVisibility; that method restyles only the
		/// series present at the time of the call.
		/// </summary>
		protected bool ShowMarkers;
		protected int LineThickness = 2;
		/// <summary>
		/// Only the most recently shown line annotation is referenced, so HideLineAnnotation
		/// removes that one.
		/// </summary>
		private LineAnnotation _lineAnnotation;

		#region IDataPointSeriesChart Member

		public event EventHandler<SeriesPointClickedEventArgs> SeriesPointClicked;

		/// <summary>
		/// Get the minimum value in the X plot axis
		/// </summary>
		/// <returns>The minimum X value</returns>
		public double MinX()
		{
			var xValues = PlotModel.Series.OfType<DataPointSeries>().SelectMany(s => s.Points).Select(p => p.X)
				.ToArray();
			// Returns NaN when no DataPointSeries holds any point, instead of letting Min throw on
			// an empty sequence; the three methods below follow the same rule.
			return xValues.Any() ? xValues.Min() : double.NaN;
		}

		/// <summary>
		/// Get the maximum value in the X plot axis
		/// </summary>
		/// <returns>The maximum X value</returns>
		public double MaxX()
		{
			var xValues = PlotModel.Series.OfType<DataPointSeries>().SelectMany(s => s.Points).Select(p => p.X)
				.ToArray();
			return xValues.Any() ? xValues.Max() : double.NaN;
		}

		/// <summary>
		/// Get the minimum value in the Y plot axis
		/// </summary>
		/// <returns>The minimum Y value</returns>
		public double MinY()
		{
			var yValues = PlotModel.Series.OfType<DataPointSeries>().SelectMany(s => s.Points).Select(p => p.Y)
				.ToArray();
			return yValues.Any() ? yValues.Min() : double.NaN;
		}

		/// <summary>
		/// Get the maximum value in the Y plot axis
		/// </summary>
		/// <returns>The maximum Y value</returns>
		public double MaxY()
		{
			var yValues = PlotModel.Series.OfType<DataPointSeries>().SelectMany(s => s.Points).Select(p => p.Y)
				.ToArray();
			return yValues.Any() ? yValues.Max() : double.NaN;
		}

		/// <summary>
		/// Add a data point to the indicated series.  If the series doesn't exist,
		/// create it.
		/// </summary>
		/// <param name="seriesName">The name of the series to add the data point to</param>
		/// <param name="x">The x value of the data point</param>
		/// <param name="y">The y value of the data point</param>
		public void AddPoint(string seriesName, double x, double y)
		{
			// GetSeries yields null for an unknown name, and AddSeries then creates it; a series
			// already under that name that is not a DataPointSeries fails the cast. Lookup and
			// creation happen outside the lock; only the append is guarded.
			var series = (DataPointSeries)GetSeries(seriesName)
						 ?? (DataPointSeries)AddSeries(seriesName);

			lock (PlotModel.SyncRoot)
			{
				series.Points.Add(new DataPoint(x, y));
			}
		}

		public void AddPoint(SeriesNamePair seriesNamePair, double x, double y)
		{
			var series = (DataPointSeries)GetSeries(seriesNamePair.ToString())
						 ?? (DataPointSeries)AddSeries(seriesNamePair);

			lock (PlotModel.SyncRoot)
			{
				series.Points.Add(new DataPoint(x, y));
			}
		}

		/// <summary>
		/// n is the sample count handed to FunctionSeries for the span x0 to x1; a duplicate name
		/// throws before anything is added to the model.
		/// </summary>
		public void AddFunctionSeries(string seriesName, Func<double, double> function, double x0, double x1, int n)
		{
			if (IsSeriesAvailable(seriesName))
				throw new ArgumentException(seriesName + " series already exists.");

			var series = new FunctionSeries(function, x0, x1, n, seriesName);
			PlotModel.Series.Add(series);
		}

		public virtual void SetLineThickness(int thickness)
		{
			LineThickness = thickness;

			// Only LineSeries present now are restyled; the per-series overload is virtual so
			// derived charts can change how thickness is applied.
			PlotModel.Series
				.Where(item => item is LineSeries)
				.ForEach(item => SetLineThickness((LineSeries)item, thickness));
		}

		public virtual void SetMarkersVisibility(bool showMarkers)
		{
			ShowMarkers = showMarkers;
			PlotModel.Series
				.Where(item => item is LineSeries)
				.ForEach(item => SetMarkersVisibility((LineSeries)item, showMarkers));
		}

		public override void SetAxisXAutoScale(double minBound, double maxBound)
		{
			// Math.Abs(x) < double.Epsilon holds only for zero, so passing 0 and 0 means full
			// autoscaling: NaN limits let OxyPlot size the axis itself.
			if (Math.Abs(minBound) < double.Epsilon && Math.Abs(maxBound) < double.Epsilon)
			{
				XAxis.Minimum = double.NaN;
				XAxis.Maximum = double.NaN;
				return;
			}

			DataPointSeries[] series = PlotModel.Series.OfType<DataPointSeries>().ToArray();

			// A bound is kept only if no point lies beyond it. With bounds 0 and 100 and a point
			// at X = 120, Minimum becomes 0 and Maximum becomes NaN, so the axis still stretches
			// to show 120.
			bool isAnyBelowMinimum = series.Any(s => s.Points.Any(p => p.X < minBound));
			bool isAnyAboveMaximum = series.Any(s => s.Points.Any(p => p.X > maxBound));

			XAxis.Minimum = isAnyBelowMinimum ? double.NaN : minBound;
			XAxis.Maximum = isAnyAboveMaximum ? double.NaN : maxBound;
		}

		public override void SetAxisYAutoScale(double minBound, double maxBound)
		{
			// Same rule as the X axis: 0 and 0 clears both limits, and otherwise any Y point
			// outside a bound drops that bound to NaN.
			if (Math.Abs(minBound) < double.Epsilon && Math.Abs(maxBound) < double.Epsilon)
			{
				YAxis.Minimum = double.NaN;
				YAxis.Maximum = double.NaN;
				return;
			}

			DataPointSeries[] series = PlotModel.Series.OfType<DataPointSeries>().ToArray();

			bool isAnyBelowMinimum = series.Any(s => s.Points.Any(p => p.Y < minBound));
			bool isAnyAboveMaximum = series.Any(s => s.Points.Any(p => p.Y > maxBound));

			YAxis.Minimum = isAnyBelowMinimum ? double.NaN : minBound;
			YAxis.Maximum = isAnyAboveMaximum ? double.NaN : maxBound;
		}

		public override void AdjustAxisAbsoluteMinMaxToDataRange()
		{
			OxyPlot.DataPoint[] dataPoints = PlotModel.Series.OfType<DataPointSeries>().SelectMany(series => series.Points).ToArray();
			// NaN values are dropped and duplicates merged, so a series whose X values are all 5
			// counts as one distinct value and leaves the X axis unbounded.
			double[] xValues = dataPoints.Select(point => point.X).Where(d => !double.IsNaN(d)).Distinct().ToArray();
			double[] yValues = dataPoints.Select(point => point.Y).Where(d => !double.IsNaN(d)).Distinct().ToArray();

			double minXValue = xValues.Length > 1 ? xValues.Min() : double.MinValue;
			double maxXValue = xValues.Length > 1 ? xValues.Max() : double.MaxValue;
			double minYValue = yValues.Length > 1 ? yValues.Min() : double.MinValue;
			// The 0.5% headroom is added on the magnitude of the value, so it raises a negative
			// maximum too: a top of -200 becomes -199. With fewer than two distinct Y values the
			// bound stays at double.MaxValue.
			double maxYValue = yValues.Length > 1 ? yValues.Max() + Math.Abs(yValues.Max()) * 0.005 : double.MaxValue;

			// An explicit axis Minimum or Maximum wins over the data-derived limit; only NaN
			// limits fall back to the data.
			XAxis.AbsoluteMinimum = double.IsNaN(XAxis.Minimum) ? minXValue : XAxis.Minimum;
			XAxis.AbsoluteMaximum = double.IsNaN(XAxis.Maximum) ? maxXValue : XAxis.Maximum;
			YAxis.AbsoluteMinimum = double.IsNaN(YAxis.Minimum) ? minYValue : YAxis.Minimum;
			YAxis.AbsoluteMaximum = double.IsNaN(YAxis.Maximum) ? maxYValue : YAxis.Maximum;

			var xMinExtent = XAxis.AbsoluteMaximum - XAxis.AbsoluteMinimum;
			// When both limits are unbounded, MaxValue minus MinValue overflows to +Infinity and
			// never falls below MinimumRange. Otherwise the shortfall is split evenly: limits 10
			// and 12 with MinimumRange 4 give an extent of 2, a delta of 1, and new limits of 9
			// and 13.
			if (xMinExtent < XAxis.MinimumRange)
			{
				double delta = (XAxis.MinimumRange - xMinExtent) * 0.5;
				XAxis.AbsoluteMinimum -= delta;
				XAxis.AbsoluteMaximum += delta;
			}
			var yMinExtent = YAxis.AbsoluteMaximum - YAxis.AbsoluteMinimum;
			if (yMinExtent < YAxis.MinimumRange)
			{
				double delta = (YAxis.MinimumRange - yMinExtent) * 0.5;
				YAxis.AbsoluteMinimum -= delta;
				YAxis.AbsoluteMaximum += delta;
			}
		}

		public override void ClearAxisAbsoluteMinMaxLimit()
		{
			// Resets to the full double range, which removes every pan and zoom limit that
			// AdjustAxisAbsoluteMinMaxToDataRange set.
			XAxis.AbsoluteMinimum = double.MinValue;
			XAxis.AbsoluteMaximum = double.MaxValue;
			YAxis.AbsoluteMinimum = double.MinValue;
			YAxis.AbsoluteMaximum = double.MaxValue;
		}

		public void ShowSeriesMaxY(string label)
		{
			// Creates one AxisMaximum per LineSeries; calling this again before HideSeriesMaxY
			// appends a second set to the same list.
			AddAnnotationToAllSeries(_maxYAnnotations, l => new AxisMaximum(l, label));
		}

		public void HideSeriesMaxY()
		{
			RemoveAnnotations(_maxYAnnotations);
		}

		public void ShowSeriesMinY(string label)
		{
			AddAnnotationToAllSeries(_minYAnnotations, l => new AxisMinimum(l, label));
		}

		public void HideSeriesMinY()
		{
			RemoveAnnotations(_minYAnnotations);
		}

		public void ShowLinearRegressionLine(string label, double slopeFactor, double minimum, double maximum, bool isRelative, bool xAxisNotY)
		{
			// The two overloads differ only in whether a maximum is passed to
			// LinearRegressionLine; both label each line via AddLinearRegressionLine.
			AddLinearRegressionLine(l => new LinearRegressionLine(l, minimum, maximum, isRelative, xAxisNotY), label, slopeFactor);
		}

		public void ShowLinearRegressionLine(string label, double slopeFactor, double minimum, bool isRelative, bool xAxisNotY)
		{
			AddLinearRegressionLine(l => new LinearRegressionLine(l, minimum, isRelative, xAxisNotY), label, slopeFactor);
		}

		public void HideLinearRegressionLine()
		{
			RemoveAnnotations(_linRegressLineAnnotations);
		}

		public void ShowLineAnnotation(string label, double value, bool xAxisNotY)
		{
			// Vertical at X when xAxisNotY is true, otherwise horizontal at Y. Unlike the
			// list-based overlays, it is added straight to PlotModel.Annotations here.
			_lineAnnotation = new LineAnnotation
			{
				Text = label,
				Type = xAxisNotY ? LineAnnotationType.Vertical : LineAnnotationType.Horizontal,
			};

			if (xAxisNotY)
				_lineAnnotation.X = value;
			else
				_lineAnnotation.Y = value;

			PlotModel.Annotations.Add(_lineAnnotation);
		}

		public void HideLineAnnotation()
		{
			// Calling this when nothing is shown does nothing.
			if (_lineAnnotation == null)
				return;

			PlotModel.Annotations.Remove(_lineAnnotation);
			_lineAnnotation = null;
		}

		public void ShowYieldStrength(double minimum, double maximum, bool isRelative, bool xAxisNotY)
		{
			AddAnnotationToAllSeries(_yieldStrengthAnnotations, l => new YieldStrengthAnnotation(l, minimum, maximum, isRelative, xAxisNotY));
			// Intersections are built from the whole list, so yield-strength annotations left from
			// an earlier call without HideYieldStrength get intersections as well.
			AddIntersectionAnnotations(_yieldStrengthAnnotations.Cast<YieldStrengthAnnotation>().ToList());
		}

		public void ShowYieldStrength(double minimum, bool isRelative, bool xAxisNotY)
		{
			AddAnnotationToAllSeries(_yieldStrengthAnnotations, l => new YieldStrengthAnnotation(l, minimum, isRelative, xAxisNotY));
			AddIntersectionAnnotations(_yieldStrengthAnnotations.Cast<YieldStrengthAnnotation>().ToList());
		}

		public void HideYieldStrength()
		{
			RemoveAnnotations(_yieldStrengthAnnotations);
			RemoveAnnotations(_intersectionAnnotations);
		}

		/// <summary>
		/// Returns total number of x,y points being displayed.
		/// </summary>
		/// <returns>Integer chart has data points</returns>
		public virtual int GetTotalPoints()
		{
			// Counts only points that IsDefined accepts, across every DataPointSeries.
			return PlotModel.Series.OfType<DataPointSeries>()
				.SelectMany(item => item.Points.Where(point => point.IsDefined())).ToList().Count;
		}

		public override void Clear(bool resetAxes = true)
		{
			RemoveAnnotations(_maxYAnnotations);
			RemoveAnnotations(_minYAnnotations);
			RemoveAnnotations(_linRegressLineAnnotations);
			RemoveAnnotations(_yieldStrengthAnnotations);
			RemoveAnnotations(_intersectionAnnotations);
			// Removing the tracked lists first empties them; clearing the collection then also
			// drops the line annotation and any other annotation in the model.
			PlotModel.Annotations.Clear();
			base.Clear(resetAxes);
		}

		#endregion

		#region Private Functions

		protected virtual void SetLineThickness(LineSeries lineSeries, int thickness)
		{
			lineSeries.StrokeThickness = thickness;
		}

		protected void SetMarkersVisibility(LineSeries series, bool showMarkers)
		{
			// The fill copies series.Color as it is now; a later color change does not update the
			// fill.
			series.MarkerType = !showMarkers ? MarkerType.None : MarkerType.Square;
			series.MarkerFill = series.Color;

		}

		private void AddLinearRegressionLine(Func<LineSeries, LinearRegressionLine> addNewAnnotation, string label, double slopeFactor)
		{
			foreach (var series in PlotModel.Series)
			{
				if (series is LineSeries lineSeries)
				{
					var newAnnotation = addNewAnnotation(lineSeries);
					// The label shows slopeFactor times the fitted slope to four decimals: a slope
					// of 0.25 with factor 1000 gives "label = 250.0000".
					newAnnotation.Text = string.Format("{0} = {1:0.0000}", label, slopeFactor * newAnnotation.Slope);
					_linRegressLineAnnotations.Add(newAnnotation);
				}
			}
		}

		private void AddIntersectionAnnotations(IReadOnlyList<YieldStrengthAnnotation> annotations)
		{
			foreach (YieldStrengthAnnotation annotation in annotations)
			{
				// The title joins the yield-strength resource text with the title of the Y axis's
				// associated axis.
				string intersectionTitle = $"{ChartsStrings.yieldStrength} {YAxis.AssociatedAxis.Title}";
				var lineEquation = new DoubleLineEquation(annotation.Intercept, annotation.Slope);
				var intersectionAnnotation = new IntersectionAnnotation(annotation.AssociatedSeries,
					intersectionTitle, lineEquation, annotation.YWhereLinearityEnds);
				_intersectionAnnotations.Add(intersectionAnnotation);
			}
		}

		private void RemoveAnnotations(List<Annotation> annotations)
		{
			foreach (Annotation annotation in annotations)
			{
				PlotModel.Annotations.Remove(annotation);
			}
			// Clearing after removal lets the next Show call start from an empty list.
			annotations.Clear();
		}

		private void AddAnnotationToAllSeries<T>(List<Annotation> annotationList, Func<DataPointSeries, T> newAnnotationDel) where T : Annotation
		{
			// Only LineSeries are passed, although the delegate accepts any DataPointSeries.
			foreach (var lineSeries in PlotModel.Series.OfType<LineSeries>())
			{
				annotationList.Add(newAnnotationDel.Invoke(lineSeries));
			}
		}

		protected bool IsPointVisible(OxyPlot.DataPoint item)
		{
			// Bounds are inclusive and use ActualMinimum and ActualMaximum, the range from the
			// last layout, so the result follows the last rendered view.
			return
				!double.IsNaN(item.X) && !double.IsNaN(item.Y) &&
				item.X >= XAxis.ActualMinimum && item.X <= XAxis.ActualMaximum &&
				item.Y >= YAxis.ActualMinimum && item.Y <= YAxis.ActualMaximum;
		}

		protected void Series_MouseDown(object sender, OxyMouseDownEventArgs e)
		{
			if (IsInteractivityEnabled && e.ChangedButton == OxyMouseButton.Left)
			{
				// The hit-test index is a double and is rounded to the nearest point index using
				// banker's rounding: 3.6 gives 4 and 2.5 gives 2.
				var pointIndex = (int)Math.Round(e.HitTestResult.Index);
				SeriesPointClicked?.Invoke(this, new SeriesPointClickedEventArgs(pointIndex));
			}
		}

		#endregion
	}
}
