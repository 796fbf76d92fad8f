// Stand-in for the Phantom camera SDK's .NET wrapper PhSharp (camera devices, not served): the result code,
// the structures and the codes that the code passes to PhCon, PhFile and PhInt.
using System.Runtime.InteropServices;

namespace PhSharp
{
    /// <summary>Result of an SDK call: zero or more is success, a negative value an error.</summary>
    public enum HRESULT
    {
        ERR_Ok = 0,
        ERR_NoCamera = -1,
        ERR_InvalidCine = -2
    }

    public enum SyncMode : uint
    {
        SYNC_INTERNAL = 0,
        SYNC_EXTERNAL = 1
    }

    public enum CineInfo
    {
        GCI_FIRSTIMAGENO = 1,
        GCI_TOTALIMAGECOUNT = 2,
        GCI_MAXIMGSIZE = 3
    }

    public enum UseCase
    {
        UC_VIEW = 1
    }

    public enum IMG_PROC : uint
    {
        REDUCE16TO8 = 1
    }

    /// <summary>The header of an image (a Windows BITMAPINFOHEADER).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IH
    {
        public uint biSize;
        public int biWidth;
        public int biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AcquiParams
    {
        public uint ImWidth;
        public uint ImHeight;
        public uint ImCount;
        public uint PTFrames;
        public double dFrameRate;
        public uint Exposure;
        public uint CamGain;
        public SyncMode SyncImaging;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CameraOptions
    {
        public uint RAMBitDepth;
        [MarshalAs(UnmanagedType.Bool)]
        public bool RisingEdge;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Cinestatus
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool Stored;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct REDUCE16TO8PARAMS
    {
        public float fGain16_8;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Improcoptions
    {
        public uint Options;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Setup
    {
        public uint Options;
    }
}
