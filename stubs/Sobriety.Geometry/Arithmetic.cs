// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): the arithmetic of points, vectors and
// plane transformations that the parts use, computed in double precision.
using System;

namespace Sobriety.Geometry
{
    internal static class Number
    {
        public static double D<T>(T value) => Convert.ToDouble(value);

        public static T Of<T>(double value) => (T)Convert.ChangeType(typeof(T) == typeof(int) ? Math.Round(value) : value, typeof(T));
    }

    public partial struct Point2<T>
    {
        public static Point2<T> operator +(Point2<T> p, Vector2<T> v)
        {
            return new Point2<T>(Number.Of<T>(Number.D(p.X) + Number.D(v.X)), Number.Of<T>(Number.D(p.Y) + Number.D(v.Y)));
        }

        public static Point2<T> operator -(Point2<T> p, Vector2<T> v)
        {
            return new Point2<T>(Number.Of<T>(Number.D(p.X) - Number.D(v.X)), Number.Of<T>(Number.D(p.Y) - Number.D(v.Y)));
        }

        public static Vector2<T> operator -(Point2<T> a, Point2<T> b)
        {
            return new Vector2<T>(Number.Of<T>(Number.D(a.X) - Number.D(b.X)), Number.Of<T>(Number.D(a.Y) - Number.D(b.Y)));
        }
    }

    public partial struct Vector2<T>
    {
        public double Length => Math.Sqrt(Number.D(X) * Number.D(X) + Number.D(Y) * Number.D(Y));
    }

    public partial struct Vector3<T>
    {
        public static Vector3<T> operator *(double factor, Vector3<T> v)
        {
            return new Vector3<T>(Number.Of<T>(factor * Number.D(v.X)), Number.Of<T>(factor * Number.D(v.Y)), Number.Of<T>(factor * Number.D(v.Z)));
        }
    }

    public partial class Matrix<T>
    {
        public Matrix(Size2<int> size)
            : this(size.Height, size.Width)
        {
        }
    }

    public partial class Transformation2D
    {
        /// <summary>The nine elements, row after row.</summary>
        public double[] Data => _elements;

        /// <summary>The point moved by the transformation (homogeneous division included).</summary>
        public static Point2<double> operator *(Transformation2D t, Point2<double> p)
        {
            double w = t.Get(2, 0) * p.X + t.Get(2, 1) * p.Y + t.Get(2, 2);
            return new Point2<double>(
                (t.Get(0, 0) * p.X + t.Get(0, 1) * p.Y + t.Get(0, 2)) / w,
                (t.Get(1, 0) * p.X + t.Get(1, 1) * p.Y + t.Get(1, 2)) / w);
        }
    }
}
