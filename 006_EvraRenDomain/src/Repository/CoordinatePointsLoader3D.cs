/*
 * Reads and writes named 3D points in millimetres as CSV rows of name, X, Y and Z. LoadCsvFile
 * fills the two parallel arrays PointNames and PointCoordinatesMm, and SaveCsvFile writes them
 * back under a header row. Both arrays must be set and matched by index before saving.
 */
using System;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository
{
    /// <summary>
    /// A saver and loader for 3D coordinate points from a csv file.
    /// </summary>
    public class CoordinatePointsLoader3D
    {
        /// <summary>
        /// Index-matched with PointCoordinatesMm. Loading replaces both arrays together, and saving
        /// requires their lengths to be equal.
        /// </summary>
        public string[] PointNames { get; set; }

        public DoublePoint[] PointCoordinatesMm { get; set; }

        public void LoadCsvFile(string inputCsvFilename)
        {
            // Rows are gathered into lists first, so the properties are only replaced after the
            // whole file has been read; if reading throws, the old arrays stay.
            var pointNameList = new List<string>();
            var pointList = new List<DoublePoint>();

            using (var importer = new CsvStreamStringImporter(inputCsvFilename, new CsvFormatter()))
            {
                var i = 0;
                string[] values;
                while ((values = importer.ParseLineTrimmed()) != null)
                {
                    // The counter includes the header line, so the first parsed line is skipped
                    // whatever it contains.
                    i++;

                    // Skips the first line
                    if (i == 1)
                    {
                        continue;
                    }

                    // less than 4 is not readable
                    if (values.Length >= 4)
                    {
                        var point = new DoublePoint(values[1].ConvertToNullable<double>(), values[2].ConvertToNullable<double>(), values[3].ConvertToNullable<double>());

                        pointNameList.Add(values[0]);
                        pointList.Add(point);
                    }
                }
            }

            PointNames = pointNameList.ToArray();
            PointCoordinatesMm = pointList.ToArray();
        }

        public void SaveCsvFile(string outputCsvFilename)
        {
            if (PointNames == null)
            {
                throw new InvalidOperationException("PointNames cannot be null!");
            }

            if (PointCoordinatesMm == null)
            {
                throw new InvalidOperationException("PointCoordinatesMm cannot be null!");
            }

            if (PointNames.Length != PointCoordinatesMm.Length)
            {
                throw new ArgumentException("The length of PointNames and PointCoordinatesMm must be the same.");
            }

            using (var exporter = new CsvStreamExporter(outputCsvFilename, new CsvFormatter()))
            {
                exporter.Export(new[] { "Name", "X [mm]", "Y [mm]", "Z [mm]" }, true);

                for (int i = 0; i < PointNames.Length; i++)
                {
                    var name = PointNames[i];
                    var point = PointCoordinatesMm[i];

                    // A point that is not valid is still written as a row, with its name and three
                    // empty coordinate fields, which keeps every row at four columns.
                    var pointX = point.IsValid ? point.X.ToStringWithPoint() : String.Empty;
                    var pointY = point.IsValid ? point.Y.ToStringWithPoint() : String.Empty;
                    var pointZ = point.IsValid ? point.Z.ToStringWithPoint() : String.Empty;

                    exporter.Export(new[] { name, pointX, pointY, pointZ }, true);
                }
            }
        }
    }
}
