// Stand-in for the IDS uEye .NET SDK (camera devices, not served): the value types that the code reads.
using System;
using System.Drawing;

namespace uEye.Types
{
    public struct Range<T>
    {
        public T Minimum;
        public T Maximum;
        public T Increment;
    }

    public struct ImageInfo
    {
        public long FrameNumber;
        public DateTime TimestampSystem;
        public long TimestampTick;
        public Size ImageSize;
    }

    public struct CameraInformation
    {
        public int DeviceID;
        public bool InUse;
        public string Model;
        public string SerialNumber;
    }
}
