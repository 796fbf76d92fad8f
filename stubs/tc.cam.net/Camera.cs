// Stand-in for FLIR's thermal camera .NET SDK (camera devices, not served): the camera list is empty and a
// camera never connects, so every controller call reports failure.
using System;

namespace tc.net
{
    public enum Unit
    {
        Raw,
        KelvinCentiDegree
    }

    public enum TempType
    {
        Target
    }
}

namespace tc.cam.net
{
    public class CameraInfo
    {
        public string Name { get; set; }
    }

    public enum SequencingMode
    {
        Off,
        On
    }

    public struct FrameTime
    {
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
        public int Millisecond;
        public int Microsecond;
    }

    public struct FrameInfo
    {
        public uint frame;
        public FrameTime time;
    }

    public class Camera : IDisposable
    {
        /// <summary>No camera is connected here, so the list is always empty.</summary>
        public static CameraInfo[] GetCameras() => new CameraInfo[0];

        public CameraInfo CameraInfo { get; set; }

        public Controller Controller { get; } = new Controller();

        public Array Adjusted => null;

        public Array Final => null;

        public event Action FrameSizeChanged;

        public bool Connect() => false;

        public void Disconnect()
        {
        }

        public bool IsConnected() => false;

        public bool ShowController(IntPtr parent) => false;

        public bool IsControllerVisible() => false;

        public void HideController()
        {
        }

        public bool SetUnit(tc.net.Unit unit, tc.net.TempType tempType) => false;

        public bool GetImageSize(ref ushort width, ref ushort height) => false;

        public void StartAcquire()
        {
        }

        public void EndAcquire()
        {
        }

        public bool GrabFrame() => false;

        public FrameInfo GetFrameInfo(int index) => default(FrameInfo);

        public void Dispose()
        {
        }
    }

    /// <summary>The controller of a camera that is not connected: every call fails.</summary>
    public class Controller
    {
        public string UniqueIdentity => string.Empty;

        public bool GetIntegrationTime(int preset, out double time)
        {
            time = 0;
            return false;
        }

        public bool GetMinIntegrationTime(out double time)
        {
            time = 0;
            return false;
        }

        public bool GetMaxIntegrationTime(out double time)
        {
            time = 0;
            return false;
        }

        public bool SetIntegrationTime(int preset, double time) => false;

        public bool GetCanSetIntegrationTime(ref bool canSet) => false;

        public bool GetFrameRate(int preset, out double rate)
        {
            rate = 0;
            return false;
        }

        public bool GetMinFrameRate(out double rate)
        {
            rate = 0;
            return false;
        }

        public bool GetMaxFrameRate(int preset, out double rate)
        {
            rate = 0;
            return false;
        }

        public bool SetFrameRate(int preset, double rate) => false;

        public bool GetWindow(out ushort x, out ushort y, out ushort width, out ushort height)
        {
            x = y = width = height = 0;
            return false;
        }

        public bool SetWindow(ushort x, ushort y, ushort width, ushort height) => false;

        public bool GetWindowLimits(ref ushort minWidth, ref ushort maxWidth, ref ushort minHeight, ref ushort maxHeight, ref ushort xIncrement, ref ushort yIncrement) => false;

        public bool SetVideoPreset(int preset) => false;

        public bool SetNumAvailablePresets(int count) => false;

        public bool SetActivePreset(int preset) => false;

        public bool SetSequencingMode(SequencingMode mode) => false;

        public bool GetFactoryCalibrationRange(int preset, ref float minTemp, ref float maxTemp) => false;

        public bool GetFactoryCalibrationRangeForIntTime(int preset, float integrationTime, out float minTemp, out float maxTemp)
        {
            minTemp = maxTemp = 0;
            return false;
        }
    }
}

namespace tc.cam.platinum.net
{
    public class PlatinumController : tc.cam.net.Controller
    {
        public bool GetSerialNumber(ref string serialNumber) => false;

        public bool GetCameraName(ref string name) => false;

        public bool GetPresetNucName(int preset, out string name)
        {
            name = null;
            return false;
        }

        public bool GetNucId(string name, out uint id)
        {
            id = 0;
            return false;
        }

        public bool GetNucCalibRange(uint nucId, ref uint integrationTime, ref uint frameRate, ref uint temperatureIndex, ref float minTemp, ref float maxTemp) => false;
    }
}
