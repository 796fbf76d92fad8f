// Stand-in for the FLIR (Point Grey) Spinnaker .NET SDK (camera devices, not served): the system lists no
// camera; the camera, image and event types are those that the code uses.
using System;
using System.Collections.Generic;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    public sealed class ManagedSystem : IDisposable
    {
        /// <summary>No camera is connected here, so the list is always empty.</summary>
        public List<IManagedCamera> GetCameras() => new List<IManagedCamera>();

        /// <summary>
        /// Dispose frees nothing in this stub, whereas the SDK's system instance is released on
        /// Dispose once its cameras are no longer in use.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public interface ITransportLayerDevice
    {
        StringNode DeviceModelName { get; }
        StringNode DeviceSerialNumber { get; }
    }

    public interface IManagedCamera : IDisposable
    {
        ITransportLayerDevice TLDevice { get; }

        IFloat AcquisitionFrameRate { get; }
        IFloat ExposureTime { get; }
        IFloat Gain { get; }

        IInteger Height { get; }
        IInteger HeightMax { get; }
        IInteger OffsetX { get; }
        IInteger OffsetY { get; }
        IInteger Width { get; }
        IInteger WidthMax { get; }

        IBool AcquisitionFrameRateEnable { get; }
        IBool ChunkEnable { get; }
        IBool ChunkModeActive { get; }
        IBool LineInverter { get; }
        IBool V3_3Enable { get; }

        IEnum AcquisitionMode { get; }
        IEnum ChunkSelector { get; }
        IEnum ExposureAuto { get; }
        IEnum ExposureMode { get; }
        IEnum GainAuto { get; }
        IEnum LineMode { get; }
        IEnum LineSelector { get; }
        IEnum LineSource { get; }
        IEnum PixelFormat { get; }
        IEnum TriggerActivation { get; }
        IEnum TriggerMode { get; }
        IEnum TriggerOverlap { get; }
        IEnum TriggerSelector { get; }
        IEnum TriggerSource { get; }

        void Init();
        void DeInit();
        bool IsInitialized();
        INodeMap GetNodeMap();
        void BeginAcquisition();
        void EndAcquisition();
        void RegisterEventHandler(ManagedImageEventHandler handler);
        void UnregisterEventHandler(ManagedImageEventHandler handler);
    }

    public interface IManagedImage
    {
        uint Width { get; }
        uint Height { get; }
        IntPtr DataPtr { get; }
    }

    public enum ImageStatus
    {
        IMAGE_NO_ERROR = 0,
        CHUNK_DATA_INVALID = 9
    }

    public enum ColorProcessingAlgorithm
    {
        NEAREST_NEIGHBOR = 1,
        HQ_LINEAR = 5
    }

    /// <summary>An image; only a connected camera delivers one, so an image made here holds no data.</summary>
    public class ManagedImage : IManagedImage, IDisposable
    {
        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public IntPtr DataPtr { get; private set; }
        public ulong TimeStamp { get; private set; }
        public bool IsIncomplete { get; private set; }
        public ImageStatus ImageStatus { get; private set; }

        public void ConvertToBitmapSource(PixelFormatEnums pixelFormat, ManagedImage destination, ColorProcessingAlgorithm algorithm)
        {
            throw new InvalidOperationException("The image holds no data: no camera is connected.");
        }

        /// <summary>
        /// Release does nothing in this stub, whereas the SDK's Release hands an acquired image's
        /// buffer back to the camera's buffer pool.
        /// </summary>
        public void Release()
        {
        }

        public void Dispose()
        {
        }
    }

    public abstract class ManagedImageEventHandler
    {
        protected abstract void OnImageEvent(ManagedImage image);
    }

    public enum AcquisitionModeEnums { Continuous, SingleFrame, MultiFrame }
    public enum ChunkSelectorEnums { Image, FrameID, Timestamp }
    public enum ExposureAutoEnums { Off, Once, Continuous }
    public enum ExposureModeEnums { Timed, TriggerWidth }
    public enum GainAutoEnums { Off, Once, Continuous }
    public enum LineModeEnums { Input, Output }
    public enum LineSelectorEnums { Line0, Line1, Line2, Line3 }
    public enum LineSourceEnums { Off, ExposureActive }
    /// <summary>
    /// Only Mono8 and Mono16 are declared in this stub; the SDK's pixel format enumeration lists
    /// many more formats.
    /// </summary>
    public enum PixelFormatEnums { Mono8, Mono16 }
    public enum TriggerActivationEnums { RisingEdge, FallingEdge }
    public enum TriggerModeEnums { Off, On }
    public enum TriggerOverlapEnums { Off, ReadOut }
    public enum TriggerSelectorEnums { FrameStart, AcquisitionStart }
    public enum TriggerSourceEnums { Software, Line0, Line1, Line2, Line3 }
}
