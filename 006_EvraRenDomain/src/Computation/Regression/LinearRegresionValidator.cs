/*
 * Checks the linear regression code against stored results. It pairs CSV point files with XML
 * result files from a fixed folder by their sorted position. For each pair it deserializes the
 * expected PartialLinearRegressionResult and computes a fresh one with
 * LinearRegressionComputer.ComputePartial. Both results are rendered through the same ToString, so
 * matching results print identical lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using EvraRen.Domain.Computation.Regression.CodeValidation;

namespace EvraRen.Domain.Computation.Regression
{
    public class LinearRegresionValidator : CodeValidator
    {
        private const string DataFolder = @"z:\EvraRen\Testovani\Domain\Computation\LinearRegression\";

        private readonly string[] _dataFiles;
        private readonly string[] _resultFiles;

        public LinearRegresionValidator()
        {
            // Both lists are sorted so that the i-th data file pairs with the i-th result file. A
            // data file with no result file shifts every later pair by one.
            _dataFiles = Directory.GetFiles(DataFolder, "*_data.csv").OrderBy(s => s).ToArray();
            _resultFiles = Directory.GetFiles(DataFolder, "*_result.xml").OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// The case count follows the data files. Any index with no result file makes
        /// GetExpectedResultMessage throw, and Validate reports that as FAILED.
        /// </summary>
        protected override int TestCases => _dataFiles.Length;

        protected override string GetExpectedResultMessage(int testCaseId)
        {
            var serializer = new XmlSerializer(typeof(PartialLinearRegressionResult));

            PartialLinearRegressionResult result;
            using (var xmlReader = XmlReader.Create(_resultFiles[testCaseId]))
            {
                result = (PartialLinearRegressionResult)serializer.Deserialize(xmlReader);
            }

            return result.ToString();
        }

        protected override string CalculateActualResultMessage(int testCaseId)
        {
            var points = LoadPointsFromCsv(_dataFiles[testCaseId]);
            var computer = new LinearRegressionComputer();
            // The rows must have strictly increasing X, and ComputePartial needs at least 10 rows.
            // Otherwise an exception is thrown, and Validate reports it as a calculation failure.
            computer.AddData(points);

            var result = computer.ComputePartial();

            return result.ToString();
        }

        private List<PointF> LoadPointsFromCsv(string path)
        {
            var points = new List<PointF>();

            using (var reader = new StreamReader(path))
            {
                // The header must be exactly "X;Y". Any other first line throws FormatException.
                if (reader.ReadLine() != "X;Y")
                {
                    throw new FormatException("First row must be X;Y");
                }

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (line != null)
                    {
                        // Each row is split on ';' and parsed with float.Parse in the current
                        // culture. Columns after the second are ignored. For example, "1.5;2"
                        // becomes (1.5, 2).
                        var p = line.Split(';').Select(float.Parse).ToArray();
                        var point = new PointF(p[0], p[1]);
                        points.Add(point);
                    }
                }
            }

            return points;
        }
    }
}
