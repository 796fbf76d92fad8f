using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// Poses of world coordinate systems relative to a calibrated camera, and the size of its lens distortion.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// The world (of the object points, millimetres) as the camera sees it, from the image points that show
        /// the object points: the pose that reprojects them best, in the coordinates of the camera's calibration.
        /// </summary>
        public static ExtrinsicCameraInfo ComputeExtrinsicsFromPointCorrespondences(Point3<float>[] objectPoints, Point2<float>[] imagePoints, CameraInfo camera)
        {
            if (objectPoints == null) throw new ArgumentNullException(nameof(objectPoints));
            if (imagePoints == null) throw new ArgumentNullException(nameof(imagePoints));
            if (camera == null) throw new ArgumentNullException(nameof(camera));
            if (!SolvePose(camera.GetIntrinsics().ToEngine(), objectPoints, imagePoints, out double[] r, out double[] t, out _))
                throw new ArgumentException("The points give no pose.");
            // World to this camera, then this camera to the calibration's world.
            ExtrinsicCameraInfo pose = camera.GetExtrinsics();
            double[] rc = pose.RotationMatrix, tc = pose.Translation;
            double[] rotation = Calibrations.Multiply(Calibrations.Transpose(rc), r);
            double[] translation = Calibrations.ApplyInverse(rc, tc, t[0], t[1], t[2]);
            return new ExtrinsicCameraInfo(rotation, translation);
        }

        /// <summary>
        /// The world whose origin and x and y axes (directions) are given in the calibration's coordinates: z is
        /// x cross y, and y is made perpendicular to x.
        /// </summary>
        public static ExtrinsicCameraInfo ComputeExtrinsicsFromExplicitWorldSpace(Point3<float> origin, Vector3<double> xAxis, Vector3<double> yAxis)
        {
            Vector<double> x = Vector<double>.Build.Dense(new[] { xAxis.X, xAxis.Y, xAxis.Z }).Normalize(2);
            Vector<double> y = Vector<double>.Build.Dense(new[] { yAxis.X, yAxis.Y, yAxis.Z });
            Vector<double> z = Solver.Cross(x, y).Normalize(2);
            y = Solver.Cross(z, x);
            var rotation = new[] { x[0], y[0], z[0], x[1], y[1], z[1], x[2], y[2], z[2] };
            return new ExtrinsicCameraInfo(rotation, new double[] { origin.X, origin.Y, origin.Z });
        }

        /// <summary>
        /// Where the camera sees the grid points (image points of the object points, millimetres) when the grid is
        /// moved by offset along its normal: the grid's pose from the points, its points moved, projected back.
        /// </summary>
        public static Point2<double>[] OffsetPoints(Point2<double>[] imagePoints, Point3<double>[] objectPoints, IntrinsicCameraInfo intrinsics, double offset)
        {
            if (imagePoints == null) throw new ArgumentNullException(nameof(imagePoints));
            if (objectPoints == null) throw new ArgumentNullException(nameof(objectPoints));
            if (intrinsics == null) throw new ArgumentNullException(nameof(intrinsics));
            dic.Camera camera = intrinsics.ToEngine();
            var objects = objectPoints.Select(p => new Point3<float>((float)p.X, (float)p.Y, (float)p.Z)).ToArray();
            if (!SolvePose(camera, objects, imagePoints.Select(p => new Point2<float>((float)p.X, (float)p.Y)).ToArray(), out double[] r, out double[] t, out _))
                throw new ArgumentException("The points give no pose.");
            // The grid's normal in its own coordinates: the main plane of the object points.
            Matrix centred = Matrix.Build.Dense(objects.Length, 3, (i, j) => j == 0 ? objects[i].X : j == 1 ? objects[i].Y : objects[i].Z);
            Vector<double> centre = centred.ColumnSums() / objects.Length;
            centred = centred - Matrix.Build.Dense(objects.Length, 3, (i, j) => centre[j]);
            Vector<double> normal = centred.Svd(true).VT.Row(2);
            // The normal that points away from the camera (as z = 0 -> z > 0 does for a grid seen from its front).
            double[] towards = Calibrations.Apply(r, new double[3], normal[0], normal[1], normal[2]);
            if (towards[2] < 0)
                normal = -normal;
            camera.R = r;
            camera.T = t;
            return objectPoints.Select(p => camera.Project(p.X + offset * normal[0], p.Y + offset * normal[1], p.Z + offset * normal[2])).ToArray();
        }

        /// <summary>
        /// Fills the map (one element per pixel, rows first) with how far the lens distortion moves each pixel.
        /// </summary>
        public static void CalcUndistortEuclideanMap(IntrinsicCameraInfo intrinsics, Sobriety.Geometry.Matrix<float> map)
        {
            if (intrinsics == null) throw new ArgumentNullException(nameof(intrinsics));
            if (map == null) throw new ArgumentNullException(nameof(map));
            dic.Camera camera = intrinsics.ToEngine();
            for (int row = 0; row < map.Height; row++)
            {
                for (int column = 0; column < map.Width; column++)
                {
                    Point2<double> u = camera.Undistort(column, row);
                    map.Set(row, column, (float)Math.Sqrt((u.X - column) * (u.X - column) + (u.Y - row) * (u.Y - row)));
                }
            }
        }

        /// <summary>
        /// Pose (world to camera) of the object points seen at the image points by the camera's intrinsics: from a
        /// plane homography when the points lie in a plane, else from the direct linear transform, refined on the
        /// reprojection error; errors gets each point's reprojection error (pixels).
        /// </summary>
        internal static bool SolvePose(dic.Camera intrinsics, Point3<float>[] objectPoints, Point2<float>[] imagePoints, out double[] r, out double[] t, out double[] errors)
        {
            r = t = errors = null;
            int n = objectPoints.Length;
            if (n < 4 || imagePoints.Length != n)
                return false;
            var normalised = imagePoints.Select(p =>
            {
                intrinsics.PixelToNormalised(p.X, p.Y, out double xn, out double yn);
                return new[] { xn, yn };
            }).ToArray();
            var objects = Matrix.Build.Dense(n, 3, (i, j) => j == 0 ? objectPoints[i].X : j == 1 ? objectPoints[i].Y : objectPoints[i].Z);
            Vector<double> centre = objects.ColumnSums() / n;
            Matrix centred = objects - Matrix.Build.Dense(n, 3, (i, j) => centre[j]);
            var svd = centred.Svd(true);
            bool planar = svd.S[2] < 1e-6 * Math.Max(svd.S[0], 1e-12) || n < 6;
            if (planar)
            {
                // Plane coordinates (a, b) along the two main directions, the normal completing a right-handed frame.
                Matrix basis = svd.VT.Transpose();
                if (basis.Determinant() < 0)
                    basis.SetColumn(2, -basis.Column(2));
                Matrix plane = centred * basis;
                double[] h = Solver.Homography(plane.Column(0).ToArray(), plane.Column(1).ToArray(), normalised.Select(p => p[0]).ToArray(), normalised.Select(p => p[1]).ToArray());
                if (h == null)
                    return false;
                Solver.PoseFromNormalisedHomography(h, out double[] rp, out double[] tp);
                // world -> plane: basisᵀ·(X - centre); then plane -> camera.
                double[] bt = basis.Transpose().ToRowMajorArray();
                r = Calibrations.Multiply(rp, bt);
                double[] shift = Calibrations.Apply(r, new double[3], centre[0], centre[1], centre[2]);
                t = new[] { tp[0] - shift[0], tp[1] - shift[1], tp[2] - shift[2] };
            }
            else
            {
                var a = Matrix.Build.Dense(2 * n, 12);
                for (int i = 0; i < n; i++)
                {
                    double x = objectPoints[i].X, y = objectPoints[i].Y, z = objectPoints[i].Z, u = normalised[i][0], v = normalised[i][1];
                    a.SetRow(2 * i, new[] { x, y, z, 1, 0, 0, 0, 0, -u * x, -u * y, -u * z, -u });
                    a.SetRow(2 * i + 1, new[] { 0, 0, 0, 0, x, y, z, 1, -v * x, -v * y, -v * z, -v });
                }
                double[] p = a.Svd(true).VT.Row(11).ToArray();
                var m = Matrix.Build.DenseOfRowMajor(3, 3, new[] { p[0], p[1], p[2], p[4], p[5], p[6], p[8], p[9], p[10] });
                var ms = m.Svd(true);
                double scale = 1 / ms.S.Average();
                Matrix rot = ms.U * ms.VT;
                if (rot.Determinant() < 0)
                {
                    rot = -rot;
                    scale = -scale;
                }
                double tz = p[11] * scale;
                if (tz < 0)
                    return false;
                r = rot.ToRowMajorArray();
                t = new[] { p[3] * scale, p[7] * scale, tz };
            }

            dic.Camera camera = intrinsics.Clone();
            Func<double[], double[]> residuals = q =>
            {
                camera.R = dic.Camera.Rodrigues(q[0], q[1], q[2]);
                camera.T = new[] { q[3], q[4], q[5] };
                var result = new double[2 * n];
                for (int i = 0; i < n; i++)
                {
                    Point2<double> pr = camera.Project(objectPoints[i].X, objectPoints[i].Y, objectPoints[i].Z);
                    result[2 * i] = pr.X - imagePoints[i].X;
                    result[2 * i + 1] = pr.Y - imagePoints[i].Y;
                }
                return result;
            };
            double[] solution = Solver.Minimise(residuals, dic.Camera.RotationVector(r).Concat(t).ToArray(), out double[] final, out _);
            r = dic.Camera.Rodrigues(solution[0], solution[1], solution[2]);
            t = new[] { solution[3], solution[4], solution[5] };
            errors = Enumerable.Range(0, n).Select(i => Math.Sqrt(final[2 * i] * final[2 * i] + final[2 * i + 1] * final[2 * i + 1])).ToArray();
            return true;
        }
    }
}
