// Stand-in for Photron's camera SDK (PDCLIB, high-speed camera devices, not served): the library starts,
// detection finds no camera, and every call on a device fails with PDC_ERROR_NODEVICE.
using System;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    public enum PdcReturnCode : uint
    {
        PDC_FAILED = 0,
        PDC_SUCCESS = 1
    }

    /// <summary>Error codes; the values of those that the PdcErrorCode list of the calling code holds are the same.</summary>
    public enum PdcError : uint
    {
        PDC_ERROR_NOERROR = 1,
        PDC_ERROR_UNINITIALIZE = 2,
        PDC_ERROR_ALREADY_INIT = 7,
        PDC_ERROR_NODEVICE = 8,
        PDC_ERROR_ALREADY_OPEN = 107,
        PDC_ERROR_CLOSE_PROCESS = 109,
        PDC_ERROR_GIGACOMMTIMEOUT = 205,
        PDC_ERROR_GIGACOMMERDEVLOST = 206,
        PDC_ERROR_VAR_NOTSETTED = 302
    }

    public enum DeviceInterface : uint
    {
        PDC_INTF_GIGAEYE = 2
    }

    public enum PdcFunctionCode : uint
    {
        PDC_FUNC_SEN_GAIN = 2,
        PDC_FUNC_VARIABLE = 23,
        PDC_FUNC_BURST = 32
    }

    public enum PdcFuncList : byte
    {
        PDC_FUNC_INVALID = 0,
        PDC_FUNC_VALID = 1
    }

    public enum PdcExternInMode : uint
    {
        PDC_EXTERN_IN_NULL = 0x0001,
        PDC_EXTERN_IN_17 = 0x0011
    }

    public enum PdcImageType : uint
    {
        PDC_IMAGE_TYPE_8 = 8
    }

    public static class PhotronSdk
    {
        private static bool _initialized;

        /// <summary>
        /// Every device call here ends in this. It answers PDC_FAILED with PDC_ERROR_UNINITIALIZE
        /// before PDC_Init and with PDC_ERROR_NODEVICE after, whatever device number is passed,
        /// where the real library works on the opened camera.
        /// </summary>
        private static uint NoDevice(out uint error)
        {
            error = _initialized ? (uint)PdcError.PDC_ERROR_NODEVICE : (uint)PdcError.PDC_ERROR_UNINITIALIZE;
            return (uint)PdcReturnCode.PDC_FAILED;
        }

        public static uint PDC_Init(out uint error)
        {
            error = _initialized ? (uint)PdcError.PDC_ERROR_ALREADY_INIT : (uint)PdcError.PDC_ERROR_NOERROR;
            _initialized = true;
            return (uint)PdcReturnCode.PDC_SUCCESS;
        }

        /// <summary>No camera answers on the network here, so none is detected.</summary>
        public static uint PDC_DetectDeviceLV(uint interfaceCode, uint[] ipList, uint ipCount, uint detectNo, out uint count, uint[] deviceCodes, uint[] deviceNos, uint[] interfaceCodes, out uint error)
        {
            // The interface, IP list and detect arguments are ignored, and the three output arrays
            // are left as passed. The real call searches the given addresses and fills them; here
            // the count is always 0.
            count = 0;
            if (!_initialized)
            {
                return NoDevice(out error);
            }
            error = (uint)PdcError.PDC_ERROR_NOERROR;
            return (uint)PdcReturnCode.PDC_SUCCESS;
        }

        public static uint PDC_OpenDeviceLV(uint deviceCode, uint tmpDeviceNo, uint interfaceCode, out uint deviceNo, out uint error)
        {
            // No device is ever opened: the number comes back 0 and the call fails, where the real
            // one opens the detected camera.
            deviceNo = 0;
            return NoDevice(out error);
        }

        public static uint PDC_GetOpenedDeviceList(out uint count, uint[] deviceNos, out uint error)
        {
            // The real call lists opened devices. Here none can be open, so it succeeds with count
            // 0, even before PDC_Init, and deviceNos is left untouched.
            count = 0;
            error = (uint)PdcError.PDC_ERROR_NOERROR;
            return (uint)PdcReturnCode.PDC_SUCCESS;
        }

        /// <summary>The recorded frames' positions; the structure is the calling code's own PdcFrameInfo.</summary>
        public static uint PDC_GetMemFrameInfo<TFrameInfo>(uint deviceNo, uint childNo, out TFrameInfo frameInfo, out uint error)
            where TFrameInfo : struct
        {
            frameInfo = default(TFrameInfo);
            return NoDevice(out error);
        }

        public static uint PDC_CloseDevice(uint deviceNo, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_GetCamMode(uint deviceNo, uint childNo, out uint mode, out uint error)
        {
            mode = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetDeviceID(uint deviceNo, out uint deviceId, out uint error)
        {
            deviceId = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetDeviceName(uint deviceNo, uint nameIndex, ref byte name, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_GetExternalCount(uint deviceNo, out uint inChannels, out uint outChannels, out uint error)
        {
            inChannels = default(uint);
            outChannels = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetExternalInMode(uint deviceNo, uint channel, out uint mode, out uint error)
        {
            mode = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetExternalInModeList(uint deviceNo, uint channel, out uint count, uint[] modes, out uint error)
        {
            count = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetExternalOutMode(uint deviceNo, uint channel, out uint mode, out uint error)
        {
            mode = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetExternalOutModeList(uint deviceNo, uint channel, out uint count, uint[] modes, out uint error)
        {
            count = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetMaxFrames(uint deviceNo, uint childNo, out uint frames, out uint blocks, out uint error)
        {
            frames = default(uint);
            blocks = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetMaxResolution(uint deviceNo, uint childNo, out uint width, out uint height, out uint error)
        {
            width = default(uint);
            height = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetMemImageData(uint deviceNo, uint childNo, int frameNo, uint imageType, byte[] data, out uint error)
        {
            // The data buffer is left as passed; the real call copies a recorded frame into it.
            return NoDevice(out error);
        }

        public static uint PDC_GetLiveImageData(uint deviceNo, uint childNo, uint imageType, byte[] data, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_GetMemRecordRate(uint deviceNo, uint childNo, out uint rate, out uint error)
        {
            rate = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetMemResolution(uint deviceNo, uint childNo, out uint width, out uint height, out uint error)
        {
            width = default(uint);
            height = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetMemShutterSpeedFps(uint deviceNo, uint childNo, out uint shutterSpeed, out uint error)
        {
            shutterSpeed = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetRecordRate(uint deviceNo, uint childNo, out uint rate, out uint error)
        {
            rate = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetRecordRateList(uint deviceNo, uint childNo, out uint count, uint[] rates, out uint error)
        {
            count = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetResolution(uint deviceNo, uint childNo, out uint width, out uint height, out uint error)
        {
            width = default(uint);
            height = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetResolutionList(uint deviceNo, uint childNo, out uint count, uint[] resolutions, out uint error)
        {
            count = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetSensorGainMode(uint deviceNo, uint childNo, out uint mode, out uint error)
        {
            mode = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetShutterSpeedFps(uint deviceNo, uint childNo, out uint shutterSpeed, out uint error)
        {
            shutterSpeed = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetShutterSpeedFpsList(uint deviceNo, uint childNo, out uint count, uint[] shutterSpeeds, out uint error)
        {
            count = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetStatus(uint deviceNo, out uint status, out uint error)
        {
            status = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetVariableChannelInfo(uint deviceNo, uint channel, out uint rate, out uint width, out uint height, out uint xPos, out uint yPos, out uint error)
        {
            rate = default(uint);
            width = default(uint);
            height = default(uint);
            xPos = default(uint);
            yPos = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetVariableMaxRate(uint deviceNo, uint width, uint height, out uint rate, out uint error)
        {
            rate = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetVariableRecordRateList(uint deviceNo, uint childNo, out uint count, uint[] rates, out uint error)
        {
            count = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_GetVariableRestriction(uint deviceNo, out uint xMin, out uint yMin, out uint xUnit, out uint yUnit, out uint minWidth, out uint minHeight, out uint freePosition, out uint error)
        {
            xMin = default(uint);
            yMin = default(uint);
            xUnit = default(uint);
            yUnit = default(uint);
            minWidth = default(uint);
            minHeight = default(uint);
            freePosition = default(uint);
            return NoDevice(out error);
        }

        public static uint PDC_IsFunction(uint deviceNo, uint childNo, uint function, out char valid, out uint error)
        {
            // Gives '\0', the value of PDC_FUNC_INVALID, whatever function is asked about, where
            // the real call reports what the camera supports.
            valid = default(char);
            return NoDevice(out error);
        }

        public static uint PDC_SetBurstTransfer(uint deviceNo, uint childNo, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetEndless(uint deviceNo, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetExternalInMode(uint deviceNo, uint channel, uint mode, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetRecReady(uint deviceNo, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetRecordRate(uint deviceNo, uint childNo, uint rate, out uint error)
        {
            // Like every setter here, this stores nothing, so a later getter still answers 0 with
            // an error.
            return NoDevice(out error);
        }

        public static uint PDC_SetResolution(uint deviceNo, uint childNo, uint width, uint height, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetSensorGainMode(uint deviceNo, uint childNo, uint mode, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetShutterSpeedFps(uint deviceNo, uint childNo, uint shutterSpeed, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetStatus(uint deviceNo, uint status, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetTriggerMode(uint deviceNo, uint mode, uint afterFrames, uint randomFrames, uint recordedCount, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetVariableChannel(uint deviceNo, uint childNo, uint channel, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_SetVariableChannelInfo(uint deviceNo, uint channel, uint rate, uint width, uint height, uint xPos, uint yPos, out uint error)
        {
            return NoDevice(out error);
        }

        public static uint PDC_TriggerIn(uint deviceNo, out uint error)
        {
            return NoDevice(out error);
        }
    }
}
