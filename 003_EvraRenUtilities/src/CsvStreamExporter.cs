/*
 * Writes CSV rows to a file through a shared CsvFormatter, overwriting any existing file and
 * writing UTF-8 with a byte order mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EvraRen.Utilities
{
    public class CsvStreamExporter : IDisposable
    {
        private readonly CsvFormatter _csvFormatter;
        private readonly StreamWriter _writer;

        public CsvStreamExporter(string filePath, CsvFormatter formatter)
        {
            _csvFormatter = formatter;
            _writer = new StreamWriter(filePath, false, new UTF8Encoding(true));
        }

        public void Dispose()
        {
            _writer.Dispose();
        }

        public void Export<T>(IEnumerable<T> values, bool writeLine = true)
        {
            // Null items become empty fields. Other items use ToString, which follows the current
            // thread culture, so ApplyDecimalSeparator on the formatter affects how numbers are
            // written.
            string joined = _csvFormatter.Join(values.Select(item => item != null ? item.ToString() : ""));
            if (writeLine)
            {
                _writer.WriteLine(joined);
            }
            else
            {
                // Without a line end a separator is appended, so the next Export call continues
                // the same row.
                _writer.Write(joined + _csvFormatter.FieldSeparatorChar);
            }
        }
    }
}
