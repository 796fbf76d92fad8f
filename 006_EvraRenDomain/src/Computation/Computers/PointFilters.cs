/*
 * Smooths or passes through per-call lists of measured points, where each list index stays the
 * same tracked point from call to call. The point filters take one list per call, with its time
 * and a batch flag. The identity filter returns the list unchanged. The rolling filter keeps a
 * time window of past lists and hands each point's X, Y and Z histories to a value filter. The
 * batch filter collects lists until a batch ends and then averages them. The value filters reduce
 * time-stamped values to one number for a target time, by plain mean, Gaussian time weighting or
 * polynomial fitting.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Returns the same list it was given after rejecting null, so it adds no smoothing or delay.
    /// </summary>
    internal class PointIdentityFilter : IPointFilter
    {
        public IReadOnlyList<DoublePoint> Filter(
            IReadOnlyList<DoublePoint> measuredPoints, double measurementTime, bool batchFinished)
        {
            LegacyContract.Requires<ArgumentNullException>(measuredPoints != null, "measuredPoints");
            return measuredPoints;
        }
    }

    /// <summary>
    /// Pairs one call's point list with its measurement time; the list is stored as given, not
    /// copied here.
    /// </summary>
    internal class Measurement
    {
        public readonly IReadOnlyList<DoublePoint> Points;

        public readonly double Time;

        public Measurement(double time, IReadOnlyList<DoublePoint> points)
        {
            Time = time;
            Points = points;
        }
    }

    internal class RollingPointFilter : IPointFilter
    {
        public enum TargetTimeSource
        {
            LastMeasuredTime,

            WindowCenter
        }

        /// <summary>
        /// Measurements inside the time window, oldest first; new ones are appended at the end and
        /// old ones are removed from the front.
        /// </summary>
        private readonly LinkedList<Measurement> _measurements = new LinkedList<Measurement>();

        private readonly double _averagedTimeWindowSize;

        private readonly bool _allowOnlyValidPoints;

        private readonly IValueFilter _valueFilter;

        private readonly TargetTimeSource _targetTimeSource;

        public RollingPointFilter(double averagedTimeWindowSize, bool allowOnlyValidPoints, IValueFilter valueFilter,
            TargetTimeSource targetTimeSource)
        {
            LegacyContract.Requires<ArgumentException>(averagedTimeWindowSize > 0);
            _averagedTimeWindowSize = averagedTimeWindowSize;
            _allowOnlyValidPoints = allowOnlyValidPoints;
            _valueFilter = valueFilter;
            _targetTimeSource = targetTimeSource;
        }

        public IReadOnlyList<DoublePoint> Filter(
            IReadOnlyList<DoublePoint> measuredPoints, double measurementTime, bool batchFinished)
        {
            // The new measurement is appended before the count check, so on the first call it is
            // compared with itself and passes; after that, every list must match the length of the
            // oldest stored one.
            _measurements.AddLast(new Measurement(measurementTime, measuredPoints));
            if (measuredPoints.Count != _measurements.First.Value.Points.Count)
            {
                throw new InvalidOperationException("number of measured points must be always equal");
            }
            // With a single stored measurement there is nothing to smooth, so the raw points are
            // returned.
            if (_measurements.Count == 1)
            {
                return measuredPoints;
            }
            // Drops old entries whose time differs from the newest by more than the window. The
            // newest has a difference of zero and always stays, and removal stops at the first
            // entry inside the window. Example with a window of 1.0 and times 0, 0.4, 0.9 and 1.3:
            // at 1.3 the entry at 0 goes (1.3 > 1.0), and the one at 0.4 stays (0.9).
            while (Math.Abs(_measurements.First.Value.Time - measurementTime) > _averagedTimeWindowSize)
            {
                _measurements.RemoveFirst();
            }
            // WindowCenter moves the target back by half the window; with time 1.3 and window 1.0,
            // the value filter is asked for time 0.8.
            double targetTime = GetTargetTime(measurementTime);
            DoublePoint[] filteredPoints = new DoublePoint[measuredPoints.Count];
            for (int i = 0; i < measuredPoints.Count; i++)
            {
                int index = i;
                // Only measurements where this point is valid feed the value filter; comparing
                // their count with all stored ones detects any invalid sample in the window.
                List<Measurement> measurements = _measurements.Where(a => a.Points[index].IsValid).ToList();
                if (_allowOnlyValidPoints && (measurements.Count != _measurements.Count))
                {
                    filteredPoints[i] = DoublePoint.Invalid;
                    continue;
                }
                // Each axis is filtered separately over the same set of times, and the value
                // filter may return null for any axis.
                IEnumerable<ValueTimePair> xValues = measurements.Select(
                    a => new ValueTimePair(a.Time, a.Points[index].X)).ToArray();
                IEnumerable<ValueTimePair> yValues = measurements.Select(
                    a => new ValueTimePair(a.Time, a.Points[index].Y)).ToArray();
                IEnumerable<ValueTimePair> zValues = measurements.Select(
                    a => new ValueTimePair(a.Time, a.Points[index].Z)).ToArray();
                double? x = _valueFilter.Filter(xValues, targetTime);
                double? y = _valueFilter.Filter(yValues, targetTime);
                double? z = _valueFilter.Filter(zValues, targetTime);
                filteredPoints[i] = new DoublePoint(x, y, z);
            }
            return filteredPoints;
        }

        private double GetTargetTime(double measurementTime)
        {
            switch (_targetTimeSource)
            {
                case TargetTimeSource.LastMeasuredTime:
                    return measurementTime;
                case TargetTimeSource.WindowCenter:
                    return measurementTime - _averagedTimeWindowSize / 2;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    internal class AveragingValueFilter : IValueFilter
    {
        /// <summary>
        /// Arithmetic mean that ignores the target time; values 1, 2 and 6 give 3, and an empty
        /// input gives null.
        /// </summary>
        public double? Filter(IEnumerable<ValueTimePair> values, double targetTime)
        {
            double sum = 0.0;
            int n = 0;
            foreach (ValueTimePair item in values)
            {
                sum += item.Value;
                n++;
            }
            return (n == 0) ? null : (double?)(sum / n);
        }
    }

    internal class GaussianSmoothingValueFilter : IValueFilter
    {
        private readonly double _sigma;

        public GaussianSmoothingValueFilter(double sigma)
        {
            if (sigma <= 0)
            {
                throw new ArgumentException("sigma must be positive");
            }
            _sigma = sigma;
        }

        public double? Filter(IEnumerable<ValueTimePair> values, double targetTime)
        {
            double sum = 0.0;
            double weightSum = 0.0;
            foreach (ValueTimePair item in values)
            {
                // The weight is exp(-dt^2 / (2 sigma^2)): 1 at the target time and about 0.61 one
                // sigma away.
                double timeDiff = targetTime - item.Time;
                double weight = GetTimeDiffWeight(timeDiff);
                sum += weight * item.Value;
                weightSum += weight;
            }
            // Null when the total weight is below 0.01; for a single sample this happens once it
            // lies more than about 3.03 sigma from the target.
            return (Math.Abs(weightSum) < 0.01) ? null : (double?)(sum / weightSum);
        }

        private double GetTimeDiffWeight(double timeDiff)
        {
            return Math.Exp(-timeDiff * timeDiff / (2 * _sigma * _sigma));
        }
    }

    internal class BatchesAveragingFilter : IPointFilter
    {
        public BatchesAveragingFilter(bool allowOnlyValidPoints)
        {
            _allowOnlyValidPoints = allowOnlyValidPoints;
        }

        public IReadOnlyList<DoublePoint> Filter(
            IReadOnlyList<DoublePoint> measuredPoints, double measurementTime, bool batchFinished)
        {
            // Every call's points are stored, including calls that do not finish the batch.
            _measurements.Add(new Measurement(measurementTime, measuredPoints));
            if (!batchFinished)
            {
                // Until the batch ends, an all-invalid list of the same length is returned.
                return measuredPoints.Select(item => DoublePoint.Invalid).ToArray();
            }

            int pointCount = measuredPoints.Count;
            DoublePoint[] points = new DoublePoint[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                DoublePoint sum = new DoublePoint(true, 0, 0);
                int n = 0;
                bool isInvalid = false;
                // Averages this point index over every stored measurement, so each one must hold
                // at least as many points as the current call.
                foreach (Measurement measurement in _measurements)
                {
                    DoublePoint point = measurement.Points[i];
                    if (point.IsValid)
                    {
                        sum += point;
                        n++;
                    }
                    else
                    {
                        isInvalid = true;
                    }
                }
                if (_allowOnlyValidPoints && isInvalid)
                {
                    points[i] = DoublePoint.Invalid;
                }
                else
                {
                    // With no valid samples the point stays invalid instead of dividing by zero.
                    points[i] = (n > 0) ? sum / n : DoublePoint.Invalid;
                }
            }
            // Clearing after output starts the next batch empty.
            _measurements.Clear();
            return points;
        }

        private readonly bool _allowOnlyValidPoints;

        private readonly List<Measurement> _measurements = new List<Measurement>();
    }

    internal class PolynomFittingValueFilter : IValueFilter
    {
        private readonly uint _degree;

        public PolynomFittingValueFilter(uint degree)
        {
            _degree = degree;
        }

        public double? Filter(IEnumerable<ValueTimePair> values, double targetTime)
        {
            List<ValueTimePair> pairs = values.ToList();
            // Fitting needs at least degree + 1 samples; with fewer, null is returned.
            if (pairs.Count <= _degree)
            {
                return null;
            }
            // Row i holds powers 0 to degree of sample time i, so solving against the values gives
            // the polynomial coefficients, lowest power first.
            var xMatrix = new MaNet.Matrix(pairs.Count, (int)_degree + 1);
            var yVector = new MaNet.Matrix(pairs.Count, 1);
            for (int i = 0; i < pairs.Count; i++)
            {
                for (int j = 0; j <= _degree; j++)
                {
                    xMatrix.Set(i, j, Math.Pow(pairs[i].Time, j));
                }
                yVector.Set(i, 0, pairs[i].Value);
            }
            var param = xMatrix.Solve(yVector);
            double result = 0.0;
            // Evaluates the fitted polynomial at the target time; with degree 1 and samples (0, 1)
            // and (1, 3), the coefficients are 1 and 2, and time 2 gives 5.
            for (int j = 0; j <= _degree; j++)
            {
                result += Math.Pow(targetTime, j) * param.Get(j, 0);
            }
            return result;
        }
    }
}
