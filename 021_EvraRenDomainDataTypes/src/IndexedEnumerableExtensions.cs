using System;
using System.Collections.Generic;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Index-aware companions of the enumerable extensions in EvraRen.Utilities.
    /// </summary>
    public static class IndexedEnumerableExtensions
    {
        /// <summary>
        /// Calls the action for each item with its position in the sequence.
        /// </summary>
        public static void ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource, int> action)
        {
            int index = 0;
            foreach (var item in source)
            {
                action(item, index++);
            }
        }

        /// <summary>
        /// The positions of the items that satisfy the predicate, in order.
        /// </summary>
        public static IEnumerable<int> IndicesOf<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (predicate(item)) yield return index;
                index++;
            }
        }
    }
}
