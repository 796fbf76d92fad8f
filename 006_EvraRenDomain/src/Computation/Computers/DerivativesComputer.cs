/*
 * Computes per-point velocities and accelerations by finite differences between successive calls,
 * in Cartesian and polar form, and writes the requested graph values into the given tables. Each
 * computer keeps the previous time, previous velocities and previous points. RecomputeDerivatives
 * reads that state, fills the tables and then advances it, so calls must come in time order. The
 * two classes follow the same steps, except that the polar one has no vector table.
 */
using System;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    internal class DerivativesComputer
    {
        /// <summary>
        /// The previous velocities start as an array of default elements, one per reference point.
        /// The first acceleration is therefore the first velocity minus those defaults, divided by
        /// the first time step.
        /// </summary>
        public DerivativesComputer(IReadOnlyList<DoublePoint> referencePointsMm, double referenceTime, bool keepReferencePointsAsPrevious)
        {
            _previousPointsMm = referencePointsMm;
            _previousVelocities = new DoublePoint[referencePointsMm.Count];
            _previousTime = referenceTime;
            _keepReferencePointsAsPrevious = keepReferencePointsAsPrevious;
        }

        public void RecomputeDerivatives(IReadOnlyList<DoublePoint> currentPositions, double currentTime, GraphDataValueType[] computedGraphTypes, TableOfValues valuesTable, TableOfAverages averagesTable, TableOfVectors vectorsTable)
        {
            var timeDiff = currentTime - _previousTime;
            // Zip pairs points by index and stops at the shorter list. Example: a point at x = 10
            // mm before and x = 12 mm now, with times 1.0 and 1.5, gives a velocity x of 2 / 0.5 =
            // 4 mm per time unit.
            var velocities = currentPositions.Zip(_previousPointsMm, (curr, prev) => (curr - prev) / timeDiff).ToArray();

            // Intersect keeps only the requested types that are in the velocity set and drops
            // duplicates, so each type is added once. Average throws if there are no points.
            foreach (var graphType in computedGraphTypes.Intersect(GraphDataValueTypeExtensions.Velocities))
            {
                var results = velocities.Select(v => v.GetGraphDataValue(graphType)).ToArray();
                valuesTable.Add(graphType, results);
                averagesTable.Add(graphType, results.Average());
            }

            if (computedGraphTypes.Contains(GraphDataValueType.PointBasedVelocities))
                vectorsTable.Add(GraphDataValueType.PointBasedVelocities, velocities);

            // Uses this call's velocities against the stored ones, so it must run before
            // _previousVelocities is replaced below.
            var accelerations = velocities.Zip(_previousVelocities, (curr, prev) => (curr - prev) / timeDiff).ToArray();
            foreach (var graphType in computedGraphTypes.Intersect(GraphDataValueTypeExtensions.Accelerations))
            {
                var results = accelerations.Select(a => a.GetGraphDataValue(graphType)).ToArray();
                valuesTable.Add(graphType, results);
                averagesTable.Add(graphType, results.Average());
            }

            if (computedGraphTypes.Contains(GraphDataValueType.PointBasedAccelerations))
                vectorsTable.Add(GraphDataValueType.PointBasedAccelerations, accelerations);

            // The state advances only after both derivatives have been written to the tables.
            _previousTime = currentTime;
            _previousVelocities = velocities;

            // When the flag is set, the points stay at the reference. Each velocity is then the
            // displacement from the reference divided by the time since the previous call, not
            // since the reference time.
            if (!_keepReferencePointsAsPrevious)
                _previousPointsMm = currentPositions;
        }

        /// <summary>
        /// Set at construction and never changed; decides whether _previousPointsMm ever moves off
        /// the reference points.
        /// </summary>
        private readonly bool _keepReferencePointsAsPrevious;
        private IReadOnlyList<DoublePoint> _previousPointsMm;
        private double _previousTime;
        private IReadOnlyList<DoublePoint> _previousVelocities;
    }

    internal class PolarDerivativesComputer
    {
        /// <summary>
        /// Same initial state as the Cartesian constructor, with polar points and default polar
        /// velocities.
        /// </summary>
        public PolarDerivativesComputer(IReadOnlyList<PolarDoublePoint> referencePoints, double referenceTime, bool keepReferencePointsAsPrevious)
        {
            _previousPoints = referencePoints;
            _previousVelocities = new PolarDoublePoint[referencePoints.Count];
            _previousTime = referenceTime;
            _keepReferencePointsAsPrevious = keepReferencePointsAsPrevious;
        }

        public void RecomputeDerivatives(IReadOnlyList<PolarDoublePoint> currentPositions, double currentTime, GraphDataValueType[] computedGraphTypes, TableOfValues valuesTable, TableOfAverages averagesTable)
        {
            var timeDiff = currentTime - _previousTime;
            var velocities = currentPositions.Zip(_previousPoints, (curr, prev) => (curr - prev) / timeDiff).ToArray();

            foreach (var graphType in computedGraphTypes.Intersect(GraphDataValueTypeExtensions.PolarVelocities))
            {
                var results = velocities.Select(v => v.GetGraphDataValue(graphType)).ToArray();
                valuesTable.Add(graphType, results);
                averagesTable.Add(graphType, results.Average());
            }

            // As in the Cartesian version, this must use the stored velocities before they are
            // replaced below.
            var accelerations = velocities.Zip(_previousVelocities, (curr, prev) => (curr - prev) / timeDiff).ToArray();
            foreach (var graphType in computedGraphTypes.Intersect(GraphDataValueTypeExtensions.PolarAccelerations))
            {
                var results = accelerations.Select(a => a.GetGraphDataValue(graphType)).ToArray();
                valuesTable.Add(graphType, results);
                averagesTable.Add(graphType, results.Average());
            }

            _previousTime = currentTime;
            _previousVelocities = velocities;

            if (!_keepReferencePointsAsPrevious)
                _previousPoints = currentPositions;
        }

        private readonly bool _keepReferencePointsAsPrevious;
        private IReadOnlyList<PolarDoublePoint> _previousPoints;
        private double _previousTime;
        private IReadOnlyList<PolarDoublePoint> _previousVelocities;
    }
}
