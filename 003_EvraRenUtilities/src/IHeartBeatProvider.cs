using System;
using System.Diagnostics;

namespace EvraRen.Utilities {
    public class HeartBeatEventArgs : EventArgs {
        internal HeartBeatEventArgs() {
        }
    }

    public sealed class HeartBeatProvider : SingleDisposeThreadInstanceObject, IHeartBeatProvider, IDomainHeartBeatProvider {
        private const int DefaultIntervalMs = 1000;

        private readonly IHeartBeatTimer _ownedTimer;

        private readonly SingleTryLock _eventHandlerReentryLock = new();

        private readonly Stopwatch _tickStopwatch = new();

        /// <summary>
        /// Starting at -1 makes the first beat give (-1 + 1) % N = 0. UiHeartBeat then fires on
        /// beats 1, N + 1, 2N + 1, so with N = 3 it fires on beats 1, 4 and 7.
        /// </summary>
        private int _currentBeatN = -1;
        /// <summary>
        /// Volatile because callers write it while the timer thread reads it.
        /// </summary>
        private volatile int _useEveryNthBeat = 1;

        /// <summary>
        /// The timer is already running at DefaultIntervalMs when the constructor returns.
        /// </summary>
        public HeartBeatProvider(Func<IHeartBeatTimer> timerFactory) : base(ThreadAccessCheckerMode.RequireMainUiThread) {
            if (timerFactory == null) {
                throw new ArgumentNullException(nameof(timerFactory));
            }

            _tickStopwatch.Start();

            _ownedTimer = timerFactory();
            _ownedTimer.Tick += Timer_Tick;

            // Sets start interval and starts timer
            SetBeatTimerInterval(DefaultIntervalMs);
        }

        private int MinimalIntervalBetweenTicksMs => _ownedTimer.AccuracyMs;

        /// <summary>
        /// Sets the callback interval in milliseconds. 
        /// </summary>
        public void SetBeatTimerInterval(int intervalMs) {
            StopAndStartTimerWithNewInterval(intervalMs);
        }

        /// <summary>
        /// Sets the optimization of using every Nth beat for UiHeartBeat. 
        /// DomainHeartBeat is raised on every beat.
        /// UiHeartBeat is raised every Nth beat, N being specified here. 
        /// If N is zero, UiHeartBeat is not invoked.
        /// </summary>
        public void UseEveryNthBeat(int n) {
            if (n < 0) {
                throw new ArgumentException("N must not be negative.");
            }
            _useEveryNthBeat = n;
        }

        // If a callback is still running when the next tick arrives, the new tick is abandoned by the
        // non-reentrant lock, so callbacks never overlap.

        /// <summary>
        ///     Raised on every beat, on the thread of the underlying timer.
        /// </summary>
        public event EventHandler<HeartBeatEventArgs> DomainHeartBeat;

        /// <summary>
        ///     Raised every Nth beat (see UseEveryNthBeat), on the thread of the underlying timer.
        /// </summary>
        public event EventHandler<HeartBeatEventArgs> UiHeartBeat;

        private void StopAndStartTimerWithNewInterval(int intervalMs) {
            if (intervalMs <= 0) {
                throw new ArgumentException("Interval must be positive.");
            }
            // For example, 50 ms is rejected for the UI timer, whose accuracy is 55 ms.
            if (intervalMs < _ownedTimer.AccuracyMs) {
                throw new ArgumentException("Interval cannot be shorter than accuracy of the timer.");
            }

            _ownedTimer.Stop();
            _ownedTimer.IntervalMs = intervalMs;
            _ownedTimer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e) {
            using (var unlocker = _eventHandlerReentryLock.TryAcquireWithUnlocker()) {
                if (unlocker == null) {
                    return; // reentrancy prevented by non-acquirable lock
                }

                // The stopwatch restarts only after the handlers return, so the gap is measured
                // from the end of the last propagated beat.
                if (_tickStopwatch.ElapsedMilliseconds < MinimalIntervalBetweenTicksMs) {
                    return; // block ticks that happen too quickly (shorter than timer resolution of this system)
                }

                PropagateTickNonReentrant();
                // A handler exception skips this restart and leaves the using block, which still
                // disposes the unlocker.
                _tickStopwatch.Restart();
            }
        }

        private void PropagateTickNonReentrant() {
            DomainHeartBeat?.Invoke(this, new HeartBeatEventArgs());

            if (_useEveryNthBeat > 0) {
                _currentBeatN = (_currentBeatN + 1) % _useEveryNthBeat;
                if (_currentBeatN == 0) {
                    UiHeartBeat?.Invoke(this, new HeartBeatEventArgs());
                }
            }
        }

        protected override void DisposeManagedResources() {
            _ownedTimer.Dispose();
        }
    }
}
