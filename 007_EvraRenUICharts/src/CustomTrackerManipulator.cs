/*
 * Debounces the tracker: each mouse move saves the event and restarts a WinForms timer. Only after
 * the pointer rests for the delay does the tick run the base tracker update, using that last
 * event, under the plot model's lock on the UI thread. A jump of more than 10 pixels between moves
 * hides the current tracker at once. SetEnabled(false) stops the timer and hides the tracker, and
 * Dispose unhooks and releases the timer.
 */
using System;
using System.Windows.Forms;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.WindowsForms;

namespace EvraRen.UI.Charts
{
    internal class CustomTrackerManipulator : TrackerManipulator, IDisposable
    {
        private readonly PlotView _plotView;
        private readonly Timer _timer;
        private bool _enabled;
        private OxyMouseEventArgs _lastMouseEventArgs = new OxyMouseEventArgs();

        internal CustomTrackerManipulator(PlotView view, int delayMs)
            : base(view)
        {
            // The tracker may switch series, snaps to the nearest real data point and ignores
            // points interpolated between them.
            LockToInitialSeries = false;
            Snap = true;
            PointsOnly = true;
            _plotView = view;
            _enabled = true;
            _timer = new Timer { Interval = delayMs };
            _timer.Tick += Timer_Tick;
        }

        public void SetEnabled(bool value)
        {
            _enabled = value;
            if (!_enabled)
            {
                _timer.Stop();
                _plotView.HideTracker();
            }
        }

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Tick -= Timer_Tick;
                _timer.Dispose();
            }
        }

        public override void Delta(OxyMouseEventArgs e)
        {
            // Compared with the previous move event, not with where the tracker was shown.
            if (_lastMouseEventArgs.Position.DistanceTo(e.Position) > 10)
            {
                InvokeIfRequired(_plotView, () => { _plotView.HideTracker(); });
            }

            _lastMouseEventArgs = e;

            if (_enabled)
            {
                // Stop then Start restarts the countdown, so a tick comes only after delayMs
                // without movement.
                _timer.Stop();
                _timer.Enabled = true;
                _timer.Start();
            }
        }

        /// <summary>
        /// Empty override, so the base completion step never runs.
        /// </summary>
        public override void Completed(OxyMouseEventArgs e)
        {
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Disabled first, so each pause produces only one tracker update.
            _timer.Enabled = false;
            InvokeIfRequired(_plotView, () =>
            {
                // Holds the model's lock so the tracker reads the model while it is not being
                // changed under the same lock.
                lock (_plotView.Model.SyncRoot)
                {
                    base.Delta(_lastMouseEventArgs);
                }
            });
        }

        private static void InvokeIfRequired(PlotView plotView, Action method)
        {
            if (plotView.InvokeRequired)
            {
                plotView.Invoke(method);
                return;
            }

            method();
        }
    }
}
