using System;
using System.Linq;
using System.Resources;
using EvraRen.Domain.FlcAnalysis.Regression;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.FlcAnalysis.Tests
{
    [TestFixture]
    public class FlcAnalyzerTests
    {
        /// <summary>
        /// A uniaxial section (minor = -major / 2) every 0.5 mm over 0..24 mm: outside the neck the major strain is
        /// 1 / (1 / <paramref name="peak"/> + 0.05 (x - 12)^2), which an inverse quadratic fits exactly; a tent-shaped
        /// neck of height 0.15 rises over |x - 12| &lt; 3 mm. The FLC point is (peak, -peak / 2).
        /// </summary>
        internal static FlcCrossSectionData MakeNeckedSection(double peak = 0.25)
        {
            var positions = Enumerable.Range(0, 49).Select(i => i * 0.5).ToList();
            var major = positions.Select(x => (double?)(1 / (1 / peak + 0.05 * (x - 12) * (x - 12)) + 0.15 * Math.Max(0, 1 - Math.Abs(x - 12) / 3))).ToList();
            var minor = major.Select(e1 => -e1 / 2).ToList();
            return new FlcCrossSectionData(positions, major, minor);
        }

        [Test]
        public void AnalyzeCrossSection_FindsTheNeckAndFitsTheStrainsBesideIt()
        {
            var data = MakeNeckedSection();

            var result = FlcAnalyzer.AnalyzeCrossSection(data, out double crackPosition, out var major, out var minor, out bool[] used);

            Assert.That(result, Is.EqualTo(FlcAnalysisResult.Ok));
            Assert.That(crackPosition, Is.EqualTo(12).Within(1e-9));
            // The fits see only the unnecked strains, so at the crack they give the neck-free curve: 1/4 and -1/8.
            Assert.That(major(crackPosition), Is.EqualTo(0.25).Within(1e-9));
            Assert.That(minor(crackPosition), Is.EqualTo(-0.125).Within(1e-9));
            // Inner edges at the neck's feet (9 and 15 mm), width 10 mm * (1 + minor / major) = 5 mm outwards.
            var usedPositions = data.Positions.Where((x, i) => used[i]);
            Assert.That(usedPositions, Is.EqualTo(data.Positions.Where(x => (x >= 4 && x <= 9) || (x >= 15 && x <= 20))));
        }

        [Test]
        public void AnalyzeCrossSection_ReportsWhyItFails()
        {
            var shortSection = new FlcCrossSectionData(Enumerable.Range(0, 9).Select(i => (double)i).ToList(), new double?[9], new double?[9]);
            Assert.That(FlcAnalyzer.AnalyzeCrossSection(shortSection, out _, out _, out _, out _), Is.EqualTo(FlcAnalysisResult.NotEnoughPointsInSectionData));

            // No strain at all, or a maximum at the section's end, leaves no crack to place.
            var data = MakeNeckedSection();
            var empty = new FlcCrossSectionData(data.Positions, new double?[49], new double?[49]);
            Assert.That(FlcAnalyzer.AnalyzeCrossSection(empty, out _, out _, out _, out _), Is.EqualTo(FlcAnalysisResult.FailedToComputeCrackPosition));
            var rising = new FlcCrossSectionData(data.Positions, data.Positions.Select(x => (double?)x).ToList(), data.MinorTrueStrains);
            var result = FlcAnalyzer.AnalyzeCrossSection(rising, out _, out _, out _, out _);
            Assert.That(result, Is.EqualTo(FlcAnalysisResult.FailedToComputeCrackPosition));
            // The message shown for a failure comes from the part's resources.
            var resources = new ResourceManager("EvraRen.Domain.FlcAnalysis.Properties.FlcAnalysis", typeof(FlcAnalyzer).Assembly);
            Assert.That(result.GetDescription(), Is.EqualTo(resources.GetString("resultFailedToComputeCrackPosition")).And.Not.Empty);
        }

        [Test]
        public void InterpolateMissingPositions_FillsGapsFromTheKnownNeighbours()
        {
            var positions = FlcCrossSectionData.InterpolateMissingPositions(new double?[] { null, 1, 2, null, null, 5, null });

            Assert.That(positions, Is.EqualTo(new[] { 0.0, 1, 2, 3, 4, 5, 6 }).Within(1e-12));
        }
    }
}
