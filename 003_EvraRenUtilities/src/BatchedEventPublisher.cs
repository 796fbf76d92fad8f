/*
 * Forwards events to NewEvent subscribers for a batch of a set number of calls, or with no limit,
 * and raises Finished once a stop has been carried out. StartAsync arms a batch, PublishEvent
 * counts calls down and marks the last one with BatchFinished, and ResumeAsync re-arms with the
 * same count. StopAsync only sets a flag and starts a one-second timer. The next PublishEvent
 * applies the stop, or the timer does when a second tick still finds it pending. While events are
 * forwarded, the system is kept awake through SetThreadExecutionState, and the saved state is
 * restored on stop.
 */
using System;
using System.Threading;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Utilities
{

    public class BatchedEventArgs<TEventArgs> : EventArgs where TEventArgs : EventArgs {
        public BatchedEventArgs(TEventArgs args, bool batchFinished) {
            Args = args;
            BatchFinished = batchFinished;
        }

        public TEventArgs Args { get; }

        public bool BatchFinished { get; }
    }

    public sealed class BatchEventPublisher<TEventArgs> : IDisposable where TEventArgs : EventArgs {
        private const int InactivityPeriodMs = 1000;
        private readonly PeriodicThreadTimer _inactivityTimer;
        /// <summary>
        /// Set by StartAsync and reused by ResumeAsync; a negative value means no limit.
        /// </summary>
        private int _batchEventCount;
        private readonly object _lock = new object();
        /// <summary>
        /// Holds 0 or 1 and is swapped with Interlocked, so only one PublishEvent runs at a time;
        /// overlapping calls, including the timer's, are dropped rather than queued.
        /// </summary>
        private int _handlerIsRunning;
        /// <summary>
        /// Calls left in the batch. It counts down to 0 for a positive batch and stays negative for
        /// an unlimited one; at 0 no events are forwarded.
        /// </summary>
        private int _remainingEventCount;
        private bool _stopRequested;
        /// <summary>
        /// Set by the first timer tick that finds a stop requested; the stop is forced only if it
        /// is still requested on the following tick.
        /// </summary>
        private bool _stopRequestPending;
        /// <summary>
        /// Zero means no keep-awake request is active; otherwise the field holds the state to
        /// restore.
        /// </summary>
        private uint _idleExecutionState;

        public event EventHandler<BatchedEventArgs<TEventArgs>> NewEvent;
        public event EventHandler Finished;

        public BatchEventPublisher() {
            _inactivityTimer = new PeriodicThreadTimer(InactivityPeriodMs);
            _inactivityTimer.NextTick += InactivityTimer_NextTick;
        }

        public void Dispose() {
            _inactivityTimer.Dispose();
        }

        /// <param name="batchEventCount">
        /// The number of calls to PublishEvent after which this class will inform subscribers that publishing has finished.
        /// A negative number means infinity. Zero is not allowed.
        /// </param>
        public void StartAsync(int batchEventCount = -1) {
            if (batchEventCount == 0) {
                throw new ArgumentException("The event count must be specified. A negative number means infinity. Zero is not allowed.");
            }

            lock (_lock) {
                _batchEventCount = batchEventCount;
                _stopRequested = false;
                _remainingEventCount = batchEventCount;
            }
        }

        public void ResumeAsync() {
            lock (_lock) {
                _stopRequested = false;
                _remainingEventCount = _batchEventCount;
            }
        }

        public void StopAsync() {
            lock (_lock) {
                _stopRequested = true;
            }
            // The timer lets a stop complete even when the source has gone quiet.
            _inactivityTimer.Start();
        }

        public void PublishEvent(object sender, TEventArgs e) {
            // A reentrant or concurrent call returns at once, and the event it carried is lost.
            if (Interlocked.CompareExchange(ref _handlerIsRunning, 1, 0) == 1) {
                return;
            }

            try {
            var raiseNewEvent = false;
            var raiseStopped = false;
            bool isLastcall;
            lock (_lock) {
                // A stop takes priority over forwarding: this call's event is not passed on, the
                // batch is emptied and only Finished is raised.
                if (_stopRequested) {
                    if (_idleExecutionState != 0) {
                        if (NativeMethods.SetThreadExecutionState(_idleExecutionState) == 0) {
                            throw new InvalidOperationException("SetThreadExecutionState failed!");
                        }

                        _idleExecutionState = 0;
                    }

                    raiseStopped = true;
                    _remainingEventCount = 0;
                    _stopRequested = false;
                } else if (_remainingEventCount != 0) {
                    if (_idleExecutionState == 0) {
                        _idleExecutionState = NativeMethods.SetThreadExecutionState(NativeMethods.EsSystemRequired | NativeMethods.EsContinuous);
                        if (_idleExecutionState == 0) {
                            throw new InvalidOperationException("SetThreadExecutionState failed!");
                        }
                    }

                    raiseNewEvent = true;
                    // Only a positive count goes down. With StartAsync(2), the first call leaves 1
                    // with BatchFinished false, the second leaves 0 with BatchFinished true, and
                    // later calls forward nothing until ResumeAsync.
                    if (_remainingEventCount > 0) {
                        _remainingEventCount--;
                    }
                }

                isLastcall = _remainingEventCount == 0;
            }

            // Handlers run outside the lock, so slow handlers do not hold up other threads calling
            // StartAsync, ResumeAsync or StopAsync.
            if (raiseNewEvent) {
                NewEvent?.Invoke(sender, new BatchedEventArgs<TEventArgs>(e, isLastcall));
            }

            if (raiseStopped) {
                _inactivityTimer.Stop();
                Finished?.Invoke(sender, EventArgs.Empty);
            }

            } finally {
                Interlocked.Exchange(ref _handlerIsRunning, 0);
            }
        }

        private void InactivityTimer_NextTick(object sender, EventArgs e) {
            // The tick is skipped while a publish is in progress.
            if (Thread.VolatileRead(ref _handlerIsRunning) == 1) {
                return;
            }

            lock (_lock) {
                if (_stopRequested) {
                    if (!_stopRequestPending) {
                        _stopRequestPending = true;
                        return;
                    }
                } else {
                    _stopRequestPending = false;
                }
            }

            if (_stopRequestPending) {
                _stopRequestPending = false;
                // A publish with default event args carries out the stop through the same path and
                // raises Finished with this publisher as sender.
                PublishEvent(this, default(TEventArgs));
            }
        }
    }
}
