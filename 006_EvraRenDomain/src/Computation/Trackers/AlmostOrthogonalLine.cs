/*
 * Maps points onto a line segment that runs mainly along one axis, taking the fraction along the
 * segment from a single coordinate. A horizontal line uses X to find that fraction and a vertical
 * line uses Y. The class also gives a point's signed offset from the line across that axis.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.Computation.Trackers
{
    internal class AlmostOrthogonalLine
    {
        public AlmostOrthogonalLine(DoubleLine line, Direction direction)
        {
            LineDirection = direction;
            Line = line;
        }

        private DoubleLine Line { get; }

        public Direction LineDirection { get; }

        /// <summary>
        /// For a horizontal line, the point's X sets the fraction t along the segment, and the
        /// result is the segment point at t, so the input's Y is dropped. Example: line
        /// (0,0)-(10,2) and point (5,7) give t=0.5 and result (5,1). A t outside 0..1 extends the
        /// line past its ends.
        /// </summary>
        public DoublePoint ProjectPoint(DoublePoint point)
        {
            if (!point.IsValid)
            {
                return DoublePoint.Invalid;
            }

            double relativeDist;

            if (LineDirection == Direction.Horizontal)
            {
                relativeDist = (point.X - Line.StartPoint.X) / (Line.EndPoint.X - Line.StartPoint.X);
            }
            else
            {
                relativeDist = (point.Y - Line.StartPoint.Y) / (Line.EndPoint.Y - Line.StartPoint.Y);
            }

            return GetInsidePoint(relativeDist);
        }

        /// <summary>
        /// Gives the point's Y minus the line's Y at the same X, or for a vertical line its X minus
        /// the line's X at the same Y. With line (0,0)-(10,2) and point (5,7) this returns 6.
        /// </summary>
        public double SignedDistanceToPoint(DoublePoint point)
        {
            if (LineDirection == Direction.Horizontal)
            {
                var relativeDist = (point.X - Line.StartPoint.X) / (Line.EndPoint.X - Line.StartPoint.X);
                return point.Y - GetInsidePointY(relativeDist);
            }

            var relativeLoc = (point.Y - Line.StartPoint.Y) / (Line.EndPoint.Y - Line.StartPoint.Y);
            return point.X - GetInsidePointX(relativeLoc);
        }

        private DoublePoint GetInsidePoint(double relativeLocation)
        {
            var x = GetInsidePointX(relativeLocation);
            var y = GetInsidePointY(relativeLocation);
            return new DoublePoint(x, y);
        }

        /// <summary>
        /// Linear interpolation: t=0 gives the start point's coordinate and t=1 gives the end
        /// point's.
        /// </summary>
        private double GetInsidePointY(double relativeLocation)
        {
            return (1.0 - relativeLocation) * Line.StartPoint.Y + relativeLocation * Line.EndPoint.Y;
        }

        private double GetInsidePointX(double relativeLocation)
        {
            return (1.0 - relativeLocation) * Line.StartPoint.X + relativeLocation * Line.EndPoint.X;
        }
    }
}
