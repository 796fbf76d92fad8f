/*
 * Speckles draws a seeded random speckle pattern shifted by a sub-pixel amount. The test builds a
 * tracker from an unshifted reference image and three points, advances it once with the shifted
 * image, and then reads the new positions. It checks the points in pixels and in millimetres,
 * through a 2D mapper fitted to four corner correspondences at 10 px per mm.
 */
using System;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using NUnit.Framework;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Tests
{
    [TestFixture]
    public class TrackingTests
    {
        /// <summary>A speckle pattern of Gaussian spots, drawn moved by (dx, dy).</summary>
        internal static Matrix<byte> Speckles(int width, int height, double dx, double dy)
        {
            // The fixed seed gives the reference and the shifted image the same spots, so the
            // shift is the only difference between them.
            var random = new Random(7);
            // One spot per 12 pixels: 1000 spots for 120 x 100.
            var spots = Enumerable.Range(0, width * height / 12)
                .Select(_ => new { X = random.NextDouble() * width, Y = random.NextDouble() * height, A = 60 + 120 * random.NextDouble() })
                .ToArray();
            var image = new Matrix<byte>(height, width);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    double v = 30;
                    foreach (var s in spots)
                    {
                        // Subtracting dx and dy draws each spot at its position plus the shift.
                        double ex = x - dx - s.X, ey = y - dy - s.Y;
                        // Each spot adds only within 5 px (25 = 5²), with profile exp(−r² / 4.5),
                        // so σ = 1.5 px.
                        if (ex * ex + ey * ey < 25)
                            v += s.A * Math.Exp(-(ex * ex + ey * ey) / 4.5);
                    }
                    // Background 30 plus the spots, clamped to 255 where they overlap.
                    image[x, y] = (byte)Math.Min(255, Math.Round(v));
                }
            }
            return image;
        }

        [Test]
        public void TrackedPointsFollowASubPixelShift()
        {
            const double dx = 1.3, dy = -0.7;
            // 10 pixels to the millimetre: the image corners map to a 12 x 10 mm scene.
            var corners = new[] { new Point2<float>(0, 0), new Point2<float>(120, 0), new Point2<float>(0, 100), new Point2<float>(120, 100) };
            var cornersMm = corners.Select(p => new Point2<double>(p.X / 10.0, p.Y / 10.0)).ToArray();
            PointMapper mapper = PointMapper.CombinePointMappers2D(new[] { PointMapper2D.Create(IntrinsicCameraInfo.CreateDefault(), corners, cornersMm) });
            var points = new[] { new Point2<float>(40, 40), new Point2<float>(80.5f, 45), new Point2<float>(60, 60.25f) };
            var reference = new SceneTrackingReference { Image = new DicImage(Speckles(120, 100, 0, 0)), Points = points };
            // A default token that cannot be cancelled.
            var token = new CancellationToken();

            using (ScenePointTracker tracker = ScenePointTracker.Create(mapper, new SceneTrackingOptions(), new[] { reference }, token))
            {
                tracker.ComputeNext(new[] { new DicImage(Speckles(120, 100, dx, dy)) }, token);

                // Index 0 is the single camera the mapper was built from.
                Point2<float>?[] found = tracker.GetCurrentImagePositions(0);
                Point3<double>?[] positionsMm = tracker.GetCurrentPositions();
                for (int i = 0; i < points.Length; i++)
                {
                    // Sub-pixel accuracy: within 0.05 pixels of the true shift.
                    Assert.That(found[i].Value.X, Is.EqualTo(points[i].X + dx).Within(0.05), "x of point " + i);
                    Assert.That(found[i].Value.Y, Is.EqualTo(points[i].Y + dy).Within(0.05), "y of point " + i);
                    // The millimetre position is the pixel position / 10; a tolerance of 0.005 mm
                    // is 0.05 px.
                    Assert.That(positionsMm[i].Value.X, Is.EqualTo((points[i].X + dx) / 10).Within(0.005));
                    Assert.That(positionsMm[i].Value.Y, Is.EqualTo((points[i].Y + dy) / 10).Within(0.005));
                }
                Assert.That(tracker.GetCurrentPositionsDeviations().All(d => d.X < 0.01 && d.Y < 0.01));
            }
        }
    }
}
