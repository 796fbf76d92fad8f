/*
 * Reads and writes a CSV file of points, where each row pairs a pixel coordinate with a millimetre
 * coordinate and an optional tag, plus an optional origin row. LoadCsvFile gathers rows into three
 * parallel lists and only then replaces the three array properties. SaveCsvFile writes those
 * arrays back out, leaving blank cells for invalid points, and appends the origin row last. Index
 * i of PointCoordinatesPx, PointCoordinatesMm and PointTags always describes the same point, so
 * the arrays must be kept the same length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository
{
    public class CoordinatePointsLoader2D
    {
        public DoublePoint[] PointCoordinatesPx { get; set; }
        public DoublePoint[] PointCoordinatesMm { get; set; }
        public string[] PointTags { get; set; }
        public DoublePoint OriginPosition { get; set; }

        /// <summary>
        /// First cell of the origin row; it tells the loader that the row is an origin rather than
        /// a point.
        /// </summary>
        const string OriginStr = "Origin:";
        

        public void LoadCsvFile(string inputCsvFilename)
        {
            List<DoublePoint> pointCoordinatesPxList = new List<DoublePoint>();
            List<DoublePoint> pointCoordinatesMmList = new List<DoublePoint>();
            List<string> pointTagsList = new List<string>();

            using (CsvStreamStringImporter csvStreamStringImporter = new CsvStreamStringImporter(inputCsvFilename, new CsvFormatter()))
            {
                // Counts parsed rows so the first one can be dropped; the first row is skipped
                // whatever it holds, which matches the header SaveCsvFile writes.
                int lineNumber = 0;
                string[] parts;
                while ((parts = csvStreamStringImporter.ParseLineTrimmed()) != null)
                {
                    lineNumber++;
                    if (lineNumber == 1)
                    {
                        //Skip header line
                        continue;
                    }

                    if (parts.Length >= 4)
                    {
                        if (parts[0] == OriginStr)
                        {
                            // The origin row stores labels in columns 1 and 3 and values in
                            // columns 2 and 4, the layout SaveCsvFile writes, so only those two
                            // cells are read.
                            DoublePoint origin = new DoublePoint(parts[2].ConvertToNullable<double>(), parts[4].ConvertToNullable<double>());
                            // An origin row that does not parse leaves OriginPosition unchanged.
                            if (origin.IsValid)
                            {
                                OriginPosition = origin;
                            }
                        }
                        else
                        {
                            DoublePoint pointCoordinatePx = new DoublePoint(parts[0].ConvertToNullable<double>(), parts[1].ConvertToNullable<double>());
                            DoublePoint pointCoordinateMm = new DoublePoint(parts[2].ConvertToNullable<double>(), parts[3].ConvertToNullable<double>());

                            // A row is kept when either pair parses; the invalid pair is still
                            // stored so indices stay aligned. For example, "10,20,,,a" keeps px
                            // (10,20), an invalid mm point and tag "a".
                            if (pointCoordinatePx.IsValid || pointCoordinateMm.IsValid)
                            {
                                //At least one is valid
                                pointCoordinatesPxList.Add(pointCoordinatePx);
                                pointCoordinatesMmList.Add(pointCoordinateMm);
                                pointTagsList.Add(parts.Length >= 5 ? parts[4] : string.Empty);
                            }
                        }
                    }
                }

                if (pointCoordinatesPxList.Count != pointCoordinatesMmList.Count)
                {
                    throw new NotSupportedException("Number of pixel coordinates must be the same as the number of mm coordinates.");
                }
            }

            // The properties are replaced only after the whole file is read, so an exception while
            // parsing leaves the earlier values in place.
            PointCoordinatesPx = pointCoordinatesPxList.ToArray();
            PointCoordinatesMm = pointCoordinatesMmList.ToArray();
            PointTags = pointTagsList.ToArray();
        }

        public void SaveCsvFile(string outputCsvFilename)
        {
            if (PointCoordinatesPx == null)
            {
                throw new InvalidOperationException("PointCoordinatesPx cannot be null!");
            }
            if (PointCoordinatesMm == null)
            {
                throw new InvalidOperationException("PointCoordinatesMm cannot be null!");
            }
            // Rows are written by a shared index, so unequal lengths would misalign pixel and mm
            // values.
            if(PointCoordinatesPx.Length != PointCoordinatesMm.Length)
            {
                throw new ArgumentException("The length of PointCoordinatesPx and PointCoordinatesMm must be the same.");
            }

            using (CsvStreamExporter csvStreamExporter = new CsvStreamExporter(outputCsvFilename, new CsvFormatter()))
            {
                csvStreamExporter.Export(new string[] { "X [px]", "Y [px]", "X [mm]", "Y [mm]", "Tag" }, true);

                for (int i = 0; i < PointCoordinatesPx.Length; i++)
                {
                    DoublePoint pointCoordPx = PointCoordinatesPx[i];
                    DoublePoint pointCoordMm = PointCoordinatesMm[i];
                    // A null tag is written as an empty cell.
                    string tag = PointTags[i] ?? string.Empty;

                    // Invalid points become empty cells, and the loader reads these back as
                    // invalid points.
                    string pxXStr = pointCoordPx.IsValid ? pointCoordPx.X.ToStringWithPoint() : string.Empty;
                    string pxYStr = pointCoordPx.IsValid ? pointCoordPx.Y.ToStringWithPoint() : string.Empty;
                    string mmXStr = pointCoordMm.IsValid ? pointCoordMm.X.ToStringWithPoint() : string.Empty;
                    string mmYStr = pointCoordMm.IsValid ? pointCoordMm.Y.ToStringWithPoint() : string.Empty;

                    csvStreamExporter.Export(new string[] { pxXStr, pxYStr, mmXStr, mmYStr, tag }, true);
                }

                // Written after all point rows, in the layout LoadCsvFile expects to find under
                // OriginStr.
                if(OriginPosition.IsValid)
                {
                    csvStreamExporter.Export(new string[] { OriginStr, "X [mm]", OriginPosition.X.ToStringWithPoint(), "Y [mm]", OriginPosition.Y.ToStringWithPoint() }, true);
                }
            }
        }
    }
}
