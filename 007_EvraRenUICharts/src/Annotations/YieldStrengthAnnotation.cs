/*
 * Builds a yield-strength offset line for a series. A regression line is fitted to the linear part
 * of the data and shifted along X by a fixed offset. The result is set as this annotation's linear
 * equation, and the annotation then adds itself to the series' plot model. One constructor fits a
 * fixed band; the other uses a partial fit to find where linearity ends. If any step fails, the
 * annotation is never added and YWhereLinearityEnds stays NaN.
 */
using EvraRen.Domain.Computation.Regression;
using EvraRen.Domain.DataTypes.Geometry;
using OxyPlot.Annotations;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EvraRen.UI.Charts.Annotations
{
    internal class YieldStrengthAnnotation : LinearRegressionLineBase
    {
        /// <summary>
        /// The horizontal shift applied to the fitted line, in X-axis data units.
        /// </summary>
        private const double YieldStrengthOffset = 0.2;
        public double YWhereLinearityEnds { get; } = Double.NaN;

        private YieldStrengthAnnotation(DataPointSeries series, bool xAxisNotY) : base(series, xAxisNotY)
        {
            TextOrientation = AnnotationTextOrientation.Horizontal;
            TextPadding = 10;
        }

        public YieldStrengthAnnotation(
            DataPointSeries series, 
            double minimum, double maximum, 
            bool isRelative, 
            bool xAxisNotY) : this(series, xAxisNotY)
        {
            IReadOnlyList<PointF> data = GetRegressionData(minimum, maximum, isRelative);

            if (data == null)
                return;

            LinearRegressionResult result = ComputeLinearRegeression(data);

            if (result == null)
                return;

            DoubleLineEquation offsetLineEquation = GetOffsetLineEquation(result.LineEquation);

            // A result counts as failed only when both coefficients are NaN, which is what
            // GetOffsetLineEquation returns for any NaN input.
            if (double.IsNaN(offsetLineEquation.A) && double.IsNaN(offsetLineEquation.B))
                return;

            AddAnnotation(offsetLineEquation);
            
            // Data is sorted by X, so this is the Y of the highest-X point in the fitted band.
            YWhereLinearityEnds = data.Last().Y;
        }

        public YieldStrengthAnnotation(
            DataPointSeries series, 
            double minimum, 
            bool isRelative, 
            bool xAxisNotY) : this(series, xAxisNotY)
        {
            IReadOnlyList<PointF> dataPoints = GetRegressionData(minimum, isRelative);

            if (dataPoints == null)
                return;

            PartialLinearRegressionResult result = ComputePartialLinearRegression(dataPoints);

            if (result == null)
                return;

            DoubleLineEquation offsetLineEquation = GetOffsetLineEquation(result.LineEquation);

            if (double.IsNaN(offsetLineEquation.A) && double.IsNaN(offsetLineEquation.B))
                return;

            AddAnnotation(offsetLineEquation);

            // The point just before IndexWhereLinearityEnds gives the Y reported as the end of
            // linearity.
            YWhereLinearityEnds = dataPoints[result.IndexWhereLinearityEnds - 1].Y;
        }

        private DoubleLineEquation GetOffsetLineEquation(DoubleLineEquation lineEquation)
        {
            if (double.IsNaN(lineEquation.A) || double.IsNaN(lineEquation.B))
                return new DoubleLineEquation { A = double.NaN, B = double.NaN };

            // Two points of the line are moved right by the offset. For A=1, B=2, the points (0,1)
            // and (1,3) become (0.2,1) and (1.2,3). That gives slope 2 and intercept 1 − 2·0.2 =
            // 0.6.
            double x1 = 0;
            double x2 = 1;

            DoublePoint p1 = new DoublePoint(x1 + YieldStrengthOffset, lineEquation.GetY(x1));
            DoublePoint p2 = new DoublePoint(x2 + YieldStrengthOffset, lineEquation.GetY(x2));

            return new DoubleLineEquation(p1, p2);
        }

        private void AddAnnotation(DoubleLineEquation lineEquation)
        {
            // In LinearEquation mode OxyPlot draws the line from Slope and Intercept, and B and A
            // map onto those.
            Type = LineAnnotationType.LinearEquation;
            Slope = lineEquation.B;
            Intercept = lineEquation.A;

            AssociatedSeries.PlotModel.Annotations.Add(this);
        }
    }
}
