// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): a matrix over a given row-major
// buffer (rows first, as the parts call it), which it either copies or uses as it is.
namespace Sobriety.Geometry
{
    public partial class Matrix<T>
    {
        public Matrix(int height, int width, T[] data, bool copyData)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException(nameof(data));
            }
            if (data.Length < width * height)
            {
                throw new System.ArgumentException("The buffer is smaller than the matrix.", nameof(data));
            }
            Width = width;
            Height = height;
            Data = copyData ? (T[])data.Clone() : data;
        }
    }
}
