/*
 * Checks importing: a four-image sequence becomes a project with frame times from a fixed frame
 * rate, and a semicolon-separated CSV of force values is spread over chosen frames. The importer
 * works in two steps: LoadCsvFile parses the values into YValues, then ImportData maps an
 * inclusive value range onto an inclusive frame range. A second test shows that a line missing its
 * value still takes its slot.
 */
using System.IO;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository.Import;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// An image sequence imported into a new project with FPS timestamps; measured data read from a CSV file.
    /// </summary>
    [TestFixture]
    public class ImportTests : DomainFixture
    {
        [Test]
        public void ImageSequenceAndMeasuredDataAreImported()
        {
            var domain = StartDomain(5, SaveImages(Speckle(), Speckle(1)));
            var services = ImportProject(domain, 4, Speckle(), Speckle(1), Speckle(2), Speckle(3));
            var frames = services.ProjectStorage.FrameStorage;
            Assert.That(frames.Count, Is.EqualTo(4));
            // At 4 frames per second, frame i has clock time i/4: 0, 0.25, 0.5 and 0.75 s.
            Assert.That(Enumerable.Range(0, 4).Select(i => frames.GetMeasuredData(i).FrameInfo.ComputerClockTimeSeconds), Is.EqualTo(new[] { 0, 0.25, 0.5, 0.75 }));
            Assert.That(Enumerable.Range(0, 4).All(services.ProjectStorage.CheckMomentForSavedFrames));
            Assert.That(services.ProjectStorage.EndFrameIndexOrNegative, Is.EqualTo(3));

            // A force column of a CSV file, the header line skipped, spread over the frames 1 to 3.
            string csv = Path.Combine(NewFolder(), "force.csv");
            // YValues takes only the force column; the time column is not among them.
            File.WriteAllLines(csv, new[] { "time;force", "0;100", "1;200", "2;300" });
            var importer = new MeasuredDataImporter(frames, MeasuredQuantityType.TestingMachineLoadN);
            importer.LoadCsvFile(csv, 1, new CsvFormatter());
            Assert.That(importer.YValues, Is.EqualTo(new double[] { 100, 200, 300 }));
            // Frames 1 to 3 receive loaded values 0 to 2, so frame 1 gets 100 N and frame 3 gets
            // 300 N. Frame 0 gets no sensor data, so its force reads as null.
            importer.ImportData(new MeasuredDataImportParams { MeasuredDataStartIndex = 1, MeasuredDataEndIndex = 3, ImportedDataStartIndex = 0, ImportedDataEndIndex = 2 });
            Assert.That(Enumerable.Range(0, 4).Select(i => frames.GetMeasuredData(i).TestingMachineSensorData?.ForceN),
                Is.EqualTo(new double?[] { null, 100, 200, 300 }));

            // A range of no width is refused.
            Assert.Throws<MeasuredDataImporterException>(() => importer.ImportData(new MeasuredDataImportParams { MeasuredDataStartIndex = 2, MeasuredDataEndIndex = 2, ImportedDataEndIndex = 2 }));
        }

        [Test]
        public void AShortCsvLineKeepsThePlaceOfItsValue()
        {
            string csv = Path.Combine(NewFolder(), "force.csv");
            File.WriteAllLines(csv, new[] { "time;force", "0;100", "1", "2;300" });
            // The frame storage is left null, since only LoadCsvFile and YValues are used here.
            var importer = new MeasuredDataImporter(null, MeasuredQuantityType.TestingMachineLoadN);
            importer.LoadCsvFile(csv, 1, new CsvFormatter());
            // The line "1" has no second field, so its slot holds NaN and 300 stays third instead
            // of moving up.
            Assert.That(importer.YValues, Is.EqualTo(new double[] { 100, double.NaN, 300 }));
        }
    }
}
