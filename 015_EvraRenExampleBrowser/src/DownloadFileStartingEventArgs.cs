/*
 * Event data naming the file whose download is about to begin; the name is fixed at construction.
 */
using System;

namespace EvraRen.ExampleBrowser
{
    public class DownloadFileStartingEventArgs : EventArgs
    {
        public string FileName { get; }

        public DownloadFileStartingEventArgs(string fileName)
        {
            FileName = fileName;
        }
    }
}
