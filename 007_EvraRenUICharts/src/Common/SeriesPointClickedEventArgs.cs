/*
 * Event data carrying the index of the clicked point within its series.
 */
using System;

namespace EvraRen.UI.Charts.Common
{
    public class SeriesPointClickedEventArgs : EventArgs
    {
        public SeriesPointClickedEventArgs(int pointIndex)
        {
            PointIndex = pointIndex;
        }

        public int PointIndex { get; }
    }
}
