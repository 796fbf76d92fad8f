/*
 * Turns per-point values sampled over time into velocities and, optionally, accelerations by
 * finite differences, and writes each result list and its average into the supplied tables. The
 * constructor seeds the previous state with the reference values and reference time. Each
 * RecomputeDerivatives call uses that state and then replaces it, so calls must come in time
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.Computation.Computers
{
    internal struct ValueTimePair
    {
        public ValueTimePair(double time, double value)
        {
            Time = time;
            Value = value;
        }

        public double Time { get; }
        public double Value { get; }
    }

    // Computes derivatives of the specified reference values using finite difference method.
    // The user needs to call RecomputeDerivatives while (virtually) progressing through reference images.
    internal class SimpleDerivativesComputer
    {
        private readonly bool _keepReferenceValueAsPrevious;
        private readonly GraphDataValueType _accelerationGraphType;
        private double _previousTime;
        private readonly double _referenceTime;
        private IReadOnlyList<double?> _previousValues, _previousVelocities;

        public SimpleDerivativesComputer(IReadOnlyList<double?> referenceValues, GraphDataValueType velocityGraphType,
            GraphDataValueType accelerationGraphType, double referenceTime, bool keepReferenceValuesAsPrevious)
        {
            if (velocityGraphType == GraphDataValueType.None)
                throw new ArgumentOutOfRangeException(nameof(velocityGraphType));
            _keepReferenceValueAsPrevious = keepReferenceValuesAsPrevious;
            _previousValues = referenceValues;
            // Previous velocities start as all nulls, so the first acceleration list is entirely
            // null, because arithmetic with a null nullable double yields null.
            _previousVelocities = new double?[referenceValues.Count];
            _previousTime = referenceTime;
            _referenceTime = referenceTime;
            VelocityGraphType = velocityGraphType;
            _accelerationGraphType = accelerationGraphType;
        }

        public GraphDataValueType VelocityGraphType { get; }

        public void RecomputeDerivatives(IReadOnlyList<double?> currentValues, double currentTime,
            DataTypes.TableOfValues valuesTable, DataTypes.TableOfAverages averagesTable)
        {
            double timeDiff = currentTime - _previousTime;
            // With the reference kept, velocity is measured against the reference frame: reference
            // value 2.0 at time 0 and current value 5.0 at time 2 give (5.0 - 2.0) / 2 = 1.5.
            // Otherwise the previous call's time is used.
            double valueTimeDiff = currentTime - (_keepReferenceValueAsPrevious ? _referenceTime : _previousTime);
            // Zip pairs points by index and stops at the shorter list; a null on either side gives
            // a null velocity.
            double?[] currentVelocities = currentValues.Zip(_previousValues, (curr, prev) => 
                (curr - prev) / valueTimeDiff).ToArray();
            valuesTable.Add(VelocityGraphType, currentVelocities);
            // Average skips nulls and yields null when every entry is null.
            averagesTable.Add(VelocityGraphType, currentVelocities.Average());
            // compute acceleration, if requested
            if (_accelerationGraphType != GraphDataValueType.None)
            {
                // Acceleration always uses the step since the previous call: velocities 1.0 and
                // then 1.5 over 0.5 time units give 1.0.
                double?[] currentAccelerations = currentVelocities.Zip(_previousVelocities, (curr, prev) => 
                    (curr - prev) / timeDiff).ToArray();
                valuesTable.Add(_accelerationGraphType, currentAccelerations);
                averagesTable.Add(_accelerationGraphType, currentAccelerations.Average());
            }
            // set current values as previous
            _previousTime = currentTime;
            _previousVelocities = currentVelocities;
            // When reference values are kept, only the time and velocities advance, so velocities
            // stay relative to the reference.
            if (!_keepReferenceValueAsPrevious)
                _previousValues = currentValues;
        }
    }
}
