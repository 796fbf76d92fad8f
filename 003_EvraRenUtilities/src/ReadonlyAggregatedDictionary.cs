/*
 * Presents several dictionaries as one read-only view that holds references to them rather than
 * copies of their entries. Lookups search the dictionaries in the order given and return the first
 * match, so an earlier dictionary hides the same key in a later one. Keys, Values, Count and
 * enumeration concatenate all the dictionaries, so a key present in two of them is listed and
 * counted twice. Changes to the underlying dictionaries show through the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Utilities {
    public class ReadonlyAggregatedDictionary<TKey, TValue> : IReadOnlyDictionary<TKey, TValue> {
        private readonly IDictionary<TKey, TValue>[] _dicts;
        
        /// <summary>
        /// Rejects a null array, an empty array and any null entry, so every lookup has at least
        /// one dictionary to search.
        /// </summary>
        public ReadonlyAggregatedDictionary(params IDictionary<TKey, TValue>[] dicts) {
            if (dicts == null) {
                throw new ArgumentNullException(nameof(dicts));
            }

            if (dicts.Length == 0) {
                throw new ArgumentException("At least one dictionary must be present.", nameof(dicts));
            }

            if (dicts.Any(dict => dict == null)) {
                throw new ArgumentNullException(nameof(dicts), "Dictionaries must not be null.");
            }

            _dicts = dicts;
        }

        public bool TryGetValue(TKey key, out TValue value) {
            foreach (var dict in _dicts) {
                // ReSharper disable once AssignNullToNotNullAttribute
                if (dict.TryGetValue(key, out value)) {
                    return true;
                }
            }

            // When no dictionary has the key, value is default and the result is false.
            value = default(TValue);
            return false;
        }

        public bool ContainsKey(TKey key) {
            return _dicts.Any(a => a.ContainsKey(key));
        }

        public IEnumerable<TKey> Keys => _dicts.SelectMany(a => a.Keys);

        public IEnumerable<TValue> Values => _dicts.SelectMany(a => a.Values);

        public TValue this[TKey key] {
            get {
                TValue val;
                // Throws only after every dictionary has missed the key.
                if (!TryGetValue(key, out val)) {
                    throw new KeyNotFoundException();
                }

                return val;
            }
        }

        public int Count => _dicts.Sum(a => a.Count);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            foreach (var dict in _dicts) {
                foreach (var kvp in dict) {
                    yield return kvp;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
