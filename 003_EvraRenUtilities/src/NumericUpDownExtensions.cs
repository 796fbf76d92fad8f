using System;
using System.Windows.Forms;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Provides extension methods to <see cref="NumericUpDown"/>.
    /// </summary>
    public static class NumericUpDownExtensions
    {
        /// <summary>
        /// Tries first to set <see cref="NumericUpDown"/> range to <paramref name="value"/> and then only set it's value.
        /// </summary>
        /// <param name="numeric">The control to set the value of.</param>
        /// <param name="value">The value to set.</param>
        public static void SetValueSafely(this NumericUpDown numeric, decimal value)
        {
            // The range is widened before Value is set, because assigning a value outside
            // Minimum..Maximum throws ArgumentOutOfRangeException. The range only widens, never
            // shrinks.
            numeric.Minimum = Math.Min(numeric.Minimum, value);
            numeric.Maximum = Math.Max(numeric.Maximum, value);
            numeric.Value = value;
        }
    }
}
