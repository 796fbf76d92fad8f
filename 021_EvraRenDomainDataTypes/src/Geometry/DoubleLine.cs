using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Geometry
{
    /// <summary>
    /// Class represents geometric line with start point and end point
    /// </summary>
    [DataContract(Name = "DL", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [ImmutableObject(true)]
    public struct DoubleLine
    {
        /// <summary>
        /// Start point
        /// </summary>
        [DataMember(Name = "SP", EmitDefaultValue = false)]
        public readonly DoublePoint StartPoint;

        /// <summary>
        /// End point
        /// </summary>
        [DataMember(Name = "EP", EmitDefaultValue = false)]
        public readonly DoublePoint EndPoint;

        /// <summary>
        /// Invalid double line
        /// </summary>
        public static readonly DoubleLine Invalid = new DoubleLine(DoublePoint.Invalid, DoublePoint.Invalid);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="startPoint">Start point</param>
        /// <param name="endPoint">End point</param>
        public DoubleLine(DoublePoint startPoint, DoublePoint endPoint)
        {
            // No check is made here, so a line with one or both ends invalid can be built and is
            // reported by IsValid.
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// Returns information if the line is valid (start point is valid and end point is valid)
        /// </summary>
        public bool IsValid => StartPoint.IsValid && EndPoint.IsValid;

        /// <summary>
        /// Returns line's length computed as a distance between start and end point
        /// </summary>
        public double Length => StartPoint.DistanceTo(EndPoint);

        /// <summary>
        /// Returns null for invalid line, line's length computed as a distance between start and end point otherwise
        /// </summary>
        internal double? NullableLength => StartPoint.NullableDistanceTo(EndPoint);

        /// <summary>
        /// Returns line's vector (end point - start point)
        /// </summary>
        public DoublePoint Vector => EndPoint - StartPoint;

        /// <summary>
        /// Gets the difference in absolute line length compared to another line.
        /// Gives positive value if the line has increased in length, and negative value if it has decreased.
        /// </summary>
        /// <param name="referenceLine"></param>
        /// <returns>absolute change in line length - null if either line is invalid</returns>
        internal double? AbsoluteLengthChangeTo(DoubleLine referenceLine) =>
            IsValid && referenceLine.IsValid ? NullableLength - referenceLine.NullableLength : (double?)null;        

        /// <summary>
        /// Gets the difference in relative line length compared to another line.
        /// Gives positive percentage value if the line has increased in length, and negative value if it has decreased.
        /// </summary>
        /// <param name="referenceLine"></param>
        /// <returns>relative change in line length - null if either line is invalid</returns>
        internal double? RelativeLengthChangeTo(DoubleLine referenceLine)
        {
            // Both lines must be valid before the length change is scaled into a percentage.
            if (!IsValid || !referenceLine.IsValid)
            {
                return null;
            }

            // The result is a percentage of the reference length: lengths 12 and 10 give (12 - 10)
            // * 100 / 10 = 20.
            double? lengthChange = AbsoluteLengthChangeTo(referenceLine) * 100;
            // A zero-length reference line divides by zero and gives infinity or NaN, not null.
            return lengthChange / referenceLine.NullableLength;
        }

        /// <summary>
        /// Returns angle in radians between two lines
        /// </summary>
        /// <param name="otherLine">other line</param>
        /// <param name="orientedInXy">set to true if angle is to be returned in radians
        /// and signed (positive if rotation from this to otherLine is CCW,
        /// negative if rotation is CW)
        /// Angle is computed as zero (counted as positive) if otherLine is in vector direction
        /// Set to false to return unsigned angle (between 0 and M_PI) </param>
        /// <returns></returns>
        public double? AngleRadTo(DoubleLine otherLine, bool orientedInXy = false)
        {
            // An invalid line has no direction, so the angle is unknown.
            if (!IsValid || !otherLine.IsValid)
            {
                return null;
            }

            var v1 = Vector;
            var v2 = otherLine.Vector;

            // Using the vector's Z parameter for 2D rotation is not useful
            // Compare DoublePoint.Rotate for more details.
            double crossProduct = v1.X * v2.Y - v1.Y * v2.X;
            // The cosine is clamped to [-1, 1] because rounding can push it slightly past that
            // range, where Acos returns NaN. A zero-length line divides by zero here and gives
            // NaN.
            double angle = Math.Acos(Math.Min(Math.Max((v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z) / (v1.Length() * v2.Length()), -1), 1));
            // Only the sign uses the XY cross product; the size of the angle uses all three
            // coordinates. Parallel lines, where the cross product is 0, count as a positive
            // angle.
            return !orientedInXy || crossProduct > 0 ? angle : -angle;
        }

        /// <summary>
        /// Line operator - line shifted by the point
        /// </summary>
        /// <param name="line">Line</param>
        /// <param name="pt">Point</param>
        /// <returns>Shifted line</returns>
        public static DoubleLine operator +(DoubleLine line, DoublePoint pt)
            => new DoubleLine(line.StartPoint + pt, line.EndPoint + pt);

        /// <summary>
        /// Line operator - line shifted by -pt
        /// </summary>
        /// <param name="line">Line</param>
        /// <param name="pt">Point</param>
        /// <returns>Shifted line</returns>
        public static DoubleLine operator -(DoubleLine line, DoublePoint pt)
            => new DoubleLine(line.StartPoint - pt, line.EndPoint - pt);

        /// <summary>
        /// Comparison operator. Returns true if start points are equal and end points are equal
        /// </summary>
        /// <param name="obj">Another object</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality compares end points with the point tolerance, so a reversed line is a
            // different line.
            if (!(obj is DoubleLine line))
            {
                return false;
            }
            var o = line;
            return o.StartPoint == StartPoint && o.EndPoint == EndPoint;
        }

        /// <summary>
        /// Equal lines may hash differently, because point equality is tolerant and the hash uses
        /// exact values.
        /// </summary>
        public override int GetHashCode() => 17 * StartPoint.GetHashCode() + 7 * EndPoint.GetHashCode() + 29;

        /// <summary>
        /// Finds intersection point (if exists) with other line. If such point does not exist, invalid
        /// DoublePoint is returned
        /// </summary>
        /// <param name="other">other line</param>
        /// <returns>point of intersection with other line or invalid DoublePoint (if such an intersection
        /// does not exist)</returns>
        internal DoublePoint Intersect2D(DoubleLine other)
        {
            // Only X and Y are used; Z is ignored. The lines are treated as infinite, so the point
            // may lie outside both segments.
            if (!IsValid || !other.IsValid)
            {
                return DoublePoint.Invalid;
            }

            // coefficients of lines' equations
            double A1 = EndPoint.Y - StartPoint.Y,
                B1 = StartPoint.X - EndPoint.X,
                C1 = A1 * StartPoint.X + B1 * StartPoint.Y;
            // Each line is written as A*x + B*y = C; for example (0,0)-(2,2) gives A=2, B=-2, C=0.
            double A2 = other.EndPoint.Y - other.StartPoint.Y,
                B2 = other.StartPoint.X - other.EndPoint.X,
                C2 = A2 * other.StartPoint.X + B2 * other.StartPoint.Y;

            // determinants
            double DD = A1 * B2 - A2 * B1;
            // A zero determinant means the lines are parallel or the same line, so there is no
            // single crossing point.
            if (Math.Abs(DD) < double.Epsilon)
            {
                return DoublePoint.Invalid;
            }
            else
            {
                // Cramer's rule: (0,0)-(2,2) against (0,2)-(2,0) gives DD = -8 and the point (1,
                // 1).
                return new DoublePoint((B2 * C1 - B1 * C2) / DD,
                    (A1 * C2 - A2 * C1) / DD);
            }
        }

        /// <summary>
        /// Creates new line of newLength and with the same middle point as this one. 
        /// If pointMiddle parameter value is not valid, middle point of this line is used.
        /// </summary>
        /// <param name="newLength">new length of the line</param>
        /// <param name="middlePoint">middle point of resized line</param>
        /// <param name="startPointFixed">if true, the start point of the resized line will be the same as start point of this line.</param>
        /// <param name="endPointFixed">if true, the end point will be the same as the end point of this line.</param>
        public DoubleLine Resize(double newLength, DoublePoint middlePoint = default(DoublePoint), bool startPointFixed = false, bool endPointFixed = false)
        {
            // default(DoublePoint) is invalid, so leaving this argument out means the line's own
            // midpoint is used.
            if (!middlePoint.IsValid)
            {
                middlePoint = (StartPoint + EndPoint) * 0.5;
            }

            // A zero-length line normalises to an invalid point, because dividing by zero length
            // gives Invalid, and then every result below is invalid.
            DoublePoint v = (EndPoint - StartPoint).GetNormalized() * newLength;

            DoublePoint newStart, newEnd;

            // When both ends are fixed, or neither is, the line is resized around the middle point
            // instead.
            if (startPointFixed && !endPointFixed)
            {
                newStart = StartPoint;
                newEnd = StartPoint + v;
            }
            else if (!startPointFixed && endPointFixed)
            {
                newStart = EndPoint - v;
                newEnd = EndPoint;
            }
            else
            {
                newStart = middlePoint - v * 0.5;
                newEnd = middlePoint + v * 0.5;
            }

            return new DoubleLine(newStart, newEnd);
        }
    }
}
