// Stand-in for Sobriety.Geometry (the maker's geometry library, not served): a rigid or affine space
// transformation as a 4x4 matrix in homogeneous coordinates.
using System;

namespace Sobriety.Geometry
{
    public partial class Transformation3D : IEquatable<Transformation3D>
    {
        private readonly double[] _elements = new double[16];

        /// <summary>The identity (the name is the callers' own).</summary>
        public static Transformation3D CreateIndetity()
        {
            var t = new Transformation3D();
            for (int i = 0; i < 4; i++)
                t.Set(i, i, 1);
            return t;
        }

        /// <summary>Rotation by the angle (radians) about the z axis, counter-clockwise seen from +z.</summary>
        public static Transformation3D CreateRotationZ(double angle)
        {
            Transformation3D t = CreateIndetity();
            double c = Math.Cos(angle), s = Math.Sin(angle);
            t.Set(0, 0, c);
            t.Set(0, 1, -s);
            t.Set(1, 0, s);
            t.Set(1, 1, c);
            return t;
        }

        public double Get(int row, int column)
        {
            return _elements[row * 4 + column];
        }

        public void Set(int row, int column, double value)
        {
            _elements[row * 4 + column] = value;
        }

        public static Point3<double> operator *(Transformation3D t, Point3<double> p)
        {
            double x = t.Get(0, 0) * p.X + t.Get(0, 1) * p.Y + t.Get(0, 2) * p.Z + t.Get(0, 3);
            double y = t.Get(1, 0) * p.X + t.Get(1, 1) * p.Y + t.Get(1, 2) * p.Z + t.Get(1, 3);
            double z = t.Get(2, 0) * p.X + t.Get(2, 1) * p.Y + t.Get(2, 2) * p.Z + t.Get(2, 3);
            double w = t.Get(3, 0) * p.X + t.Get(3, 1) * p.Y + t.Get(3, 2) * p.Z + t.Get(3, 3);
            return new Point3<double>(x / w, y / w, z / w);
        }

        public static Transformation3D operator *(Transformation3D a, Transformation3D b)
        {
            var t = new Transformation3D();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++)
                        s += a.Get(i, k) * b.Get(k, j);
                    t.Set(i, j, s);
                }
            return t;
        }

        public bool Equals(Transformation3D other)
        {
            if (ReferenceEquals(other, null))
                return false;
            for (int i = 0; i < 16; i++)
                if (_elements[i] != other._elements[i])
                    return false;
            return true;
        }

        public override bool Equals(object obj) => Equals(obj as Transformation3D);

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (double e in _elements)
                hash = hash * 31 + e.GetHashCode();
            return hash;
        }

        public static bool operator ==(Transformation3D a, Transformation3D b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(Transformation3D a, Transformation3D b) => !(a == b);
    }
}
