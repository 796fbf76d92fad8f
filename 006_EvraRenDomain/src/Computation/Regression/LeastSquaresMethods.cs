using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;

using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Regression
{
    public static class LeastSquaresMethods
    {
        /// <summary>
        /// Performs an approximated least squares sphere fit on provided points.
        /// </summary>
        /// <param name="pointsToProcess">Points in three-dimensional space for which the sphere approximation is calculated.</param>
        /// <param name="maximalAverageErrorToRadiusRatio">Ratio of the calculated sphere's radius that is the maximum allowed average distance between points and the surface of the sphere.</param>
        /// <param name="useFlatnessTest">Determines whether to perform a "flatness test" on the resulting sphere.
        /// This is a test that verifies that a potential error in determining the center of the sphere in the direction perpendicular to the plane containing the points
        /// is not larger than $1\cdot10^{-18}$ of the sphere's radius. If the test finds that the sphere is "too flat", sphere calculation fails.
        /// To illustract that this might be useful, here is an example: a plane with points in regular intervals spanning a size 100x100x5. If a "sphere" is calculated on
        /// these points, the error between the points and the calculated sphere will still remain small, because the points are regularly distributed and are in the plane
        /// areas of which with great precision determine the desired sphere. However, the result is not the sphere we are interested in.
        /// Leaving this parameter with its default value true prevents such bad results.</param>
        /// <returns>The sphere defined by provided points.</returns>
        public static DoubleSphere FastApproximatedLeastSquaresSphereFit(IEnumerable<DoublePoint> pointsToProcess, double maximalAverageErrorToRadiusRatio = 0.05,
            bool useFlatnessTest = true)
        {
            // Invalid points are dropped before anything else, so an input with no valid point
            // yields an invalid sphere instead of an exception.
            var points = pointsToProcess.Where(p => p.IsValid).ToList();
            if (!points.Any())
            {
                return DoubleSphere.Invalid;
            }

            // Working relative to the centroid keeps the sums small and well conditioned; the
            // solved offset is added back to the centroid at the end.
            var avgPt = DoublePoint.ComputeAverage(points);
            var outerProds = new Matrix<double>(3, 3);
            var v = new DoublePoint(0, 0, 0);

            foreach (var pt in points)
            {
                var r = pt - avgPt;
                var outerProd = OuterProduct(r, r);
                outerProds = MatrixAddition(outerProds, outerProd);
                // Each point contributes |r|^2 * r, since the trace of r*r^T is the squared length
                // of r; halving the sum gives the right-hand side of the centre equation.
                v += MatrixTrace(outerProd) * r;
            }
            v = v / 2;

            // The sum of outer products is symmetric, so the adjugate below is built from its
            // upper triangle only.
            var determinant = MatrixDeterminant3X3(outerProds);

            // The determinant is too small - likely points are too coplanar to correctly determine sphere.
            if (Math.Abs(determinant) < 1e-24)
            {
                return DoubleSphere.Invalid;
            }

            // Compute adjugate
            var m = outerProds;
            var adjMat = new Matrix<double>(3, 3);
            // Cofactors of the symmetric matrix; adj(M) * v / det(M) equals M^-1 * v, the centre
            // offset from the centroid.
            adjMat.Set(0, 0, (m.Get(1, 1) * m.Get(2, 2)) - (m.Get(1, 2) * m.Get(1, 2)));
            adjMat.Set(0, 1, (m.Get(0, 2) * m.Get(1, 2)) - (m.Get(0, 1) * m.Get(2, 2)));
            adjMat.Set(0, 2, (m.Get(0, 1) * m.Get(1, 2)) - (m.Get(0, 2) * m.Get(1, 1)));
            adjMat.Set(1, 0, (m.Get(0, 2) * m.Get(1, 2)) - (m.Get(0, 1) * m.Get(2, 2)));
            adjMat.Set(1, 1, (m.Get(0, 0) * m.Get(2, 2)) - (m.Get(0, 2) * m.Get(0, 2)));
            adjMat.Set(1, 2, (m.Get(0, 1) * m.Get(0, 2)) - (m.Get(0, 0) * m.Get(1, 2)));
            adjMat.Set(2, 0, (m.Get(0, 1) * m.Get(1, 2)) - (m.Get(0, 2) * m.Get(1, 1)));
            adjMat.Set(2, 1, (m.Get(0, 1) * m.Get(0, 2)) - (m.Get(0, 0) * m.Get(1, 2)));
            adjMat.Set(2, 2, (m.Get(0, 0) * m.Get(1, 1)) - (m.Get(0, 1) * m.Get(0, 1)));

            var adjMatTimesDividend = Multiply3X3MatrixAndDoublePoint(adjMat, v / determinant);

            var intermediateSphereCenter = avgPt + adjMatTimesDividend;

            double totalDistance = 0;
            foreach (var pt in points)
            {
                var distVector = pt - intermediateSphereCenter;
                // The radius is the root mean square distance to the centre, not the mean
                // distance.
                totalDistance += distVector.LengthSquared();
            }

            totalDistance /= points.Count;
            var sphereRadius = Math.Sqrt(totalDistance);

            var intermediateSphere = new DoubleSphere(intermediateSphereCenter, sphereRadius);

            // Fit quality is checked before flatness; either failure returns an invalid sphere.
            if (!IsSphereFitValid(points, intermediateSphere, maximalAverageErrorToRadiusRatio))
            {
                return DoubleSphere.Invalid;
            }

            // "Non-flatness test"
            if (useFlatnessTest && !ResultingSphereNotTooFlat(intermediateSphere.Radius, points.Count, determinant))
            {
                return DoubleSphere.Invalid;
            }

            return intermediateSphere;
        }

        /// <summary>
        /// Determines whether the given sphere properly approximates the points with sufficient precision given by <paramref name="maximalAverageErrorToRadiusRatio"/>.
        /// </summary>
        /// <param name="points">Points supposedly laying on the surface of the <paramref name="sphere"/>.</param>
        /// <param name="sphere">Sphere to test.</param>
        /// <param name="maximalAverageErrorToRadiusRatio">Ratio of the radius that is the maximum allowed average distance between points and the surface of the sphere.</param>
        /// <returns>True if the sphere properly fits the points.</returns>
        public static bool IsSphereFitValid(IList<DoublePoint> points, DoubleSphere sphere, double maximalAverageErrorToRadiusRatio = 0.05)
        {
            if (!sphere.IsValid)
            {
                return false;
            }
            if (points.Any(x => !x.IsValid))
            {
                throw new ArgumentException("All provided points should be valid at this point.");
            }
            int numPoints = points.Count;
            if (numPoints == 0)
            {
                return false;
            }
            var center = sphere.Center;
            var radius = sphere.Radius;
            // Despite the name this is an RMS radial error; for example residuals 1 and -1 with
            // radius 30 give 1, which passes the default ratio of 0.05 because 1 < 1.5.
            var avgError = Math.Sqrt(points.Select(x => Math.Pow(x.DistanceTo(center) - radius, 2.0)).Sum() / numPoints);

            return avgError < maximalAverageErrorToRadiusRatio * radius;
        }

        /// <summary>
        /// Performs a "flatness test" based on error propagation.
        /// "Determinant" (input parameter <paramref name="determinant" /> values are values typically found around $10^{-15}$ for full spheres and around $10^{-13}$ for hemispheres of radius 14.
        /// This test is passed when the calculation produces a determinant of $1\cdot10^{-18}$ of the computed sphere radius.
        /// </summary>
        /// <param name="radius">Radius of an approximating sphere.</param>
        /// <param name="count">Number of points.</param>
        /// <param name="determinant">Determinant of the matrix used for intermediate calculation.</param>
        /// <param name="limit">Constant against which the "flatness" it tested. Default value of 1E-18 should be fine.</param>
        public static bool ResultingSphereNotTooFlat(double radius, int count, double determinant, double limit = 1e-18)
        {
            var n = count;
            var r = radius;
            // Count is cast to double first so that n*n*n cannot overflow int.
            return Math.Abs(determinant / ((double)n * n * n * r * r * r * r * r * r)) > limit;
        }

        /// <summary>
        /// Returns the 3x3 matrix with entries a[i] * b[j].
        /// </summary>
        public static Matrix<double> OuterProduct(DoublePoint a, DoublePoint b)
        {
            var prod = new Matrix<double>(3, 3);

            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    prod.Set(i, j, a[i] * b[j]);
                }
            }

            return prod;
        }

        /// <summary>
        /// Returns a new matrix and leaves both inputs untouched; mismatched sizes throw.
        /// </summary>
        public static Matrix<double> MatrixAddition(Matrix<double> a, Matrix<double> b)
        {
            if (a.Height != b.Height || a.Width != b.Width)
            {
                throw new InvalidOperationException(string.Format("Incompatible matrix sizes ({0}, {1}) and ({2}, {3}).", a.Height, a.Width, b.Height, b.Width));
            }

            var height = a.Height;
            var width = a.Width;
            var sum = new Matrix<double>(height, width);

            for (var row = 0; row < height; row++)
            {
                for (var col = 0; col < a.Width; col++)
                {
                    sum.Set(row, col, a.Get(row, col) + b.Get(row, col));
                }
            }

            return sum;
        }

        private static double MatrixTrace(Matrix<double> m)
        {
            var n = m.Height;

            if (n != m.Width)
            {
                throw new InvalidOperationException(string.Format("Matrix should be square, but it is of size ({0}, {1}).", m.Width, n));
            }

            var trace = 0d;
            for (var i = 0; i < n; i++)
            {
                trace += m.Get(i, i);
            }

            return trace;
        }

        public static double MatrixDeterminant3X3(Matrix<double> m)
        {
            if (m.Height != 3 || m.Width != 3)
            {
                throw new InvalidOperationException(string.Format("Matrix should be 3x3, but it is of size ({0}, {1}).", m.Height, m.Width));
            }

            // Cofactor expansion for a 3x3 determinant, written out in full.
            return (m.Get(0, 0) * m.Get(1, 1) * m.Get(2, 2)) + (m.Get(1, 0) * m.Get(2, 1) * m.Get(0, 2)) + (m.Get(2, 0) * m.Get(0, 1) * m.Get(1, 2))
                - (m.Get(2, 0) * m.Get(1, 1) * m.Get(0, 2)) - (m.Get(0, 0) * m.Get(2, 1) * m.Get(1, 2)) - (m.Get(1, 0) * m.Get(0, 1) * m.Get(2, 2));
        }

        private static DoublePoint Multiply3X3MatrixAndDoublePoint(Matrix<double> m, DoublePoint p)
        {
            if (m.Height != 3 || m.Width != 3)
            {
                throw new InvalidOperationException(string.Format("Matrix should be 3x3, but it is of size ({0}, {1}).", m.Height, m.Width));
            }

            return new DoublePoint((m.Get(0, 0) * p.X) + (m.Get(0, 1) * p.Y) + (m.Get(0, 2) * p.Z),
                (m.Get(1, 0) * p.X) + (m.Get(1, 1) * p.Y) + (m.Get(1, 2) * p.Z),
                (m.Get(2, 0) * p.X) + (m.Get(2, 1) * p.Y) + (m.Get(2, 2) * p.Z));
        }
    }
}
