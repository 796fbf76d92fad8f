/*
 * Defines event arguments for scene notifications: data being cleared, with a flag for whether
 * frames were cleared too; a list of frames at an index; and frames added at an index, with flags
 * for a finished batch and for live input.
 */
using System;
using System.Collections.Generic;
using EvraRen.Domain.Cameras;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository
{
    public class DataClearingEventArgs : EventArgs
    {
        public DataClearingEventArgs(bool framesClearedToo)
        {
            FramesClearedToo = framesClearedToo;
        }

        public bool FramesClearedToo { get; }
    }

    public class FramesEventArgs : EventArgs
    {
        /// <summary>
        /// Frames are held in CountedRef wrappers, and the list is kept as passed in, not copied.
        /// </summary>
        public FramesEventArgs(int index, IReadOnlyList<CountedRef<CameraFrameData>> frames)
        {
            Index = index;
            Frames = frames;
        }

        public int Index { get; }

        public IReadOnlyList<CountedRef<CameraFrameData>> Frames { get; }
    }

    public class FramesAddedEventArgs : EventArgs
    {
        public FramesAddedEventArgs(int index, bool batchFinished, bool isLive)
        {
            Index = index;
            BatchFinished = batchFinished;
            IsLive = isLive;
        }

        public int Index { get; }

        public bool BatchFinished { get; }

        public bool IsLive { get; }
    }
}
