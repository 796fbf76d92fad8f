/*
 * Draws three dark dots of radius 4 with sub-pixel centres, anti-aliased by 4 x 4 supersampling.
 * It checks that DotsFinder returns exactly three points, each true centre having a found point
 * within 0.2 px.
 */
using System.Linq;
using DigitalImageCorrelation.PatternFinding;
using NUnit.Framework;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Tests
{
    [TestFixture]
    public class PatternFindingTests
    {
        [Test]
        public void DotsFinderGivesTheCentresOfDrawnDots()
        {
            var centres = new[] { new Point2<double>(20.3, 30.6), new Point2<double>(50, 40), new Point2<double>(75.5, 20.2) };
            // Dark dots of radius 4 on a light background, edges shaded by the covered share of each pixel.
            var image = new Matrix<byte>(80, 100);
            for (int y = 0; y < 80; y++)
            {
                for (int x = 0; x < 100; x++)
                {
                    int covered = 0;
                    for (int s = 0; s < 16; s++)
                    {
                        // Sample offsets are −0.375, −0.125, 0.125 and 0.375 on each axis.
                        double sx = x - 0.375 + 0.25 * (s % 4), sy = y - 0.375 + 0.25 * (s / 4);
                        // 16 is the square of the radius 4.
                        if (centres.Any(c => (sx - c.X) * (sx - c.X) + (sy - c.Y) * (sy - c.Y) <= 16))
                            covered++;
                    }
                    // Grey goes from 220 when uncovered down to 40 when fully covered; 8 of 16
                    // samples covered gives 220 − 90 = 130.
                    image[x, y] = (byte)(220 - 180 * covered / 16);
                }
            }

            IPatternFinder finder = new DotsFinder();
            Point2<float>[] found = finder.Find(image);

            Assert.That(found.Length, Is.EqualTo(3));
            foreach (Point2<double> c in centres)
            {
                // Squared distance to the nearest found point must be below 0.04.
                Assert.That(found.Min(f => (f.X - c.X) * (f.X - c.X) + (f.Y - c.Y) * (f.Y - c.Y)), Is.LessThan(0.2 * 0.2), c.ToString());
            }
        }
    }
}
