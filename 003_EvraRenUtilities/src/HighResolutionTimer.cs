/*
 * Wraps the winmm multimedia timer. Start registers a one-shot or periodic native callback, and
 * Stop kills it. Each native firing raises Tick on the native timer thread, carrying a running
 * tick count and the caller's user data. Start and Stop change the native timer id under a lock,
 * and Dispose or the finalizer kills any timer still registered.
 */
using System;
using System.Runtime.InteropServices;

namespace EvraRen.Utilities {

    /// <summary>
    ///     High resolution timer. As opposed to DispatcherTimer/UI timer, this timer fires Tick event on a native timer thread.
    /// </summary>
    public class HighResolutionTimer : IDisposable {
        /// <summary>
        /// TimeCallbackFunction is 0, so OR-ing it in changes nothing. The resulting event type is
        /// 1 for periodic and 0 for one-shot.
        /// </summary>
        [Flags]
        private enum FuEvent : uint {
            TimeOneshot = 0,      /* program timer for single event */
            TimePeriodic = 1,     /* program for continuous periodic event */
            TimeCallbackFunction = 0x0000 /* callback is function */
        }

        /// <summary>
        /// Held in a field so the delegate handed to native code stays reachable for the object's
        /// lifetime. A delegate created per call could be collected while winmm still calls it.
        /// </summary>
        private readonly TimerCallback _managedCallback;
        private readonly object _lock = new();
        private uint _nativeTimerId;
        private int _tickId;
        private object _userData;
        private bool _disposed;

        public HighResolutionTimer() {
            _managedCallback = TimerCallbackFunction;
            _nativeTimerId = 0;
        }

        #region Native

        [DllImport("Winmm.dll", CharSet = CharSet.Auto)]
        private static extern uint timeSetEvent(uint uDelay, uint uResolution, TimerCallback lpTimeProc, UIntPtr dwUser, uint fuEvent);

        [DllImport("Winmm.dll", CharSet = CharSet.Auto)]
        private static extern uint timeKillEvent(uint uTimerId);

        private delegate void TimerCallback(uint uTimerId, uint uMsg, UIntPtr dwUser, UIntPtr dw1, UIntPtr dw2);
        #endregion

        public void Start(uint ms, bool repeat = true, object userData = null) {
            // Stop the previous timer (if any)
            Stop();

            _userData = userData;
            _tickId = 0;
            var eventType = FuEvent.TimeCallbackFunction | (repeat ? FuEvent.TimePeriodic : 0);
            lock (_lock) {
                // A resolution of 0 asks winmm for its greatest accuracy. A returned id of 0 means
                // registration failed, and Start throws.
                _nativeTimerId = timeSetEvent(ms, 0, _managedCallback, UIntPtr.Zero, (uint)eventType); // register the native callback
                if (_nativeTimerId == 0) {
                    throw new Exception("Failed to create native high-resolution timer.");
                }
            }
        }

        public void Stop() {
            lock (_lock) {
                if (_nativeTimerId != 0) {
                    timeKillEvent(_nativeTimerId); // kill the native timer
                    _nativeTimerId = 0;
                }
            }
        }

        public event HighResolutionTimerEventHandler Tick;

        public delegate void HighResolutionTimerEventHandler(object sender, HighResolutionTimerEventArgs e);

        private void TimerCallbackFunction(uint uTimerId, uint uMsg, UIntPtr dwUser, UIntPtr dw1, UIntPtr dw2) {
            // Post-increment makes the first tick's TickId 0. The counter and the timer id are
            // read here without the lock, on the native timer thread.
            Tick?.Invoke(this, new HighResolutionTimerEventArgs(_nativeTimerId, _tickId++, _userData));
        }

        // Dispose methods

        private void Dispose(bool disposing) {
            if (_disposed) {
                return;
            }

            // On the finalizer path the native timer is killed directly, without taking the lock.
            if (disposing) {
                // Dispose of managed resources
                Stop();
            } else if (_nativeTimerId != 0) {
                // Release the native timer
                timeKillEvent(_nativeTimerId);
                _nativeTimerId = 0;
            }
            _disposed = true;
        }

        public void Dispose() {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        ~HighResolutionTimer() {
            Dispose(disposing: false);
        }
    }

    public class HighResolutionTimerEventArgs : EventArgs {
        public HighResolutionTimerEventArgs(uint nativeTimerId, int tickId, object userData) {
            NativeTimerId = nativeTimerId;
            TickId = tickId;
            UserData = userData;
        }

        public uint NativeTimerId { get; }

        public int TickId { get; }

        public object UserData { get; }
    }
}
