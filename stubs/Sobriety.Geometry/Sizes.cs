// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): sizes and rectangles.
namespace Sobriety.Geometry
{
    public partial struct Size2<T> where T : struct
    {
        public T Width;
        public T Height;

        public Size2(T width, T height)
        {
            Width = width;
            Height = height;
        }

        public override string ToString() => $"{Width} x {Height}";
    }

    public partial struct Rect2<T> where T : struct
    {
        public T X;
        public T Y;
        public T Width;
        public T Height;

        public Rect2(T x, T y, T width, T height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public override string ToString() => $"[{X}, {Y}, {Width} x {Height}]";
    }
}
