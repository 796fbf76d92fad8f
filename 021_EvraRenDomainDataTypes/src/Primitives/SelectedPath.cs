/*
 * Stores a named, ordered list of selected points and measures how far along the path each one
 * lies once its weighted grid points are mapped onto a given grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract]
    public class SelectedPath : ISelectedPath
    {
        public SelectedPath(IEnumerable<ISelectedPoint> selectedPoints, string name)
        {
            if (selectedPoints == null) throw new ArgumentNullException("selectedPoints");
            LegacyContract.Requires<ArgumentException>(!string.IsNullOrEmpty(name));
            // Copies the points into an array, so later changes to the source sequence do not
            // affect the path.
            Points = selectedPoints.ToArray();
            Name = name;
        }

        [DataMember(IsRequired = true)]
        public IList<ISelectedPoint> Points { get; private set; }
        [DataMember(IsRequired = true)]
        public string Name { get; private set; }

        /// <summary>
        /// Distance along the path of each point, from the first point that lies on the grid; null
        /// where a point's grid points are missing or invalid.
        /// </summary>
        public List<double?> GetPathPointsPositions(IGridData gridData)
        {
            var positions = new List<double?>(Points.Count);
            DoublePoint? previous = null;
            double distance = 0;
            foreach (var point in Points)
            {
                var ids = point?.AssociatedGridPoints;
                // A point is skipped when it is null, has no grid ids, or names any id outside the
                // grid array or at an invalid grid point.
                if (ids == null || ids.Any(id => id < 0 || id >= gridData.GridPoints.Length || !gridData.GridPoints[id].IsValid))
                {
                    positions.Add(null);
                    continue;
                }
                // The location is the weighted sum of the grid points; Zip stops at the shorter of
                // ids and weights, and an empty id list makes Aggregate throw.
                var location = ids.Zip(point.AssociatedGridPointsWeights, (id, weight) => gridData.GridPoints[id] * weight)
                                  .Aggregate((sum, item) => sum + item);
                // Skipped points leave previous unchanged, so distance jumps straight between
                // valid neighbours: valid (0,0), invalid, valid (3,4) give 0, null, 5.
                if (previous.HasValue) distance += previous.Value.DistanceTo(location);
                previous = location;
                positions.Add(distance);
            }
            return positions;
        }

        [OnDeserialized]
        // ReSharper disable once UnusedParameter.Local
        void CheckInvariants(StreamingContext c)
        {
        }
    }
}
