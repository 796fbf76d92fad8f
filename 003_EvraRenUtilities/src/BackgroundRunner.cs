/*
 * Runs a subclass-supplied job on one dedicated worker thread that is created in the constructor
 * and waits on a monitor until asked to start or exit. StartAsync sets a start flag and pulses the
 * monitor. ThreadLoop then wakes, marks the task as running, optionally asks Windows to keep the
 * system awake, calls DoRunnerJob, restores the previous execution state and raises TaskFinished.
 * InterruptJob sets a flag for the job to poll, and can abort and replace the worker if the job
 * keeps running for about a second. Dispose wakes the loop with the exit flag and joins the
 * thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Utilities{

    /// <summary>
    /// Carries one progress report: the completed percentage truncated to a whole number, and the
    /// estimated seconds still left.
    /// </summary>
    public class IdentifiedProgressEventArgs : EventArgs {
        public IdentifiedProgressEventArgs(int percentageCompleted, int remainingTimeSeconds) {
            PercentageCompleted = percentageCompleted;
            RemainingTimeSeconds = remainingTimeSeconds;
        }

        public int PercentageCompleted { get; }
        public int RemainingTimeSeconds { get; }
    }

    public abstract class BackgroundRunner : IDisposable {
        public event EventHandler<IdentifiedProgressEventArgs> IdentifiedProgressChanged;
        public event EventHandler TaskFinished;
        /// <summary>
        /// InterruptJob polls IsTaskRunning every 10 ms for up to 1000 ms, which is about 100
        /// checks before it stops waiting.
        /// </summary>
        private const int WaitTimeoutMs = 1000;
        private const int WaitIncrementMs = 10;
        private readonly bool _requiresSystemWorkingState;
        private Thread _thread;
        private volatile bool _exitRequested;
        /// <summary>
        /// Set by InterruptJob and cleared when a job ends; DoRunnerJob implementations read it to
        /// stop early, because nothing else here halts a running job.
        /// </summary>
        protected volatile bool InterruptRequested;
        private volatile bool _startRequested;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Holds the execution state that SetThreadExecutionState returned, so it can be written
        /// back after the job.
        /// </summary>
        private uint _idleExecutionState;
        /// <summary>
        /// Starts true so that the first StartAsync is accepted; it is false only from the worker
        /// picking up a start request until the job returns.
        /// </summary>
        private volatile bool _taskFinished = true;

        protected BackgroundRunner(string runnerDescription, bool requiresSystemWorkingState) {
            _thread = new Thread(ThreadLoop) {
                Name = "BackgroundRunner: " + runnerDescription
            };
            _thread.Start();
            _requiresSystemWorkingState = requiresSystemWorkingState;
        }

        public bool IsTaskRunning => !_taskFinished;

        protected abstract void DoRunnerJob();

        public virtual void Dispose() {
            // A thread cannot join itself without waiting forever, so Dispose is refused on the
            // worker.
            if (Thread.CurrentThread.ManagedThreadId == _thread.ManagedThreadId) {
                throw new InvalidOperationException("Dispose cannot be called from the worker thread.");
            }

            // The flag is set under the same lock that the loop waits on, so the pulse cannot slip
            // in between the loop's check and its Wait.
            lock (this) {
                _exitRequested = true;
                Monitor.Pulse(this);
            }

            // The loop checks the exit flag only between jobs, so a running job delays this Join
            // until the job finishes.
            _thread.Join();
        }

        protected void StartAsync() {
            lock (this) {
                if (!_taskFinished) {
                    throw new NotSupportedException("Cannot start another job as the previous one has not finished.");
                }

                // Progress estimates measure from this point, so the stopwatch restarts before the
                // worker can begin.
                _stopwatch.Restart();
                _startRequested = true;
                Monitor.Pulse(this);
            }
        }

        protected void InterruptJob(bool waitToFinish) {
            InterruptRequested = true;

            if (!waitToFinish) {
                return;
            }

            // With a job that ignores the flag, this sleeps 100 times for 10 ms before falling
            // through.
            for (var i = 0; IsTaskRunning && (i < WaitTimeoutMs); i += WaitIncrementMs) {
                Thread.Sleep(WaitIncrementMs);
            }

            if (IsTaskRunning) {
                // The job overran the wait. The worker is aborted and joined, and the flags are
                // reset here because the loop never reached its own reset. A fresh worker with the
                // old name is started, so later StartAsync calls still have a thread to wake.
                _thread.Abort();
                _thread.Join();
                _taskFinished = true;
                InterruptRequested = false;

                _thread = new Thread(ThreadLoop) {
                    Name = _thread.Name
                };
                _thread.Start();
            }
        }

        private void ThreadLoop() {
            while (true) {
                lock (this) {
                    // The loop keeps waiting while nothing is pending; if an exit and a start are
                    // pending together, the exit wins.
                    while (!(_startRequested || _exitRequested)) {
                        Monitor.Wait(this);
                    }

                    if (_exitRequested) {
                        break;
                    }

                    _startRequested = false;
                    // The flag is cleared inside the lock, so StartAsync sees the job as running
                    // from this point on.
                    _taskFinished = false;
                }

                if (_requiresSystemWorkingState) {
                    // ES_SYSTEM_REQUIRED together with ES_CONTINUOUS keeps the system from
                    // sleeping until the state is reset; the call returns the prior state, and
                    // zero means it failed.
                    _idleExecutionState = NativeMethods.SetThreadExecutionState(NativeMethods.EsSystemRequired | NativeMethods.EsContinuous);
                    if (_idleExecutionState == 0) {
                        throw new InvalidOperationException("SetThreadExecutionState failed!");
                    }
                }

                DoRunnerJob();

                // Restores the saved state. Exceptions from this call or from DoRunnerJob are not
                // caught in this loop.
                if (_requiresSystemWorkingState && (NativeMethods.SetThreadExecutionState(_idleExecutionState) == 0)) {
                    throw new InvalidOperationException("SetThreadExecutionState failed!");
                }

                // Flags are reset before TaskFinished is raised, so a handler can call StartAsync
                // and the loop picks up the new job next.
                _taskFinished = true;
                InterruptRequested = false;
                OnTaskFinished();
            }
        }

        protected virtual void OnTaskFinished() {
            TaskFinished?.Invoke(this, EventArgs.Empty);
        }

        protected void ReportIdentifiedProgress(double percentageCompleted) {
            // The remaining time is derived from the stopwatch's elapsed time and the given
            // percentage; the percentage is then truncated, so 42.9 is reported as 42.
            var remainingTimeSeconds = _stopwatch.GetRemainingTimeSeconds(percentageCompleted);
            IdentifiedProgressChanged?.Invoke(this, new IdentifiedProgressEventArgs((int) percentageCompleted, remainingTimeSeconds));
        }
    }
}
