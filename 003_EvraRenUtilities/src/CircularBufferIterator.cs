using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Implements a FIFO view with a circular structure over a list of non-null references
    /// (T must be a reference type). One slot of the list is always kept free, so the capacity
    /// is one less than the size of the list.
    /// </summary>
    public sealed class CircularBufferIterator<T> where T : class
    {
        private readonly IReadOnlyList<T> _buffer;
        private int _headIndex;
        private int _tailIndex;

        /// <summary>
        /// Creates new instance of <see cref="CircularBufferIterator{T}"/>.
        /// </summary>
        /// <param name="buffer">Buffer over which to iterate</param>
        /// <exception cref="ArgumentNullException"><paramref name="buffer"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Size of <paramref name="buffer"/> is less than 2, or one of the items is <see langword="null"/>.</exception>
        public CircularBufferIterator(IReadOnlyList<T> buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            LegacyContract.Requires<ArgumentException>(buffer.Count >= 2, "At least 2 items are needed.");
            LegacyContract.Requires<ArgumentNullException>(buffer.All(a => a != null), "All items must be non-null.");

            _buffer = buffer;
            // Head equal to tail means empty; both start at the last slot so the first MoveNext
            // lands on index 0.
            _headIndex = buffer.Count - 1;
            _tailIndex = buffer.Count - 1;
        }

        /// <summary>
        /// Returns maximum number of items that fit into the storage.
        /// </summary>
        public int Capacity
        {
            get { return _buffer.Count - 1; }
        }

        /// <summary>
        /// Returns current number of items in the buffer.
        /// </summary>
        public int Count
        {
            get
            {
                var result = _headIndex - _tailIndex;
                // Wraps negative differences: with 5 slots, head 1 and tail 3 give 1 - 3 + 5 = 3
                // items.
                return result < 0 ? _buffer.Count + result : result;
            }
        }

        /// <summary>
        /// Returns item at current iterator position.
        /// </summary>
        public T Current
        {
            get { return Count == 0 ? null : _buffer[_headIndex]; }
        }

        /// <summary>
        /// Returns last item in the buffer.
        /// </summary>
        public T Last
        {
            get
            {
                if (Count == 0)
                {
                    return null;
                }

                // The oldest item sits one slot past the tail, which always points at a free slot.
                int index = CircularIncrement(_tailIndex);
                return _buffer[index];
            }
        }

        /// <summary>
        /// Sets the iterator to next item in the buffer, if any is avaiable. Use <see cref="Current"/>
        /// property to retrieve the item.
        /// </summary>
        /// <returns><see langword="true"/> if there is yet another item to be used</returns>
        public bool MoveNext()
        {
            // Stops one slot short of the list size; otherwise head would reach tail and a full
            // buffer would read as empty.
            if (Count == Capacity)
            {
                return false;
            }

            _headIndex = CircularIncrement(_headIndex);

            return true;
        }

        /// <summary>
        /// Throws out the last item from the buffer to be reused.
        /// </summary>
        /// <returns><see langword="false"/> if no items were stored.</returns>
        public bool PopLast()
        {
            if (Count == 0)
            {
                return false;
            }

            // Advancing the tail frees the oldest slot for reuse by a later MoveNext.
            _tailIndex = CircularIncrement(_tailIndex);

            return true;
        }

        private int CircularIncrement(int index)
        {
            return (index + 1) % _buffer.Count;
        }
    }

}
