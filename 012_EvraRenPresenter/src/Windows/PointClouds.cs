using System;
using System.Collections.Generic;
using Sobriety.Geometry;

namespace EvraRen.Presenter.Windows
{
    /// <summary>
    /// Operations on clouds of 3D points.
    /// </summary>
    public static class PointClouds
    {
        /// <summary>
        /// Pairs every source point with the nearest target point (Euclidean distance). Target
        /// points with a NaN coordinate are never chosen; with no usable target point the result is
        /// empty.
        /// </summary>
        public static Correspondence[] EstimateCorrespondences(Point3<double>[] source, Point3<double>[] target)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var result = new List<Correspondence>(source.Length);
            for (var sourceIndex = 0; sourceIndex < source.Length; sourceIndex++)
            {
                var point = source[sourceIndex];
                var nearestIndex = -1;
                var nearestDistanceSquared = double.PositiveInfinity;
                for (var targetIndex = 0; targetIndex < target.Length; targetIndex++)
                {
                    var dx = target[targetIndex].X - point.X;
                    var dy = target[targetIndex].Y - point.Y;
                    var dz = target[targetIndex].Z - point.Z;
                    var distanceSquared = dx * dx + dy * dy + dz * dz;
                    if (distanceSquared < nearestDistanceSquared)
                    {
                        nearestDistanceSquared = distanceSquared;
                        nearestIndex = targetIndex;
                    }
                }

                if (nearestIndex >= 0)
                {
                    result.Add(new Correspondence(sourceIndex, nearestIndex));
                }
            }

            return result.ToArray();
        }
    }
}
