/*
 * Checks CSV import and the formatter's Join and Split. The first test reads a result file row by
 * row with trimmed fields. It checks the header, two data rows compared numerically within 1e-7,
 * and the total row count. The second test checks that a field containing ';' comes back unchanged
 * after Join and then Split.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;
    using System.Linq;

    [TestFixture]
    public class CsvHelperTests
    {
        private const double AllowedTolerance = 1.0e-7;
        private static readonly string FilePrefix = TestContext.CurrentContext.TestDirectory + "\\..\\..\\..\\EvraRen.Utilities\\TestData\\";
        private static readonly string AnsysCsvPointCloudWithValues = FilePrefix + "res.csv";
      
        [Test]
        public void AnsysCsvParsedCorrectly()
        {
            var lineNumber = 0;
            using (var helper = new CsvStreamStringImporter(AnsysCsvPointCloudWithValues, new CsvFormatter()))
            {
                string[] fields;

                // ParseLineTrimmed returning null ends the loop. lineNumber counts every row, the
                // header included.
                while ((fields = helper.ParseLineTrimmed()) != null)
                {
                    if (lineNumber == 0)
                    {
                        Assert.AreEqual(6, fields.Length);
                        Assert.AreEqual("NODE", fields[0]);
                        Assert.AreEqual("USUM", fields[5]);
                    }
                    else if (lineNumber == 1 || lineNumber == 977)
                    {
                        // Every field, the node number included, is converted to double so the
                        // whole row compares as one array.
                        var values = fields.Select(value => StringConversions.ConvertTo<double>(value)).ToArray();
                        double[] expected = null;
                        if (lineNumber == 1)
                        {
                            expected = new double[] { 1, 0, 0, 0, 8.3599842521160530E-01, 0 };
                        }
                        else if (lineNumber == 977)
                        {
                            expected = new double[] { 977, 73.24183498741994, 13.664538919854287, 0.0, 1.3180855481764426, 0.0070503030575133 };
                        }
                        // Within applies the 1e-7 tolerance element by element, so values like
                        // 8.3599842521160530E-01 need not match to the last bit.
                        Assert.That(values, Is.EqualTo(expected).Within(AllowedTolerance));
                    }
                    lineNumber++;
                }
            }

            // 978 is one header row plus 977 data rows, so row 977, checked above, is the last row
            // in the file.
            Assert.AreEqual(978, lineNumber);
        }       

        [Test]
        public void FieldHoldingTheSeparatorSurvivesJoinAndSplit()
        {
            var formatter = new CsvFormatter();
            var fields = new[] { "1;5", "mm" };
            Assert.That(formatter.Split(formatter.Join(fields)), Is.EqualTo(fields));
        }
    }
}
