// Stand-in for InputOutputHelper (the maker's serial/TCP library): the output format of values sent over a
// connection, and the formatter that writes a row of values in it.
using System;
using System.Globalization;
using System.Linq;

namespace InputOutputHelper
{
    [Serializable]
    public class OutputFormatParameters
    {
    }

    public class OutputDataFormatter
    {
        private const string ValueSeparator = ";";
        private const string LineEnd = "\r\n";

        public OutputDataFormatter(OutputFormatParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }
        }

        /// <summary>
        /// Writes the values with a decimal point, separated by semicolons; a missing value leaves its field empty.
        /// </summary>
        public string Format(double?[] values, bool endLine)
        {
            string row = string.Join(ValueSeparator, values.Select(value => value?.ToString("R", CultureInfo.InvariantCulture) ?? string.Empty));
            return endLine ? row + LineEnd : row;
        }
    }
}
