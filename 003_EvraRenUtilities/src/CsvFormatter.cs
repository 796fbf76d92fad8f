/*
 * Turns lists of fields into single CSV lines and back. It uses a configurable field separator,
 * semicolon unless changed, and quotes fields that contain special characters. Join escapes each
 * field and joins the results with the separator. Split breaks a line at separators outside quotes
 * and then strips the quoting. Separately, ApplyDecimalSeparator swaps the decimal separator of
 * the current thread's culture, which changes how numbers format on that thread.
 * RestoreDecimalSeparator puts back the separator captured at construction, so the two are meant
 * to be called as a pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Globalization;

namespace EvraRen.Utilities
{
    public class CsvFormatter
    {
        private const string QuoteCharacter = "\"";
        private const string EscapedQuoteCharacter = "\"\"";

        private readonly string _defaultDecimalSeparator;

        private static readonly char[] CharactersThatMustBeQuoted = { ',', '"', '\n' };

        private CsvFieldSeparator _fieldSeparator;
        private DecimalSeparator _decimalSeparator;

        public CsvFormatter()
        {
            _fieldSeparator = CsvFieldSeparator.Semicolon;

            CultureInfo culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            this._defaultDecimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
            // The culture separator seen here is kept for RestoreDecimalSeparator. If it is
            // neither "." nor ",", _decimalSeparator keeps its default enum value.
            switch (this._defaultDecimalSeparator)
            {
                case ".":
                    _decimalSeparator = DecimalSeparator.Dot;
                    break;
                case ",":
                    _decimalSeparator = DecimalSeparator.Comma;
                    break;
            }
        }

        public void SetFieldSeparator(CsvFieldSeparator value)
        {
            _fieldSeparator = value;
        }

        public void SetDecimalSeparator(DecimalSeparator value)
        {
            _decimalSeparator = value;
        }

        [Browsable(false)]
        public char FieldSeparatorChar
        {
            get { return GetFieldSeparatorChar(_fieldSeparator); }
        }

        public void ApplyDecimalSeparator()
        {
            SetCurrentDecimalSeparator(new string(GetDecimalSeparatorChar(_decimalSeparator), 1));
        }

        public void RestoreDecimalSeparator()
        {
            SetCurrentDecimalSeparator(this._defaultDecimalSeparator);
        }

        private static void SetCurrentDecimalSeparator(string separator)
        {
            // CurrentCulture may be read-only, so a writable clone is edited and then installed.
            // Only the calling thread is affected.
            CultureInfo customCulture = (CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
            customCulture.NumberFormat.NumberDecimalSeparator = separator;

            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        }

        private static string Escape(string s)
        {
            // Quotes are doubled first, then the field is wrapped if it holds a comma, a quote or
            // a newline: a"b becomes "a""b".
            if (s.Contains(QuoteCharacter))
                s = s.Replace(QuoteCharacter, EscapedQuoteCharacter);

            if (s.IndexOfAny(CharactersThatMustBeQuoted) > -1)
                s = QuoteCharacter + s + QuoteCharacter;

            return s;
        }

        private static string Unescape(string s)
        {
            // Only a field that both starts and ends with a quote is unwrapped and has ""
            // collapsed, so "a""b" gives a"b, while an unquoted field comes back unchanged.
            if (s.Length >= 2 && s.StartsWith(QuoteCharacter) && s.EndsWith(QuoteCharacter))
            {
                s = s.Substring(1, s.Length - 2);

                if (s.Contains(EscapedQuoteCharacter))
                    s = s.Replace(EscapedQuoteCharacter, QuoteCharacter);
            }

            return s;
        }

        public string Join(IEnumerable<string> fields)
        {
            return string.Join(this.FieldSeparatorChar.ToString(), fields.Select(EscapeField));
        }

        public IEnumerable<string> Split(string line)
        {
            return SplitQuoted(line).Select(Unescape);
        }

        private string EscapeField(string s)
        {
            s = Escape(s);
            // Escape wraps fields containing commas, but the active separator may be different.
            // With ';' the field 1;2 is wrapped here to "1;2". A field that Escape already wrapped
            // starts with a quote and is not wrapped twice.
            if (!s.StartsWith(QuoteCharacter) && s.IndexOf(this.FieldSeparatorChar) > -1)
                s = QuoteCharacter + s + QuoteCharacter;
            return s;
        }

        private IEnumerable<string> SplitQuoted(string line)
        {
            var fields = new List<string>();
            char separator = this.FieldSeparatorChar;
            int start = 0;
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                // Each quote flips the state, so an escaped "" flips it twice and leaves it
                // unchanged. Separators between quotes stay inside their field.
                if (c == '"')
                    inQuotes = !inQuotes;
                else if (c == separator && !inQuotes)
                {
                    fields.Add(line.Substring(start, i - start));
                    start = i + 1;
                }
            }
            // The last field is always added, so an empty line yields one empty field and a
            // trailing separator yields a trailing empty field. With ';', the line a;"b;c" gives a
            // and "b;c".
            fields.Add(line.Substring(start));
            return fields;
        }

        private static char GetFieldSeparatorChar(CsvFieldSeparator separator)
        {
            switch (separator)
            {
                case CsvFieldSeparator.Comma:
                    return ',';
                case CsvFieldSeparator.Semicolon:
                    return ';';
                case CsvFieldSeparator.Colon:
                    return ':';
                case CsvFieldSeparator.Tab:
                    return '\t';
                case CsvFieldSeparator.Space:
                    return ' ';
                default:
                    // Enum values without a mapping throw NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        private static char GetDecimalSeparatorChar(DecimalSeparator separator)
        {
            switch (separator)
            {
                case DecimalSeparator.Dot:
                    return '.';
                case DecimalSeparator.Comma:
                    return ',';
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
