using System.Collections.Generic;
using System.Text;

namespace EvraRen.UI.Base
{
    /// <summary>
    /// Text shown on the canvases is drawn with the canvas font, which holds the ASCII characters only.
    /// </summary>
    public static class CanvasTextExtensions
    {
        private static readonly Dictionary<char, string> AsciiSpellings = new Dictionary<char, string>
        {
            { '°', "deg" }, { '²', "^2" }, { '³', "^3" }, { 'µ', "u" }, { 'μ', "u" }, { '·', "*" }, { '×', "x" },
            { '–', "-" }, { '−', "-" }, { 'π', "pi" }, { '≥', ">=" }, { '≤', "<=" }, { '≈', "~" }, { 'Δ', "d" },
            { 'ε', "eps" }, { 'σ', "sigma" },
        };

        /// <summary>
        /// Spells the characters that the canvas font lacks in ASCII ("mm²" gives "mm^2"); any other non-ASCII
        /// character becomes '?'. Null stays null.
        /// </summary>
        public static string ReplaceCanvasUnfriendlyCharacters(this string text)
        {
            if (text == null)
            {
                return null;
            }

            var result = new StringBuilder(text.Length);
            foreach (char ch in text)
            {
                if (ch < 128)
                {
                    result.Append(ch);
                }
                else
                {
                    result.Append(AsciiSpellings.TryGetValue(ch, out string spelling) ? spelling : "?");
                }
            }

            return result.ToString();
        }
    }
}
