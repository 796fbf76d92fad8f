/*
 * Reads a PAM STAMP text file into a PamStampModel of node points and triangle indices. Parse
 * checks the header line and then calls the block readers in a fixed order on one StreamReader,
 * because the format has no offsets and each reader starts where the previous one stopped. A
 * counts line near the top sizes every later block. Nodes are kept by file id together with their
 * read order, and shells refer to nodes by id. Per-shell variable values are read from fixed-width
 * fields. Each four-node shell is then split into two triangles whose corners are node positions
 * in read order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sobriety.Geometry;

namespace EvraRen.Utilities
{
    public class PamStampParser
    {
        public PamStampModel Parse(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentException("Value cannot be null or empty.", nameof(filePath));
            if (!File.Exists(filePath)) throw new FileNotFoundException(filePath);

            using (var reader = new StreamReader(filePath))
            {
                // Read PAM STAMP header:
                if (reader.ReadLine() != "AMAP")
                    throw new NotSupportedException("It is not valid PAM STAMP file.");

                // Read data block 2/3:
                var fileInfo = ParseFileInfo(reader);

                // Skip data block 4/5:
                SkipDescriptiveData(reader, fileInfo.DescriptiveDataBlockCount);

                // Skip data block 6/7 and 8/9:
                ParseTransformationAndUnitData(reader, fileInfo.TransformationDataBlockCount);

                // Read data block 10/11:
                var nodes = ParseNodes(reader, fileInfo.NodeCount);

                // Read data block 12/13:
                var shells = ParseShells(reader, fileInfo.ShellCount);

                // Read data block 28/29:
                var varDescriptions = ParseVariableDescriptions(reader, fileInfo.VariablePerShellCount);

                // Read data block 30/31+:
                ParseShellValues(reader, shells, varDescriptions);

                // Dictionary enumeration order is not something to rely on, so points are sorted
                // by Index, their position among the NODE lines; the triangle indices built next
                // use that same Index, so they point into this list.
                var points = nodes.Values
                    .OrderBy(o => o.Index)
                    .Select(o => o.Point)
                    .ToList();
                var triangleIndices = ConvertShellsToTriangles(shells, nodes);

                return new PamStampModel(points, triangleIndices);
            }
        }

        /// <summary>
        /// Each shell yields six ints, two triangles, hence the capacity of 6 per shell. Node ids
        /// are mapped to read positions through the dictionary, so a shell naming an id that had no
        /// NODE line throws KeyNotFoundException.
        /// </summary>
        private IReadOnlyList<int> ConvertShellsToTriangles(IReadOnlyList<PamStampShell> shells, IDictionary<int, PamStampNode> nodes)
        {
            var triangles = new List<int>(6 * shells.Count);
                                
            foreach (var shell in shells)
            foreach (var nodeId in shell.GetTrianglesNodes())
            {
                var node = nodes[nodeId];
                triangles.Add(node.Index);
            }

            return triangles;
        }

        /// <summary>
        /// Reads two lines: the first is a count that must be at least 6, the second holds at least
        /// six space-separated ints. Field 2 is never read. For example "3 2 0 100 80 4" gives 3
        /// descriptive blocks, 2 transformation blocks, 100 nodes, 80 shells and 4 variables per
        /// shell.
        /// </summary>
        private PamStampFileInfo ParseFileInfo(StreamReader reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));

            var line = reader.ReadLine()?.Trim();
            if (line == null) throw new FormatException("Number of control variables missing.");
            int numOfControlVariables = StringConversions.ConvertTo<int>(line);
            // This count is only checked against 6; it is not compared with the number of fields
            // on the next line.
            if (numOfControlVariables < 6) throw new FormatException("At least 6 variables are required.");

            line = reader.ReadLine();
            // Splits on spaces only, so tabs do not separate fields; a missing line leaves values
            // null and ends in the FormatException below.
            string[] values = line?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToArray();
            if (values == null || values.Length < 6) throw new FormatException("At least 6 variables are required.");

            int descriptiveDataBlockCount = StringConversions.ConvertTo<int>(values[0]);
            int transformationDataBlockCount = StringConversions.ConvertTo<int>(values[1]);
            int nodeCount = StringConversions.ConvertTo<int>(values[3]);
            int shellCount = StringConversions.ConvertTo<int>(values[4]);
            int variablePerShellCount = StringConversions.ConvertTo<int>(values[5]);

            return new PamStampFileInfo(descriptiveDataBlockCount, transformationDataBlockCount, nodeCount, shellCount, variablePerShellCount);
        }

        /// <summary>
        /// Each descriptive block is discarded as two lines, so a count of 3 skips 6 lines without
        /// checking their content. A count of zero is rejected, so a file declaring none cannot be
        /// read.
        /// </summary>
        private void SkipDescriptiveData(StreamReader reader, int descriptiveDataBlockCount)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (descriptiveDataBlockCount <= 0) throw new ArgumentOutOfRangeException(nameof(descriptiveDataBlockCount));

            for (int i = 0; i < descriptiveDataBlockCount * 2; i++)
                reader.ReadLine();
        }

        /// <summary>
        /// Only advances the reader; nothing is kept. Each block opens with a line of exactly three
        /// fields, and the second field says how many following lines belong to the block, so a
        /// middle field of 4 skips four lines.
        /// </summary>
        private void ParseTransformationAndUnitData(StreamReader reader, int transformationDataBlockCount)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (transformationDataBlockCount <= 0) throw new ArgumentOutOfRangeException(nameof(transformationDataBlockCount));

            for (int i = 0; i < transformationDataBlockCount; i++)
            {
                string line = reader.ReadLine();
                string[] values = line?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToArray();
                if (values == null || values.Length != 3) throw new FormatException("Transformation/Unit data block expected.");

                // A negative count skips no lines.
                int valCount = StringConversions.ConvertTo<int>(values[1]);
                for (int j = 0; j < valCount; j++)
                    reader.ReadLine();
            }
        }

        /// <summary>
        /// Reads exactly nodeCount NODE lines and passes the loop counter as the node's read
        /// position. A repeated node id makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private IDictionary<int, PamStampNode> ParseNodes(StreamReader reader, int nodeCount)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (nodeCount <= 0) throw new ArgumentOutOfRangeException(nameof(nodeCount));

            var nodes = new Dictionary<int, PamStampNode>();

            for (int i = 0; i < nodeCount; i++)
            {
                string line = reader.ReadLine();
                if (line == null)
                    throw new FormatException("NODE data expected.");

                // An empty line reaches ParseNode and throws ArgumentException there, while end of
                // file throws FormatException above.
                var node = ParseNode(line, i);
                nodes.Add(node.Id, node);
            }

            return nodes;
        }

        /// <summary>
        /// The prefix must match exactly, with two spaces after NODE, and is 8 characters long;
        /// exactly four fields must follow: id, X, Y, Z. For example "NODE  / 7 1.0 2.0 3.0" gives
        /// id 7 at point (1, 2, 3).
        /// </summary>
        internal static PamStampNode ParseNode(string nodeDataStr, int index)
        {
            if (string.IsNullOrEmpty(nodeDataStr)) throw new ArgumentException("Value cannot be null or empty.", nameof(nodeDataStr));

            if (!nodeDataStr.StartsWith("NODE  / "))
                throw new FormatException("NODE data expected.");

            nodeDataStr = nodeDataStr.Substring(8); // "NODE  / "
            string[] values = nodeDataStr.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToArray();
            if (values.Length != 4)
                throw new FormatException("Bad format of nodal data.");

            int id = StringConversions.ConvertTo<int>(values[0]);
            var point = new Point3<double>
            {
                X = StringConversions.ConvertTo<double>(values[1]),
                Y = StringConversions.ConvertTo<double>(values[2]),
                Z = StringConversions.ConvertTo<double>(values[3])
            };

            return new PamStampNode(id, point, index);
        }

        /// <summary>
        /// Shells are kept in file order because ParseShellValues reads each shell's value block in
        /// that same order.
        /// </summary>
        private IReadOnlyList<PamStampShell> ParseShells(StreamReader reader, int shellCount)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (shellCount <= 0) throw new ArgumentOutOfRangeException(nameof(shellCount));

            var shells = new List<PamStampShell>();

            for (int i = 0; i < shellCount; i++)
            {
                string line = reader.ReadLine();
                if (line == null)
                    throw new FormatException("Bad format of shell data.");

                var shell = ParseShell(line);
                shells.Add(shell);
            }

            return shells;
        }

        /// <summary>
        /// Shares the 8-character prefix length with NODE lines, one space before the slash.
        /// Exactly eight fields must follow; fields 0 and 1 are ignored, fields 2 to 5 become the
        /// four node ids, field 6 the integration point count and field 7 the Gauss point count,
        /// matching the constructor's parameter order.
        /// </summary>
        internal static PamStampShell ParseShell(string shellDataStr)
        {
            if (string.IsNullOrEmpty(shellDataStr)) throw new ArgumentException("Value cannot be null or empty.", nameof(shellDataStr));

            if (!shellDataStr.StartsWith("SHELL / "))
                throw new FormatException("SHELL data expected.");

            shellDataStr = shellDataStr.Substring(8); // "SHELL / "
            string[] values = shellDataStr.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToArray();
            if (values.Length != 8)
                throw new FormatException("Bad format of shell data.");

            return new PamStampShell(
                StringConversions.ConvertTo<int>(values[2]),
                StringConversions.ConvertTo<int>(values[3]),
                StringConversions.ConvertTo<int>(values[4]),
                StringConversions.ConvertTo<int>(values[5]),
                StringConversions.ConvertTo<int>(values[6]),
                StringConversions.ConvertTo<int>(values[7]));
        }

        /// <summary>
        /// Each description spans two lines, a keyword line and a parameter line; their order fixes
        /// the order in which ExtractData lays out values for every shell.
        /// </summary>
        private IReadOnlyList<PamStampVariableDescription> ParseVariableDescriptions(StreamReader reader, int descriptionCount)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (descriptionCount <= 0) throw new ArgumentOutOfRangeException(nameof(descriptionCount));

            var descriptions = new List<PamStampVariableDescription>();

            for (int i = 0; i < descriptionCount; i++)
            {
                string line1 = reader.ReadLine();
                string line2 = reader.ReadLine();
                if (line1 == null || line2 == null)
                    throw new FormatException("Bad format of shell variable description.");

                var description = ParseVariableDescription(line1, line2);
                descriptions.Add(description);
            }

            return descriptions;
        }

        /// <summary>
        /// The first four characters of the keyword line become the id, so a shorter line throws
        /// ArgumentOutOfRangeException. The parameter line's first three fields are value count,
        /// integration-point dependency and Gauss-point dependency; fewer fields throw
        /// IndexOutOfRangeException.
        /// </summary>
        internal static PamStampVariableDescription ParseVariableDescription(string keyword, string parametersStr)
        {
            if (string.IsNullOrEmpty(keyword)) throw new ArgumentException("Value cannot be null or empty.", nameof(keyword));
            if (string.IsNullOrEmpty(parametersStr)) throw new ArgumentException("Value cannot be null or empty.", nameof(parametersStr));

            string id = keyword.Substring(0, 4);
            string[] values = parametersStr.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToArray();

            return new PamStampVariableDescription(
                id,
                StringConversions.ConvertTo<int>(values[0]),
                StringConversions.ConvertTo<int>(values[1]),
                StringConversions.ConvertTo<int>(values[2]));
        }

        /// <summary>
        /// For each shell in file order, counts its values, reads the lines that hold them and
        /// stores the sliced values in shell.Data, so the shells passed in are changed in place.
        /// </summary>
        private void ParseShellValues(StreamReader reader, IReadOnlyList<PamStampShell> shells, IReadOnlyList<PamStampVariableDescription> varDescriptions)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (shells == null) throw new ArgumentNullException(nameof(shells));
            if (varDescriptions == null) throw new ArgumentNullException(nameof(varDescriptions));

            foreach (var shell in shells)
            {
                int valueCount = GetShellValueCount(shell, varDescriptions);
                // The decimal cast keeps the division from truncating before Ceiling: 14 values at
                // 6 per line give 3 lines. A shell with 0 values gives 0 lines, which
                // ReadConcatLines rejects.
                int linesCount = (int)Math.Ceiling(valueCount / (decimal)ValueCountPerLine);

                string lineOfValues = ReadConcatLines(reader, linesCount);
                shell.Data = ExtractData(lineOfValues, shell, varDescriptions);
            }
        }

        private int GetShellValueCount(PamStampShell shell, IReadOnlyList<PamStampVariableDescription> varDescriptions)
        {
            if (shell == null) throw new ArgumentNullException(nameof(shell));
            if (varDescriptions == null) throw new ArgumentNullException(nameof(varDescriptions));

            return varDescriptions.Sum(o => GetVariableValueCount(shell, o));
        }

        /// <summary>
        /// Each dependency acts as a multiplier: 0 makes its factor 1, 1 makes it the point count.
        /// With ValueCount 3, 5 integration points, 4 Gauss points and dependencies 1 and 0: 3 ×
        /// ((5−1)·1+1) × ((4−1)·0+1) = 3 × 5 × 1 = 15.
        /// </summary>
        private static int GetVariableValueCount(PamStampShell shell, PamStampVariableDescription desc)
        {
            if (shell == null) throw new ArgumentNullException(nameof(shell));

            return desc.ValueCount *
                   ((shell.IntegrationPoints-1) * desc.DependencyOnIntegrationPoints + 1) *
                   ((shell.GaussPoints-1) * desc.DependencyOnGaussPoints + 1);
        }

        /// <summary>
        /// Joins lines with no separator, since ReadLine drops line breaks; the fixed 13-character
        /// offsets in ExtractData line up only if each full line is exactly 6 × 13 = 78 characters.
        /// </summary>
        private string ReadConcatLines(StreamReader reader, int linesToRead)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (linesToRead <= 0) throw new ArgumentOutOfRangeException(nameof(linesToRead));

            string res = "";

            for (int i = 0; i < linesToRead; i++)
            {
                string line = reader.ReadLine();
                res += line ?? throw new FormatException($"{linesToRead} lines to read expected.");
            }

            return res;
        }

        /// <summary>
        /// Walks descriptions in order and, for each, takes its value count of 13-character fields
        /// from a running offset, trimming and converting each. If the first description needs 15
        /// values it uses characters 0 to 194 and the next starts at 195. A string too short makes
        /// Substring throw; extra trailing characters are ignored.
        /// </summary>
        internal static IReadOnlyList<PamStampVariableData> ExtractData(string dataStr, PamStampShell shell, IReadOnlyList<PamStampVariableDescription> varDescriptions)
        {
            if (shell == null) throw new ArgumentNullException(nameof(shell));
            if (varDescriptions == null) throw new ArgumentNullException(nameof(varDescriptions));
            if (string.IsNullOrEmpty(dataStr)) throw new ArgumentException("Value cannot be null or empty.", nameof(dataStr));

            int strIndex = 0;
            var data = new List<PamStampVariableData>();
                        
            foreach (var varDescription in varDescriptions)
            {
                int numOfValues = GetVariableValueCount(shell, varDescription);
                var values = new List<double>();

                for (int j = 0; j < numOfValues; j++)
                {
                    string valueStr = dataStr.Substring(strIndex, StringValueLength).Trim();
                    double value = StringConversions.ConvertTo<double>(valueStr);

                    values.Add(value);
                    strIndex += StringValueLength;
                }

                data.Add(new PamStampVariableData(varDescription.Id, values));
            }

            return data;
        }

        /// <summary>
        /// Id is the node number from the file; Index is its 0-based position among NODE lines,
        /// used for both the point list and triangle indices.
        /// </summary>
        internal struct PamStampNode
        {
            public int Id { get; }
            public int Index { get; }
            public Point3<double> Point { get; }

            public PamStampNode(int id, Point3<double> point, int index)
            {
                Id = id;
                Point = point;
                Index = index;
            }
        }

        /// <summary>
        /// Node ids are stored as read and resolved only during triangle building. Data is the only
        /// settable member and stays null until ParseShellValues fills it.
        /// </summary>
        internal class PamStampShell
        {
            public int Node1Id { get; }
            public int Node2Id { get; }
            public int Node3Id { get; }
            public int Node4Id { get; }
            public int GaussPoints { get; }
            public int IntegrationPoints { get; }
            public IReadOnlyList<PamStampVariableData> Data { get; set; }

            public PamStampShell(int node1Id, int node2Id, int node3Id, int node4Id, int integrationPoints, int gaussPoints)
            {
                Node1Id = node1Id;
                Node2Id = node2Id;
                Node3Id = node3Id;
                Node4Id = node4Id;
                GaussPoints = gaussPoints;
                IntegrationPoints = integrationPoints;
            }

            /// <summary>
            /// Splits the quad 1-2-3-4 along the diagonal from node 1 to node 3 into triangles
            /// (1,2,3) and (1,3,4); ids 10, 11, 12, 13 give 10, 11, 12, 10, 12, 13.
            /// </summary>
            public int[] GetTrianglesNodes()
            {
                return new int[] { Node1Id, Node2Id, Node3Id, Node1Id, Node3Id, Node4Id };
            }
        }

        /// <summary>
        /// ValueCount is values per point; the two dependency numbers scale it by integration and
        /// Gauss point counts in GetVariableValueCount.
        /// </summary>
        internal struct PamStampVariableDescription
        {
            public string Id { get; }
            public int ValueCount { get; }
            public int DependencyOnIntegrationPoints { get; }
            public int DependencyOnGaussPoints { get; }

            public PamStampVariableDescription(string id, int valueCount, int dependencyOnIntegrationPoints, int dependencyOnGaussPoints)
            {
                Id = id;
                ValueCount = valueCount;
                DependencyOnIntegrationPoints = dependencyOnIntegrationPoints;
                DependencyOnGaussPoints = dependencyOnGaussPoints;
            }
        }

        /// <summary>
        /// Values holds one description's numbers for one shell, in the order they appear in the
        /// file.
        /// </summary>
        internal class PamStampVariableData
        {
            public string Id { get; }
            public IReadOnlyList<double> Values { get; }

            public PamStampVariableData(string id, IReadOnlyList<double> values)
            {
                Id = id;
                Values = values;
            }
        }

        /// <summary>
        /// Counts taken from the second header line; ParseFileInfo does not read its third field.
        /// </summary>
        private class PamStampFileInfo
        {
            public int DescriptiveDataBlockCount { get; }
            public int TransformationDataBlockCount { get; }
            public int NodeCount { get; }
            public int ShellCount { get; }
            public int VariablePerShellCount { get; }

            public PamStampFileInfo(int descriptiveDataBlockCount, int transformationDataBlockCount, int nodeCount, int shellCount, int variablePerShellCount)
            {
                DescriptiveDataBlockCount = descriptiveDataBlockCount;
                TransformationDataBlockCount = transformationDataBlockCount;
                NodeCount = nodeCount;
                ShellCount = shellCount;
                VariablePerShellCount = variablePerShellCount;
            }
        }

        /// <summary>
        /// Used only to turn a shell's value count into a number of lines to read.
        /// </summary>
        private const int ValueCountPerLine = 6;
        /// <summary>
        /// Every value occupies this many characters, including padding spaces removed by Trim.
        /// </summary>
        private const int StringValueLength = 13;
    }
}
