using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Extension helpers for sequences; each call enumerates its source at most once, so one-shot
    /// sequences can be passed.
    /// </summary>
    public static class EnumerableAndListExtensions
    {
        /// <summary>
        /// The item with the smallest key and its index (the first of equal ones). A null key is smaller than any value.
        /// </summary>
        public static Tuple<TSource, int> IndexMinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return IndexBy(source, keySelector, comparison => comparison < 0);
        }

        /// <summary>
        /// The item with the largest key and its index (the first of equal ones).
        /// </summary>
        public static Tuple<TSource, int> IndexMaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return IndexBy(source, keySelector, comparison => comparison > 0);
        }

        /// <summary>
        /// Shared by IndexMinBy and IndexMaxBy. isBetter gets the comparison of the new key against
        /// the best so far and must be strict, so the first of equal keys wins. An empty source
        /// throws InvalidOperationException, and a null source or selector throws
        /// ArgumentNullException.
        /// </summary>
        private static Tuple<TSource, int> IndexBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<int, bool> isBetter)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (keySelector == null)
            {
                throw new ArgumentNullException(nameof(keySelector));
            }

            Comparer<TKey> comparer = Comparer<TKey>.Default;
            int bestIndex = -1;
            TSource best = default(TSource);
            TKey bestKey = default(TKey);
            int index = 0;
            foreach (TSource item in source)
            {
                TKey key = keySelector(item);
                // The bestIndex check takes the first item whatever its key, because bestKey
                // starts as default(TKey), which is not a real key. Without it, IndexMaxBy over
                // keys -3 and -1 would compare against 0, find nothing larger and throw on a
                // non-empty source.
                if (bestIndex < 0 || isBetter(comparer.Compare(key, bestKey)))
                {
                    bestIndex = index;
                    best = item;
                    bestKey = key;
                }
                index++;
            }
            if (bestIndex < 0)
            {
                throw new InvalidOperationException("Sequence contains no elements.");
            }
            return Tuple.Create(best, bestIndex);
        }

        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return source.IndexMinBy(keySelector).Item1;
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Keeps the first item of each key, in source order, because HashSet.Add returns false
            // for a key already seen. Keys use their default equality, and one null key is
            // allowed.
            var seenKeys = new HashSet<TKey>();
            return source.Where(item => seenKeys.Add(keySelector(item)));
        }

        /// <summary>
        /// The index of the first item from <paramref name="startIndex"/> on that matches, or -1.
        /// </summary>
        public static int IndexOfFirst<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate, int startIndex = 0)
        {
            // The result counts from the start of the whole sequence, not from startIndex. Items
            // before startIndex are enumerated but never passed to the predicate, and a negative
            // startIndex acts as 0.
            int index = 0;
            foreach (TSource item in source)
            {
                if (index >= startIndex && predicate(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static void ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (TSource item in source)
            {
                action(item);
            }
        }

        public static IEnumerable<TSource> ConcatOne<TSource>(this IEnumerable<TSource> source, TSource item)
        {
            // Lazy: the source is not read until the result is enumerated.
            return source.Concat(new[] { item });
        }
    }
}
