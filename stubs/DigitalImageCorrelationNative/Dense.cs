// Stand-in for the native correlation engine (not available): the small dense linear algebra its parts share.
using System;

namespace DigitalImageCorrelationNative
{
    internal static class Dense
    {
        /// <summary>Solves a x = b by Gaussian elimination with partial pivoting; null when a is singular.</summary>
        public static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            var m = (double[,])a.Clone();
            var x = (double[])b.Clone();
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < n; row++)
                {
                    if (Math.Abs(m[row, col]) > Math.Abs(m[pivot, col]))
                        pivot = row;
                }
                if (Math.Abs(m[pivot, col]) < 1e-12)
                    return null;
                for (int k = 0; k < n; k++)
                {
                    double t = m[col, k]; m[col, k] = m[pivot, k]; m[pivot, k] = t;
                }
                double tb = x[col]; x[col] = x[pivot]; x[pivot] = tb;
                for (int row = col + 1; row < n; row++)
                {
                    double f = m[row, col] / m[col, col];
                    for (int k = col; k < n; k++)
                        m[row, k] -= f * m[col, k];
                    x[row] -= f * x[col];
                }
            }
            for (int row = n - 1; row >= 0; row--)
            {
                double s = x[row];
                for (int k = row + 1; k < n; k++)
                    s -= m[row, k] * x[k];
                x[row] = s / m[row, row];
            }
            return x;
        }

        /// <summary>Inverse of a square matrix; null when singular.</summary>
        public static double[,] Inverse(double[,] a)
        {
            int n = a.GetLength(0);
            var inv = new double[n, n];
            for (int col = 0; col < n; col++)
            {
                var e = new double[n];
                e[col] = 1;
                double[] x = Solve(a, e);
                if (x == null)
                    return null;
                for (int row = 0; row < n; row++)
                    inv[row, col] = x[row];
            }
            return inv;
        }

        /// <summary>
        /// Eigenvalues (descending) and unit eigenvectors (columns) of a symmetric matrix, by Jacobi rotations.
        /// </summary>
        public static void SymmetricEigen(double[,] a, out double[] values, out double[,] vectors)
        {
            int n = a.GetLength(0);
            var m = (double[,])a.Clone();
            var v = new double[n, n];
            for (int i = 0; i < n; i++)
                v[i, i] = 1;
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = 0;
                for (int p = 0; p < n; p++)
                    for (int q = p + 1; q < n; q++)
                        off += m[p, q] * m[p, q];
                if (off < 1e-30)
                    break;
                for (int p = 0; p < n; p++)
                {
                    for (int q = p + 1; q < n; q++)
                    {
                        if (Math.Abs(m[p, q]) < 1e-300)
                            continue;
                        double theta = (m[q, q] - m[p, p]) / (2 * m[p, q]);
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        for (int k = 0; k < n; k++)
                        {
                            double mkp = m[k, p], mkq = m[k, q];
                            m[k, p] = c * mkp - s * mkq;
                            m[k, q] = s * mkp + c * mkq;
                        }
                        for (int k = 0; k < n; k++)
                        {
                            double mpk = m[p, k], mqk = m[q, k];
                            m[p, k] = c * mpk - s * mqk;
                            m[q, k] = s * mpk + c * mqk;
                        }
                        for (int k = 0; k < n; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - s * vkq;
                            v[k, q] = s * vkp + c * vkq;
                        }
                    }
                }
            }
            var order = new int[n];
            for (int i = 0; i < n; i++)
                order[i] = i;
            Array.Sort(order, (i, j) => m[j, j].CompareTo(m[i, i]));
            values = new double[n];
            vectors = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                values[i] = m[order[i], order[i]];
                for (int k = 0; k < n; k++)
                    vectors[k, i] = v[k, order[i]];
            }
        }
    }
}
