// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): points and vectors with the members the parts call.
namespace Sobriety.Geometry
{
    public partial struct Point2<T> where T : struct
    {
        public T X;
        public T Y;

        public Point2(T x, T y)
        {
            X = x;
            Y = y;
        }

        public override string ToString() => $"[{X}, {Y}]";
    }

    public partial struct Point3<T> where T : struct
    {
        public T X;
        public T Y;
        public T Z;

        public Point3(T x, T y, T z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString() => $"[{X}, {Y}, {Z}]";
    }

    public partial struct Vector2<T> where T : struct
    {
        public T X;
        public T Y;

        public Vector2(T x, T y)
        {
            X = x;
            Y = y;
        }

        public override string ToString() => $"({X}, {Y})";
    }

    public partial struct Vector3<T> where T : struct
    {
        public T X;
        public T Y;
        public T Z;

        public Vector3(T x, T y, T z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}
