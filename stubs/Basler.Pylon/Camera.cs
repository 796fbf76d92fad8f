// Stand-in for Basler's pylon .NET SDK (camera devices, not served): the finder lists no camera, a camera
// object reports that it is not connected, opening fails, and its parameters are not available.
using System;
using System.Collections.Generic;

namespace Basler.Pylon
{
    public enum DeviceAccessibilityInfo
    {
        Unknown,
        Ok,
        Opened,
        OpenedExclusively,
        NotReachable
    }

    public static class CameraInfoKey
    {
        public const string DeviceType = "DeviceType";
        public const string ModelName = "ModelName";
        public const string PortID = "PortID";
        public const string SerialNumber = "SerialNumber";
    }

    public interface ICameraInfo
    {
        string this[string key] { get; }
    }

    public static class CameraFinder
    {
        /// <summary>No camera is connected here, so the list is always empty.</summary>
        public static List<ICameraInfo> Enumerate() => new List<ICameraInfo>();

        /// <summary>
        /// Returns NotReachable for any camera info; pylon reports the device's actual
        /// accessibility.
        /// </summary>
        public static DeviceAccessibilityInfo GetDeviceAccessibilityInfo(ICameraInfo cameraInfo) => DeviceAccessibilityInfo.NotReachable;
    }

    public static class Configuration
    {
        /// <summary>
        /// Empty here; in pylon this handler, attached to CameraOpened, configures the camera for
        /// continuous acquisition.
        /// </summary>
        public static void AcquireContinuous(object sender, EventArgs e)
        {
        }
    }

    public class Camera : IDisposable
    {
        public Camera(ICameraInfo cameraInfo)
        {
            CameraInfo = cameraInfo ?? throw new ArgumentNullException(nameof(cameraInfo));
        }

        public ICameraInfo CameraInfo { get; }

        public bool IsConnected => false;

        public bool IsOpen => false;

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        public StreamGrabber StreamGrabber { get; } = new StreamGrabber();

        public event EventHandler<EventArgs> CameraOpened;

        /// <summary>
        /// Always throws, so CameraOpened is never raised; pylon opens the device and then raises
        /// it.
        /// </summary>
        public Camera Open()
        {
            throw new InvalidOperationException("No device is available or no device contains the provided device info properties.");
        }

        public void Close()
        {
        }

        public Version GetSfncVersion() => throw new InvalidOperationException("The camera is not open.");

        public void ExecuteSoftwareTrigger() => throw new InvalidOperationException("The camera is not open.");

        public void Dispose()
        {
        }
    }

    public enum GrabStrategy
    {
        OneByOne,
        LatestImages
    }

    public enum GrabLoop
    {
        ProvidedByUser,
        ProvidedByStreamGrabber
    }

    public enum GrabStopReason
    {
        UserRequest,
        CameraDeviceRemoved,
        ExceptionThrown
    }

    public class StreamGrabber
    {
        public event EventHandler<ImageGrabbedEventArgs> ImageGrabbed;

        public event EventHandler<GrabStopEventArgs> GrabStopped;

        public void Start(GrabStrategy strategy, GrabLoop grabLoop) => throw new InvalidOperationException("The camera is not open.");

        public void Stop()
        {
        }
    }

    public class ImageGrabbedEventArgs : EventArgs
    {
        public IGrabResult GrabResult { get; }
    }

    public class GrabStopEventArgs : EventArgs
    {
        public GrabStopReason Reason { get; }

        public string ErrorMessage { get; }
    }

    public interface IGrabResult
    {
        bool GrabSucceeded { get; }
        int Width { get; }
        int Height { get; }
        object PixelData { get; }
        int ErrorCode { get; }
        string ErrorDescription { get; }
        ChunkDataCollection ChunkData { get; }
    }

    public class ChunkDataCollection
    {
        public IntegerParameter this[IntegerName name] => new IntegerParameter();
    }
}
