/*
 * Rectangle geometry helpers. One tells whether a line is the rectangle's horizontal or vertical
 * axis by matching its endpoints to the rectangle's edges. The other builds a full-span
 * cross-section line at a relative position.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.Computation.Trackers
{
    internal static class DoubleRectangleExtensions
    {
        public static Direction GetAxisDirection(this DoubleRectangle rect, DoubleLine axis)
        {
            // The axis counts as horizontal when its start X matches the left edge and its end X
            // the right edge. It counts as vertical when its Y values match the top and bottom.
            // Otherwise it throws, and if both tests pass, horizontal wins.
            const float eps = 0.0001f;

            if (!(Math.Abs(axis.StartPoint.X - rect.TopLeft.X) < eps &&
                  Math.Abs(axis.EndPoint.X - rect.BottomRight.X) < eps) &&
                !(Math.Abs(axis.StartPoint.Y - rect.TopLeft.Y) < eps &&
                  Math.Abs(axis.EndPoint.Y - rect.BottomRight.Y) < eps))
            {
                throw new ArgumentException("Given line is not axis of this rectangle.");
            }

            if (Math.Abs(axis.StartPoint.X - rect.TopLeft.X) < eps &&
                Math.Abs(axis.EndPoint.X - rect.BottomRight.X) < eps)
            {
                return Direction.Horizontal;
            }

            return Direction.Vertical;
        }

        /// <summary>
        /// Horizontal places a vertical line at x = left + relativeLoc * Width, rounded, running
        /// from top to bottom. For example, left 10, width 100 and relativeLoc 0.25 give x=35.
        /// </summary>
        public static DoubleLine GetCrossSection(this DoubleRectangle rect, double relativeLoc,
            Direction directionOfCrossSection)
        {
            DoublePoint start, end;
            if (directionOfCrossSection == Direction.Horizontal)
            {
                var x = Math.Round(rect.TopLeft.X + relativeLoc * rect.Width);
                start = new DoublePoint(x, rect.TopLeft.Y);
                end = new DoublePoint(x, rect.BottomRight.Y);
            }
            else
            {
                var y = Math.Round(rect.TopLeft.Y + relativeLoc * rect.Height);
                start = new DoublePoint(rect.TopLeft.X, y);
                end = new DoublePoint(rect.BottomRight.X, y);
            }

            return new DoubleLine(start, end);
        }
    }
}
