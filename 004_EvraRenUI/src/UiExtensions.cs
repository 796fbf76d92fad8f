using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities;

namespace EvraRen.UI
{
    /// <summary>
    /// Small helpers of the program's forms.
    /// </summary>
    internal static class UiExtensions
    {
        /// <summary>
        /// Whether the character may stand in a file name on its own (no invalid, control, dot or space character).
        /// </summary>
        public static bool IsFileSystemValidChar(this char c) => c.ToString().IsFileSystemValidName();

        /// <summary>
        /// The index of the last item that matches, or -1.
        /// </summary>
        public static int IndexOfLast<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            var items = source as IList<TSource> ?? source.ToList();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (predicate(items[i]))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
