/*
 * Event data for per-file download progress, holding two counts: RemoteExampleBrowser sets the
 * total as the queue size when downloading starts, and the downloaded count as that total minus
 * the files still remaining.
 */
using System;

namespace EvraRen.ExampleBrowser
{
    public class DownloadFileFinishedEventArgs:EventArgs
    {
        public int TotalToDownloadFile { get; }
        public int DownloadedFileCount { get; }

        public DownloadFileFinishedEventArgs(int totalFileToDownload, int downloadedFileCount)
        {
            TotalToDownloadFile = totalFileToDownload;
            DownloadedFileCount = downloadedFileCount;
        }
    }
}
