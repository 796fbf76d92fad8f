using System;
using System.Threading;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Raises <see cref="NextTick"/> periodically on a thread-pool thread once started; a tick is
    /// skipped while the previous one is still being handled. A period of zero never ticks.
    /// </summary>
    public sealed class PeriodicThreadTimer : IDisposable
    {
        private readonly Timer _timer;
        private int _tickRunning;

        public PeriodicThreadTimer(int timerPeriodMs)
        {
            TimerPeriodMs = timerPeriodMs;
            // A timer created with only a callback has an infinite due time, so nothing ticks
            // before Start.
            _timer = new Timer(OnTimerTick);
        }

        public event EventHandler NextTick;

        public int TimerPeriodMs { get; private set; }

        public double TimerFrequencyHz => TimerPeriodMs > 0 ? 1000.0 / TimerPeriodMs : 0;

        public bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
            Reschedule();
        }

        public void Stop()
        {
            IsRunning = false;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void ChangeInterval(int timerPeriodMs)
        {
            // While the timer is stopped, this only stores the period. Reschedule keeps the timer
            // halted, and Start applies the stored period.
            TimerPeriodMs = timerPeriodMs;
            Reschedule();
        }

        public void ChangeFrequency(double frequencyHz)
        {
            ChangeInterval(TimerFactory.FrequencyToPeriodMs(frequencyHz));
        }

        public void Dispose()
        {
            IsRunning = false;
            _timer.Dispose();
        }

        private void Reschedule()
        {
            // A zero or negative period stops the timer instead of being passed on. A due time of
            // 0 would make the Timer fire at once.
            if (IsRunning && TimerPeriodMs > 0)
            {
                _timer.Change(TimerPeriodMs, TimerPeriodMs);
            }
            else
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void OnTimerTick(object state)
        {
            // Exchange returns the previous flag, so 1 means a handler is still running on another
            // pool thread. That tick is dropped, not queued. The IsRunning check drops callbacks
            // that were already queued when Stop ran.
            if (!IsRunning || Interlocked.Exchange(ref _tickRunning, 1) == 1)
            {
                return;
            }
            try
            {
                NextTick?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                Interlocked.Exchange(ref _tickRunning, 0);
            }
        }
    }

    public static class TimerFactory
    {
        public static PeriodicThreadTimer CreateTimerWithTickInterval(int intervalMs)
        {
            return new PeriodicThreadTimer(intervalMs);
        }

        public static PeriodicThreadTimer CreateTimerWithRequestedFrequency(double frequencyHz)
        {
            return new PeriodicThreadTimer(FrequencyToPeriodMs(frequencyHz));
        }

        internal static int FrequencyToPeriodMs(double frequencyHz)
        {
            // Example: 30 Hz gives 1000/30 = 33.3, so 33 ms. 3000 Hz gives 0.33, which rounds to 0
            // and is raised to 1 ms, so a positive frequency never yields the stop value 0. Zero
            // or a negative frequency gives 0.
            return frequencyHz > 0 ? Math.Max(1, (int)Math.Round(1000.0 / frequencyHz)) : 0;
        }
    }
}
