/*
 * Provides the numerical steps of camera calibration as stateless functions over plain arrays.
 * Homographies come back as row-major 9-arrays with h33 = 1, and PoseFromNormalisedHomography,
 * IntrinsicsFromHomographies and V all read them with that indexing, so column k is h[k], h[3+k],
 * h[6+k]. Minimise refines any parameter vector against a caller-supplied residual function and
 * uses Jacobian for its forward-difference derivatives. No state is shared between calls.
 */
using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// The numerical steps of the camera calibration: plane homographies, poses from them, and Levenberg-Marquardt
    /// refinement of the reprojection error.
    /// </summary>
    internal static class Solver
    {
        /// <summary>
        /// Homography (row-major 3x3, h33 = 1) from the points (x, y) onto (u, v): normalised direct linear
        /// transform; null when the points give none.
        /// </summary>
        public static double[] Homography(double[] x, double[] y, double[] u, double[] v)
        {
            int n = x.Length;
            // Four correspondences give the eight equations that the eight degrees of freedom of a
            // homography need; fewer leave it undetermined.
            if (n < 4)
                return null;
            // Centring and scaling both point sets keeps the SVD well conditioned; the two
            // transforms are undone after the solve.
            double[] ts = Normalisation(x, y), td = Normalisation(u, v);
            var a = Matrix<double>.Build.Dense(2 * n, 9);
            for (int i = 0; i < n; i++)
            {
                double px = ts[0] * x[i] + ts[2], py = ts[0] * y[i] + ts[3];
                double qx = td[0] * u[i] + td[2], qy = td[0] * v[i] + td[3];
                // Each correspondence gives two rows of A·h = 0, from qx = (h1·p)/(h3·p) and qy =
                // (h2·p)/(h3·p) multiplied out.
                a.SetRow(2 * i, new[] { px, py, 1, 0, 0, 0, -qx * px, -qx * py, -qx });
                a.SetRow(2 * i + 1, new[] { 0, 0, 0, px, py, 1, -qy * px, -qy * py, -qy });
            }
            // The last row of VT is the right singular vector of the smallest singular value, the
            // unit h that minimises |A·h|.
            Vector<double> h = a.Svd(true).VT.Row(8);
            var hn = Matrix<double>.Build.DenseOfRowMajor(3, 3, h.ToArray());
            var s = Matrix<double>.Build.DenseOfRowMajor(3, 3, new[] { ts[0], 0, ts[2], 0, ts[0], ts[3], 0, 0, 1 });
            var d = Matrix<double>.Build.DenseOfRowMajor(3, 3, new[] { td[0], 0, td[2], 0, td[0], td[3], 0, 0, 1 });
            // H = D⁻¹·Hn·S maps the raw (x, y) onto the raw (u, v).
            Matrix<double> result = d.Inverse() * hn * s;
            // A near-zero h33 cannot be scaled to 1.
            if (Math.Abs(result[2, 2]) < 1e-15)
                return null;
            return (result / result[2, 2]).ToRowMajorArray();
        }

        /// <summary>Scale and shift (s, s, dx, dy) that centre the points at mean distance √2.</summary>
        private static double[] Normalisation(double[] x, double[] y)
        {
            double cx = x.Average(), cy = y.Average();
            double d = x.Select((xi, i) => Math.Sqrt((xi - cx) * (xi - cx) + (y[i] - cy) * (y[i] - cy))).Average();
            // When all points coincide, d is 0 and the scale stays 1, which avoids a division by
            // zero; the shift still centres them.
            double s = d > 0 ? Math.Sqrt(2) / d : 1;
            return new[] { s, s, -s * cx, -s * cy };
        }

        /// <summary>
        /// Pose (rotation row-major, translation) of the plane z = 0 whose homography onto the normalised image plane
        /// is h; the plane lies in front of the camera.
        /// </summary>
        public static void PoseFromNormalisedHomography(double[] h, out double[] r, out double[] t)
        {
            var h1 = Vector<double>.Build.Dense(new[] { h[0], h[3], h[6] });
            var h2 = Vector<double>.Build.Dense(new[] { h[1], h[4], h[7] });
            var h3 = Vector<double>.Build.Dense(new[] { h[2], h[5], h[8] });
            // The columns of a rotation have unit length, so lambda is the inverse of the mean
            // norm of the first two columns.
            double lambda = 2 / (h1.L2Norm() + h2.L2Norm());
            // The sign is chosen so that t has a positive z, which puts the plane in front of the
            // camera.
            if (h3[2] * lambda < 0)
                lambda = -lambda;
            Vector<double> r1 = h1 * lambda, r2 = h2 * lambda, tv = h3 * lambda;
            Vector<double> r3 = Cross(r1, r2);
            var q = Matrix<double>.Build.DenseOfColumnVectors(r1, r2, r3);
            // Noisy r1 and r2 are not exactly orthonormal; U·VT is the nearest orthogonal matrix
            // to them.
            var svd = q.Svd(true);
            Matrix<double> rot = svd.U * svd.VT;
            // Negating a 3x3 matrix flips the sign of its determinant, which turns a reflection
            // into a rotation.
            if (rot.Determinant() < 0)
                rot = -rot;
            r = rot.ToRowMajorArray();
            t = tv.ToArray();
        }

        public static Vector<double> Cross(Vector<double> a, Vector<double> b)
        {
            return Vector<double>.Build.Dense(new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] });
        }

        /// <summary>
        /// Zhang's closed form for fx, fy, cx, cy (no skew) from the homographies of several views of a plane;
        /// false when the views do not determine them.
        /// </summary>
        public static bool IntrinsicsFromHomographies(double[][] homographies, out double fx, out double fy, out double cx, out double cy)
        {
            fx = fy = cx = cy = 0;
            int n = homographies.Length;
            // Each view adds two equations in b = (B11, B12, B22, B13, B23, B33) of B = K⁻ᵀK⁻¹.
            // The extra row forces B12 = 0.
            var v = Matrix<double>.Build.Dense(2 * n + 1, 6);
            for (int i = 0; i < n; i++)
            {
                double[] h = homographies[i];
                double[] v12 = V(h, 0, 1), v11 = V(h, 0, 0), v22 = V(h, 1, 1);
                v.SetRow(2 * i, v12);
                v.SetRow(2 * i + 1, v11.Zip(v22, (p, q) => p - q).ToArray());
            }
            // No skew: B12 = 0.
            v.SetRow(2 * n, new double[] { 0, 1, 0, 0, 0, 0 });
            // b is known only up to scale and sign, so the sign is chosen to make B11 positive.
            // Two views plus the skew row already give five equations for the five unknown ratios.
            double[] b = v.Svd(true).VT.Row(5).ToArray();
            if (b[0] < 0)
                b = b.Select(e => -e).ToArray();
            double b11 = b[0], b12 = b[1], b22 = b[2], b13 = b[3], b23 = b[4], b33 = b[5];
            double den = b11 * b22 - b12 * b12;
            // B must be positive definite for the focal lengths to be real.
            if (b11 <= 0 || den <= 0)
                return false;
            double v0 = (b12 * b13 - b11 * b23) / den;
            double lambda = b33 - (b13 * b13 + v0 * (b12 * b13 - b11 * b23)) / b11;
            if (lambda / b11 <= 0)
                return false;
            // With zero skew these formulas reduce to fx = √(λ/B11), fy = √(λ·B11/(B11·B22 −
            // B12²)), cx = −B13·fx²/λ and cy = v0.
            fx = Math.Sqrt(lambda / b11);
            fy = Math.Sqrt(lambda * b11 / den);
            cx = -b13 * fx * fx / lambda;
            cy = v0;
            return !double.IsNaN(fx + fy + cx + cy);
        }

        /// <summary>Zhang's v_ij of a homography (columns i and j).</summary>
        private static double[] V(double[] h, int i, int j)
        {
            double hi1 = h[i], hi2 = h[3 + i], hi3 = h[6 + i], hj1 = h[j], hj2 = h[3 + j], hj3 = h[6 + j];
            return new[] { hi1 * hj1, hi1 * hj2 + hi2 * hj1, hi2 * hj2, hi3 * hj1 + hi1 * hj3, hi3 * hj2 + hi2 * hj3, hi3 * hj3 };
        }

        /// <summary>
        /// Levenberg-Marquardt minimisation of the squared residuals over the parameters, with forward-difference
        /// derivatives. Gives the final residuals and the parameters' standard deviations (from the residual
        /// variance and JᵀJ).
        /// </summary>
        public static double[] Minimise(Func<double[], double[]> residuals, double[] start, out double[] finalResiduals, out double[] deviations, int maxIterations = 100)
        {
            // The copy leaves the caller's start array unchanged.
            double[] p = (double[])start.Clone();
            double[] r = residuals(p);
            double cost = r.Sum(e => e * e);
            double mu = 1e-3;
            Matrix<double> jtj = null;
            for (int iteration = 0; iteration < maxIterations; iteration++)
            {
                Matrix<double> j = Jacobian(residuals, p, r);
                jtj = j.TransposeThisAndMultiply(j);
                Vector<double> g = j.TransposeThisAndMultiply(Vector<double>.Build.Dense(r));
                bool improved = false;
                // Each rejected step raises mu tenfold, moving the step towards a short gradient
                // descent. Reaching 1e12 without a better cost ends the minimisation at the
                // current parameters.
                while (mu < 1e12)
                {
                    Matrix<double> a = jtj.Clone();
                    for (int i = 0; i < a.RowCount; i++)
                        a[i, i] += mu * Math.Max(jtj[i, i], 1e-12);
                    double[] step = a.Solve(-g).ToArray();
                    double[] q = p.Zip(step, (x, s) => x + s).ToArray();
                    double[] rq = residuals(q);
                    double qcost = rq.Sum(e => e * e);
                    // A NaN cost counts as a rejected step.
                    if (!double.IsNaN(qcost) && qcost < cost)
                    {
                        // This is the relative decrease of the cost. Below 1e-12, the step is kept
                        // and the outer loop is ended by setting iteration to maxIterations.
                        double gain = (cost - qcost) / Math.Max(cost, 1e-300);
                        p = q;
                        r = rq;
                        cost = qcost;
                        // For example, a success at mu = 1e-3 lowers it to 1e-4 for the next
                        // iteration.
                        mu = Math.Max(mu / 10, 1e-12);
                        improved = true;
                        if (gain < 1e-12)
                            iteration = maxIterations;
                        break;
                    }
                    mu *= 10;
                }
                if (!improved)
                    break;
            }
            finalResiduals = r;
            // The loop's JᵀJ belongs to the parameters before the last accepted step, so the
            // Jacobian is recomputed at the final ones.
            Matrix<double> last = Jacobian(residuals, p, r);
            jtj = last.TransposeThisAndMultiply(last);
            // The degrees of freedom are floored at 1, which keeps the variance finite when there
            // are no more residuals than parameters.
            int dof = Math.Max(1, r.Length - p.Length);
            double variance = cost / dof;
            Matrix<double> covariance = jtj.Inverse();
            // Abs keeps a slightly negative diagonal entry from numerical error from giving NaN.
            deviations = Enumerable.Range(0, p.Length).Select(i => Math.Sqrt(Math.Abs(covariance[i, i] * variance))).ToArray();
            return p;
        }

        private static Matrix<double> Jacobian(Func<double[], double[]> residuals, double[] p, double[] r)
        {
            var j = Matrix<double>.Build.Dense(r.Length, p.Length);
            for (int k = 0; k < p.Length; k++)
            {
                double[] q = (double[])p.Clone();
                // The step is relative to the parameter's size, with 1e-6 as the least: p = 500
                // gives h = 5e-4.
                double h = 1e-6 * Math.Max(1, Math.Abs(p[k]));
                q[k] += h;
                // This is one residual evaluation per parameter, reusing r at p for the forward
                // difference.
                double[] rq = residuals(q);
                for (int i = 0; i < r.Length; i++)
                    j[i, k] = (rq[i] - r[i]) / h;
            }
            return j;
        }
    }
}
