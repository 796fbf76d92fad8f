// Stand-in for the IDS uEye .NET SDK (camera devices, not served): the camera list is empty, and a camera
// object that was never initialised answers every call with NO_SUCCESS (Init included: no camera is connected).
using System;
using System.Drawing;
using uEye.Defines;
using uEye.Defines.IO;
using uEye.Types;

namespace uEye
{
    public static class Info
    {
        public static class Camera
        {
            public static Status GetCameraList(out CameraInformation[] cameraList)
            {
                cameraList = new CameraInformation[0];
                return Status.SUCCESS;
            }
        }
    }

    public class Camera
    {
        internal const Status NotInitialised = Status.NO_SUCCESS;

        /// <summary>
        /// This stub never raises the event, whereas the SDK raises it each time a frame has been
        /// captured into camera memory.
        /// </summary>
        public event EventHandler EventFrame;

        /// <summary>
        /// This is always false in this stub, whereas the SDK's camera reports true once Init has
        /// opened a device.
        /// </summary>
        public bool IsOpened => false;

        public Status Init(int cameraId) => NotInitialised;

        public Status Exit() => NotInitialised;

        public AcquisitionFeature Acquisition { get; } = new AcquisitionFeature();
        public AutoFeaturesSet AutoFeatures { get; } = new AutoFeaturesSet();
        public DeviceFeature Device { get; } = new DeviceFeature();
        public GainFeature Gain { get; } = new GainFeature();
        public InformationFeature Information { get; } = new InformationFeature();
        public IOFeature IO { get; } = new IOFeature();
        public MemoryFeature Memory { get; } = new MemoryFeature();
        public PixelFormatFeature PixelFormat { get; } = new PixelFormatFeature();
        public SizeFeature Size { get; } = new SizeFeature();
        public TimingFeature Timing { get; } = new TimingFeature();
        public TriggerFeature Trigger { get; } = new TriggerFeature();
    }

    public class AcquisitionFeature
    {
        public Status Capture() => Camera.NotInitialised;
        public Status Stop() => Camera.NotInitialised;
    }

    public class AutoFeaturesSet
    {
        public AutoFeatureSoftwareSet Software { get; } = new AutoFeatureSoftwareSet();
    }

    public class AutoFeatureSoftwareSet
    {
        public AutoFeature Framerate { get; } = new AutoFeature();
        public AutoFeature Gain { get; } = new AutoFeature();
        public AutoFeature Shutter { get; } = new AutoFeature();
    }

    public class AutoFeature
    {
        /// <summary>
        /// This is always false in this stub, whereas the SDK reports whether the connected camera
        /// supports this software auto feature.
        /// </summary>
        public bool Supported => false;
        public Status SetEnable(bool enable) => Camera.NotInitialised;
    }

    public class DeviceFeature
    {
        public DeviceFeatureSet Feature { get; } = new DeviceFeatureSet();
    }

    public class DeviceFeatureSet
    {
        public TemperatureFeature Temperature { get; } = new TemperatureFeature();
    }

    public class TemperatureFeature
    {
        public TemperatureStatusFeature Status { get; } = new TemperatureStatusFeature();
    }

    public class TemperatureStatusFeature
    {
        public bool Supported => false;

        public Status Get(out TemperatureStatus status)
        {
            status = TemperatureStatus.Normal;
            return Camera.NotInitialised;
        }
    }

    public class GainFeature
    {
        public GainHardwareFeature Hardware { get; } = new GainHardwareFeature();
    }

    public class GainHardwareFeature
    {
        public GainHardwareScaledFeature Scaled { get; } = new GainHardwareScaledFeature();

        public Status GetSupported(out bool master, out bool red, out bool green, out bool blue)
        {
            master = red = green = blue = false;
            return Camera.NotInitialised;
        }
    }

    public class GainHardwareScaledFeature
    {
        public Status GetMaster(out int master)
        {
            master = 0;
            return Camera.NotInitialised;
        }

        public Status SetMaster(int master) => Camera.NotInitialised;
    }

    public class InformationFeature
    {
        public Status GetImageInfo(int memoryId, out ImageInfo imageInfo)
        {
            imageInfo = default(ImageInfo);
            return Camera.NotInitialised;
        }
    }

    public class IOFeature
    {
        public GpioFeature Gpio { get; } = new GpioFeature();
        public PwmFeature Pwm { get; } = new PwmFeature();
    }

    public class GpioFeature
    {
        public Status GetConfiguration(GPIO gpio, out GPIOConfiguration supported, out GPIOConfiguration mode, out uint state)
        {
            supported = mode = default(GPIOConfiguration);
            state = 0;
            return Camera.NotInitialised;
        }

        public Status SetConfiguration(GPIO gpio, GPIOConfiguration mode) => Camera.NotInitialised;
    }

    public class PwmFeature
    {
        public Status GetSupported(out int supported)
        {
            supported = 0;
            return Camera.NotInitialised;
        }

        public Status SetMode(PwmMode mode) => Camera.NotInitialised;

        public Status GetParams(out double frequency, out double dutyCycle)
        {
            frequency = dutyCycle = 0;
            return Camera.NotInitialised;
        }

        public Status SetParams(double frequency, double dutyCycle) => Camera.NotInitialised;

        public Status GetFrequencyRange(out Range<double> range)
        {
            range = default(Range<double>);
            return Camera.NotInitialised;
        }

        public Status GetDutyCycleRange(out Range<double> range)
        {
            range = default(Range<double>);
            return Camera.NotInitialised;
        }
    }

    public class MemoryFeature
    {
        public Status Allocate() => Camera.NotInitialised;

        public Status Free(int[] memoryIds) => Camera.NotInitialised;

        public Status GetActive(out int memoryId)
        {
            memoryId = 0;
            return Camera.NotInitialised;
        }

        public Status GetList(out int[] memoryIds)
        {
            memoryIds = new int[0];
            return Camera.NotInitialised;
        }

        public Status Lock(int memoryId) => Camera.NotInitialised;

        public Status Unlock(int memoryId) => Camera.NotInitialised;

        public Status ToIntPtr(int memoryId, out IntPtr memory)
        {
            memory = IntPtr.Zero;
            return Camera.NotInitialised;
        }
    }

    public class PixelFormatFeature
    {
        public Status Set(ColorMode mode) => Camera.NotInitialised;
    }

    public class SizeFeature
    {
        public AOIFeature AOI { get; } = new AOIFeature();
    }

    public class AOIFeature
    {
        public Status Get(out Rectangle aoi)
        {
            aoi = Rectangle.Empty;
            return Camera.NotInitialised;
        }

        public Status GetOriginal(out Rectangle aoi)
        {
            aoi = Rectangle.Empty;
            return Camera.NotInitialised;
        }

        public Status GetPosRange(out Range<int> xRange, out Range<int> yRange)
        {
            xRange = yRange = default(Range<int>);
            return Camera.NotInitialised;
        }

        public Status GetSizeRange(out Range<int> widthRange, out Range<int> heightRange)
        {
            widthRange = heightRange = default(Range<int>);
            return Camera.NotInitialised;
        }

        public Status Set(Rectangle aoi) => Camera.NotInitialised;
    }

    public class TimingFeature
    {
        public ExposureFeature Exposure { get; } = new ExposureFeature();
        public FramerateFeature Framerate { get; } = new FramerateFeature();
        public PixelClockFeature PixelClock { get; } = new PixelClockFeature();

        public Status Optimal(int timeMs, out int pixelClock, out double framerate)
        {
            pixelClock = 0;
            framerate = 0;
            return Camera.NotInitialised;
        }
    }

    public class ExposureFeature
    {
        public bool Supported => false;

        public Status Get(out double exposureMs)
        {
            exposureMs = 0;
            return Camera.NotInitialised;
        }

        public Status GetRange(out Range<double> range)
        {
            range = default(Range<double>);
            return Camera.NotInitialised;
        }

        public Status Set(double exposureMs) => Camera.NotInitialised;
    }

    public class FramerateFeature
    {
        public Status Get(out double framerate)
        {
            framerate = 0;
            return Camera.NotInitialised;
        }

        public Status GetFrameRateRange(out Range<double> range)
        {
            range = default(Range<double>);
            return Camera.NotInitialised;
        }

        public Status Set(double framerate) => Camera.NotInitialised;
    }

    public class PixelClockFeature
    {
        public Status GetRange(out Range<int> range)
        {
            range = default(Range<int>);
            return Camera.NotInitialised;
        }

        public Status GetList(out int[] pixelClocks)
        {
            pixelClocks = new int[0];
            return Camera.NotInitialised;
        }

        public Status Set(int pixelClock) => Camera.NotInitialised;
    }

    public class TriggerFeature
    {
        public Status Get(out TriggerMode mode)
        {
            mode = TriggerMode.Off;
            return Camera.NotInitialised;
        }

        public Status Set(TriggerMode mode) => Camera.NotInitialised;
    }
}
