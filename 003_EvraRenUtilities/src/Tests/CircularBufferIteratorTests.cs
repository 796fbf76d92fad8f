/*
 * Unit tests for CircularBufferIterator built over an array. One test checks which arrays the
 * constructor rejects. The other walks a four-element array through MoveNext and PopLast calls.
 * After each step it checks Capacity, Count, Current (the newest element taken) and Last (the
 * oldest element still held).
 */
using NUnit.Framework;
namespace EvraRen.Utilities.Tests
{
    [TestFixture]
    public class CircularBufferIteratorTests
    {
        /// <summary>
        /// Wraps an int in a reference type so the test arrays can hold a null element and
        /// Assert.Null can be used. The implicit conversions let the arrays be written as int
        /// literals.
        /// </summary>
        private class IntClass
        {
            private IntClass(int value)
            {
                Value = value;
            }
            private int Value { get; }
            public static implicit operator IntClass(int value)
            {
                return new IntClass(value);
            }
            public static implicit operator int(IntClass obj)
            {
                return obj.Value;
            }
        }

        private static readonly IntClass[] ArrNull = null;
        private static readonly IntClass[] Arr0 = { };
        private static readonly IntClass[] Arr1 = { 1 };
        private static readonly IntClass[] Arr3 = { 1, 2, 3 };
        private static readonly IntClass[] Arr4 = { 1, 2, 3, 4 };
        private static readonly IntClass[] ArrWithNull = { 1, 2, 3, null };

        [Test]
        public void CircularBufferInvalidList_ThrowsException()
        {
            // Per these asserts, a null array or a null element gives ArgumentNullException, and
            // arrays of zero or one element give ArgumentException.
            Assert.Throws<System.ArgumentNullException>(() => new CircularBufferIterator<IntClass>(ArrNull));
            Assert.Throws<System.ArgumentException>(() => new CircularBufferIterator<IntClass>(Arr0));
            Assert.Throws<System.ArgumentException>(() => new CircularBufferIterator<IntClass>(Arr1));

            Assert.DoesNotThrow(() => new CircularBufferIterator<IntClass>(Arr3));

            Assert.DoesNotThrow(() => new CircularBufferIterator<IntClass>(Arr4));
            Assert.Throws<System.ArgumentNullException>(() => new CircularBufferIterator<IntClass>(ArrWithNull));
        }

        [Test]
        public void CircularBuffer_CorrectState()
        {
            var cb = new CircularBufferIterator<IntClass>(Arr4);

            // With four source elements the capacity is 3.
            Assert.AreEqual( 3, cb.Capacity);
            Assert.AreEqual(0, cb.Count);
            Assert.Null(cb.Current);
            Assert.Null(cb.Last);

            Assert.False(cb.PopLast());
            Assert.True(cb.MoveNext());

            Assert.AreEqual(1, cb.Count);
            Assert.AreEqual(Arr4[0], cb.Current);
            Assert.AreEqual(Arr4[0], cb.Last);

            Assert.True(cb.PopLast());
            Assert.Null(cb.Current);
            Assert.Null(cb.Last);
            Assert.AreEqual(3, cb.Capacity);
            Assert.AreEqual(0, cb.Count);

            // Iteration resumes from the source position, not from the start: these two moves take
            // Arr4[1] and Arr4[2].
            Assert.True(cb.MoveNext());
            Assert.True(cb.MoveNext());

            Assert.AreEqual(Arr4[2], cb.Current);
            Assert.AreEqual(Arr4[1], cb.Last);
            Assert.AreEqual(3, cb.Capacity);
            Assert.AreEqual(2, cb.Count);

            // PopLast drops the oldest held element, Arr4[1], leaving Arr4[2] as both newest and
            // oldest.
            Assert.True(cb.PopLast());
            Assert.AreEqual(Arr4[2], cb.Current);
            Assert.AreEqual(Arr4[2], cb.Last);


            Assert.True(cb.MoveNext());
            Assert.True(cb.MoveNext());
            // These moves take Arr4[3] and then wrap to Arr4[0]. The buffer then holds three
            // elements, so the third MoveNext returns false.
            Assert.False(cb.MoveNext());

            Assert.AreEqual(3, cb.Capacity);
            Assert.AreEqual(3, cb.Count);
            Assert.AreEqual(Arr4[0], cb.Current);
            Assert.AreEqual(Arr4[2], cb.Last);

            Assert.True(cb.PopLast());
            // Popping Arr4[2] frees a slot, so MoveNext can take Arr4[1], and Arr4[3] becomes the
            // oldest.
            Assert.True(cb.MoveNext());

            Assert.AreEqual(3, cb.Capacity);
            Assert.AreEqual(3, cb.Count);
            Assert.AreEqual(Arr4[1], cb.Current);
            Assert.AreEqual(Arr4[3], cb.Last);

            Assert.True(cb.PopLast());
            Assert.True(cb.PopLast());
            Assert.True(cb.PopLast());
            Assert.False(cb.PopLast());

            Assert.AreEqual(3, cb.Capacity);
            Assert.AreEqual(0, cb.Count);
            Assert.Null(cb.Current);
            Assert.Null(cb.Last);
        }
    }
}
