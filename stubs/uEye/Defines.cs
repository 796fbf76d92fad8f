// Stand-in for the IDS uEye .NET SDK (camera devices, not served): the status codes and modes that the code uses.
using System;

namespace uEye.Defines
{
    /// <summary>
    /// Only a handful of the SDK's status codes are declared in this stub, so a code outside them
    /// has no name here.
    /// </summary>
    public enum Status
    {
        NO_SUCCESS = -1,
        SUCCESS = 0,
        INVALID_CAMERA_HANDLE = 1,
        CANT_OPEN_DEVICE = 3,
        NOT_SUPPORTED = 155
    }

    public enum ColorMode
    {
        Mono8 = 6
    }

    [Flags]
    public enum TriggerMode
    {
        Off = 0,
        Hi_Lo = 0x1,
        Lo_Hi = 0x2,
        Continuous = 0x1000
    }

    [Flags]
    public enum DeviceEnumeration
    {
        UseDeviceID = 0x8000
    }

    public enum TemperatureStatus
    {
        Normal = 0,
        Warning = 1,
        Critical = 2
    }
}

namespace uEye.Defines.IO
{
    public enum GPIO
    {
        One = 1,
        Two = 2,
        Three = 4,
        Four = 8,
        Five = 16,
        Six = 32
    }

    [Flags]
    public enum GPIOConfiguration
    {
        Input = 0x1,
        Output = 0x2,
        TriggerInput = 0x8
    }

    public enum PwmMode
    {
        Off = 0,
        GPIO1 = 1,
        GPIO2 = 2,
        ExposureSignal = 8
    }
}
