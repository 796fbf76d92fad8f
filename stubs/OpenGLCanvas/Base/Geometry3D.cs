// Stand-in for the renderer's 3D geometry types (OpenGLCanvasBase.PointF3D, RectangleF3D; not served): points and
// boxes in single precision with the arithmetic the callers use.
using System;

namespace OpenGLCanvasBase
{
    public struct PointF3D
    {
        public PointF3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        public float Length => (float)Math.Sqrt(X * X + Y * Y + Z * Z);

        public static PointF3D operator +(PointF3D a, PointF3D b) => new PointF3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static PointF3D operator -(PointF3D a, PointF3D b) => new PointF3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static PointF3D operator *(PointF3D a, float f) => new PointF3D(a.X * f, a.Y * f, a.Z * f);

        public override string ToString() => $"[{X}; {Y}; {Z}]";
    }

    public struct RectangleF3D
    {
        public RectangleF3D(PointF3D location, PointF3D size)
        {
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            SizeX = size.X;
            SizeY = size.Y;
            SizeZ = size.Z;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        public float SizeX { get; set; }

        public float SizeY { get; set; }

        public float SizeZ { get; set; }

        public PointF3D Center => new PointF3D(X + SizeX / 2, Y + SizeY / 2, Z + SizeZ / 2);

        public bool IsEmpty => SizeX <= 0 && SizeY <= 0 && SizeZ <= 0;

        /// <summary>The smallest box holding this box and the point.</summary>
        public RectangleF3D Union(PointF3D p)
        {
            if (IsEmpty && X == 0 && Y == 0 && Z == 0)
            {
                return new RectangleF3D(p, new PointF3D());
            }

            float x0 = Math.Min(X, p.X), y0 = Math.Min(Y, p.Y), z0 = Math.Min(Z, p.Z);
            float x1 = Math.Max(X + SizeX, p.X), y1 = Math.Max(Y + SizeY, p.Y), z1 = Math.Max(Z + SizeZ, p.Z);
            return new RectangleF3D(new PointF3D(x0, y0, z0), new PointF3D(x1 - x0, y1 - y0, z1 - z0));
        }
    }
}
