using System;
using System.Collections;
using System.Collections.Generic;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Wraps a read-only list of disposable objects to dispose them early (before
    /// they are garbage collected). After disposal (within
    /// <see cref="IDisposable.Dispose"/>), the list contents are still valid.
    /// </summary>
    public class DisposableIList<T> : IReadOnlyList<T>, IDisposable where T : IDisposable
    {
        private readonly IReadOnlyList<T> _list;

        public DisposableIList(IReadOnlyList<T> list)
        {
            LegacyContract.Requires<ArgumentNullException>(list != null, "list");

            _list = list;
        }

        /// <summary>
        /// Null entries are skipped; the wrapped list itself is kept, so its items remain readable
        /// after disposal.
        /// </summary>
        public void Dispose()
        {
            foreach (T item in _list)
            {
                if (item != null)
                {
                    item.Dispose();
                }
            }
        }

        #region IReadOnlyList implementation

        public T this[int index]
        {
            get { return _list[index]; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        
        #endregion
    }
}
