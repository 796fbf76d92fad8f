/*
 * Shares one disposable object between several owners and disposes it only when the last owner
 * releases it. Each CountedRef holds the value and a ReferenceInt counter shared by every copy
 * made with Copy. Copying increments the counter atomically, and Dispose decrements it and
 * disposes the value when it reaches zero. Only an instance built by the public constructor or by
 * deserialization may be serialized, and a deserialized instance starts a fresh count of 1. The
 * extension methods copy or read values across sequences and pass nulls through where their names
 * say so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace EvraRen.Utilities{
    /// <summary>
    /// Wraps the count in an object so that every copy can update the same int through Interlocked.
    /// </summary>
    internal class ReferenceInt {
        public int Value;
    }

    [DataContract]
    public sealed class CountedRef<T> : IDisposable where T : class, IDisposable {
        private bool _isOriginalReference;
        private ReferenceInt _numberOfReferences;
        [DataMember(Name = "Value")]
        private T _value;

        public CountedRef(T value) {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            _isOriginalReference = true;
            _numberOfReferences = new ReferenceInt { Value = 1 };
        }

        private CountedRef(CountedRef<T> other) {
            if (other == null) {
                throw new ArgumentNullException(nameof(other));
            }

            // A null value marks a source that has already been disposed.
            _value = other._value ?? throw new ArgumentException("other is already disposed");
            _numberOfReferences = other._numberOfReferences;

            var afterIncrement = Interlocked.Increment(ref _numberOfReferences.Value);
            // A result of 1 means the count had already reached 0 and the value was disposed
            // before this copy registered, so the copy is refused.
            if (afterIncrement == 1) {
                throw new InvalidOperationException("other was disposed meanwhile");
            }
        }

        public T Value => _value;

        public void Dispose() {
            // Each instance can release its share only once; a second Dispose throws instead of
            // decrementing the shared count again.
            if (_value == null) {
                throw new InvalidOperationException("already disposed");
            }

            var refNum = Interlocked.Decrement(ref _numberOfReferences.Value);
            if (refNum == 0) {
                _value.Dispose();
            }
            // Clearing the value marks this instance as disposed, even while other copies keep the
            // object alive.
            _value = null;
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context) {
            if (!_isOriginalReference) {
                throw new InvalidOperationException("Only the original reference can be serialized!");
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
            _isOriginalReference = true;
            // The counter is not a data member, so it is rebuilt here, and the deserialized
            // instance owns its value alone.
            _numberOfReferences = new ReferenceInt { Value = 1 };
        }

        public CountedRef<T> Copy() {
            return new CountedRef<T>(this);
        }
    }

    public static class CountedRefExtensions {
        public static T[] GetValues<T>(this IEnumerable<CountedRef<T>> enumerable) where T : class, IDisposable {
            // A null entry makes this throw; GetValuesAndOrNulls maps such an entry to null.
            return enumerable.Select(a => a.Value).ToArray();
        }

        public static T[] GetValuesAndOrNulls<T>(this IEnumerable<CountedRef<T>> enumerable) where T : class, IDisposable {
            return enumerable.Select(a => a.GetValueOrNull()).ToArray();
        }

        public static T GetValueOrNull<T>(this CountedRef<T> me) where T : class, IDisposable {
            return me?.Value;
        }

        public static CountedRef<T>[] Copy<T>(this IEnumerable<CountedRef<T>> array) where T : class, IDisposable {
            if (array == null) {
                throw new ArgumentNullException(nameof(array));
            }

            return array.Select(a => a?.Copy()).ToArray();
        }

        public static CountedRef<T> CopyOrNull<T>(this CountedRef<T> me) where T : class, IDisposable {
            return me?.Copy();
        }

        public static CountedRef<T>[] CopyOrNull<T>(this IEnumerable<CountedRef<T>> array) where T : class, IDisposable {
            // Returns null for a null sequence and null for each null entry.
            return array?.Select(a => a.CopyOrNull()).ToArray();
        }
    }
}
