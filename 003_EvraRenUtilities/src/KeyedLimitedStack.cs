/*
 * A bounded, most-recent-first store of key/value pairs in which keys may repeat. Push puts an
 * entry at the front and drops the oldest once the count exceeds the maximum. TryPop removes the
 * newest entry with a given key from anywhere in the list. Enumeration runs from newest to oldest.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvraRen.Utilities
{
    public class KeyedLimitedStack<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, ICollection
    {
        private readonly int _maximumSize;
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _data = new LinkedList<KeyValuePair<TKey, TValue>>();

        public KeyedLimitedStack(int maximumSize)
        {
            _maximumSize = maximumSize;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => (IEnumerator<KeyValuePair<TKey, TValue>>)_data.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _data.GetEnumerator();

        public int Count => _data.Count;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_data).CopyTo(array, index);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => _data;

        public void Push(TKey key, TValue value)
        {
            _data.AddFirst(new KeyValuePair<TKey, TValue>(key, value));

            // For example, with a maximum of 2, pushing a, b, c leaves c, b. A maximum of 0
            // removes each pushed entry immediately.
            if (Count > _maximumSize)
            {
                _data.RemoveLast();
            }
        }

        public bool TryPop(TKey key, out TValue result)
        {
            KeyValuePair<TKey, TValue>? keyValuePair = null;
            //find first item which has ID
            var currentNode = _data.First;
            while (currentNode != null)
            {
                if (currentNode.Value.Key.Equals(key))
                {
                    keyValuePair = currentNode.Value;
                    break;
                }

                currentNode = currentNode.Next;
            }

            // currentNode is null only when the scan found no matching key; result is then default
            // and nothing is removed.
            if (currentNode == null)
            {
                result = default(TValue);
                return false;
            }

            result = keyValuePair.Value.Value;
            _data.Remove(currentNode);
            return true;
        }
    }
}
