using System.Linq;
using System.Text;
using System.Xml;

namespace EvraRen.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// Characters that no file or folder name may hold (on any system the projects travel to).
        /// </summary>
        private static readonly char[] InvalidFileNameChars = "<>:\"/\\|?*".ToCharArray();

        /// <summary>
        /// Drops the characters that XML 1.0 does not allow.
        /// </summary>
        public static string RemoveInvalidXmlChars(this string text)
        {
            return new string(text.Where(XmlConvert.IsXmlChar).ToArray());
        }

        /// <summary>
        /// Cuts or pads the text with spaces to exactly <paramref name="length"/> characters.
        /// </summary>
        public static string MakeExactLength(this string text, int length, bool padLeft)
        {
            if (text.Length >= length)
            {
                return text.Substring(0, length);
            }
            return padLeft ? text.PadLeft(length) : text.PadRight(length);
        }

        /// <summary>
        /// False for an empty name, one that starts or ends with a dot or a space, and one that holds
        /// a character that a file name may not hold.
        /// </summary>
        public static bool IsFileSystemValidName(this string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                   && !name.StartsWith(".") && !name.EndsWith(".")
                   && !name.StartsWith(" ") && !name.EndsWith(" ")
                   && name.IndexOfAny(InvalidFileNameChars) < 0
                   && !name.Any(char.IsControl);
        }

        /// <summary>
        /// Spells out the characters that the names of presets and filters are not to hold.
        /// </summary>
        public static string ReplaceInvalidCharacters(this string name)
        {
            return name.Replace("%", "percentage").Replace("^", "circumflex");
        }

        /// <summary>
        /// A label for a zero-based id: A, B, ..., Z, AA, AB, ...
        /// </summary>
        public static string GenerateLabelFromId(this int id)
        {
            var label = new StringBuilder();
            for (int rest = id; rest >= 0; rest = rest / 26 - 1)
            {
                label.Insert(0, (char)('A' + rest % 26));
            }
            return label.ToString();
        }
    }
}
