/*
 * Corrects one coordinate of a point by piecewise-linear interpolation over calibration pairs of
 * measured and actual positions along a chosen axis. The constructor sorts the pairs by measured
 * position into two parallel arrays. CorrectPoint binary-searches that order, picks the segment
 * around the value and interpolates. It writes the result back on the same axis and keeps the
 * other coordinates.
 */
using System;
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes.Geometry;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.Computers
{
    [DataContract]
    public class MeasurementCalibration : IMeasurementCalibration
    {
        public MeasurementCalibration(ICollection<MeasurementCalibrationUnit> units, MeasurementCalibrationAxis axis)
        {
            if (units == null) throw new ArgumentNullException("units");
            // At least two units are required, so there is always a segment with a low end and a
            // high end.
            LegacyContract.Requires<ArgumentException>(units.Count > 1);

            // The sorting is what makes the binary search below valid. Data-contract
            // deserialization does not run this constructor, so serialized arrays must already be
            // in order.
            var orderedUnits = units.OrderBy(u => u.MeasuredPosition).ToArray();
            _measuredPositions = orderedUnits.Select(u => u.MeasuredPosition).ToArray();
            _actualPositions = orderedUnits.Select(u => u.ActualPosition).ToArray();
            _axis = axis;
        }

        public DoublePoint CorrectPoint(DoublePoint pointMm)
        {
            if (!pointMm.IsValid) return DoublePoint.Invalid;

            var position = GetPosition(pointMm);

            // A negative result is the complement of the insertion index. Example: measured [0,
            // 10, 20] and actual [0, 11, 22] with position 15 gives ~2, so pos = 2, lowPos = 1, t
            // = 0.5 and the value is 16.5.
            var pos = Array.BinarySearch(_measuredPositions, position);
            if (pos < 0)
                pos = ~pos;

            // Clamping keeps pos in 1..Length-1, so values outside the range extrapolate along the
            // first or last segment. For example, position 25 gives pos 3, clamped to 2, then t =
            // 1.5 and the value 27.5.
            if (pos == 0) pos = 1;
            if (pos == _measuredPositions.Length) pos--;

            var lowPos = pos - 1;
            double t = (position - _measuredPositions[lowPos]) / (_measuredPositions[pos] - _measuredPositions[lowPos]);
            // Duplicate measured positions make the divisor zero. In that case t is forced to 1,
            // so the actual value at pos is used.
            if (Math.Abs(_measuredPositions[pos] - _measuredPositions[lowPos]) < double.Epsilon)
                t = 1.0;
            var interpolatedValue = (1 - t) * _actualPositions[lowPos] + t * _actualPositions[pos];

            return SetPosition(pointMm, interpolatedValue);
        }

        internal double[] MeasuredPositions => _measuredPositions;
        internal double[] ActualPositions => _actualPositions;

        public MeasurementCalibrationAxis CalibratedAxis => _axis;

        private double GetPosition(DoublePoint point)
        {
            switch (_axis)
            {
                case MeasurementCalibrationAxis.X:
                    return point.X;
                case MeasurementCalibrationAxis.Y:
                    return point.Y;
                case MeasurementCalibrationAxis.Z:
                    return point.Z;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Only the coordinate on the calibrated axis is replaced; the other two are copied from
        /// the input point.
        /// </summary>
        private DoublePoint SetPosition(DoublePoint point, double position)
        {
            double x = point.X, y = point.Y, z = point.Z;

            switch (_axis)
            {
                case MeasurementCalibrationAxis.X:
                    x = position;
                    break;
                case MeasurementCalibrationAxis.Y:
                    y = position;
                    break;
                case MeasurementCalibrationAxis.Z:
                    z = position;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return new DoublePoint(x, y, z);
        }

        [DataMember(Name = "Measured", IsRequired = true)]
        private readonly double[] _measuredPositions;
        [DataMember(Name = "Actual", IsRequired = true)]
        private readonly double[] _actualPositions;
        [DataMember(Name = "Axis", IsRequired = true)]
        private readonly MeasurementCalibrationAxis _axis;
    }
}
