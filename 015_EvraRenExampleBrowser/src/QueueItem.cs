/*
 * Holder for one queued download: source URL, local target path and creation time.
 */
using System;

namespace EvraRen.ExampleBrowser
{
    internal class QueueItem
    {
        public string FileUrl;
        public string LocalFilePath;
        public DateTime CreationTime;
    }
}
