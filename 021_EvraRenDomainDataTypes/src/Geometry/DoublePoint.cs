using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Sobriety.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Geometry
{
    /// <summary>
    /// Class represents point in 2D plane
    /// </summary>
    [DataContract(Name = "DP", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [ImmutableObject(true)]
    public struct DoublePoint : IGraphDataProvider
    {
        /// <summary>
        /// Invalid DoublePoint
        /// </summary>
        public static readonly DoublePoint Invalid = new DoublePoint(false, 0, 0, 0);

        /// <summary>
        /// Property informs if the point is valid
        /// </summary>
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public readonly bool IsValid;

        /// <summary>
        /// X coordinate of the point
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public readonly double X;

        /// <summary>
        /// Y coordinate of the point
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public readonly double Y;

        /// <summary>
        /// Z coordinate of the point
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public readonly double Z;

        /// <summary>
        /// Creates a copy of the given point
        /// </summary>
        /// <param name="p">Original point</param>
        public DoublePoint(DoublePoint p)
        {
            IsValid = p.IsValid;
            X = p.X;
            Y = p.Y;
            Z = p.Z;
        }

        /// <summary>
        /// Creates a 2D point with given coordinates and validity.
        /// Z coordinate is set to zero.
        /// </summary>
        public DoublePoint(bool isValid, double x, double y)
        {
            IsValid = isValid;
            X = x;
            Y = y;
            Z = 0;
        }

        /// <summary>
        /// Z is stored as given; this overload is the only one that sets validity and all three
        /// coordinates directly.
        /// </summary>
        public DoublePoint(bool isValid, double x, double y, double z)
        {
            IsValid = isValid;
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as nullable doubles)
        /// </summary>
        public DoublePoint(double? x, double? y)
            : this(
                y.HasValue && x.HasValue,
                x.GetValueOrDefault(),
                y.GetValueOrDefault())
        {
        }

        /// <summary>
        /// The point is valid only when all three coordinates have values; missing ones become 0.
        /// </summary>
        public DoublePoint(double? x, double? y, double? z)
            : this(
                y.HasValue && x.HasValue && z.HasValue,
                x.GetValueOrDefault(),
                y.GetValueOrDefault(),
                z.GetValueOrDefault())
        {
        }
        /// <summary>
        /// Creates a point with given coordinates (passed as simple doubles)
        /// </summary>
        public DoublePoint(double x, double y)
            : this(true, x, y)
        {
        }

        /// <summary>
        /// Always valid.
        /// </summary>
        public DoublePoint(double x, double y, double z)
            : this(true, x, y, z)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as floats)
        /// </summary>
        public DoublePoint(bool isValid, PointF pt)
            : this(isValid, pt.X, pt.Y)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as floats)
        /// </summary>
        public DoublePoint(PointF pt)
            : this(true, pt.X, pt.Y)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as integers)
        /// </summary>
        public DoublePoint(Point pt)
            : this(true, pt.X, pt.Y)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 2D integer point)
        /// </summary>
        public DoublePoint(Point2<int> pt)
            : this(pt.X, pt.Y)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 2D float point)
        /// </summary>
        public DoublePoint(Point2<float> pt)
            : this(pt.X, pt.Y)
        {
        }


        /// <summary>
        /// Creates a point with given coordinates (passed as 2D double point)
        /// </summary>
        public DoublePoint(Point2<double> pt)
            : this(pt.X, pt.Y)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 2D vector point)
        /// </summary>
        public DoublePoint(Vector2<float> vec)
            : this(vec.X, vec.Y)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 2D vector point)
        /// </summary>
        public DoublePoint(Vector2<double> vec)
            : this(vec.X, vec.Y)
        {
        }
        
        /// <summary>
        /// Creates a point with given coordinates (passed as 3D float point)
        /// </summary>
        public DoublePoint(Point3<float> pt)
            : this(pt.X, pt.Y, pt.Z)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 3D double point)
        /// </summary>
        public DoublePoint(Point3<double> pt)
            : this(pt.X, pt.Y, pt.Z)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 3D double vector)
        /// </summary>
        public DoublePoint(Vector3<float> vec)
            : this(vec.X, vec.Y, vec.Z)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as 3D double vector)
        /// </summary>
        public DoublePoint(Vector3<double> vec)
            : this(vec.X, vec.Y, vec.Z)
        {
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as nullable 3D double point)
        /// </summary>
        public DoublePoint(Point3<double>? pt) : this()
        {
            // Without a value, this() leaves the point invalid with all coordinates 0, the same as
            // Invalid.
            if (pt.HasValue)
            {
                IsValid = true;
                X = pt.Value.X;
                Y = pt.Value.Y;
                Z = pt.Value.Z;
            }
        }

        /// <summary>
        /// Creates a point with given coordinates (passed as nullable 2D float point, as the engine gives image positions)
        /// </summary>
        public DoublePoint(Point2<float>? pt) : this()
        {
            // Without a value the point stays invalid, as Invalid.
            if (pt.HasValue)
            {
                IsValid = true;
                X = pt.Value.X;
                Y = pt.Value.Y;
            }
        }

        /// <summary>
        /// Implicit cast from PointF
        /// </summary>
        /// <param name="point">floating point structure</param>
        /// <returns></returns>
        public static implicit operator DoublePoint(PointF point) => new DoublePoint(point);
        /// <summary>
        /// Implicit cast from Point
        /// </summary>
        /// <param name="point">integer point structure</param>
        /// <returns></returns>
        public static implicit operator DoublePoint(Point point) => new DoublePoint(point);
        /// <summary>
        /// An invalid point becomes PointF.Empty, so after this conversion it cannot be told apart
        /// from the origin.
        /// </summary>
        public static implicit operator System.Drawing.PointF(DoublePoint point) => point.ToPointF();

        /// <summary>
        /// Addition of two points. If any of the points is invalid, result is invalid.
        /// </summary>
        public static DoublePoint operator +(DoublePoint p0, DoublePoint p1)
        {
            // Invalidity spreads: any invalid operand makes the result Invalid.
            if (!p0.IsValid || !p1.IsValid)
            {
                return Invalid;
            }

            return new DoublePoint(true, p0.X + p1.X, p0.Y + p1.Y, p0.Z + p1.Z);
        }

        /// <summary>
        /// Point negation
        /// </summary>
        public static DoublePoint operator -(DoublePoint p)
        {
            // Negation keeps Invalid so that subtraction through + (-p1) still spreads invalidity.
            if (!p.IsValid)
            {
                return Invalid;
            }
            return new DoublePoint(-p.X, -p.Y, -p.Z);
        }

        /// <summary>
        /// Subtraction of two points. If any of the point is invalid, result is invalid
        /// </summary>
        public static DoublePoint operator -(DoublePoint p0, DoublePoint p1)
        {
            // Subtraction is done as p0 + (-p1).
            if (!p0.IsValid || !p1.IsValid)
            {
                return Invalid;
            }

            return p0 + (-p1);
        }

        /// <summary>
        /// Divides a point by the number.
        /// </summary>
        public static DoublePoint operator /(DoublePoint p0, double divider)
        {
            // Dividing by zero, or by a value smaller than the smallest positive double, gives
            // Invalid instead of infinities.
            if (Math.Abs(divider) < double.Epsilon)
            {
                return Invalid;
            }
            // Works by multiplying by the reciprocal, so an invalid p0 gives Invalid through *.
            return p0 * (1 / divider);
        }

        /// <summary>
        /// Multiplies point by the number.
        /// </summary>
        public static DoublePoint operator *(DoublePoint p, double factor)
        {
            // A NaN or infinite factor still gives a valid point; only p's validity is checked.
            if (!p.IsValid)
            {
                return Invalid;
            }
            return new DoublePoint(true, p.X * factor, p.Y * factor, p.Z * factor);
        }

        /// <summary>
        /// Multiplies point by the nullable number. If p is valid and factor has value, result is valid, invalid otherwise.
        /// </summary>
        public static DoublePoint operator *(DoublePoint p, double? factor)
        {
            if (!p.IsValid)
            {
                return Invalid;
            }
            // The double? products are null when factor is null, and the nullable constructor then
            // marks the result invalid.
            return new DoublePoint(p.X * factor, p.Y * factor, p.Z * factor);
        }

        /// <summary>
        /// Multiplies point by the number.
        /// </summary>
        public static DoublePoint operator *(double factor, DoublePoint p) => p * factor;

        /// <summary>
        /// Multiplies point by the nullable number. If p is valid and factor has value, result is valid, invalid otherwise.
        /// </summary>
        public static DoublePoint operator *(double? factor, DoublePoint p) => p * factor;

        /// <summary>
        /// Performs point%divider for each coordinate
        /// </summary>
        /// <param name="p"></param>
        /// <param name="divider"></param>
        /// <returns>if point is invalid, Invalid (invalid DoublePoint)</returns>
        public static DoublePoint operator %(DoublePoint p, double divider)
        {
            // The divider itself is not checked.
            if (!p.IsValid)
            {
                return Invalid;
            }

            return new DoublePoint(
                DoubleModulo(p.X, divider),
                DoubleModulo(p.Y, divider),
                DoubleModulo(p.Z, divider));
        }

        /// <summary>
        /// The decimal divider is converted to double, so digits it cannot hold are rounded.
        /// </summary>
        public static DoublePoint operator %(DoublePoint p, decimal divider)
            => p % (double)divider;

        /// <summary>
        /// Convenience overload; the int divider is converted to double.
        /// </summary>
        public static DoublePoint operator %(DoublePoint p, int divider)
            => p % (double)divider;

        /// <summary>
        /// Operator for complement to modulo for double numbers
        /// </summary>
        /// <returns></returns>
        public static double DoubleModulo(double a, double divider)
        {
            // Fast path for values already in [0, divider).
            if (0.0 <= a && a < divider)
            {
                return a;
            }
            // The result takes the sign of the divider, unlike C# %: DoubleModulo(-1, 360) = -1 -
            // (-1 * 360) = 359.
            double multiplier = Math.Floor(a / divider);
            return a - multiplier * divider;
        }

        /// <summary>
        /// Indexer, returns values of coordinates.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>coordinate of point (X, Y or Z)</returns>
        /// <exception cref="IndexOutOfRangeException">index is not 0, 1 or 2</exception>
        public double this[int index]
        {
            // Reads coordinates only; validity is not checked.
            get
            {
                switch (index)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        throw new IndexOutOfRangeException(string.Format("Invalid DoublePoint index {0}.", index));
                }
            }
        }

        /// <summary>
        /// Calculates the length (normalization) of a vector
        /// </summary>
        public double Length() => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// Calculates squared length of a vector
        /// </summary>
        /// <returns></returns>
        public double LengthSquared() => X * X +
                Y * Y +
                Z * Z;

        /// <summary>
        /// Computes distance between this and another point. If any of them is invalid, returns double.NaN.
        /// </summary>
        /// <param name="pt">Second point</param>
        /// <returns>distance between two points</returns>
        public double DistanceTo(DoublePoint pt) => IsValid && pt.IsValid ? (pt - this).Length() : double.NaN;

        /// <summary>
        /// Returns X coordinate as nullable value. If the point is invalid, null is returned.
        /// </summary>
        public double? NullableX => IsValid ? X : (double?)null;

        /// <summary>
        /// Returns Y coordinate as nullable value. If the point is invalid, null is returned.
        /// </summary>
        public double? NullableY => IsValid ? Y : (double?)null;

        /// <summary>
        /// Returns Z coordinate as nullable value. If the point is invalid, null is returned.
        /// </summary>
        public double? NullableZ => IsValid ? Z : (double?)null;

        /// <summary>
        /// Returns Length() result (computed from X, Y and Z) as nullable value. If the point is invalid, null is returned.
        /// </summary>
        public double? NullableLength()
        {
            // Length() alone would return the stored coordinates of an invalid point; this method
            // returns null instead.
            if (!IsValid)
            {
                return null;
            }
            return Length();
        }

        /// <summary>
        /// Converts point to PolarDoublePoint. Does not wrap rotation.
        /// R Coordinate is positive. Angle coordinates belongs to (-M_PI, M_PI] 
        /// </summary>
        public PolarDoublePoint ToPolarDoublePoint()
        {
            // Polar form covers only X and Y; Z is dropped.
            if (!IsValid)
            {
                return PolarDoublePoint.Invalid;
            }

            // The radius is measured in the XY plane only: (3, 4, 5) gives r = 5 and phi =
            // Atan2(4, 3).
            var r = Math.Sqrt(X * X + Y * Y);
            var phi = Math.Atan2(Y, X);
            return new PolarDoublePoint(true, r, phi);
        }

        /// <summary>
        /// Converts point to Point2 struct. Z coordinate is ignored.
        /// </summary>
        /// <returns></returns>
        public Point2<double> ToIgnoredPoint2() => new Point2<double>(X, Y);

        /// <summary>
        /// Converts point to Point2 struct. If the point is invalid, exception is thrown
        /// </summary>
        /// <returns>Converted point</returns>
        /// <exception cref="InvalidOperationException">The point is Invalid</exception>
        public Point2<double> ToPoint2()
        {
            if (!IsValid)
                throw new InvalidOperationException("Cannot convert invalid DoublePoint to Point2<double>.");
            return ToIgnoredPoint2();
        }

        /// <summary>
        /// Converts point to nullable Point2 struct. Z coordinate is ignored. Result is null if and only if the point is invalid.
        /// </summary>
        /// <returns>Converted point</returns>
        public Point2<double>? ToNullablePoint2()
        {
            if (!IsValid)
            {
                return null;
            }
            return ToIgnoredPoint2();
        }

        /// <summary>
        /// Like ToIgnoredPoint2, this does not check validity; the public wrappers do.
        /// </summary>
        private Point3<double> ToIgnoredPoint3() => new Point3<double>(X, Y, Z);

        /// <summary>
        /// Converts point to Point3 struct. If the point is invalid, exception is thrown
        /// </summary>
        /// <returns>Converted point</returns>
        /// <exception cref="InvalidOperationException">The point is Invalid</exception>
        public Point3<double> ToPoint3()
        {
            if (!IsValid)
                throw new InvalidOperationException("Cannot convert invalid DoublePoint to Point3.");
            return ToIgnoredPoint3();
        }

        /// <summary>
        /// Converts point to nullable Point3 struct. Result is null if and only if the point is invalid.
        /// </summary>
        /// <returns>Converted point</returns>
        public Point3<double>? ToNullablePoint3()
        {
            if (!IsValid)
            {
                return null;
            }
            return ToIgnoredPoint3();
        }

        /// <summary>
        /// Converts the structure into standard vector
        /// </summary>
        /// <returns>Converted vector</returns>
        /// <exception cref="InvalidOperationException">The point is Invalid</exception>
        public Vector3<double> ToVector3()
        {
            if (!IsValid)
                throw new InvalidOperationException("Cannot convert invalid point.");
            return new Vector3<double>(X, Y, Z);
        }

        /// <summary>
        /// Converts this DoublePoint to other PointF. Z coordinate is ignored.
        /// </summary>
        public PointF ToPointF() => IsValid ? new PointF((float)X, (float)Y) : PointF.Empty;

        /// <summary>
        /// Converts this DoublePoint into nullable PointF. Z coordinate is ignored. For invalid point, null is returned.
        /// </summary>
        public PointF? ToNullablePointF()
        {
            if (!IsValid)
            {
                return null;
            }
            return new PointF((float)X, (float)Y);
        }

        /// <summary>
        /// Converts this DoublePoint into Point2 of floats. Z coordinate is ignored.
        /// </summary>
        public Point2<float> ToPoint2F() => new Point2<float>((float)X, (float)Y);

        /// <summary>
        /// Converts this DoublePoint to Point2 of floats. If the point is invalid, null is returned. Z coordinate is ignored.
        /// </summary>
        public Point2<float>? ToNullablePoint2F()
        {
            if (!IsValid)
            {
                return null;
            }
            return ToPoint2F();
        }

        /// <summary>
        /// Converts this DoublePoint to Point3 of floats. If the point is invalid, exception is thrown.
        /// </summary>
        /// <exception cref="InvalidOperationException">the point is Invalid</exception>
        public Point3<float> ToPoint3F()
        {
            if (!IsValid)
                throw new InvalidOperationException("Cannot convert invalid DoublePoint to PointD3D.");
            return new Point3<float>((float)X, (float)Y, (float)Z);
        }

        /// <summary>
        /// Converts this DoublePoint into standard Point. Z coordinate is ignored.
        /// </summary>
        public Point ToPoint() => IsValid ? new Point((int)X, (int)Y) : Point.Empty;

        /// <summary>
        /// Converts this DoublePoint to Point2 of ints. Z coordinate is ignored.
        /// </summary>
        public Point2<int> ToPoint2I() => new Point2<int>((int)X, (int)Y);

        /// <summary>
        /// Returns null instead of the NaN-free Length of Invalid, which would measure the stored
        /// coordinates and give a number.
        /// </summary>
        internal double? NullableDistanceTo(DoublePoint pt)
        {
            if (!IsValid || !pt.IsValid)
            {
                return null;
            }
            return DistanceTo(pt);
        }

        /// <summary>
        /// Computes average of valid points. Invalid points are omitted. Returns invalid point (using Invalid, not pt.IsValid)
        /// if all points are invalid.
        /// </summary>
        public static DoublePoint ComputeAverage(System.Collections.Generic.IEnumerable<DoublePoint> pts)
        {
            // A null sequence throws here. Invalid points are left out, so they do not drag the
            // average towards the origin.
            var points = pts.Where(item => item.IsValid).ToArray();
            var pointsCount = points.Length;
            // With no valid points the average would divide by zero, so Invalid is returned.
            if (pointsCount == 0)
            {
                return Invalid;
            }
            // Starts the sum from a valid zero point, since starting from an invalid one would
            // make every sum invalid.
            return points.Aggregate(new DoublePoint(true, 0, 0), (current, pt) => current + pt) / pointsCount;
        }

        /// <summary>
        /// Comparises this DoublePoint with another. Returns true if both points are invalid, or if the difference
        /// between coresponding coordinates (X, Y and Z) is not greater than 0.0001
        /// </summary>
        public override bool Equals(object obj)
        {
            DoublePoint rhs;
            if (obj is DoublePoint point)
            {
                rhs = point;
            }
            else
            {
                return false;
            }
            // Two invalid points are equal whatever their stored coordinates.
            if (!rhs.IsValid && !IsValid)
            {
                return true;
            }

            // The tolerance is the float value of 0.0001 as a double, so coordinates may differ by
            // just under 0.0001.
            return IsValid && rhs.IsValid
                   && Math.Abs(rhs.X - X) <= 0.00009999999747378752
                   && Math.Abs(rhs.Y - Y) <= 0.00009999999747378752
                   && Math.Abs(rhs.Z - Z) <= 0.00009999999747378752;
        }

        /// <summary>
        /// Because of the tolerance this is not transitive: 0 equals 0.00006 and 0.00006 equals
        /// 0.00012, but 0 does not equal 0.00012.
        /// </summary>
        public static bool operator ==(DoublePoint p1, DoublePoint p2) => p1.Equals((object)p2);

        public static bool operator !=(DoublePoint p1, DoublePoint p2) => !p1.Equals((object)p2);

        /// <summary>
        /// Points that are equal within the tolerance may hash differently, so hash lookups by
        /// nearby coordinates can fail.
        /// </summary>
        public override int GetHashCode() => !IsValid ? 0 : 3 * IsValid.GetHashCode() +
                5 * X.GetHashCode() +
                11 * Y.GetHashCode() +
                13 +
                71 * Z.GetHashCode();

        /// <summary>
        /// Shows three decimals, so points within 0.0001 can print alike and still be unequal.
        /// </summary>
        public override string ToString()
        {
            // Invalid points print as "-" instead of their stored coordinates.
            if (IsValid)
            {
                return $"[{X:0.000}; {Y:0.000}; {Z:0.000}]";
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// Result has positive coordinates (if this is not invalid)
        /// </summary>
        public DoublePoint GetElementwiseAbs()
        {
            // Invalidity is kept.
            if (!IsValid)
            {
                return Invalid;
            }
            return new DoublePoint(Math.Abs(X), Math.Abs(Y), Math.Abs(Z));
        }

        /// <summary>
        /// Returns normalized vector. this.IsValid and result.IsValid has always the same values.
        /// </summary>
        public DoublePoint GetNormalized()
        {
            // Any invalid or zero-length vector gives Invalid, because division by a length of 0
            // returns Invalid.
            if (!IsValid)
            {
                return Invalid;
            }
            return this / Length();
        }

        /// <summary>
        /// Returns dot product value. Null is returnted if at least one DoublePoint is invalid.
        /// </summary>
        public double? Dot(DoublePoint other) => IsValid && other.IsValid
            ? X * other.X + Y * other.Y + Z * other.Z
            : (double?)null;

        /// <summary>
        /// Rotates (in XY plane) the point by given angle.
        /// Note that rotation in XY means rotation about Z axis (see https://en.wikipedia.org/wiki/Rotation_(mathematics)#Two_dimensions).
        /// </summary>
        /// <param name="angleRad">angle in radians (optimized for angles close to zero)</param>
        public DoublePoint Rotate(double angleRad)
        {
            // Z is dropped; an invalid point gives Invalid.
            if (!IsValid)
            {
                return Invalid;
            }
            var cosinus = Math.Cos(angleRad);
            var sinus = Math.Sin(angleRad);
            var x = X * cosinus - Y * sinus;
            var y = X * sinus + Y * cosinus;
            return new DoublePoint(x, y);
        }

        /// <summary>
        /// Rotates (in XY plane) the point by given angle with given origin of the rotation.
        /// Note that rotation in XY means rotation about Z axis (see https://en.wikipedia.org/wiki/Rotation_(mathematics)#Two_dimensions).
        /// </summary>
        /// <param name="angleRad">angle in radians (optimized for angles close to zero)</param>
        public DoublePoint Rotate(double angleRad, DoublePoint pivot)
            => (this - pivot).Rotate(angleRad) + pivot;

        /// <summary>
        /// Rotates (in XY plane) the vector by given angle between pivot and this point (this is ignored) with normalized or scaled
        /// to given distance
        /// Note that rotation in XY means rotation about Z axis (see https://en.wikipedia.org/wiki/Rotation_(mathematics)#Two_dimensions).
        /// </summary>
        public DoublePoint Rotate(double angleRad, DoublePoint pivot, double distance)
        {
            // An invalid point or pivot makes v invalid, and Rotate keeps it invalid, so the
            // result is invalid too.
            var v = this - pivot;
            v = v.Rotate(angleRad);
            return v.GetNormalized() * distance + pivot;
        }

        /// <summary>
        /// Length and width values give absolute coordinates, and the Euclidean types give the 3D
        /// length from the origin. Any type not listed throws instead of returning null.
        /// </summary>
        public double? GetGraphDataValue(GraphDataValueType graphDataValueType)
        {
            switch (graphDataValueType)
            {
                case GraphDataValueType.PositionX:
                case GraphDataValueType.DisplacementInX:
                case GraphDataValueType.LengthChangeInX:
                case GraphDataValueType.VelocityX:
                case GraphDataValueType.AccelerationX:
                case GraphDataValueType.StandardDeviationInX:
                    return NullableX;
                case GraphDataValueType.LengthInX:
                case GraphDataValueType.WidthInX:
                    return IsValid ? Math.Abs(X) : (double?)null;
                case GraphDataValueType.PositionY:
                case GraphDataValueType.DisplacementInY:
                case GraphDataValueType.LengthChangeInY:
                case GraphDataValueType.VelocityY:
                case GraphDataValueType.AccelerationY:
                case GraphDataValueType.StandardDeviationInY:
                    return NullableY;
                case GraphDataValueType.LengthInY:
                case GraphDataValueType.WidthInY:
                    return IsValid ? Math.Abs(Y) : (double?)null;
                case GraphDataValueType.PositionZ:
                case GraphDataValueType.DisplacementInZ:
                case GraphDataValueType.LengthChangeInZ:
                case GraphDataValueType.VelocityZ:
                case GraphDataValueType.AccelerationZ:
                case GraphDataValueType.StandardDeviationInZ:
                    return NullableZ;
                case GraphDataValueType.LengthInZ:
                    return IsValid ? Math.Abs(Z) : (double?)null;
                case GraphDataValueType.DisplacementEuclidean:
                case GraphDataValueType.LengthEuclidean:
                case GraphDataValueType.WidthEuclidean:
                case GraphDataValueType.Velocity:
                case GraphDataValueType.Acceleration:
                case GraphDataValueType.StandardDeviation:
                    return NullableLength();
                default:
                    throw new InvalidOperationException("selected GraphDataValueType cannot be stored in DoublePoint");
            }
        }
    }
}
