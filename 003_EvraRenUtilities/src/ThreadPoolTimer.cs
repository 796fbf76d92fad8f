/*
 * Implements IHeartBeatTimer over a System.Threading.Timer that is created disarmed. Tick is
 * raised on a thread-pool thread each period.
 */
using System;
using System.Threading;

namespace EvraRen.Utilities {
    public class ThreadPoolTimer : IHeartBeatTimer {
        private readonly Timer _timer;

        public ThreadPoolTimer() {
            _timer = new Timer(OnTimerTick);
        }

        public int AccuracyMs => 15;

        public int IntervalMs { get; set; }

        public void Start() {
            // IntervalMs serves as both due time and period, so set it before Start. Later changes
            // take effect only on the next Start.
            _timer.Change(IntervalMs, IntervalMs);
        }

        public void Stop() {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public event EventHandler Tick;

        public void Dispose() {
            _timer.Dispose();
        }

        private void OnTimerTick(object state) {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
