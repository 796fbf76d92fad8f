namespace EvraRen.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Operations on the per-frame lists of the storages (one slot per frame) and on sequences.
    /// </summary>
    internal static class ListExtensions
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// Keeps only the slots at <paramref name="keptIndices"/> (sorted, each below the count), in their order.
        /// </summary>
        public static void Reduce<T>(this List<T> list, IList<int> keptIndices)
        {
            T[] kept = keptIndices.Select(index => list[index]).ToArray();
            list.Clear();
            list.AddRange(kept);
        }

        /// <summary>
        /// Empties every slot and keeps the count.
        /// </summary>
        public static void ClearData<T>(this List<T> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = default(T);
            }
        }

        /// <summary>
        /// Gives the list <paramref name="newLength"/> empty slots.
        /// </summary>
        public static void ReduceAndClearData<T>(this List<T> list, int newLength)
        {
            list.Clear();
            list.AddRange(new T[newLength]);
        }

        /// <summary>
        /// Projects each item; a null item gives <paramref name="defaultValue"/>.
        /// </summary>
        public static IEnumerable<TResult> SelectOrDefault<TSource, TResult>(this IEnumerable<TSource> source,
            Func<TSource, TResult> selector, TResult defaultValue = default(TResult))
        {
            return source.Select(item => item == null ? defaultValue : selector(item));
        }

        /// <summary>
        /// Returns the items in a random order (Fisher-Yates).
        /// </summary>
        public static T[] Shuffle<T>(this IEnumerable<T> source)
        {
            T[] items = source.ToArray();
            lock (Random)
            {
                for (int i = items.Length - 1; i > 0; i--)
                {
                    int j = Random.Next(i + 1);
                    (items[i], items[j]) = (items[j], items[i]);
                }
            }
            return items;
        }
    }
}
