/*
 * Finds where a line y = A + B·x crosses a polyline, testing each consecutive pair of points as a
 * segment. It returns the average of the crossings, or an invalid point when there are none.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.Computation.Geometry
{
    public static class Intersections
    {
        /// <summary>
        /// The scan stops early once a crossing exists and a non-crossing segment's nearer end is
        /// farther from the line than the segment is long. A crossing exactly at a shared vertex is
        /// found by both adjoining segments and weighs twice in the average.
        /// </summary>
        public static DoublePoint LineAndDatasetIntersection(DoubleLineEquation line, PointF[] dataset)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }

            if (dataset.Length < 2)
            {
                return new DoublePoint(false, 0.0, 0.0);
            }

            var pointsOnLine = new List<DoublePoint>();

            for (int i = 0; i < dataset.Length - 1; i++)
            {
                var currentLineSegment = new Tuple<PointF, PointF>(dataset[i], dataset[i + 1]);
                var currentPointOnLine = LineAndLineSegmentIntersection(line, currentLineSegment);
                if (currentPointOnLine.IsValid)
                {
                    pointsOnLine.Add(currentPointOnLine);
                }
                else if (pointsOnLine.Count > 0 && LineAndLineSegmentDistance(line, currentLineSegment) > LineSegmentLength(currentLineSegment))
                {
                    break;
                }
            }

            if (pointsOnLine.Count == 0)
            {
                return new DoublePoint(false, 0.0, 0.0);
            }

            return DoublePoint.ComputeAverage(pointsOnLine);
        }

        private static DoublePoint LineAndLineSegmentIntersection(DoubleLineEquation line, Tuple<PointF, PointF> lineSegment)
        {
            if (lineSegment == null)
            {
                throw new ArgumentNullException("lineSegment");
            }

            if (lineSegment.Item1 == lineSegment.Item2)
            {
                return new DoublePoint(false, 0.0, 0.0);
            }

            // Solves P1 + t(P2 − P1) on y = A + B·x for t. Example: A 0, B 1 and segment
            // (0,1)–(2,1) give divisor 2 and t 0.5, so the crossing is (1,1). A zero divisor means
            // the segment is parallel.
            double divisor = line.B * (lineSegment.Item2.X - lineSegment.Item1.X) - (lineSegment.Item2.Y - lineSegment.Item1.Y);
            if (Math.Abs(divisor) < Double.Epsilon)
            {
                return new DoublePoint(false, 0.0, 0.0);
            }

            Double ratio = ((double)lineSegment.Item1.Y - line.A - line.B * lineSegment.Item1.X) / divisor;
            // Both endpoints count as on the segment.
            if (ratio >= 0 && ratio <= 1)
            {
                return new DoublePoint(true, (double)lineSegment.Item1.X + ratio * (lineSegment.Item2.X - lineSegment.Item1.X), (double)lineSegment.Item1.Y + ratio * (lineSegment.Item2.Y - lineSegment.Item1.Y));
            }

            return new DoublePoint(false, 0.0, 0.0);
        }

        /// <summary>
        /// Uses the nearer endpoint, not the closest point of the segment.
        /// </summary>
        private static double LineAndLineSegmentDistance(DoubleLineEquation line, Tuple<PointF, PointF> lineSegment)
        {
            return Math.Min(LinePointDistance(line, lineSegment.Item1), LinePointDistance(line, lineSegment.Item2));
        }

        private static double LinePointDistance(DoubleLineEquation line, PointF point)
        {
            // Perpendicular distance from the line rewritten as B·x − y + A = 0.
            return Math.Abs(line.B * point.X - point.Y + line.A) / Math.Sqrt(line.B * line.B + 1);
        }

        private static double LineSegmentLength(Tuple<PointF, PointF> lineSegment)
        {
            double deltaX = lineSegment.Item1.X - lineSegment.Item2.X;
            double deltaY = lineSegment.Item1.Y - lineSegment.Item2.Y;
            return Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }
    }
}
