/*
 * Base class for line annotations fitted by linear regression to the associated series.
 * GetRegressionData keeps one run of defined points whose chosen coordinate (X or Y) lies within a
 * band. It then converts them to float points sorted by X, with one point per X value. Subclasses
 * pass a non-null result to ComputeLinearRegeression for a full fit or to
 * ComputePartialLinearRegression for a partial one. A null at any step means too few usable
 * points.
 */
using EvraRen.Domain.Computation.Regression;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EvraRen.UI.Charts.Annotations
{
    internal abstract class LinearRegressionLineBase : ChartLineAnnotation
    {
        /// <summary>
        /// Set once in the constructor by xAxisNotY. It picks the coordinate that the band limits
        /// and the relative maximum are measured on.
        /// </summary>
        private readonly Func<DataPoint, double> _valueSelector;

        protected LinearRegressionLineBase(DataPointSeries series, bool xAxisNotY) : base(series)
        {
            if (xAxisNotY)
                _valueSelector = d => d.X;
            else
                _valueSelector = d => d.Y;
        }

        protected LinearRegressionResult ComputeLinearRegeression(IReadOnlyList<PointF> linearData)
        {
            LinearRegressionComputer computer = new LinearRegressionComputer();

            computer.AddData(linearData);

            return computer.Compute();
        }

        protected PartialLinearRegressionResult ComputePartialLinearRegression(IReadOnlyList<PointF> linearData)
        {
            // With fewer than ten points no fit is tried and null is returned, so callers must
            // check for null.
            if (linearData.Count < 10)
                return null;

            LinearRegressionComputer computer = new LinearRegressionComputer();

            computer.AddData(linearData);

            return computer.ComputePartial();
        }

        protected IReadOnlyList<PointF> GetRegressionData(double minimum, double maximum, bool isRelative)
        {
            if (isRelative)
            {
                if (minimum < 0 || minimum > 1)
                    throw new ArgumentException("relative minimum must be in range of 0-1");
            }

            if (isRelative)
            {
                if (maximum < 0 || maximum > 1)
                    throw new ArgumentException("relative maximum must be in range of 0-1");
            }

            // Undefined points are dropped before the maximum is taken and the band is cut.
            List<DataPoint> definedPoints = AssociatedSeries.Points.Where(item => item.IsDefined()).ToList();

            if (definedPoints.Count < 2)
                return null;
            
            double max = definedPoints.Max(p => _valueSelector(p));

            // Relative bounds scale the largest selected value. For example, with a max of 500, a
            // minimum of 0.1 and a maximum of 0.6, the band runs from 50 to 300.
            double absUpperBound = isRelative ? maximum * max : maximum; 
            double absLowerBound = isRelative ? minimum * max : minimum; 

            // SkipWhile/TakeWhile cut one contiguous run in series order. Leading points below the
            // lower bound are dropped, and the first value above the upper bound ends the run,
            // even if later values fall back inside the band.
            IEnumerable<DataPoint> filteredData = definedPoints
                .SkipWhile(dat => _valueSelector(dat) < absLowerBound)
                .TakeWhile(dat => _valueSelector(dat) <= absUpperBound);

            return GetFilteredData(filteredData);
        }

        /// <summary>
        /// This works like the overload above but has no upper bound, so the run goes on to the
        /// last defined point.
        /// </summary>
        protected IReadOnlyList<PointF> GetRegressionData(double minimum, bool isRelative)
        {
            if (isRelative)
            {
                if (minimum < 0 || minimum > 1)
                    throw new ArgumentException("relative minimum must be in range of 0-1");
            }
            
            List<DataPoint> definedPoints = AssociatedSeries.Points.Where(item => item.IsDefined()).ToList();

            if (definedPoints.Count < 2)
                return null;

            double max = definedPoints.Max(p => _valueSelector(p));

            double absLowerBound = isRelative ? minimum * max : minimum;

            IEnumerable<DataPoint> filteredData = definedPoints
                .SkipWhile(dat => _valueSelector(dat) < absLowerBound);

            return GetFilteredData(filteredData);
        }

        private static IReadOnlyList<PointF> GetFilteredData(IEnumerable<DataPoint> filteredData)
        {
            // The SortedList keyed by X returns points in ascending X order. It keeps only the
            // first point seen for each float X.
            SortedList<float, PointF> hashtable = new SortedList<float, PointF>();

            foreach (DataPoint dat in filteredData)
            {
                // Casting a double outside float range gives infinity, and such points are skipped
                // just below.
                float x = (float)dat.X;
                float y = (float)dat.Y;

                if (float.IsInfinity(x) || float.IsInfinity(y))
                    continue;

                if (!hashtable.ContainsKey(x))
                    hashtable.Add(x, new PointF(x, y));
            }
            
            // Returns null when fewer than two distinct usable X values remain, since a line needs
            // two points.
            if (hashtable.Count < 2)
                return null;

            return hashtable.Values.ToArray();
        }
    }
}
