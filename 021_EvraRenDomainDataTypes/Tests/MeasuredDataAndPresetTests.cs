/*
 * Checks three data types. MeasuredData turns force and position into stress and extension against
 * a reference sample, using the specimen of the testing procedure that TestingProcedureManager has
 * made active, and exports its CSV row. GraphPreset's linear regression settings are checked as
 * they survive serialization and AssignFrom, and as relative ranges are clamped. FftResults
 * averages spectra while passing over an empty reference spectrum.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.DataTypes.Tests
{
    [TestFixture]
    public class MeasuredDataAndPresetTests
    {
        [Test]
        public void MeasuredDataGivesStressAndStrainAndExportsItsCsvRow()
        {
            // The active testing procedure: a 4 x 5 mm specimen with a 50 mm gauge length.
            string folder = Path.Combine(Path.GetTempPath(), "EvraRenDataTypes" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var procedure = new TestingProcedure { Name = "Tensile" };
                procedure.SpecimenParameters.Specimen = new RectangularSpecimen { A = 4, B = 5, L0Mm = 50 };
                procedure.SpecimenParameters.ComputeTestingMachineStress = true;
                procedure.SpecimenParameters.ComputeTestingMachineStrain = true;
                // The procedure is saved as Tensile.mtp, and the manager is then pointed at that
                // folder, extension and name, so MeasuredData reads this specimen.
                ObjectSerializer<TestingProcedure>.Serialize(Path.Combine(folder, "Tensile.mtp"), procedure);
                TestingProcedureManager.Instance.Initialize(folder, "mtp", "Tensile");

                var start = new DateTime(2024, 5, 6, 7, 8, 9);
                // The reference sample is frame 0 and batch 1, with 0 N at 10 mm.
                var reference = new MeasuredData(new CameraFrameInfo(0, start, 0), 1, new SensorData { ForceN = 0, PositionMm = 10 });
                // The current sample is frame 5 and batch 2, with 500 N at 10.5 mm; its frame info
                // also carries the times 0.5 and 0.25.
                var current = new MeasuredData(new CameraFrameInfo(5, start, 0.5, 0.25), 2, new SensorData { ForceN = 500, PositionMm = 10.5 });

                var values = current.GetGraphData(reference)
                    .ToDictionary(unit => ((MeasuredGraphDataSeriesIdentifier)unit.SeriesIdentifier).Type, unit => unit.DataValue);
                // Stress is 500 N over an area of 4 x 5 = 20 mm², which is 25 MPa.
                Assert.AreEqual(25, values[MeasuredQuantityType.TestingMachineStressMPa]);
                // Extension is (10.5 - 10) / 50 mm = 1 %, compared within a tolerance because it
                // is a floating-point result.
                Assert.AreEqual(1, values[MeasuredQuantityType.TestingMachineExtensionPercentage].Value, 1e-9);
                Assert.AreEqual(0.25, values[MeasuredQuantityType.FrameRelativeTimeSeconds]);
                // A zero area yields null instead of dividing by zero.
                Assert.IsNull(MeasuredData.ComputeStress(0, 500));

                // The row's headers are those of the frame info, followed by one batch ID column.
                CollectionAssert.AreEqual(current.FrameInfo.ExtractCsvHeaders().Concat(new[] { Properties.DataTypes.batchId }), current.ExtractCsvHeaders());
                // The expected values are built with the same formatting calls, so the test holds
                // in any culture.
                CollectionAssert.AreEqual(new[] { "5", start.ToString(CultureInfo.InvariantCulture), 0.5.ToString("0.00"), 0.25.ToString("0.00"), "2" },
                    current.ExtractCsvValues("0.00"));
                Assert.AreEqual("Batch ID", Properties.DataTypes.batchId);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Test]
        public void GraphPresetKeepsItsLinearRegressionAnnotation()
        {
            var preset = new GraphPreset { Name = "Stress-strain" };
            var regression = preset.Properties.LinearRegression;
            regression.Enabled = true;
            // Enabling the regression with the maximum "auto" selects the automatic mode that
            // starts from an offset.
            regression.MaxValue = "auto";
            regression.SlopeFactor = 0.5;
            Assert.AreEqual(LinearRegressionComputationalMode.AutomaticWithStartOffset, regression.Mode);

            // The preset is serialized to a string and read back, and it must compare equal to the
            // original member by member.
            var loaded = ObjectSerializer<GraphPreset>.DeserializeFromString(ObjectSerializer<GraphPreset>.Serialize(preset));
            Assert.AreEqual(preset, loaded);
            Assert.IsTrue(loaded.Properties.LinearRegression.Enabled);
            Assert.AreEqual(LinearRegressionComputationalMode.AutomaticWithStartOffset, loaded.Properties.LinearRegression.Mode);

            var copy = new GraphPreset();
            // AssignFrom copies the regression settings, so changing the copy's slope leaves the
            // original at 0.5.
            copy.AssignFrom(preset);
            copy.Properties.LinearRegression.SlopeFactor = 2;
            Assert.AreEqual(0.5, regression.SlopeFactor);

            // A relative range is clamped into 0..1, and a maximum outside it is refused.
            regression.MaxValue = "80";
            // Switching to relative with a maximum of 80 clamps both bounds to 1.
            regression.IsRelative = true;
            Assert.AreEqual(1, regression.MinValue);
            Assert.AreEqual("1", regression.MaxValue);
            // A maximum beyond 1 is refused with the localized message, and the explicit range
            // leaves the mode at DataRange.
            var error = Assert.Throws<InvalidOperationException>(() => regression.MaxValue = "1,5");
            Assert.AreEqual(Properties.DataTypes.linRegressRangeMaxError, error.Message);
            Assert.AreEqual(LinearRegressionComputationalMode.DataRange, regression.Mode);
        }

        [Test]
        public void SpectraAverageWhenTheReferenceSpectrumIsEmpty()
        {
            // An empty spectrum: no frequencies, amplitudes or phases, and zero scalars.
            var empty = new Vibrography.FftResults(new double[0], new double[0], new double[0], 0, 0, 0);
            var first = new Vibrography.FftResults(new[] { 1.0, 2.0 }, new[] { 2.0, 4.0 }, new[] { 0.25, 0.5 }, 1, 2, 1);
            var second = new Vibrography.FftResults(new[] { 1.0, 2.0 }, new[] { 4.0, 8.0 }, new[] { 0.25, 0.5 }, 1, 2, 1);

            // Index 0, the empty spectrum, is the reference.
            var average = new Vibrography.FftResults(new[] { empty, first, second }, 0);

            // Only the two filled spectra count: (2 + 4) / 2 = 3 and (4 + 8) / 2 = 6.
            CollectionAssert.AreEqual(new[] { 3.0, 6.0 }, average.AmplitudeSequence);
            // Both spectra have the same phases, so the average keeps them, within floating-point
            // tolerance.
            Assert.That(average.PhaseSequence, Is.EqualTo(new[] { 0.25, 0.5 }).Within(1e-9));
        }
    }
}
