/*
 * Owns an array of disposable items plus an optional selected position in it. Reset and Dispose
 * both dispose every current item first, so the adapter must be the only owner of the items it is
 * given. Reset then installs the new array and checks the index against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Utilities
{
    /// <summary>
    /// This class simply encapsulates a T[] array returned from some function,
    /// and accompanying 'index' variable (which can be null).
    /// </summary>
    public sealed class DisposableArrayAdapter<T> : IDisposable
        where T : class, IDisposable
    {
        /// <summary>
        /// Starts empty, so the first Reset, called from the constructor, has nothing to dispose.
        /// </summary>
        private T[] _items = new T[] {};
        private int? _index;

        /// <param name="index">can be null</param>
        public DisposableArrayAdapter(int? index = null, params T[] items)
        {
            Reset(index, items);
        }

        public int? Index
        {
            get { return _index; }
            set
            {
                // Null means no selection. Otherwise the index must lie between 0 and Items.Count
                // - 1, so with 3 items an index of 3 throws.
                if (value != null && (value < 0 || value >= Items.Count))
                {
                    throw new ArgumentException("Index is outside of the collection range.");
                }

                _index = value;
            }
        }

        public T Item
        {
            get { return _index == null ? null : _items[(int)_index]; }
        }

        public IReadOnlyList<T> Items
        {
            get { return _items; }
        }

        public void Dispose()
        {
            DisposeItems();
        }

        /// <param name="index">can be null</param>
        public void Reset(int? index = null, params T[] items)
        {
            // The old items are disposed before the new array is validated.
            DisposeItems();

            if (items == null)
            {
                throw new ArgumentNullException("items", "Array must be non-null.");
            }
            if (items.Any(a => a == null))
            {
                throw new ArgumentNullException("items", "Items must be non-null.");
            }

            _items = items;
            // Assigned through the property so the range check runs against the newly installed
            // items.
            Index = index;
        }

        private void DisposeItems()
        {
            foreach (T item in _items)
            {
                item.Dispose();
            }
        }
    }
}
