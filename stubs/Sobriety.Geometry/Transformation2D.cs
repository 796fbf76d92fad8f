// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): a plane projective transformation
// as a 3x3 matrix in homogeneous coordinates.
namespace Sobriety.Geometry
{
    public partial class Transformation2D
    {
        private readonly double[] _elements = new double[9];

        public static Transformation2D CreateAllZero()
        {
            return new Transformation2D();
        }

        public static Transformation2D CreateTranslation(double dx, double dy)
        {
            var t = new Transformation2D();
            t.Set(0, 0, 1);
            t.Set(1, 1, 1);
            t.Set(2, 2, 1);
            t.Set(0, 2, dx);
            t.Set(1, 2, dy);
            return t;
        }

        public double Get(int row, int column)
        {
            return _elements[row * 3 + column];
        }

        public void Set(int row, int column, double value)
        {
            _elements[row * 3 + column] = value;
        }
    }
}
