/*
 * Draws a straight line fitted by linear regression to part of a series and adds it to that
 * series' plot model only when both data and a fit are available. One constructor fits between a
 * minimum and a maximum; the other fits from a minimum onward with a partial regression. Both
 * first run the private constructor that sets the horizontal label layout. The range selection and
 * the meaning of isRelative and xAxisNotY come from the base class.
 */
using EvraRen.Domain.Computation.Regression;
using OxyPlot.Annotations;
using OxyPlot.Series;

namespace EvraRen.UI.Charts.Annotations
{
    internal class LinearRegressionLine : LinearRegressionLineBase
    {
        private LinearRegressionLine(DataPointSeries series, bool xAxisNotY) : base(series, xAxisNotY)
        {
            TextOrientation = AnnotationTextOrientation.Horizontal;
            TextPadding = 20;
        }

        public LinearRegressionLine(DataPointSeries series, double minimum, double maximum, bool isRelative,
            bool xAxisNotY) : this(series, xAxisNotY)
        {
            var dataPoints = GetRegressionData(minimum, maximum, isRelative);
            // Null data or a null fit leaves the annotation off the plot.
            if (dataPoints != null)
            {
                var regressionLine = ComputeLinearRegeression(dataPoints);
                if (regressionLine != null)
                {
                    AddAnnotation(regressionLine.LineEquation);
                }
            }
        }

        public LinearRegressionLine(DataPointSeries series, double minimum, bool isRelative, bool xAxisNotY)
            : this(series, xAxisNotY)
        {
            var doublePoints = GetRegressionData(minimum, isRelative);
            if (doublePoints != null)
            {
                var regressionLine = ComputePartialLinearRegression(doublePoints);
                if (regressionLine != null)
                {
                    AddAnnotation(regressionLine.LineEquation);
                }
            }
        }

        private void AddAnnotation(Domain.DataTypes.Geometry.DoubleLineEquation lineEquation)
        {
            // B becomes the slope and A the intercept, so the line drawn is y = A + B·x.
            Type = LineAnnotationType.LinearEquation;
            Slope = lineEquation.B;
            Intercept = lineEquation.A;
            AssociatedSeries.PlotModel.Annotations.Add(this);
        }
    }
}
