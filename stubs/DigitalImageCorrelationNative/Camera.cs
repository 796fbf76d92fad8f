// Stand-in for the native correlation engine (not available): the pinhole camera with radial lens distortion that
// its calibrated point mappers use: world point -> camera (x = R·X + t) -> normalised image plane -> k1, k2, k3
// distortion -> pixels through the focal lengths and the principal point.
using System;
using Sobriety.Geometry;

namespace dic
{
    public sealed class Camera
    {
        public double Fx = 1, Fy = 1, Cx, Cy;

        /// <summary>Radial distortion k1, k2, k3.</summary>
        public double[] K = new double[3];

        /// <summary>World to camera rotation, row-major 3x3.</summary>
        public double[] R = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        /// <summary>World to camera translation.</summary>
        public double[] T = new double[3];

        public Camera Clone()
        {
            return new Camera { Fx = Fx, Fy = Fy, Cx = Cx, Cy = Cy, K = (double[])K.Clone(), R = (double[])R.Clone(), T = (double[])T.Clone() };
        }

        public bool HasDistortion => K[0] != 0 || K[1] != 0 || K[2] != 0;

        /// <summary>The world point in the camera's coordinates.</summary>
        public void ToCamera(double x, double y, double z, out double cx, out double cy, out double cz)
        {
            cx = R[0] * x + R[1] * y + R[2] * z + T[0];
            cy = R[3] * x + R[4] * y + R[5] * z + T[1];
            cz = R[6] * x + R[7] * y + R[8] * z + T[2];
        }

        /// <summary>Pixel of a point of the normalised (undistorted) image plane.</summary>
        public void NormalisedToPixel(double xn, double yn, out double u, out double v)
        {
            double r2 = xn * xn + yn * yn;
            double d = 1 + r2 * (K[0] + r2 * (K[1] + r2 * K[2]));
            u = Fx * xn * d + Cx;
            v = Fy * yn * d + Cy;
        }

        /// <summary>Point of the normalised (undistorted) image plane that the pixel shows.</summary>
        public void PixelToNormalised(double u, double v, out double xn, out double yn)
        {
            double xd = (u - Cx) / Fx, yd = (v - Cy) / Fy;
            xn = xd;
            yn = yd;
            if (!HasDistortion)
                return;
            // Fixed point iteration of the inverse distortion.
            for (int i = 0; i < 20; i++)
            {
                double r2 = xn * xn + yn * yn;
                double d = 1 + r2 * (K[0] + r2 * (K[1] + r2 * K[2]));
                xn = xd / d;
                yn = yd / d;
            }
        }

        public Point2<double> Project(double x, double y, double z)
        {
            ToCamera(x, y, z, out double cx, out double cy, out double cz);
            NormalisedToPixel(cx / cz, cy / cz, out double u, out double v);
            return new Point2<double>(u, v);
        }

        /// <summary>Pixel as the distortion-free camera would see it.</summary>
        public Point2<double> Undistort(double u, double v)
        {
            PixelToNormalised(u, v, out double xn, out double yn);
            return new Point2<double>(Fx * xn + Cx, Fy * yn + Cy);
        }

        /// <summary>Pixel of the real (distorting) camera for a pixel of the distortion-free one.</summary>
        public Point2<double> Distort(double u, double v)
        {
            NormalisedToPixel((u - Cx) / Fx, (v - Cy) / Fy, out double x, out double y);
            return new Point2<double>(x, y);
        }

        /// <summary>Rotation matrix (row-major) of a rotation vector (axis times angle).</summary>
        public static double[] Rodrigues(double rx, double ry, double rz)
        {
            double theta = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (theta < 1e-15)
                return new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            double kx = rx / theta, ky = ry / theta, kz = rz / theta, c = Math.Cos(theta), s = Math.Sin(theta), v = 1 - c;
            return new[]
            {
                c + kx * kx * v, kx * ky * v - kz * s, kx * kz * v + ky * s,
                ky * kx * v + kz * s, c + ky * ky * v, ky * kz * v - kx * s,
                kz * kx * v - ky * s, kz * ky * v + kx * s, c + kz * kz * v,
            };
        }

        /// <summary>Rotation vector (axis times angle) of a rotation matrix (row-major).</summary>
        public static double[] RotationVector(double[] r)
        {
            double cos = Math.Max(-1, Math.Min(1, (r[0] + r[4] + r[8] - 1) / 2));
            double theta = Math.Acos(cos);
            if (theta < 1e-12)
                return new double[3];
            if (Math.PI - theta < 1e-6)
            {
                // Half-turn: the axis is the column of R + I with the largest norm.
                double xx = Math.Sqrt(Math.Max(0, (r[0] + 1) / 2)), yy = Math.Sqrt(Math.Max(0, (r[4] + 1) / 2)), zz = Math.Sqrt(Math.Max(0, (r[8] + 1) / 2));
                if (xx >= yy && xx >= zz)
                {
                    yy = r[1] / (2 * xx);
                    zz = r[2] / (2 * xx);
                }
                else if (yy >= zz)
                {
                    xx = r[1] / (2 * yy);
                    zz = r[5] / (2 * yy);
                }
                else
                {
                    xx = r[2] / (2 * zz);
                    yy = r[5] / (2 * zz);
                }
                return new[] { xx * theta, yy * theta, zz * theta };
            }
            double f = theta / (2 * Math.Sin(theta));
            return new[] { (r[7] - r[5]) * f, (r[2] - r[6]) * f, (r[3] - r[1]) * f };
        }
    }
}
