/*
 * Measures how many events occur per second, averaged over windows at least
 * averagingIntervalSeconds long. Both reporting events and reading the rate may close the current
 * window. The returned value is therefore the rate of the last completed window, and it stays zero
 * until the first window ends. A lock serializes all access.
 */
using System;
using System.Diagnostics;


namespace EvraRen.Utilities
{
    public class EventFrequencyCounter
    {
        private readonly double _averagingIntervalSeconds;
        private double _lastlyComputedFps;
        private long _lastNotificationTimeMs;
        private int _numberOfEventsSinceLastNotification;
        private readonly Stopwatch _stopWatch = new Stopwatch();
        private readonly object _thisLock = new object();

        public EventFrequencyCounter(double averagingIntervalSeconds)
        {
            if (averagingIntervalSeconds <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(averagingIntervalSeconds), "averagingIntervalSeconds must be positive.");
            }

            this._averagingIntervalSeconds = averagingIntervalSeconds;

            _stopWatch.Start();
        }

        public double GetFps()
        {
            lock (_thisLock)
            {
                UpdateFpsIfIntervalElapsed();

                return _lastlyComputedFps;
            }
        }

        public void NextEventsOccured(int count)
        {
            lock (_thisLock)
            {
                _numberOfEventsSinceLastNotification += count;

                UpdateFpsIfIntervalElapsed();
            }
        }

        private void UpdateFpsIfIntervalElapsed()
        {
            var currentTimeMs = _stopWatch.ElapsedMilliseconds;
            // For example, with a one-second interval, 45 counted events and 1.5 s elapsed, the
            // rate becomes 45 / 1.5 = 30 and the count restarts from zero.
            var realIntervalSeconds = (currentTimeMs - _lastNotificationTimeMs) / 1000.0;

            if (realIntervalSeconds >= _averagingIntervalSeconds)
            {
                _lastlyComputedFps = _numberOfEventsSinceLastNotification / realIntervalSeconds;

                _lastNotificationTimeMs = currentTimeMs;
                _numberOfEventsSinceLastNotification = 0;
            }
        }
    }
}
