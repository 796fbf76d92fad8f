using System.Collections.Generic;
using OxyPlot;

namespace EvraRen.UI.Charts.Services
{
    /// <summary>
    /// Keeps a per-series point history and the auto-scale limits, so the chart can be rebuilt from
    /// scratch without changing scale.
    /// </summary>
    public class ChartRealtimeService
    {
        private readonly object _lockObject = new object();
        private readonly Dictionary<string, Queue<DataPoint>> _seriesHistories = new Dictionary<string, Queue<DataPoint>>();
        private int _historySize;

        /// <summary>
        /// These limits are stored so Invalidate can reapply them after the chart is cleared.
        /// </summary>
        private double _xAxisMinScale;
        private double _xAxisMaxScale;
        private double _yAxisMinScale;
        private double _yAxisMaxScale;

        public ChartRealtimeService(IDataPointSeriesChart chart)
        {
            Chart = chart;
        }

        public IDataPointSeriesChart Chart { get; }

        public void SetAxisXAutoScale(double min, double max)
        {
            _xAxisMinScale = min;
            _xAxisMaxScale = max;
            Chart.SetAxisXAutoScale(min, max);
        }

        public void SetAxisYAutoScale(double min, double max)
        {
            _yAxisMinScale = min;
            _yAxisMaxScale = max;
            Chart.SetAxisYAutoScale(min, max);
        }

        public void RefreshAxesAutoScale()
        {
            Chart.SetAxisXAutoScale(_xAxisMinScale, _xAxisMaxScale);
            Chart.SetAxisYAutoScale(_yAxisMinScale, _yAxisMaxScale);
        }

        public void AdjustAxisAbsoluteMinMaxToDataRange()
        {
            Chart.AdjustAxisAbsoluteMinMaxToDataRange();
        }

        /// <summary>
        /// Only later pushes use the new size. Queues that already exist are not trimmed.
        /// </summary>
        public void SetHistorySize(int historySize)
        {
            _historySize = historySize;
        }

        public void PushPointToHistory(string seriesName, double x, double y)
        {
            Queue<DataPoint> queue = GetSeriesHistory(seriesName);

            lock (_lockObject) {
                // The limit holds for each series' own queue; an empty queue has nothing to drop.
                if (queue.Count > 0 && queue.Count >= _historySize) {
                    queue.Dequeue();
                }

                queue.Enqueue(new DataPoint(x, y));
            }
        }

        /// <summary>
        /// A new series queue starts with room for the current history size.
        /// </summary>
        private Queue<DataPoint> GetSeriesHistory(string seriesName)
        {
            if (!_seriesHistories.ContainsKey(seriesName)) {
                var queue = new Queue<DataPoint>(_historySize);

                lock (_lockObject) {
                    _seriesHistories.Add(seriesName, queue);
                }

                return queue;
            }

            return _seriesHistories[seriesName];
        }

        public void Clear()
        {
            // The stored axis limits survive a clear and are reused by the next Invalidate.
            _seriesHistories.Clear();
            Chart.Clear();
        }

        /// <summary>
        ///     We cannot invalidate axes when clearing the series data as it will cause the axis to jump to an arbitrary scale
        ///     when the UI controls are not updated.
        ///     When invalidating the axes the scale is set to the predefined scale before refreshing the chart so that the scale
        ///     won't jump during the updating
        ///     phase.
        /// </summary>
        public void Invalidate()
        {
            Chart.Clear(true);
            AddPointsFromHistory();
            RefreshAxesAutoScale();
            Chart.InvalidateChart();
        }

        /// <summary>
        /// Runs under the same lock as pushes, so no queue changes while it is replayed.
        /// </summary>
        private void AddPointsFromHistory()
        {
            lock (_lockObject) {
                foreach (string seriesName in _seriesHistories.Keys) {
                    Queue<DataPoint> queue = _seriesHistories[seriesName];
                    foreach (DataPoint point in queue) {
                        Chart.AddPoint(seriesName, point.X, point.Y);
                    }
                }
            }
        }
    }
}
