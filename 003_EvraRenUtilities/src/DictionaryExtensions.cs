using System.Collections.Generic;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Collection of extension methods to the <see cref="Dictionary{TKey, TValue}"/>.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds value in the <paramref name="dictionary"/> if the key not in the <paramref name="dictionary"/>.
        /// </summary>
        /// <typeparam name="TKey">Key type.</typeparam>
        /// <typeparam name="TValue">Value type.</typeparam>
        /// <param name="dictionary">Dictionary to add value.</param>
        /// <param name="key">Key to the dictionary.</param>
        /// <param name="value">Value attached to the <paramref name="key"/>.</param>
        public static void AddIfMissing<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // This takes two lookups; the value already stored for an existing key is kept and the
            // new one is dropped.
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
            }
        }
    }
}
