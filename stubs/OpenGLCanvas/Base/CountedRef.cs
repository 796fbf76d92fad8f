// Stand-in for OpenGLCanvasBase.CountedRef (the renderer's shared reference, not served): copies share one count,
// and the value is disposed when the last copy is disposed.
using System;
using System.Threading;

namespace OpenGLCanvasBase
{
    public sealed class CountedRef<T> : IDisposable where T : class, IDisposable
    {
        private readonly int[] _count;
        private T _value;

        public CountedRef(T value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            _count = new[] { 1 };
        }

        private CountedRef(T value, int[] count)
        {
            _value = value;
            _count = count;
        }

        /// <summary>Null once this reference is disposed.</summary>
        public T Value => _value;

        /// <summary>A new reference to the same value; it must be disposed on its own.</summary>
        internal CountedRef<T> Copy()
        {
            if (_value == null)
            {
                throw new ObjectDisposedException(nameof(CountedRef<T>));
            }

            Interlocked.Increment(ref _count[0]);
            return new CountedRef<T>(_value, _count);
        }

        public void Dispose()
        {
            T value = Interlocked.Exchange(ref _value, null);
            if (value != null && Interlocked.Decrement(ref _count[0]) == 0)
            {
                value.Dispose();
            }
        }

        /// <summary>Replaces the reference held in <paramref name="field"/> by a copy of <paramref name="value"/>.</summary>
        internal static void Assign(ref CountedRef<T> field, CountedRef<T> value)
        {
            if (ReferenceEquals(field, value))
            {
                return;
            }

            CountedRef<T> old = field;
            field = value?.Copy();
            old?.Dispose();
        }
    }
}
