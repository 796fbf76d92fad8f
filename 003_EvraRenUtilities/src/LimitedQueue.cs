/*
 * A first-in-first-out queue capped at MaxSize, with two fill policies: Enqueue refuses new items
 * when the queue is full, while EnqueueAndDequeue always accepts and pushes out the oldest. Empty
 * or not-yet-full cases return default(T), which cannot be told apart from a stored default value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities
{
    public sealed class LimitedQueue<T> : IEnumerable<T>, ICollection
    {
        private readonly Queue<T> _queue = new Queue<T>();

        public LimitedQueue(int maxSize)
        {
            LegacyContract.Requires<ArgumentException>(maxSize >= 1);
            MaxSize = maxSize;
        }

        private int MaxSize { get; }

        public bool Enqueue(T item)
        {
            if (_queue.Count >= MaxSize)
            {
                return false;
            }

            _queue.Enqueue(item);
            return true;
        }

        public T Dequeue()
        {
            return _queue.Count == 0 ? default(T) : _queue.Dequeue();
        }

        public T EnqueueAndDequeue(T item)
        {
            _queue.Enqueue(item);

            // For example, with MaxSize 2 holding 1, 2, adding 3 returns 1 and leaves 2, 3.
            return _queue.Count > MaxSize ? _queue.Dequeue() : default(T);
        }

        public void Clear()
        {
            _queue.Clear();
        }

        public void ClearAndDispose()
        {
            // Only items implementing IDisposable are disposed; the queue is emptied afterwards in
            // every case.
            foreach (var disposable in _queue.OfType<IDisposable>())
            {
                disposable.Dispose();
            }

            Clear();
        }

        public int Count => _queue.Count;

        public bool IsSynchronized => ((ICollection)_queue).IsSynchronized;

        public object SyncRoot => ((ICollection)_queue).SyncRoot;
        public IEnumerator<T> GetEnumerator() => _queue.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _queue.GetEnumerator();

        public void CopyTo(Array array, int index) => ((ICollection)_queue).CopyTo(array, index);
    }
}
