/*
 * Formulas and value filters run on an imported four-frame project whose loads are set by hand.
 * The vibrography, regression and RANSAC computers take arrays built here with a known frequency,
 * line and outliers.
 */
using System;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Domain.Computation.RANSAC;
using EvraRen.Domain.Computation.Regression;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using NUnit.Framework;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// User formulas, value filters, vibrography spectra, linear regression and RANSAC.
    /// </summary>
    [TestFixture]
    public class DerivedValueTests : DomainFixture
    {
        [Test]
        public void FormulaAndFilterDeriveValuesFromTheMeasuredData()
        {
            var domain = StartDomain(5, SaveImages(Speckle(), Speckle(1)));
            // The four frames imported at 4 fps are stamped 0, 0.25, 0.5 and 0.75 s.
            var services = ImportProject(domain, 4, Speckle(), Speckle(), Speckle(), Speckle());
            ProjectStorage storage = services.ProjectStorage;
            // Loads of 100, 200, 300 and 400 N for frames 0 to 3.
            for (int i = 0; i < 4; i++)
                storage.FrameStorage.GetMeasuredData(i).ChangeQuantityValue(MeasuredQuantityType.TestingMachineLoadN, 100 * (i + 1));
            // Called after the loads change and before any graph data is read.
            storage.InvalidateMeasuredGraphData();

            var formula = new ExpressionComputer(storage);
            // Names between # marks are measured quantities; at frame 2 the formula gives 300 /
            // 100 + 0.5 = 3.5.
            formula.SetAndCompileExpression("#TestingMachineLoadN# / 100 + #FrameRelativeTimeSeconds#", new string[0]);
            Assert.That(formula.Compute(2, "E", new System.Collections.Generic.Dictionary<string, double?>()), Is.EqualTo(3.5).Within(1e-9));

            // The average over the last 0.3 s: the frames at 0.5 s and 0.75 s.
            var force = storage.GetReferenceGraphData(ExternalDataBackstopType.ValueFilters).GetMeasuredGraphDataUnit(MeasuredQuantityType.TestingMachineLoadN);
            services.FilteringManager.AddFilter(new ValueFilter("F", GraphDataSelectorType.Average, 0.3, new[] { force.SeriesIdentifier }));
            var filtered = services.FilteringManager.GetGraphData(3, false).Single();
            // The mean of 300 and 400 is 350; the frame at 0.25 s is left out.
            Assert.That(filtered.DataValue, Is.EqualTo(350).Within(1e-9));
        }

        [Test]
        public void VibrographyFindsTheFrequencyAndBandOfASine()
        {
            // 12.5 Hz sampled every 10 ms: the peak sits in the bin of 12.5 Hz.
            double[] signal = Enumerable.Range(0, 400).Select(i => 3 * Math.Sin(2 * Math.PI * 12.5 * i * 0.01)).ToArray();
            var computer = new VibrographyComputer();
            var fft = computer.PerformFft(signal, 10);
            int peak = Array.IndexOf(fft.AmplitudeSequence, fft.AmplitudeSequence.Max());
            Assert.That(fft.FrequencySequence[peak], Is.EqualTo(12.5).Within(fft.FrequencyStep));
            Assert.That(fft.AmplitudeSequence[peak], Is.EqualTo(3).Within(0.3));

            // ComputeOctaveBandsSpectrum takes no signal, so it is called after PerformFft on the
            // same computer.
            var bands = (DataTypes.Vibrography.OctaveAnalysisResults)computer.ComputeOctaveBandsSpectrum();
            int band = Array.IndexOf(bands.PowerSequence, bands.PowerSequence.Max());
            // A band centred at f spans f / √2 to f √2. For example, 16 Hz covers about 11.3 to
            // 22.6 Hz, which holds 12.5.
            Assert.That(bands.FrequencySequence[band] / Math.Sqrt(2), Is.LessThanOrEqualTo(12.5));
            Assert.That(bands.FrequencySequence[band] * Math.Sqrt(2), Is.GreaterThan(12.5));

            var info = VibrographyComputer.ComputeSignalInfo(new[] { signal });
            Assert.That(info.Peak, Is.EqualTo(3).Within(0.01));
            // The root mean square of a sine of amplitude 3 is 3 / √2 ≈ 2.12.
            Assert.That(info.RootMeanSquare, Is.EqualTo(3 / Math.Sqrt(2)).Within(0.01));
        }

        [Test]
        public void RegressionFitsALineAndFindsWhereItEndsAndRansacIgnoresOutliers()
        {
            // y = 2x + 1 up to x = 29, then bending away.
            var points = Enumerable.Range(0, 40).Select(x => new PointF(x, (float)(2 * x + 1 + (x >= 30 ? (x - 29) * (x - 29) : 0)))).ToList();
            var regression = new LinearRegressionComputer();
            regression.AddData(points.Take(30).ToList());
            // B is the slope and A the intercept.
            Assert.That(regression.Compute().LineEquation.B, Is.EqualTo(2).Within(0.01));
            Assert.That(regression.Compute().LineEquation.A, Is.EqualTo(1).Within(0.05));
            regression.AddData(points.Skip(30).ToList());
            // The bend starts at x = 30, so the index where linearity ends must fall between 28
            // and 31.
            Assert.That(regression.ComputePartial().IndexWhereLinearityEnds, Is.InRange(28, 31));

            // Three points far off the line; for example, at x = 5.5 the line gives 12 but the
            // point has y = 80.
            var withOutliers = points.Take(30).Concat(new[] { new PointF(5.5f, 80), new PointF(12.5f, -40), new PointF(20.5f, 5) }).ToArray();
            DoubleLineEquation line = new RansacLinearRegression(0.5).ComputeWithFallback(withOutliers, 25, 2, 200);
            Assert.That(line.B, Is.EqualTo(2).Within(0.01));
            Assert.That(line.A, Is.EqualTo(1).Within(0.1));
        }
    }
}
