using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace EvraRen.Utilities
{
    /// <summary>
    /// A triangle mesh of a legacy VTK file: points, three point indices a triangle, and point values by name.
    /// </summary>
    public sealed class VtkModel
    {
        public VtkModel(List<VtkPoint> points, string title, List<int> triangles, IDictionary<string, IList<double>> values)
        {
            Points = points;
            Title = title;
            Triangles = triangles;
            Values = values;
        }

        public string Title { get; }

        public List<VtkPoint> Points { get; }

        public List<int> Triangles { get; }

        /// <summary>
        /// Null when the file holds no point data.
        /// </summary>
        public IDictionary<string, IList<double>> Values { get; }
    }

    /// <summary>
    /// Reads and writes triangle meshes in the legacy ASCII VTK format (POLYDATA or UNSTRUCTURED_GRID).
    /// </summary>
    public sealed class VtkParser
    {
        public VtkModel Parse(string filePath)
        {
            string[] lines = File.ReadAllLines(filePath);
            if (lines.Length < 4 || !lines[0].StartsWith("# vtk", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("Not a legacy VTK file: " + filePath);
            }
            if (!lines[2].Trim().Equals("ASCII", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("Only ASCII VTK files are supported.");
            }

            string title = lines[1].Trim();
            // All lines from the dataset line on become one token stream, so line breaks are
            // ignored. Tokens that are not a known keyword, such as DATASET and its type, are
            // dropped one at a time.
            var tokens = new Queue<string>(lines.Skip(3).SelectMany(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)));
            var points = new List<VtkPoint>();
            List<int> triangles = null;
            Dictionary<string, IList<double>> values = null;
            int pointDataCount = 0;

            while (tokens.Count > 0)
            {
                string keyword = tokens.Dequeue().ToUpperInvariant();
                switch (keyword)
                {
                    case "POINTS":
                        int pointCount = int.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture);
                        tokens.Dequeue(); // data type
                        for (int i = 0; i < pointCount; i++)
                        {
                            points.Add(new VtkPoint { X = ReadFloat(tokens), Y = ReadFloat(tokens), Z = ReadFloat(tokens) });
                        }
                        break;
                    case "CELLS":
                    case "POLYGONS":
                        // Each cell is its index count followed by that many point indices. Every
                        // cell is consumed to keep the stream aligned, but only 3-index cells are
                        // kept. Triangles stays null when the file has no CELLS or POLYGONS
                        // section.
                        int cellCount = int.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture);
                        tokens.Dequeue(); // size of the list
                        triangles = new List<int>();
                        for (int i = 0; i < cellCount; i++)
                        {
                            int[] cell = Enumerable.Range(0, int.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture))
                                .Select(_ => int.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture)).ToArray();
                            if (cell.Length == 3)
                            {
                                triangles.AddRange(cell);
                            }
                        }
                        break;
                    // Cell types are skipped; a triangle is recognised only by having three
                    // indices.
                    case "CELL_TYPES":
                        int typeCount = int.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture);
                        for (int i = 0; i < typeCount; i++)
                        {
                            tokens.Dequeue();
                        }
                        break;
                    case "POINT_DATA":
                        // The count sets how many values each later SCALARS block reads. A SCALARS
                        // block before POINT_DATA reads none.
                        pointDataCount = int.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture);
                        values = new Dictionary<string, IList<double>>();
                        break;
                    case "SCALARS":
                        string name = tokens.Dequeue();
                        tokens.Dequeue(); // data type
                        // The component count is optional in this format. When present, it comes
                        // before LOOKUP_TABLE.
                        if (tokens.Peek().ToUpperInvariant() != "LOOKUP_TABLE")
                        {
                            tokens.Dequeue(); // number of components
                        }
                        tokens.Dequeue(); // LOOKUP_TABLE
                        tokens.Dequeue(); // table name
                        // A second block with the same name replaces the earlier list.
                        var scalars = new List<double>(pointDataCount);
                        for (int i = 0; i < pointDataCount; i++)
                        {
                            scalars.Add(double.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture));
                        }
                        (values ?? (values = new Dictionary<string, IList<double>>()))[name] = scalars;
                        break;
                }
            }

            return new VtkModel(points, title, triangles, values);
        }

        public void Save(string filePath, VtkModel model)
        {
            using (var writer = new StreamWriter(filePath))
            {
                writer.WriteLine("# vtk DataFile Version 2.0");
                writer.WriteLine(model.Title);
                writer.WriteLine("ASCII");
                writer.WriteLine("DATASET UNSTRUCTURED_GRID");
                writer.WriteLine("POINTS {0} float", model.Points.Count);
                foreach (VtkPoint point in model.Points)
                {
                    // The invariant culture writes a dot as the decimal separator, which is what
                    // Parse reads back.
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", point.X, point.Y, point.Z));
                }

                // Trailing indices that do not make a full triangle are not written. The CELLS
                // size counts the leading 3 of each row: 2 triangles give "CELLS 2 8".
                int triangleCount = (model.Triangles?.Count ?? 0) / 3;
                writer.WriteLine("CELLS {0} {1}", triangleCount, triangleCount * 4);
                for (int i = 0; i < triangleCount; i++)
                {
                    writer.WriteLine("3 {0} {1} {2}", model.Triangles[3 * i], model.Triangles[3 * i + 1], model.Triangles[3 * i + 2]);
                }
                writer.WriteLine("CELL_TYPES {0}", triangleCount);
                for (int i = 0; i < triangleCount; i++)
                {
                    // 5 is the VTK cell type of a triangle.
                    writer.WriteLine("5");
                }

                if (model.Values != null && model.Values.Count > 0)
                {
                    // Parse reads exactly this many values for each SCALARS block, so every list
                    // must have one value per point.
                    writer.WriteLine("POINT_DATA {0}", model.Points.Count);
                    foreach (var pair in model.Values)
                    {
                        // Names are whitespace-delimited tokens when read back, so a space would
                        // split the name. "R" keeps the double round-trippable even though the
                        // type is declared float.
                        writer.WriteLine("SCALARS {0} float 1", pair.Key.Replace(' ', '_'));
                        writer.WriteLine("LOOKUP_TABLE default");
                        foreach (double value in pair.Value)
                        {
                            writer.WriteLine(value.ToString("R", CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

        private static float ReadFloat(Queue<string> tokens)
        {
            return float.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture);
        }
    }
}
