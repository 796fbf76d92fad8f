using System;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    /// <summary>
    /// Raised when a high-speed camera has finished recording: how many frames it holds.
    /// </summary>
    public class FramesExposedEventArgs : EventArgs
    {
        public FramesExposedEventArgs(int recordedFrameCount)
        {
            RecordedFrameCount = recordedFrameCount;
        }

        public int RecordedFrameCount { get; }
    }
}
