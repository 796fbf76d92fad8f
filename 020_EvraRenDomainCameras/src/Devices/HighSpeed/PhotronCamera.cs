/*
 * Drives a high-speed camera through the PhotronSdk PDC calls. A static detection step opens every
 * camera found on a subnet. Each instance then reads and writes shutter, gain, frame rate and area
 * of interest, streams live frames, and records triggered sequences into camera memory. Live
 * frames arrive through PhotronCameraGrabber events and are copied into counted frame buffers. A
 * recording runs ReadyCameraRecording, then TriggerCameraRecording, while RecordCheckerThread
 * waits, puts the camera in playback, caches the memory frame range and resolution and raises
 * FramesExposed, after which RetrieveHsFrame reads single frames. The flags _isDownloading and
 * _downloadFinished are shared with that thread and decide whether reads return recorded
 * (playback) or live values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Drawing;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;  // For PerfCounter.Instance
using log4net;                // for Log
using EvraRen.Domain.Cameras;                  // for CameraBase
using EvraRen.Domain.Cameras.CameraTypes;       // for CameraDataFlowInfo, supported feature enums, DecimalValueAndRange, etc.
using DecimalValueAndRange = EvraRen.Domain.Cameras.CameraTypes.DecimalValueAndRange;  // alias to avoid ambiguities
using ActiveCameraDeviceBrandType = EvraRen.Domain.Cameras.CameraTypes.ActiveCameraDeviceBrandType;  // resolve ambiguous usage
using DeviceCameraInfo = EvraRen.Domain.Cameras.CameraTypes.DeviceCameraInfo;  // alias for device camera info
using CameraSyncMode = EvraRen.Domain.Cameras.CameraTypes.CameraSyncMode;       // alias for sync mode

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    /// <summary>
    /// High speed camera that uses Photron SDK
    /// </summary>
    /// <seealso cref="EvraRen.Domain.Cameras.Devices.CameraBase" />
    /// <seealso cref="EvraRen.Domain.Cameras.Devices.IHighSpeedCamera" />
    /// <seealso cref="EvraRen.Domain.Cameras.Devices.IHardwareSynchronizable" />
    internal sealed class PhotronCamera : CameraBase, IHardwareSynchronizable, IHighSpeedCamera
    {
        #region Fields

        /// <summary>
        /// Sub-device index passed as the child number to every per-child PhotronSdk call of this
        /// class.
        /// </summary>
        private const uint ChildNo = 1;
        /// <summary>
        /// Detection result for this camera; its DeviceNo is the handle passed to every SDK call
        /// the instance makes.
        /// </summary>
        private readonly PdcDetectInfo _cameraInfo;
        /// <summary>
        /// Incremented on every grabber event, including events that arrive while not running, and
        /// used as the live frame number.
        /// </summary>
        private int _frameCount;
        private PhotronCameraGrabber _grabber;
        /// <summary>
        /// Set by CancelCameraRecording and cleared by ReadyCameraRecording; RecordCheckerThread
        /// checks it to leave early, resetting both download flags.
        /// </summary>
        private bool _abortThread;
        private bool _doNotTrigger;
        /// <summary>
        /// True only from OpenCamera finding the variable function until CloseCamera; it switches
        /// frame rate, AOI and rate-list calls from the fixed record-rate and resolution calls to
        /// the variable-channel calls.
        /// </summary>
        private bool _variableFunctionSupported;
        /// <summary>
        /// Memory frame range read by RecordCheckerThread after a recording; RetrieveHsFrame adds
        /// its Start to the requested frame number.
        /// </summary>
        private PdcFrameInfo _recordInfo;
        /// <summary>
        /// Recorded image size in camera memory, 0 until RecordCheckerThread reads it; it sizes
        /// _recordData and every frame RetrieveHsFrame returns.
        /// </summary>
        private uint _recordWidth;
        private uint _recordHeight;
        /// <summary>
        /// Single 8-bit frame buffer of width × height bytes, reused by every RetrieveHsFrame call.
        /// </summary>
        private byte[] _recordData;
        /// <summary>
        /// True from the trigger until RecordCheckerThread finishes; while set, IsOnPlayback
        /// reports playback without asking the camera.
        /// </summary>
        private bool _isDownloading;
        /// <summary>
        /// Frame count of the pending recording, set by SetMaxLength; it drives the download wait
        /// and is reported in FramesExposed.
        /// </summary>
        private int _recordLength;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// False while a recording is being prepared or downloaded; GetFps only returns the memory
        /// record rate, and only switches the camera back to live, while this is true.
        /// </summary>
        private bool _downloadFinished = true;
        private uint _subnet = 3232235520; //192.168.0.0
        private uint _currentId;
        private const uint VariableChannel = 1;
        /// <summary>
        /// Static, so it is shared by all instances; once set, later detections skip PDC_Init.
        /// </summary>
        private static bool _pdcInitialized;

        #endregion

        // constructor
        public PhotronCamera(PdcDetectInfo cameraInfo)
        {
            _cameraInfo = cameraInfo;
        }

        public override CameraDataFlowInfo GetEstimatedDataFlowInfo()
        {
            // The pixel count comes from the recorded memory resolution, so it is 0 until a
            // recording has been downloaded.
            return new CameraDataFlowInfo((int)(_recordWidth * _recordHeight), Fps.Value);
        }

        /// <summary>
        /// Any code other than PDC_ERROR_NOERROR counts as an error; throughout the class a failed
        /// return that carries no error code is either ignored or retried instead of thrown.
        /// </summary>
        private static bool ValidError(uint errorCode)
        {
            return errorCode != (uint)PdcError.PDC_ERROR_NOERROR;
        }

        /// <summary>
        /// Initializes the SDK, detects GigE devices in the ip's network, opens each one and
        /// returns its detect info with the opened device number. ip must hold at least three
        /// dot-separated numbers, or the index or int.Parse throws.
        /// </summary>
        public static IEnumerable<PdcDetectInfo> InitializeAndDetectCameras(string ip)
        {
            //Initialize SDK
            uint error;
            // A failed PDC_Init is ignored when it reports the SDK as already initialized or
            // carries no error code, and only in that case is the flag set.
            if (!_pdcInitialized && PhotronSdk.PDC_Init(out error) != (uint)PdcReturnCode.PDC_SUCCESS)
            {
                if (error != (uint)PdcError.PDC_ERROR_ALREADY_INIT && ValidError(error))
                    throw new PhotronCameraException("PDC_Init failed!", error);
                _pdcInitialized = true;
            }

            //detection
            uint pnum;
            // Output buffers for up to 64 detected devices; pnum says how many entries are filled.
            uint[] deviceCodes = new uint[64];
            uint[] eachDeviceNos = new uint[64];
            uint[] interfaces = new uint[64];
            uint[] iplist = new uint[1];
            // Only the first three octets are used and the fourth is forced to 0, so octets
            // a.b.c.d become a·2^24 + b·2^16 + c·2^8 for the detection list.
            var ipParts = ip.Split('.');
            var octet1 = int.Parse(ipParts[0]);
            var octet2 = int.Parse(ipParts[1]);
            var octet3 = int.Parse(ipParts[2]);
            var octet4 = 0;
            uint ipdec =
            (uint)((octet1 << 24) + (octet2 << 16) + (octet3 << 8) + octet4);
            iplist[ 0 ] = ipdec;
            // Detection throws only when the failure carries an error code.
            if (PhotronSdk.PDC_DetectDeviceLV((uint)DeviceInterface.PDC_INTF_GIGAEYE, iplist, 10, 1, out pnum, deviceCodes, eachDeviceNos, interfaces, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_DetectDeviceLV failed!", error);

            //open
            var detectedCameras = new PdcDetectInfo[pnum];
            for (var i = 0; i < pnum; i++)
            {
                uint deviceNo;
                // A device that is already open is not an error: its number is taken from the
                // opened-device list at the same index i. That lookup overwrites error, so a
                // failing lookup is reported under the PDC_OpenDeviceLV message below.
                if (PhotronSdk.PDC_OpenDeviceLV(deviceCodes[i], eachDeviceNos[i], interfaces[i], out deviceNo, out error) == (uint)PdcReturnCode.PDC_FAILED)
                {
                    if (error == (uint)PdcError.PDC_ERROR_ALREADY_OPEN)
                    {
                        uint pnumOfOpened;
                        var deviceNosOfOpened = new uint[64];
                        PhotronSdk.PDC_GetOpenedDeviceList(out pnumOfOpened, deviceNosOfOpened, out error);
                        deviceNo = deviceNosOfOpened[i];
                    }

                    if (ValidError(error) && error != (uint)PdcError.PDC_ERROR_ALREADY_OPEN)
                        throw new PhotronCameraException("PDC_OpenDeviceLV failed!", error);
                }

                // The stored ip is the caller's string, last octet included; the sync methods log
                // it.
                detectedCameras[i] = new PdcDetectInfo
                {
                    DeviceCode = deviceCodes[ i ],
                    TmpDeviceNo = eachDeviceNos[ i ],
                    InterfaceCode = interfaces[ i ],
                    DeviceNo = deviceNo,
                    ip = ip
                };
            }
            return detectedCameras;
        }

        /// <summary>
        /// True while a download is in progress without querying the device; otherwise the device
        /// status is compared with Playback. Uninitialized, lost-device and timeout errors are
        /// logged rather than thrown.
        /// </summary>
        private bool IsOnPlayback
        {
            get
            {
                if (_isDownloading)
                    return true;

                uint status, error;
                if (PhotronSdk.PDC_GetStatus(_cameraInfo.DeviceNo, out status, out error) == (uint)PdcReturnCode.PDC_FAILED)
                {
                    if (error == (uint)PdcError.PDC_ERROR_UNINITIALIZE)
                        Log.Debug("Camera is not initialized!");
                    else if (error == (uint)PdcError.PDC_ERROR_GIGACOMMERDEVLOST)
                        Log.Warn("PhotronCameraGrabber was disconnected!");
                    else if (error == (uint)PdcError.PDC_ERROR_GIGACOMMTIMEOUT)
                        Log.Warn("PhotronCameraGrabber has encountered a timeout!");
                    else if (ValidError(error))
                        throw new PhotronCameraException("PDC_GetStatus failed!", error);
                }

                return status == (uint)PdcStatus.Playback;
            }
        }

        #region "IHighSpeedCamera"

        /// <summary>
        /// Device ID and name are queried on every read. The name comes back in a 256-byte buffer
        /// that is decoded as UTF-8 with all NUL characters removed, so the padding after the name
        /// is dropped.
        /// </summary>
        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                uint deviceId, error;
                if (PhotronSdk.PDC_GetDeviceID(_cameraInfo.DeviceNo, out deviceId, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetDeviceID failed!", error);

                var name = new byte[256];
                if (PhotronSdk.PDC_GetDeviceName(_cameraInfo.DeviceNo, 0, ref name[ 0 ], out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetDeviceName failed!", error);

                return new DeviceCameraInfo(
                    ActiveCameraDeviceBrandType.Photron,
                    deviceId.ToString(),
                    true,
                    Encoding.UTF8.GetString(name).Replace("\0", null));
            }
        }

        /// <summary>
        /// Open and running states report the same set because it is computed from the device on
        /// each read.
        /// </summary>
        public override CameraSupportedFeature SupportedFeaturesWhenOpen => SupportedFeaturesWhenRunning;

        public override CameraSupportedFeature SupportedFeaturesWhenRunning
        {
            get
            {
                // Shutter is always supported; gain is added when the device reports the sensor
                // gain function valid; AoiPosition needs the variable function and free
                // positioning in both X and Y.
                var feature = CameraSupportedFeature.ShutterMs;

                char isGainSupported;
                uint error;
                if (PhotronSdk.PDC_IsFunction(_cameraInfo.DeviceNo, ChildNo, (uint)PdcFunctionCode.PDC_FUNC_SEN_GAIN, out isGainSupported, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_IsFunction failed!", error);
                if (isGainSupported == (byte)PdcFuncList.PDC_FUNC_VALID)
                    feature |= CameraSupportedFeature.GainIso;

                if (_variableFunctionSupported)
                {
                    uint xMin, yMin, xUnit, yUnit, minWidth, minHeight, freePosition;
                    if (PhotronSdk.PDC_GetVariableRestriction(_cameraInfo.DeviceNo, out xMin, out yMin, out xUnit, out yUnit, out minWidth, out minHeight, out freePosition, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetVariableRestriction failed!", error);
                    if (((PdcVariableFreePosition)freePosition).HasFlag(PdcVariableFreePosition.X) && ((PdcVariableFreePosition)freePosition).HasFlag(PdcVariableFreePosition.Y))
                        feature |= CameraSupportedFeature.AoiPosition;
                }

                return feature;
            }
        }

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                uint shutterSpeed;
                uint error;
                // In playback the shutter of the stored recording is reported as a value without
                // range, converted from 1/s to ms: 1000 gives 1 ms. If that read fails without an
                // error code, the live value is used instead.
                if (IsOnPlayback && PhotronSdk.PDC_GetMemShutterSpeedFps(_cameraInfo.DeviceNo, ChildNo, out shutterSpeed, out error) == (uint)PdcReturnCode.PDC_SUCCESS)
                {
                    if (ValidError(error))
                        throw new PhotronCameraException("PDC_GetMemShutterSpeedFps failed!", error);
                    return new DecimalValueAndRange { Value = (decimal)(1.0 / shutterSpeed * 1000) };
                }

                // Live value converted to ms and snapped to the nearest supported entry, with the
                // list's minimum and maximum as range; a device value of 2000 gives 0.5 ms. If
                // both reads fail without error codes, Value 1 is returned without range.
                if (PhotronSdk.PDC_GetShutterSpeedFps(_cameraInfo.DeviceNo, ChildNo, out shutterSpeed, out error) == (uint)PdcReturnCode.PDC_SUCCESS)
                {
                    if (ValidError(error))
                        throw new PhotronCameraException("PDC_GetShutterSpeedFps failed!", error);
                    var shutterSpeedList = GetShutterMsList();
                    var value = shutterSpeedList.MinBy(val => Math.Abs(val - 1.0 / shutterSpeed * 1000));
                    return new DecimalValueAndRange
                    {
                        Value = (decimal)value,
                        Minimum = (decimal)shutterSpeedList.Min(),
                        Maximum = (decimal)shutterSpeedList.Max(),
                    };
                }

                return new DecimalValueAndRange { Value = 1 };
            }
            set
            {
                SetStatusFromPlaybackToLiveIfNeeded();
                // Converts ms back to 1/s and keeps only the leading digit with its power of ten:
                // 0.8 ms gives 1250, then 1000; 0.3 ms gives 3333, then 3000. Values below 10 pass
                // unchanged, and a rate that rounds to 0 skips the loop and is sent as 0.
                var fps = (uint)Math.Round(1 / (double)(value.Value * 0.001M));
                short scaling = 0;
                while (fps > 0)
                    if (fps > 9)
                    {
                        scaling++;
                        fps /= 10;
                    }
                    else
                    {
                        for (var i = 0; i < scaling; i++)
                            fps *= 10;
                        break;
                    }

                uint error;
                if (PhotronSdk.PDC_SetShutterSpeedFps(_cameraInfo.DeviceNo, ChildNo, fps, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_SetShutterSpeedFps failed!", error);
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }

        /// <summary>Returns a list of the shutter speeds that the camera support</summary>
        /// <remarks>In millisecond units fps => ms</remarks>
        private double[] GetShutterMsList()
        {
            var shutterSpeedList = new uint[256];
            uint quantity, error;
            if (PhotronSdk.PDC_GetShutterSpeedFpsList(_cameraInfo.DeviceNo, ChildNo, out quantity, shutterSpeedList, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_GetShutterSpeedFpsList failed!", error);

            // Only the first quantity entries of the 256-slot buffer are valid; each 1/s entry
            // becomes ms and the result is sorted ascending, so 2000 and 1000 give 0.5 and 1.0.
            return shutterSpeedList.Take((int)quantity).Select(item => 1.0 / item * 1000).OrderBy(item => item).ToArray();
        }

        public override DecimalValueAndRange GainIso
        {
            get
            {
                uint index, error;
                if (PhotronSdk.PDC_GetSensorGainMode(_cameraInfo.DeviceNo, ChildNo, out index, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetSensorGainMode failed!", error);
                // The device gain mode index is one higher than the exposed value (device 1 gives
                // 0); the range runs from 0 to the number of PdcSensorGainMode members minus 1.
                return new DecimalValueAndRange
                {
                    Value = index - 1,
                    Minimum = 0,
                    Maximum = Enum.GetValues(typeof(PdcSensorGainMode)).Length - 1,
                };
            }
            set
            {
                SetStatusFromPlaybackToLiveIfNeeded();
                // Rounds and shifts back to the device index: 1.6 gives 2, then 3.
                var wantedValue = (uint)Math.Round(value.Value) + 1;
                uint error;
                if (PhotronSdk.PDC_SetSensorGainMode(_cameraInfo.DeviceNo, ChildNo, wantedValue, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_SetSensorGainMode failed!", error);
                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }

        protected override bool CanSetFpsWhileRunning => true;

        /// <summary>
        /// In playback, once the download has finished, only the memory record rate is returned.
        /// Otherwise the live rate is read and a range is built from the supported list, with the
        /// maximum limited by the AOI in variable mode.
        /// </summary>
        protected override DecimalValueAndRange GetFps()
        {
            uint fps, error;
            if (IsOnPlayback)
            {
                // A memory-rate read that fails without an error code, or one made while a
                // download is pending, falls through to the live settings.
                if (PhotronSdk.PDC_GetMemRecordRate(_cameraInfo.DeviceNo, ChildNo, out fps, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
                {
                    if (ValidError(error))
                        throw new PhotronCameraException("PDC_GetMemRecordRate failed!", error);
                }
                else if (_downloadFinished)
                    return new DecimalValueAndRange { Value = fps };
            }

            if (_variableFunctionSupported)
            {
                uint imageWidth, imageHeight, xPos, yPos;
                if (PhotronSdk.PDC_GetVariableChannelInfo(_cameraInfo.DeviceNo, ChildNo, out fps, out imageWidth, out imageHeight, out xPos, out yPos, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetVariableChannelInfo failed!", error);
            }
            else
            {
                if (PhotronSdk.PDC_GetRecordRate(_cameraInfo.DeviceNo, ChildNo, out fps, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetRecordRate failed!", error);
            }

            // Reading the frame rate has a side effect: when no download is pending, a camera in
            // playback is put back to live.
            if (_downloadFinished)
                SetStatusFromPlaybackToLiveIfNeeded();

            var fpsList = GetFpsList();
            // An empty rate list makes Min throw InvalidOperationException.
            var minval = fpsList.Min();
            var maxval = fpsList.Max();

            if (_variableFunctionSupported)
            {
                var aoi = Aoi;
                // The maximum becomes the largest listed rate strictly below the device limit for
                // the AOI size; with rates 1000, 2000, 5000 and a limit of 4000 it is 2000, and
                // with a limit of exactly 2000 it is 1000.
                if (aoi.Width != 0 || aoi.Height != 0)
                {
                    uint maxRate;
                    // A limit query that reports no variable setting yet is tolerated.
                    if (PhotronSdk.PDC_GetVariableMaxRate(_cameraInfo.DeviceNo, (uint)aoi.Width, (uint)aoi.Height, out maxRate, out error) != (uint)PdcReturnCode.PDC_SUCCESS && error != (uint)PdcError.PDC_ERROR_VAR_NOTSETTED && ValidError(error))
                        throw new PhotronCameraException("PDC_GetVariableMaxRate failed!", error);
                    try
                    {
                        // Last throws when no listed rate is below the limit; the catch then uses
                        // 60, lowered to the limit if that is smaller.
                        maxval = fpsList.Last(item => item < maxRate);
                    }
                    catch
                    {
                        //takes last element (60) if maxval is empty (e.g. aoi = 1/1)
                        maxval = 60;
                        if (maxval > maxRate)
                            maxval = maxRate;
                    }
                }
            }
            return new DecimalValueAndRange { Value = fps, Minimum = minval, Maximum = maxval };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            SetStatusFromPlaybackToLiveIfNeeded();
            // Snaps the request to the nearest supported rate: 1100 with rates 1000 and 2000 gives
            // 1000. In variable mode the channel is rewritten with the current AOI so size and
            // position are kept.
            var fpsToSet = GetFpsList().MinBy(val => Math.Abs(val - fps));
            if (_variableFunctionSupported)
            {
                var aoi = Aoi;
                SetVariableFpsAndResolution(fpsToSet, (uint)aoi.Width, (uint)aoi.Height, (uint)aoi.X, (uint)aoi.Y);
            }
            else
            {
                uint error;
                if (PhotronSdk.PDC_SetRecordRate(_cameraInfo.DeviceNo, ChildNo, fpsToSet, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_SetRecordRate failed!", error);
            }
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        /// <summary>
        /// Supported rates in 1/s in device order, taken from the first quantity entries of a
        /// 256-slot buffer; variable mode uses the variable-channel list.
        /// </summary>
        private uint[] GetFpsList()
        {
            var fpsList = new uint[256];
            uint quantity;
            if (_variableFunctionSupported)
            {
                uint error;
                if (PhotronSdk.PDC_GetVariableRecordRateList(_cameraInfo.DeviceNo, ChildNo, out quantity, fpsList, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetVariableRecordRateList failed!", error);
            }
            else
            {
                uint error;
                if (PhotronSdk.PDC_GetRecordRateList(_cameraInfo.DeviceNo, ChildNo, out quantity, fpsList, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetRecordRateList failed!", error);
            }

            return fpsList.Take((int)quantity).ToArray();
        }

        /// <summary>
        /// Playback returns the recorded memory size at origin 0,0; variable mode returns the
        /// channel's position and size; otherwise the fixed resolution is returned at 0,0.
        /// </summary>
        public override Rectangle Aoi
        {
            get
            {
                uint imageWidth, imageHeight, xPos, yPos;
                if (IsOnPlayback)
                {
                    uint error;
                    if (PhotronSdk.PDC_GetMemResolution(_cameraInfo.DeviceNo, ChildNo, out imageWidth, out imageHeight, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetMemResolution failed!", error);
                    xPos = yPos = 0;
                }
                else if (_variableFunctionSupported)
                {
                    uint error, fps;
                    if (PhotronSdk.PDC_GetVariableChannelInfo(_cameraInfo.DeviceNo, ChildNo, out fps, out imageWidth, out imageHeight, out xPos, out yPos, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetVariableChannelInfo failed!", error);
                }
                else
                {
                    uint error;
                    if (PhotronSdk.PDC_GetResolution(_cameraInfo.DeviceNo, ChildNo, out imageWidth, out imageHeight, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetResolution failed!", error);
                    xPos = yPos = 0;
                }

                return new Rectangle((int)xPos, (int)yPos, (int)imageWidth, (int)imageHeight);
            }
            set
            {
                SetStatusFromPlaybackToLiveIfNeeded();
                if (_variableFunctionSupported)
                {
                    uint xMin, yMin, xUnit, yUnit, minWidth, minHeight, freePosition, error;
                    uint maxRate;
                    if (PhotronSdk.PDC_GetVariableRestriction(_cameraInfo.DeviceNo, out xMin, out yMin, out xUnit, out yUnit, out minWidth, out minHeight, out freePosition, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetVariableRestriction failed!", error);
                    // Offsets snap down to multiples of xUnit and yUnit: X = 37 with xUnit 8 gives
                    // 32. Sizes snap down to multiples of xMin and yMin, then rise to at least
                    // minWidth and minHeight: a width of 1000 with xMin 128 gives 896.
                    var xPos = (uint)value.X - (uint)value.X % xUnit;
                    var yPos = (uint)value.Y - (uint)value.Y % yUnit;
                    var width = (uint)value.Width - (uint)value.Width % xMin;
                    width = Math.Max(width, minWidth);
                    var height = (uint)value.Height - (uint)value.Height % yMin;
                    height = Math.Max(height, minHeight);

                    // The current rate is kept if it is below the device limit for the new size;
                    // otherwise the largest listed rate below it is used. Current 5000, limit 3000
                    // and rates 1000, 2000, 5000 give 2000.
                    var currentFps = (uint)GetFps().Value;
                    var fpsList = GetFpsList();

                    if (PhotronSdk.PDC_GetVariableMaxRate(_cameraInfo.DeviceNo, width, height, out maxRate, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetVariableMaxRate failed!", error);
                    // Last throws InvalidOperationException when no listed rate is below the
                    // limit.
                    SetVariableFpsAndResolution(currentFps < maxRate ? currentFps : fpsList.Last(item => item < maxRate), width, height, xPos, yPos);
                }
                else
                {
                    var resolutions = new uint[256];
                    uint quantity, error;
                    if (PhotronSdk.PDC_GetResolutionList(_cameraInfo.DeviceNo, ChildNo, out quantity, resolutions, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_GetResolutionList failed!", error);
                    uint? bestMatchWidth = null;
                    uint? bestMatchHeight = null;
                    // Each entry packs width in the upper 16 bits and height in the lower 16, so
                    // 0x04000300 is 1024 × 768. The entry with the smallest summed width and
                    // height difference wins, and <= lets a later entry win a tie.
                    for (var i = 0; i < quantity; i++)
                    {
                        var width = (resolutions[i] >> 16) & 0xFFFF;
                        var height = resolutions[i] & 0xFFFF;
                        if (bestMatchWidth == null
                            || Math.Abs(value.Width - width) + Math.Abs(value.Height - height)
                            <= Math.Abs(value.Width - bestMatchWidth.Value) + Math.Abs(value.Height - bestMatchHeight.Value))
                        {
                            bestMatchWidth = width;
                            bestMatchHeight = height;
                        }
                    }

                    // With an empty list nothing is set, but the change notification still fires.
                    if (bestMatchWidth != null && PhotronSdk.PDC_SetResolution(_cameraInfo.DeviceNo, ChildNo, bestMatchWidth.Value, bestMatchHeight.Value, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                        throw new PhotronCameraException("PDC_SetResolution failed!", error);
                }
                FirePropertyChanged(LiveCameraPropertyName.Aoi);
            }
        }

        /// <summary>
        /// Writes rate, size and offset into VariableChannel, then selects that channel; the info
        /// must be written before the channel is selected.
        /// </summary>
        private void SetVariableFpsAndResolution(uint fps, uint width, uint height, uint xPos, uint yPos)
        {
            if (!_variableFunctionSupported)
                throw new PhotronCameraException("Variable function is not supported by the camera!");

            uint error;
            if (PhotronSdk.PDC_SetVariableChannelInfo(_cameraInfo.DeviceNo, ChildNo, fps, width, height, xPos, yPos, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetVariableChannelInfo failed!", error);

            if (PhotronSdk.PDC_SetVariableChannel(_cameraInfo.DeviceNo, ChildNo, VariableChannel, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetVariableChannel failed!", error);
        }

        /// <summary>
        /// Creates and subscribes the grabber, records the maximum frame size, and checks for the
        /// variable function. GetFps and Aoi are read before _variableFunctionSupported is set, so
        /// they use the fixed-mode calls, and their results seed the variable channel with the
        /// current rate and resolution.
        /// </summary>
        public override void OpenCamera()
        {
            _grabber = new PhotronCameraGrabber(_cameraInfo.DeviceNo);
            _grabber.IdentifiedProgressChanged += Grabber_IdentifiedProgressChanged;

            uint maxWidth, maxHeight;
            uint error;
            if (PhotronSdk.PDC_GetMaxResolution(_cameraInfo.DeviceNo, ChildNo, out maxWidth, out maxHeight, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_GetMaxResolution failed!", error);
            MaxFrameSize = new Size((int)maxWidth, (int)maxHeight);

            //variable mode activation
            char variableSupported;
            if (PhotronSdk.PDC_IsFunction(_cameraInfo.DeviceNo, ChildNo, (uint)PdcFunctionCode.PDC_FUNC_VARIABLE, out variableSupported, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_IsFunction failed!", error);
            if (variableSupported == (byte)PdcFuncList.PDC_FUNC_VALID)
            {
                var fps = GetFps();
                var roi = Aoi;
                _variableFunctionSupported = true;
                SetVariableFpsAndResolution((uint)fps.Value, (uint)roi.Width, (uint)roi.Height, (uint)roi.X, (uint)roi.Y);
            }

            IsOpen = true;
        }

        /// <summary>
        /// Disposes the grabber before closing the device. PDC_CloseDevice is retried while it
        /// reports a close in progress or fails without a code; any other error throws and leaves
        /// IsOpen true. Clearing the variable flag makes the next OpenCamera detect it again.
        /// </summary>
        public override void CloseCamera()
        {
            if (!IsOpen)
                throw new PhotronCameraException("Camera device is not open!");
            if (_grabber != null)
            {
                _grabber.Dispose();
                _grabber = null;
            }
            uint error;
            while (PhotronSdk.PDC_CloseDevice(_cameraInfo.DeviceNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
            {
                if (error == (uint)PdcError.PDC_ERROR_CLOSE_PROCESS)
                    continue;

                if (ValidError(error))
                    throw new PhotronCameraException("PDC_CloseDevice failed!", error);
            }

            _variableFunctionSupported = false;
            IsOpen = false;
        }

        /// <summary>
        /// Returns to live, starts the grabber and clears the download state so property reads use
        /// live values. OpenCamera must have created the grabber first.
        /// </summary>
        protected override void OnRequestStart()
        {
            SetStatusFromPlaybackToLiveIfNeeded();
            _grabber.Start();
            _downloadFinished = true;
            _isDownloading = false;
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            _grabber.Stop();
            IsRunning = false;
        }

        protected override void Release()
        {
        }

        /// <summary>
        /// External trigger and master/slave are reported as supported.
        /// </summary>
        public CameraSyncMode SupportedSyncModes => CameraSyncMode.ExternalTrigger | CameraSyncMode.MasterSlave;

        public void SetFwBusSyncOn(bool broadcast)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the available and current external input and output modes for each channel, from
        /// 1 up to the reported counts, to debug output; no setting is changed, and the camera mode
        /// read only acts as an error check.
        /// </summary>
        private void debugCameraSync()
        {
            //Mode settings Step1(ExternalTrigger MasterSlave settings)
            uint error;
            uint mode;
            if (PhotronSdk.PDC_GetCamMode(_cameraInfo.DeviceNo, ChildNo, out mode, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_GetCamMode failed!", error);

            //Mode settings Step2
            uint inChannels, outChannels;
            if (PhotronSdk.PDC_GetExternalCount(_cameraInfo.DeviceNo, out inChannels, out outChannels, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_GetExternalCount failed!", error);

            for (uint ch = 1; ch <= inChannels; ch++)
            {
                uint modeNum;
                uint[] modeList = new uint[256];
                if (PhotronSdk.PDC_GetExternalInModeList(_cameraInfo.DeviceNo, ch, out modeNum, modeList, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetExternalInModeList failed!", error);

                for (uint i = 0; i < modeNum; i++)
                    Debug.WriteLine("input(" + ch + ") modeList[" + i + "]:" + modeList[i]);

                uint modeInNo;
                if (PhotronSdk.PDC_GetExternalInMode(_cameraInfo.DeviceNo, ch, out modeInNo, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetExternalInMode failed!", error);
                Debug.WriteLine("input(" + ch + ") modeInNo:" + modeInNo);
            }

            //output
            for (uint ch = 1; ch <= outChannels; ch++)
            {
                uint modeNum;
                uint[] modeList = new uint[256];
                if (PhotronSdk.PDC_GetExternalOutModeList(_cameraInfo.DeviceNo, ch, out modeNum, modeList, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetExternalOutModeList failed!", error);

                for (uint i = 0; i < modeNum; i++)
                    Debug.WriteLine("output(" + ch + ") modeList[" + i + "]:" + modeList[i]);

                uint modeOutNo;
                if (PhotronSdk.PDC_GetExternalOutMode(_cameraInfo.DeviceNo, ch, out modeOutNo, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetExternalOutMode failed!", error);
                Debug.WriteLine("output(" + ch + ") modeOutNo:" + modeOutNo);
            }
        }

        /// <summary>
        /// Logs and dumps the external I/O modes; no master setting is written to the camera.
        /// </summary>
        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            Log.Info("Setting camera: " + DeviceCameraInfo.CameraName + " as master. " + _cameraInfo.ip);

            debugCameraSync();
        }

        /// <summary>
        /// Puts external input channel 3 into PDC_EXTERN_IN_17 and then dumps the modes; SetSyncOff
        /// returns the same channel to PDC_EXTERN_IN_NULL.
        /// </summary>
        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            Log.Info("Setting camera: " + DeviceCameraInfo.CameraName + " as slave. " + _cameraInfo.ip);

            uint error;
            if (PhotronSdk.PDC_SetExternalInMode(_cameraInfo.DeviceNo, 3, (uint)PdcExternInMode.PDC_EXTERN_IN_17, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_SetExternalInMode failed!", error);
            debugCameraSync();
        }

        public void SetExternalSyncOn(SlaveCameraTriggerParameters extPars)
        {
            throw new PhotronCameraException("not supported!");
        }

        private void SetInputPort(SlaveCameraTriggerParameters extPars)
        {
            throw new PhotronCameraException("not supported!");
        }

        public void SetSyncOff()
        {
            uint error;
            if (PhotronSdk.PDC_SetExternalInMode(_cameraInfo.DeviceNo, 3, (uint)PdcExternInMode.PDC_EXTERN_IN_NULL, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_SetExternalInMode failed!", error);
            Log.Info("synchronization disabled");
        }

        private void InvalidateInputPorts()
        {
            throw new PhotronCameraException("not supported!");
        }

        /// <summary>
        /// Maximum frame count reported by the device, queried on every read; SetMaxLength reads it
        /// up to twice.
        /// </summary>
        public int MaxSequenceLength
        {
            get
            {
                uint maxFrames, error, status;

                // Retries with no delay while PDC_GetMaxFrames fails without an error code; a
                // failure with an error code throws.
                while (PhotronSdk.PDC_GetMaxFrames(_cameraInfo.DeviceNo, ChildNo, out maxFrames, out status, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
                {
                    if (ValidError(error))
                        throw new PhotronCameraException("PDC_GetMaxFrames failed!", error);
                }

                // A successful return that still carries an error code is also treated as a
                // failure.
                if (ValidError(error))
                    throw new PhotronCameraException("PDC_GetMaxFrames failed!", error);
                return (int)maxFrames;
            }
        }

        #region ProcessShading
        public bool ShadingSupported => false;

        public override void SetShading()
        {
            throw new PhotronCameraException("not supported!");
        }
        #endregion

        /// <summary>
        /// Marks a download as pending, returns to live and clamps the record length: sequence 1000
        /// and pre-trigger 500 give 1500 when the maximum is 4000, and 1200 when the maximum is
        /// 1200.
        /// </summary>
        private int SetMaxLength(int sequenceLength, int preTriggerLength)
        {
            _downloadFinished = false;
            SetStatusFromPlaybackToLiveIfNeeded();
            if (sequenceLength + preTriggerLength >= MaxSequenceLength)
            {
                //if there's the possibility to trigger in middle
                _recordLength = MaxSequenceLength;
                return _recordLength;
            }
            //otherwise
            _recordLength = sequenceLength + preTriggerLength;
            return _recordLength;
        }

        /// <summary>
        /// Arms a recording. The trigger mode follows the pre-trigger share, the trigger and ready
        /// settings are applied, and the method waits for the camera to be ready. It then starts
        /// RecordCheckerThread and, except in StartNFrames mode, enters endless status.
        /// </summary>
        public void ReadyCameraRecording(int sequenceLength, int preTriggerLength)
        {
            _downloadFinished = false;
            var maxLength = SetMaxLength(sequenceLength, preTriggerLength);

            // End trigger adds one, so pre-trigger equal to sequence gives a post-trigger length
            // of 1.
            var postTriggerLength = sequenceLength - preTriggerLength;
            PdcTriggerMode triggerMode;
            // Pre-trigger 0 with sequence 100 and maximum 4000 gives a record length of 100, equal
            // to the sequence, so StartNFrames. Pre-trigger 50 with sequence 100 gives 150, so
            // Center; sequence / 2 uses integer division, so 101 also matches 50.
            if (preTriggerLength == 0)
            {
                //start trigger
                triggerMode = sequenceLength == maxLength ? PdcTriggerMode.StartNFrames : PdcTriggerMode.Start;
            }
            else if (preTriggerLength == (sequenceLength / 2))
            {
                //center trigger
                triggerMode = sequenceLength == maxLength ? PdcTriggerMode.CenterNFrames : PdcTriggerMode.Center;
            }
            else if (preTriggerLength == sequenceLength)
            {
                //end trigger
                triggerMode = sequenceLength == maxLength ? PdcTriggerMode.EndNFrames : PdcTriggerMode.End;
                postTriggerLength++;
            }
            else
            {
                //middle trigger
                triggerMode = sequenceLength == maxLength ? PdcTriggerMode.MiddleNFrames : PdcTriggerMode.Start;
            }

            //Camera status check
            uint status, error;
            // Only checks that the status can be read; the value is overwritten in the wait loop
            // below.
            if (PhotronSdk.PDC_GetStatus(_cameraInfo.DeviceNo, out status, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_GetStatus failed!", error);

            //trigger mode setting
            while (PhotronSdk.PDC_SetTriggerMode(_cameraInfo.DeviceNo, (uint)triggerMode, (uint)postTriggerLength, (uint)sequenceLength, ChildNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
            {
                if (!ValidError(error))
                    continue;
                throw new PhotronCameraException("PDC_SetTriggerMode failed!", error);
            }
            //recording ready mode setting
            while (PhotronSdk.PDC_SetRecReady(_cameraInfo.DeviceNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
            {
                if (!ValidError(error))
                    continue;
                throw new PhotronCameraException("PDC_SetTriggerMode failed!", error);
            }
            //recording waiting
            while (true)
            {
                if (PhotronSdk.PDC_GetStatus(_cameraInfo.DeviceNo, out status, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetStatus failed!", error);

                //if status is Recording  or Recording Ready then leave the loop
                if (status == (uint)PdcStatus.Rec || status == (uint)PdcStatus.Recready)
                    break;
                Thread.Sleep(10);
            }

            _abortThread = false;
            // new Thread creates a foreground thread by default, so the process stays alive until
            // RecordCheckerThread returns.
            var thread = new Thread(RecordCheckerThread);
            thread.Start();
            if (triggerMode == PdcTriggerMode.StartNFrames)
                return;


            // Other modes switch to endless status and poll every 10 ms, without limit, until
            // Endless or Rec is reported.
            if (PhotronSdk.PDC_SetEndless(_cameraInfo.DeviceNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetEndless failed!", error);

            //waiting for the PDC_STATUS_Endless mode
            while (true)
            {
                if (PhotronSdk.PDC_GetStatus(_cameraInfo.DeviceNo, out status, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_GetStatus failed!", error);
                if (status == (uint)PdcStatus.Endless || status == (uint)PdcStatus.Rec)
                    break;
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Re-arms the recording, sends a software trigger, then marks a download as in progress.
        /// This makes IsOnPlayback true and lets RecordCheckerThread leave its first loop.
        /// </summary>
        public void TriggerCameraRecording()
        {
            if (_doNotTrigger)
                return;

            uint error;
            if (PhotronSdk.PDC_SetRecReady(_cameraInfo.DeviceNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetTriggerMode failed!", error);

            //workaround for syncronization
            short tryNum = 0;
            while (PhotronSdk.PDC_TriggerIn(_cameraInfo.DeviceNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
            {
                tryNum++;
                // tryNum is checked after each failed call, so up to 11 calls are made; retries
                // happen only while failures carry no error code, and a timeout stops retrying
                // without throwing.
                if (tryNum > 10 || error == (uint)PdcError.PDC_ERROR_GIGACOMMTIMEOUT)
                    break;
                if (ValidError(error))
                    throw new PhotronCameraException("PDC_TriggerIn failed!", error);
            }


            _isDownloading = true;
            _downloadFinished = false;
        }

        /// <summary>Watch for download completion.</summary>
        private void RecordCheckerThread()
        {
            //wait for 'downloading' status
            uint status, error;
            // Spins without sleeping until the camera reports Rec, the trigger sets
            // _isDownloading, or a cancel arrives.
            while (true)
            {
                if (PhotronSdk.PDC_GetStatus(_cameraInfo.DeviceNo, out status, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                    throw new PhotronCameraException("PDC_GetStatus failed!", error);

                if (status == (uint)PdcStatus.Rec)
                    _isDownloading = true;

                if (_isDownloading)
                    break;

                if (_abortThread)
                {
                    _isDownloading = false;
                    _downloadFinished = true;
                    return;
                }
            }

            //the following code will acquire the downloaded data of the camera
            //allow the downloading to carry on
            double end = _recordLength / (int)GetFps().Value;
            if (end * 1000 < 1000)
                Thread.Sleep(2000);
            else
                Thread.Sleep((int)(end * 1000.0 * 1.2) + 1000);
            SetStatusFromPlaybackToLiveIfNeeded();

            if (_abortThread)
            {
                _isDownloading = false;
                _downloadFinished = true;
                return;
            }

            //check the camera is already stopped
            if (PhotronSdk.PDC_GetStatus(_cameraInfo.DeviceNo, out status, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_GetStatus failed!", error);

            // Memory reads need Playback status; SetStatus is retried while it fails without an
            // error code.
            if (status != (uint)PdcStatus.Playback)
                while (PhotronSdk.PDC_SetStatus(_cameraInfo.DeviceNo, (uint)PdcStatus.Playback, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
                {
                    if (!ValidError(error))
                        continue;
                    throw new PhotronCameraException("PDC_SetStatus failed!", error);
                }

            //stop complete, acquire data.
            if (PhotronSdk.PDC_GetMemFrameInfo(_cameraInfo.DeviceNo, ChildNo, out _recordInfo, out error) == (uint)PdcReturnCode.PDC_FAILED && ValidError(error))
                throw new PhotronCameraException("PDC_GetMemFrameInfo failed!", error);

            //get size (one variable now)
            if (PhotronSdk.PDC_GetMemResolution(_cameraInfo.DeviceNo, ChildNo, out _recordWidth, out _recordHeight, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_GetMemResolution failed!", error);
            // One byte per pixel matches the 8-bit image type RetrieveHsFrame requests.
            _recordData = new byte[_recordWidth * _recordHeight];

            //setting for fast imaging type corresponding camera (download time reduction).
            char isBurstTransferSupported;
            // Burst transfer is enabled, when the device supports it, before listeners are told
            // the frames are ready.
            if (PhotronSdk.PDC_IsFunction(_cameraInfo.DeviceNo, ChildNo, (uint)PdcFunctionCode.PDC_FUNC_BURST, out isBurstTransferSupported, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_IsFunction failed!", error);
            if (isBurstTransferSupported == (byte)PdcFuncList.PDC_FUNC_VALID)
            {
                if (PhotronSdk.PDC_SetBurstTransfer(_cameraInfo.DeviceNo, ChildNo, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                    throw new PhotronCameraException("PDC_SetBurstTransfer failed!", error);
            }
            // Raised on this worker thread before the flags are cleared, so handlers run while
            // _isDownloading is still true and IsOnPlayback reports playback.
            FramesExposed?.Invoke(this, new FramesExposedEventArgs(_recordLength));

            _isDownloading = false;
            _downloadFinished = true;
            return;
        }

        /// <summary>
        /// The abort flag is set before the status change so RecordCheckerThread exits at its next
        /// check; during its download sleep that check happens only after the sleep ends.
        /// </summary>
        public void CancelCameraRecording()
        {
            _abortThread = true;
            uint error;
            if (PhotronSdk.PDC_SetStatus(_cameraInfo.DeviceNo, (uint)PdcStatus.Live, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetStatus failed!", error);
        }

        /// <summary>
        /// Puts the camera in playback on every call, reads frame _recordInfo.Start + frameNum as
        /// 8-bit data into the shared buffer, and copies it into a new counted frame.
        /// RecordCheckerThread must have allocated _recordData first.
        /// </summary>
        public CountedRef<CameraFrameData> RetrieveHsFrame(int frameNum)
        {
            uint error;
            //The data of camera memory are processed in playback status.
            if (PhotronSdk.PDC_SetStatus(_cameraInfo.DeviceNo, (uint)PdcStatus.Playback, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetStatus failed!", error);

            //only getting one variable
            if (PhotronSdk.PDC_GetMemImageData(_cameraInfo.DeviceNo, ChildNo, _recordInfo.Start + frameNum, (uint)PdcImageType.PDC_IMAGE_TYPE_8, _recordData, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
            {
                // Timeout and lost-device errors are only logged, so the frame returned holds
                // whatever the buffer held before.
                if (error == (uint)PdcError.PDC_ERROR_GIGACOMMTIMEOUT)
                    Log.Warn("Photron camera Timeout.");
                else if (error == (uint)PdcError.PDC_ERROR_GIGACOMMERDEVLOST)
                    Log.Warn("Photron camera is not connected.");
                else if (ValidError(error))
                    throw new PhotronCameraException("PDC_GetMemImageData failed!", error);
            }
            // The returned counted reference belongs to the caller.
            var dataRef = CameraFrameData.CreateCountedRef((int)_recordWidth, (int)_recordHeight);
            Array.Copy(_recordData, dataRef.Value.Data, _recordWidth * _recordHeight);
            return dataRef;
        }

        public event EventHandler<FramesExposedEventArgs> FramesExposed;

        /// <summary>
        /// Does nothing unless IsOnPlayback is true; this holds during a pending download as well
        /// as in real playback.
        /// </summary>
        private void SetStatusFromPlaybackToLiveIfNeeded()
        {
            if (!IsOnPlayback)
                return;

            uint error;
            if (PhotronSdk.PDC_SetStatus(_cameraInfo.DeviceNo, (uint)PdcStatus.Live, out error) != (uint)PdcReturnCode.PDC_SUCCESS && ValidError(error))
                throw new PhotronCameraException("PDC_SetStatus failed!", error);
        }

        /// <summary>
        /// Timestamps are taken first, and the counter advances before the running check, so frame
        /// numbers count every grabber event. Aoi is queried on each frame to size the copy of
        /// width × height bytes from the grabber's current buffer, and the local reference is
        /// disposed after the event has been fired.
        /// </summary>
        private void Grabber_IdentifiedProgressChanged(object sender, IdentifiedProgressEventArgs e)
        {
            var date = DateTime.Now;
            double nowTime = PerfCounter.Instance.Seconds;
            _frameCount++;
            if (!IsRunning)
                return;
            var frameInfo = new CameraFrameInfo(_frameCount, date, nowTime, null);

            var aoi = Aoi;

            using (var frameRef = CameraFrameData.CreateCountedRef(aoi.Width, aoi.Height))
            {
                Array.Copy(_grabber.CurrentFrameData, frameRef.Value.Data, aoi.Width * aoi.Height);

                // Fire new image event
                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, frameRef));
            }
        }

        #endregion
    }
}
