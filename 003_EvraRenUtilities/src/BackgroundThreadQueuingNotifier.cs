/*
 * Hands queued items one at a time to BackgroundNotice subscribers on its own worker thread, so
 * producers never wait for handlers. NotifyNonBlocking adds to a bounded BlockingCollection and
 * returns false when the queue is full. The loop takes each item, raises the event and then calls
 * the optional finished callback. Dispose completes adding; the loop then drains what is left
 * without raising the event and disposes the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities{
    public sealed class BackgroundThreadQueuingNotifier<T> : IDisposable {
        public delegate void FinishedDelegate(T item);

        public event EventHandler<T> BackgroundNotice;
        private readonly FinishedDelegate _itemFinishedAction;
        private readonly Thread _notifierThread;
        private readonly string _description;
        private BlockingCollection<T> _queue;

        public BackgroundThreadQueuingNotifier(string description, int queueMaxLength = int.MaxValue, FinishedDelegate itemFinishedAction = null) {
            // A bound below 1 would make every add fail, so it is rejected; the default bound is
            // int.MaxValue.
            LegacyContract.Requires<ArgumentOutOfRangeException>(queueMaxLength >= 1);

            _itemFinishedAction = itemFinishedAction;
            _description = description;
            _queue = new BlockingCollection<T>(queueMaxLength);

            _notifierThread = new Thread(NotifierEventLoop) {
                Name = "QueuingNotifierEventLoop: " + description
            };
            _notifierThread.Start();
        }

        public int Capacity => _queue.BoundedCapacity;

        public int Count => _queue.Count;

        public void Dispose() {
            CheckNonWorkerThreadAccess();
            _queue.CompleteAdding();
        }

        public bool NotifyNonBlocking(T item) {
            CheckNonWorkerThreadAccess();
            return _queue.TryAdd(item);
        }

        [DebuggerHidden]
        private void NotifierEventLoop() {
            try {
                while (!_queue.IsCompleted) {
                    // Take blocks until an item arrives; once adding is completed and the queue is
                    // empty it throws InvalidOperationException, which the catch below treats as
                    // the normal end of the loop.
                    var item = _queue.Take();
                    // After Dispose, items still in the queue skip the event but still reach the
                    // finished callback, so per-item cleanup runs for every item.
                    if (!_queue.IsAddingCompleted) {
                        BackgroundNotice?.Invoke(this, item);
                    }

                    _itemFinishedAction?.Invoke(item);
                }
            } catch (InvalidOperationException) {
            } finally {
                _queue.Dispose();
                _queue = null;
            }
        }

        private void CheckNonWorkerThreadAccess() {
            // Both public entry points refuse calls from the worker, such as a handler calling
            // Dispose on its own notifier.
            if (Thread.CurrentThread.ManagedThreadId == _notifierThread.ManagedThreadId) {
                throw new InvalidOperationException("Method cannot be called from the worker thread.");
            }
        }
    }
}
