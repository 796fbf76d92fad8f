/*
 * Event data raised when the download queue finishes, telling whether it was cancelled.
 */
using System;

namespace EvraRen.ExampleBrowser
{
    public class QueueDownloadedEventArgs : EventArgs
    {
        public bool Cancelled { get; }

        public QueueDownloadedEventArgs(bool cancelled)
        {
            Cancelled = cancelled;
        }
    }
}
