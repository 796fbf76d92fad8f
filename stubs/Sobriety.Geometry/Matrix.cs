// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): a row-major matrix of pixels or numbers.
namespace Sobriety.Geometry
{
    public partial class Matrix<T>
    {
        /// <summary>Rows first, as the parts call it: new Matrix(height, width).</summary>
        public Matrix(int height, int width)
        {
            Width = width;
            Height = height;
            Data = new T[width * height];
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>Row after row, Width elements each.</summary>
        public T[] Data { get; }

        public T this[int x, int y]
        {
            get => Data[y * Width + x];
            set => Data[y * Width + x] = value;
        }

        /// <summary>The element in the row and column (rows first).</summary>
        public T Get(int row, int column) => Data[row * Width + column];

        public void Set(int row, int column, T value) => Data[row * Width + column] = value;
    }

    /// <summary>A 24-bit pixel, laid out in the byte order of a Format24bppRgb bitmap.</summary>
    public partial struct Color
    {
        public byte B;
        public byte G;
        public byte R;

        public Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }
    }
}
