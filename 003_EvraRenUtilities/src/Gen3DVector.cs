using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace EvraRen.Utilities
{
    /// <summary>
    /// A 3D point or vector of an STL or VTK model. Two vectors are equal when each coordinate
    /// differs by no more than the comparison epsilon (see <see cref="SetComparisonEpsilon"/>).
    /// </summary>
    public struct Gen3DVector : IEquatable<Gen3DVector>
    {
        private static double _comparisonEpsilon;

        public double X;
        public double Y;
        public double Z;

        public Gen3DVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public static void SetComparisonEpsilon(double epsilon)
        {
            _comparisonEpsilon = epsilon;
        }

        public static Gen3DVector VectorProduct(Gen3DVector a, Gen3DVector b)
        {
            return new Gen3DVector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// A zero vector stays zero.
        /// </summary>
        public Gen3DVector GetNormalized()
        {
            double length = Length;
            return length > 0 ? new Gen3DVector(X / length, Y / length, Z / length) : this;
        }

        public static Gen3DVector operator -(Gen3DVector a, Gen3DVector b) => new Gen3DVector(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Gen3DVector operator +(Gen3DVector a, Gen3DVector b) => new Gen3DVector(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Gen3DVector operator -(Gen3DVector a) => new Gen3DVector(-a.X, -a.Y, -a.Z);

        /// <summary>
        /// Parses a line such as "vertex 1.5 2 -3e-2" (a name, then three numbers); null if it does not hold three numbers.
        /// </summary>
        public static Gen3DVector? FromNamedStringOrNull(string namedString)
        {
            if (string.IsNullOrWhiteSpace(namedString))
            {
                return null;
            }
            string[] parts = namedString.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
            {
                return null;
            }
            var values = new double[3];
            for (int i = 0; i < 3; i++)
            {
                if (!double.TryParse(parts[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                {
                    return null;
                }
            }
            return new Gen3DVector(values[0], values[1], values[2]);
        }

        /// <summary>
        /// Reads three single-precision numbers, as in a binary STL file.
        /// </summary>
        public static Gen3DVector FromBinary(BinaryReader reader)
        {
            return new Gen3DVector(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public void SaveAsBinary(BinaryWriter writer)
        {
            writer.Write((float)X);
            writer.Write((float)Y);
            writer.Write((float)Z);
        }

        public string ToAsciiStringWithPrefixedSpaces()
        {
            return string.Concat(new[] { X, Y, Z }.Select(value => " " + value.ToString("e6", CultureInfo.InvariantCulture)));
        }

        public bool Equals(Gen3DVector other)
        {
            return Math.Abs(X - other.X) <= _comparisonEpsilon && Math.Abs(Y - other.Y) <= _comparisonEpsilon && Math.Abs(Z - other.Z) <= _comparisonEpsilon;
        }

        public override bool Equals(object obj) => obj is Gen3DVector other && Equals(other);

        /// <summary>
        /// Exact coordinates: consistent with <see cref="Equals(Gen3DVector)"/> when the epsilon is zero.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}, {1}, {2}]", X, Y, Z);
        }
    }

    /// <summary>
    /// The 84-byte head of a binary STL file: an 80-byte header and the triangle count.
    /// </summary>
    public sealed class BinaryStlHeaderSection : IBinaryExportable
    {
        private const int HeaderLength = 80;

        public BinaryStlHeaderSection(string header, uint triangleCount)
        {
            Header = header;
            TriangleCount = triangleCount;
        }

        public string Header { get; private set; }

        public uint TriangleCount { get; private set; }

        public static BinaryStlHeaderSection FromBinary(BinaryReader reader)
        {
            var result = new BinaryStlHeaderSection(string.Empty, 0);
            result.LoadData(reader, false);
            return result;
        }

        public void SaveData(BinaryWriter writer)
        {
            writer.Write(Encoding.ASCII.GetBytes((Header ?? string.Empty).PadRight(HeaderLength).Substring(0, HeaderLength)));
            writer.Write(TriangleCount);
        }

        public void LoadData(BinaryReader reader, bool useLegacyFormat)
        {
            Header = Encoding.ASCII.GetString(reader.ReadBytes(HeaderLength));
            TriangleCount = reader.ReadUInt32();
        }
    }
}
