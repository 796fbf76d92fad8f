// Stand-in for Micro-Epsilon's IPC2 wrapper of the thermoIMAGER imager server (thermal camera devices, not
// served): no imager server runs here, so Init fails with a non-zero status and every query answers 0.
using System;
using System.Runtime.InteropServices;

namespace EvraRen.Domain.Cameras.MicroEpsilonUtils
{
    public class IPC2
    {
        public delegate int delOnInitCompleted();
        public delegate int delOnFrameInit(int frameWidth, int frameHeight, int frameDepth);
        public delegate int delOnNewFrameEx2(IntPtr data, IntPtr metadata);
        public delegate int delOnServerStopped(int reason);

        /// <summary>The status that every call answers: the imager server is not running.</summary>
        private const int ServerNotRunning = -1;

        [StructLayout(LayoutKind.Sequential)]
        public struct FrameMetadata2
        {
            public uint Counter;
            public long Timestamp;
        }

        public IPC2(int instanceCount)
        {
        }

        public delOnInitCompleted OnInitCompleted;
        public delOnFrameInit OnFrameIRInit;
        public delOnNewFrameEx2 OnNewFrameIREx2;
        public delOnServerStopped OnServerStopped;

        public static int Init(ushort index) => ServerNotRunning;
        public static int Run(ushort index) => ServerNotRunning;
        public static int Release(ushort index) => ServerNotRunning;

        public static int SetCallback_OnInitCompleted(ushort index, delOnInitCompleted callback) => ServerNotRunning;
        public static int SetCallback_OnFrameInit(ushort index, delOnFrameInit callback) => ServerNotRunning;
        public static int SetCallback_OnNewFrameEx2(ushort index, delOnNewFrameEx2 callback) => ServerNotRunning;
        public static int SetCallback_OnServerStopped(ushort index, delOnServerStopped callback) => ServerNotRunning;

        public static uint GetSerialNumber(ushort index) => 0;
        public static int GetIPCMode(ushort index) => 0;
        public static int SetIPCMode(ushort index, int mode) => ServerNotRunning;

        public static bool GetMainWindowEmbedded(ushort index) => false;
        public static int SetMainWindowEmbedded(ushort index, bool embedded) => ServerNotRunning;
        public static ushort GetMainWindowWidth(ushort index) => 0;
        public static ushort GetMainWindowHeight(ushort index) => 0;
        public static int SetMainWindowWidth(ushort index, ushort width) => ServerNotRunning;
        public static int SetMainWindowHeight(ushort index, ushort height) => ServerNotRunning;

        public static uint GetTempRangeIndex(ushort index) => 0;
        public static float GetTempMinRange(ushort index, uint rangeIndex) => 0;
        public static float GetTempMaxRange(ushort index, uint rangeIndex) => 0;
        public static ushort GetTempRangeDecimal(ushort index, bool clientwishsvalue) => 0;

        public static float GetFixedEmissivity(ushort index) => 0;
        public static float SetFixedEmissivity(ushort index, float value) => 0;
        public static float GetFixedTempAmbient(ushort index) => 0;
        public static float SetFixedTempAmbient(ushort index, float value) => 0;
        public static float GetFixedTransmissivity(ushort index) => 0;
        public static float SetFixedTransmissivity(ushort index, float value) => 0;

        public static int GetFrameConfig(ushort index, out int width, out int height, out int depth)
        {
            width = height = depth = 0;
            return ServerNotRunning;
        }
    }
}
