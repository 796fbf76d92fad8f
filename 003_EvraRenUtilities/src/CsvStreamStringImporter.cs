/*
 * Reads a CSV file line by line through a shared CsvFormatter. The file is opened for reading
 * while other handles may still read and write it. ParseLineTrimmed and GetPreview consume lines
 * from the same reader, so taking a preview moves the position for later reads.
 */
using System;
using System.IO;
using System.Linq;

namespace EvraRen.Utilities
{
    public class CsvStreamStringImporter : IDisposable
    {
        private readonly CsvFormatter _csvFormatter;
        private readonly StreamReader _streamReader;

        public CsvStreamStringImporter(string filePath, CsvFormatter formatter)
        {
            _csvFormatter = formatter;
            _streamReader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }
        public void Dispose()
        {
            _streamReader.Dispose();
        }

        /// <summary>
        /// Parses CSV-Line and removes the spaces from the beginning and end of every substring.
        /// </summary>
        public string[] ParseLineTrimmed()
        {
            var line = _streamReader.ReadLine();
            if (line != null)
            {
                return _csvFormatter.Split(line).Select(item => item.Trim()).ToArray();
            }
            else
            {
                // Null signals the end of the stream, not an empty line; an empty line yields one
                // empty field.
                return null;
            }
        }

        public string GetPreview(int lineCount = 3)
        {
            string previewText = "";
            for (int currentLine = 0; currentLine < lineCount; currentLine++)
            {
                string[] valueList = this.ParseLineTrimmed();
                if (valueList == null)
                {
                    break;
                }
                // The first row read also sets a header of [0], [1], ... labels, one per field of
                // that row. Later rows are not checked against that width.
                if (currentLine == 0)
                {
                    var coloumN = valueList.Select((item, no) => ("[" + no + "]").MakeExactLength(30, false));
                    previewText += string.Join(" ", coloumN);
                    previewText += Environment.NewLine;
                }
                var vals = valueList.Select((item) => item.MakeExactLength(30, false));
                previewText += string.Join(" ", vals);
                previewText += Environment.NewLine;
            }
            // The trailing "..." is added even when fewer lines exist, so an empty file or a
            // lineCount of zero gives just "...".
            return previewText + "...";
        }
    }
}
