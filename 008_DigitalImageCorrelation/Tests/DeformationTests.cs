/*
 * Tests the deformation code on a flat, triangulated point grid. Grid builds n x n points and
 * splits each cell into two triangles. One test checks the Green–Lagrange strain of a uniform
 * stretch, and the other checks that Gauss smoothing reduces noise on a linear field. Each test
 * disposes its grid and its recomputer or filter through using blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Tests
{
    [TestFixture]
    public class DeformationTests
    {
        /// <summary>A grid of n x n points, spacing apart, and its triangles.</summary>
        private static Point3<double>?[] Grid(int n, double spacing, out Vector3<int>[] triangles)
        {
            // Points are stored row by row, with index y·n + x.
            var points = new Point3<double>?[n * n];
            var tris = new List<Vector3<int>>();
            for (int y = 0; y < n; y++)
            {
                for (int x = 0; x < n; x++)
                {
                    points[y * n + x] = new Point3<double>(x * spacing, y * spacing, 0);
                    // The cell whose top-left corner is i gives triangles (i, i+1, i+n) and (i+1,
                    // i+n+1, i+n); with n = 5 that makes 16 cells and 32 triangles.
                    if (x + 1 < n && y + 1 < n)
                    {
                        int i = y * n + x;
                        tris.Add(new Vector3<int>(i, i + 1, i + n));
                        tris.Add(new Vector3<int>(i + 1, i + n + 1, i + n));
                    }
                }
            }
            triangles = tris.ToArray();
            return points;
        }

        [Test]
        public void UniformStretchGivesItsGreenLagrangeStrain()
        {
            Point3<double>?[] reference = Grid(5, 10, out Vector3<int>[] triangles);
            // Stretched by 1.1 along X and 0.95 along Y: E = (l^2 - 1) / 2 along each axis.
            Point3<double>?[] current = reference.Select(p => (Point3<double>?)new Point3<double>(5 + 1.1 * p.Value.X, 2 + 0.95 * p.Value.Y, 0)).ToArray();

            using (var grid = OrderedNullablePoints3D.Create(reference, triangles))
            using (var recomputer = DeformationRecomputer.Create(grid, new FullfieldDeformationComputationParams()))
            {
                // The stretch is uniform, so every returned deformation must show the same tensor.
                foreach (XYDeformation deformation in recomputer.RecomputeDeformationsInXY(current))
                {
                    TensorXY tensor = deformation.Compute(TensorType.LagrangianFinite);
                    Assert.That(tensor.Exx, Is.EqualTo(0.105).Within(1e-9));
                    Assert.That(tensor.Eyy, Is.EqualTo(-0.04875).Within(1e-9));
                    Assert.That(tensor.Exy, Is.EqualTo(0).Within(1e-9));
                    // With no shear the principal strains are Exx and Eyy, and E1 points along X;
                    // its sign may go either way, hence the absolute value.
                    Assert.That(tensor.E1, Is.EqualTo(0.105).Within(1e-9));
                    Assert.That(tensor.E2, Is.EqualTo(-0.04875).Within(1e-9));
                    Assert.That(Math.Abs(tensor.DirectionE1.X), Is.EqualTo(1).Within(1e-9));
                }
            }
        }

        [Test]
        public void GaussFilterBringsANoisyFieldCloserToTheCleanOne()
        {
            // A 20 x 20 grid with spacing 1. The fixed seed 3 makes the noise repeatable.
            Point3<double>?[] points = Grid(20, 1, out Vector3<int>[] triangles);
            var random = new Random(3);
            double[] clean = points.Select(p => 0.05 * p.Value.X + 0.02 * p.Value.Y).ToArray();
            // The noise is uniform in [−0.5, 0.5).
            double?[] noisy = clean.Select(v => (double?)(v + random.NextDouble() - 0.5)).ToArray();

            double?[] smoothed;
            using (var grid = OrderedNullablePoints3D.Create(points, triangles))
            using (var filter = SmoothingFilter.Create(new GaussSmoothingFilterParameters { Sigma = 1.5 }))
            {
                smoothed = filter.Filter(grid, noisy);
            }

            // Root mean square error against the clean field, before and after smoothing;
            // smoothing must at least halve it.
            double before = Math.Sqrt(clean.Select((v, i) => Math.Pow(noisy[i].Value - v, 2)).Average());
            double after = Math.Sqrt(clean.Select((v, i) => Math.Pow(smoothed[i].Value - v, 2)).Average());
            Assert.That(after, Is.LessThan(before / 2));
        }
    }
}
