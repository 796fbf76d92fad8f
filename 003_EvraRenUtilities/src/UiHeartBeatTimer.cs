using System;
using System.Windows.Forms;

namespace EvraRen.Utilities {
    /// <summary>
    /// Tick is raised through the Windows Forms message loop on the owning UI thread. The explicit
    /// interface members forward to the inherited Timer members.
    /// </summary>
    public class UiHeartBeatTimer : Timer, IHeartBeatTimer {
        public int AccuracyMs => 55; // docs, Interval: "Identify the interval value to elapse before raising the Tick event. The value is specified in milliseconds, and is an integer value greater than zero. The actual interval may differ by as much as 55 milliseconds."

        public int IntervalMs {
            get => Interval;
            set => Interval = value;
        }

        /// <summary>
        /// Starts the <see cref="T:System.Windows.Forms.Timer"/>.
        /// </summary>
        void IHeartBeatTimer.Start() {
            Start();
        }

        /// <summary>
        /// Stops the <see cref="T:System.Windows.Forms.Timer"/>.
        /// </summary>
        void IHeartBeatTimer.Stop() {
            Stop();
        }

        /// <summary>
        /// Occurs after every specified time interval.
        /// </summary>
        event EventHandler IHeartBeatTimer.Tick {
            add => Tick += value;
            remove => Tick -= value;
        }
    }
}
