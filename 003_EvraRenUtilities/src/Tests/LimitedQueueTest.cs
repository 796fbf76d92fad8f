/*
 * Exercises LimitedQueue, a queue with a fixed capacity. EnqueueAndDequeue returns the default
 * value until the queue is full and then pushes out and returns the oldest item. Enqueue reports
 * false when the queue is full, and Dequeue returns null when it is empty. ClearAndDispose
 * disposes the items that implement IDisposable, and a capacity of 0 throws.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;
    using System;

    [TestFixture]
    public class LimitedQueueTest
    {
        #region SetUp
        private class ClassBase
        {
            public int A;
        }
        /// <summary>
        /// Implements Dispose explicitly, so Disposed is only set through an IDisposable call. This
        /// lets the test see which items ClearAndDispose disposed.
        /// </summary>
        private class ClassInheritedDisposable : ClassBase, IDisposable
        {
            public bool Disposed;

            void IDisposable.Dispose()
            {
                Disposed = true;
            }
        }

        #endregion

        #region Unit Tests

        [Test]
        public void LimitedQueue_BasicFunctionsAreOk()
        {
            var q = new LimitedQueue<int>(3);
            Assert.AreEqual(0, q.Count);
            // Below capacity nothing is pushed out, so default(int), which is 0, comes back.
            var r = q.EnqueueAndDequeue(6);
            Assert.AreEqual(0, r);
            Assert.AreEqual(new[] { 6 }, q);
            r = q.EnqueueAndDequeue(7);
            Assert.AreEqual(0, r);
            Assert.AreEqual(new[] { 6, 7 }, q);
            r = q.EnqueueAndDequeue(8);
            Assert.AreEqual(0, r);
            Assert.AreEqual(new[] { 6, 7, 8 }, q);
            r = q.EnqueueAndDequeue(9);
            // A fourth item in a capacity-3 queue evicts the oldest item, 6, and returns it.
            Assert.AreEqual(6, r);
            Assert.AreEqual(new[] { 7, 8, 9 }, q);
            q.Clear();
            Assert.True(q.Count == 0);
        }

        [Test]
        public void LimitedQueue_DisposableObjectsAreDisposed()
        {
            var q = new LimitedQueue<ClassBase>(3);
            var b1 = new ClassBase { A = 1 };
            var d1 = new ClassInheritedDisposable { A = 2 };
            var b2 = new ClassBase { A = 3 };
            var d2 = new ClassInheritedDisposable { A = 4 };
            Assert.True(q.Enqueue(b1));
            Assert.True(q.Enqueue(d1));
            Assert.True(q.Enqueue(b2));
            // The queue is full at three items, so the fourth Enqueue is refused and d2 is not
            // stored.
            Assert.False(q.Enqueue(d2));
            Assert.AreEqual(1, q.Dequeue().A);
            Assert.AreEqual(2, q.Dequeue().A);
            Assert.AreEqual(3, q.Dequeue().A);
            // An empty queue yields null for a reference type instead of throwing.
            Assert.IsNull(q.Dequeue());
            Assert.True(q.Enqueue(d1));
            Assert.True(q.Enqueue(b2));
            Assert.True(q.Enqueue(d2));
            // Only d1 and d2 implement IDisposable, so only they have a flag to check.
            q.ClearAndDispose();
            Assert.True(d1.Disposed);
            Assert.True(d2.Disposed);
        }

        [Test]
        public void LimitedQueue_ThrowsExceptionOnInvalidSize()
        {
            Assert.Throws<ArgumentException>(() => { new LimitedQueue<double>(0); });
            new LimitedQueue<double>(1);
        }
        #endregion
    }
}
