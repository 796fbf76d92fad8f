using System;
using System.Linq;
using NUnit.Framework;
using Sobriety.Geometry;
using SpectrumAnalysis;

namespace DigitalImageCorrelation.Tests
{
    [TestFixture]
    public class SpectrumAnalysisTests
    {
        [Test]
        public void UnevenlySampledSinePeaksAtItsFrequency()
        {
            // 4 s at 100 samples per second, with about a fifth of the samples missing at random.
            var random = new Random(5);
            double[] data = Enumerable.Range(0, 400)
                .Select(i => random.NextDouble() < 0.2 ? double.NaN : 2 + Math.Sin(2 * Math.PI * 7 * i * 0.01))
                .ToArray();

            using (var settings = new SpectrumAnalyzerSettings { TimeStep = 10, DataLength = data.Length, WindowType = WindowFunctionType.Hanning })
            using (var analyzer = new SpectrumAnalyzer(settings))
            using (FrequencySpectrum spectrum = analyzer.Calculate(data))
            {
                // Above the main lobe of the mean value (the Hann window spreads it over two bins on each side).
                FrequencySpectrumElement peak = spectrum.Elements.Where(e => e.Frequency > 1).OrderByDescending(e => e.Amplitude).First();
                Assert.That(peak.Frequency, Is.EqualTo(7).Within(analyzer.MeasuredFrequenciesStep / 2));
                Assert.That(peak.Amplitude, Is.EqualTo(1).Within(0.1));
                Assert.That(analyzer.MaxMeasuredFrequency, Is.EqualTo(50).Within(1e-9));
            }
        }

        [Test]
        public void UnifyKeepsTheTrendlinesThatFillTheCommonRange()
        {
            double[] x = Enumerable.Range(0, 20).Select(i => i * 0.5).ToArray();
            double?[] Series(Func<int, bool> valid) => Enumerable.Range(0, 20).Select(i => valid(i) ? (double?)(i * 10) : null).ToArray();
            double?[][] data =
            {
                Series(i => true),
                Series(i => i >= 4 && i != 12), // starts late, one gap
                Series(i => i < 7),             // never fills 8 of 10 samples in a window
                null,
                Series(i => i < 10),            // ends a whole window before the others
            };

            Point2<double>[][] result = DataUnifier.Unify(x, data, new DataUnifierOptions());

            Assert.That(result[0].Select(p => p.X), Is.EqualTo(x));
            Assert.That(result[1].Select(p => p.X), Is.EqualTo(x.Where((v, i) => i >= 4 && i != 12)));
            Assert.That(result[1].Select(p => p.Y), Is.EqualTo(Enumerable.Range(0, 20).Where(i => i >= 4 && i != 12).Select(i => i * 10.0)));
            Assert.That(result[2], Is.Null);
            Assert.That(result[3], Is.Null);
            Assert.That(result[4], Is.Null);
        }
    }
}
