// Stand-in for FLIR's Atlas .NET SDK (thermal camera devices, not served): the scanner finds no camera, a
// camera never connects, and the remote control of a camera that is not connected refuses every call.
using System;
using System.Collections.Generic;
using System.Drawing;
using Flir.Atlas.Live.Discovery;

namespace Flir.Atlas.Image
{
    public abstract class ImageBase
    {
        public abstract int Width { get; }
        public abstract int Height { get; }
        public abstract Bitmap Image { get; }

        public abstract void EnterLock();
        public abstract void ExitLock();
    }
}

namespace Flir.Atlas.Live
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting
    }

    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        public ConnectionStatus Status { get; }
    }
}

namespace Flir.Atlas.Live.ImageSource
{
    public enum ImageFormat
    {
        FlirFileFormat,
        Argb
    }
}

namespace Flir.Atlas.Live.Discovery
{
    public enum Interface
    {
        Gigabit,
        Network,
        Usb,
        Emulator
    }

    public class DeviceIdentifier
    {
        public string Name { get; }
        public string DeviceId { get; }
        public Interface Interface { get; }
    }

    public class CameraDeviceInfo
    {
        public string Name { get; }
        public List<Flir.Atlas.Live.ImageSource.ImageFormat> StreamingFormats { get; } = new List<Flir.Atlas.Live.ImageSource.ImageFormat>();
        public Flir.Atlas.Live.ImageSource.ImageFormat SelectedStreamingFormat { get; set; }
    }

    public static class ThermalCameraScanner
    {
        /// <summary>No camera is connected here, so nothing is ever found.</summary>
        public static List<DeviceIdentifier> Scan() => new List<DeviceIdentifier>();

        /// <summary>
        /// Resolve always throws in this stub, whatever identifier it gets; the SDK resolves a
        /// found device into its camera info instead.
        /// </summary>
        public static CameraDeviceInfo Resolve(DeviceIdentifier device) => throw new InvalidOperationException("The camera " + device?.Name + " is not reachable.");
    }
}

namespace Flir.Atlas.Live.Device
{
    public class DeviceErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; }
    }

    public class ImageReceivedEventArgs : EventArgs
    {
    }

    public class RemoteControl
    {
        private static InvalidOperationException NotConnected() => new InvalidOperationException("The camera is not connected.");

        public double GetDoubleValue(string name) => throw NotConnected();

        public bool GetBoolValue(string name) => throw NotConnected();

        public void SetValue(string name, double value) => throw NotConnected();

        public void SetValue(string name, bool value) => throw NotConnected();

        public void SetValue(string name, string value, bool verify) => throw NotConnected();
    }

    public abstract class Camera : IDisposable
    {
        /// <summary>
        /// Fixed at false in this stub, even though Connect below never succeeds; the SDK's camera
        /// reports its live connection state here.
        /// </summary>
        public bool IsConnected => false;

        public double Fps => 0;

        public RemoteControl RemoteControl { get; } = new RemoteControl();

        public event EventHandler<DeviceErrorEventArgs> DeviceError;
        public event EventHandler<Flir.Atlas.Live.ConnectionStatusChangedEventArgs> ConnectionStatusChanged;
        public event EventHandler<ImageReceivedEventArgs> ImageReceived;
        public event EventHandler ImageInitialized;

        /// <summary>
        /// Connect always throws in this stub, so none of the events above is raised and GetImage
        /// gives null; the SDK connects to the device and then raises them as status changes and
        /// frames arrive.
        /// </summary>
        public void Connect(CameraDeviceInfo device) => throw new InvalidOperationException("The camera " + device?.Name + " is not reachable.");

        public void Disconnect()
        {
        }

        public string[] EnumerateFrameRates() => new string[0];

        public Flir.Atlas.Image.ImageBase GetImage() => null;

        public void Dispose()
        {
        }
    }

    public class ThermalCamera : Camera
    {
    }
}
