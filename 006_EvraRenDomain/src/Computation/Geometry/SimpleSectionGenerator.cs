/*
 * Turns a straight section line into a path by sampling evenly spaced points along it and locating
 * each in a triangulated grid.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using System;
using System.Collections.Generic;

namespace EvraRen.Domain.Computation.Geometry
{
    public static class SimpleSectionGenerator
    {
        /// <summary>
        /// Builds a new PointLocator on every call and returns null for an empty grid or triangle
        /// list. It takes segmentCount + 1 samples including both ends; (0,0) to (10,0) with 5
        /// segments samples x = 0, 2, 4, 6, 8, 10.
        /// </summary>
        public static ISelectedPath TransformSectionToPath(DoubleLine sectionLine, DoublePoint[] gridPoints, Sobriety.Geometry.Vector3<int>[] triangles, string pathName, int segmentCount)
        {
            if (gridPoints == null)
            {
                throw new ArgumentNullException("gridPoints");
            }
            if (triangles == null)
            {
                throw new ArgumentNullException("triangles");
            }
            if (gridPoints.Length == 0 || triangles.Length == 0)
            {
                return null;
            }

            PointLocator pointLocator = PointLocator.Create(gridPoints, triangles);

            double stepX = (sectionLine.EndPoint.X - sectionLine.StartPoint.X) / segmentCount;
            double stepY = (sectionLine.EndPoint.Y - sectionLine.StartPoint.Y) / segmentCount;

            List<SelectedPoint> resultPoints = new List<SelectedPoint>();
            for (int i = 0; i <= segmentCount; i++)
            {
                double currentX = sectionLine.StartPoint.X + i * stepX;
                double currentY = sectionLine.StartPoint.Y + i * stepY;
                Sobriety.Geometry.Vector3<int> triangleId;
                Sobriety.Geometry.Vector3<float> triPosition;
                if (pointLocator.LocatePoint(new DoublePoint(currentX, currentY), out triangleId, out triPosition))
                {
                    resultPoints.Add(new SelectedPoint(new[] { triangleId.X, triangleId.Y, triangleId.Z }, new[] { triPosition.X, triPosition.Y, triPosition.Z }));
                }
                else
                {
                    // An unlocated sample keeps a null entry, so entry i always matches sample i.
                    resultPoints.Add(null);
                }
            }

            return new SelectedPath(resultPoints, pathName);
        }
    }
}
