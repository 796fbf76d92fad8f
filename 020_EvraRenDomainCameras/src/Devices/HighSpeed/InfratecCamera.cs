/*
 * Wraps an Infratec thermal camera, reached through the TIRBgrabLib wrapper, as a CameraBase that
 * also implements IInfraCamera. The constructor opens a device once only to read its serial
 * number, sensor size and type name, then disconnects; OpenCamera and CloseCamera later create,
 * connect, release and free the same hDevHandle that every other call uses. While grabbing, the
 * library raises OnNewFrame and NewFrameArrived fetches IR digit or temperature data, scales it to
 * 8-bit gray in CurrentFrameData and passes it on through DrawToMercury. GetCameraImage turns that
 * buffer into a Bitmap, and the two counters iThreadState and iDrawState keep frame writing and
 * drawing from overlapping.
 */
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.InfratecUtils;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    /// <summary>
    /// Single camera instance bound to one library handle; the IInfraCamera members map emissivity
    /// and transmittance onto device parameters and report changes through InfraPropertyChanged.
    /// </summary>
    internal sealed class InfratecCamera : CameraBase, IInfraCamera
    {
        /// <summary>
        /// Managed wrapper over the native grab library; every device call in this class goes
        /// through this one instance.
        /// </summary>
        public TIRBgrabLib IRBgrabLib;
        /// <summary>
        /// Native device handle set by CreateDevice in CreateCamera and passed to every later call
        /// until FreeCamera releases it.
        /// </summary>
        public IntPtr hDevHandle;
        /// <summary>
        /// Filled by SearchDevices through the ref argument in SearchCameras and returned from
        /// there.
        /// </summary>
        public Int32 iDevCount;
        private int _cameraId;
        /// <summary>
        /// Selects the data NewFrameArrived requests: 1 asks for raw IR digit frames, any other
        /// value asks for temperature frames.
        /// </summary>
        public Int32 getdata_IRBGType;
        /// <summary>
        /// Above zero while NewFrameArrived is running; GetCameraImage returns null during that
        /// time rather than read a half-written frame.
        /// </summary>
        public int iThreadState;
        /// <summary>
        /// Above zero while GetCameraImage is copying CurrentFrameData, so NewFrameArrived drops
        /// the incoming frame instead of replacing the buffer.
        /// </summary>
        public int iDrawState;
        public long serialNumber;        
        /// <summary>
        /// Last Bitmap returned by GetCameraImage; the next successful call disposes it and stores
        /// the new one here.
        /// </summary>
        public Bitmap bmpatgui;
        /// <summary>
        /// One gray byte per pixel, row after row, written by NewFrameArrived and read by
        /// GetCameraImage and DrawToMercury together with CurrentFrameSize.
        /// </summary>
        public byte[] CurrentFrameData { get; private set; }
        public Size CurrentFrameSize { get; private set; }
        public string cameraName = string.Empty;
        private RangeD _supportedTemperatures = new RangeD();
        private RangeD _shownTemperatures = new RangeD();
        /// <summary>
        /// Parameter numbers already logged as not supported, so HandleGetParamError reports each
        /// of them only once.
        /// </summary>
        HashSet<int> unsuportedParamNumbers = new HashSet<int>();
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        // camera device emissivity may be  0.1 ~ 1.1
        private const double EmissivityTransmissivityMin = 0.1;
        /// <summary>
        /// Both Emissivity and Transmittance clamp their input to this range before it is sent to
        /// the camera.
        /// </summary>
        private const double EmissivityTransmissivityMax = 1.1;
        /// <summary>
        /// Incremented for each frame whose dimension and data pointer were read, and passed on as
        /// the frame number in DrawToMercury.
        /// </summary>
        int frame_id;

        /// <summary>
        /// cameraId is kept for OpenCamera, but the probe below always creates device 0.
        /// </summary>
        public InfratecCamera(int cameraId = 0)
        {
            IRBgrabLib = new TIRBgrabLib();
            iThreadState = 0;
            iDrawState = 0;
            iDevCount = 0;
            _cameraId = cameraId;
            // Order matters: the library must be initialised before a device is created, and a
            // device must be searched for and connected before its parameters can be read.
            LoadLibrary();
            CreateCamera(0);
            SearchCameras();
            ConnectCamera();
            // GetParamLong returns 0 if the read fails, so serialNumber and the sensor size fall
            // back to zero rather than throw.
            serialNumber = GetParamLong(TIRBG.IRBG_PARAM_Camera_SerialNum);
            MaxFrameSize = new Size((int)GetParamLong(TIRBG.IRBG_PARAM_Sensor_Width), (int)GetParamLong(TIRBG.IRBG_PARAM_Sensor_Height));
            uint result1;
            // On success the wrapper fills strDeviceTypes, which is joined with spaces and
            // stripped of NUL padding to form cameraName.
            if ((result1 = IRBgrabLib.GetDeviceTypeNames()) == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                cameraName = string.Join(" ", IRBgrabLib.strDeviceTypes).Replace("\0", "").Trim();
                Log.Info("Setting device: " + cameraName);
            }
            else
            {
                Log.Info("Unable to get canera name");
            }
            // Disconnects once the probe is done; the device handle is not freed here, and
            // CreateCamera frees it before creating a new one.
            DisconnectCamera();
        }

        /// <summary>
        /// Builds a new info object on each read; an empty cameraName makes the displayed name fall
        /// back to "Infratec".
        /// </summary>
        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                return new DeviceCameraInfo(
                    ActiveCameraDeviceBrandType.Infratec,
                    serialNumber.ToString(),
                    true,
                    cameraName == string.Empty ? "Infratec" : cameraName,
                    false, decimal.Zero)
                {
                    ThermalCameraInfo = new ThermalCameraInfo(),
                };
            }
        }

        /// <summary>
        /// Only the IsOpen flag guards against a second open; the device is then recreated with the
        /// stored cameraId, searched, connected and set to remote window mode 1.
        /// </summary>
        public override void OpenCamera()
        {
            if (IsOpen)
            {
                throw new System.IO.IOException("Camera device is already being used by another process.");
            }
            CreateCamera(_cameraId);
            SearchCameras();
            ConnectCamera();
            RemoteWindow(1);
            IsOpen = true;
        }
        /// <summary>
        /// Undoes OpenCamera in reverse: remote window mode 2, stop grabbing, disconnect, then free
        /// the handle; the library itself stays loaded until Release.
        /// </summary>
        public override void CloseCamera()
        {
            RemoteWindow(2);
            StopGrab();
            DisconnectCamera();
            FreeCamera();
            IsOpen = false;
        }

        #region Camera FPS

        /// <summary>
        /// Value and maximum come from integer parameters, so fractional rates are not reported;
        /// the minimum is fixed at 0.1.
        /// </summary>
        protected override DecimalValueAndRange GetFps()
        {
            var range = new DecimalValueAndRange();
            range.Value = GetParamInt(TIRBG.IRBG_PARAM_Framerate_Hz);
            range.Minimum = 0.1m;
            range.Maximum = GetParamInt(TIRBG.IRBG_PARAM_Framerate_Max);
            return range;
        }
        /// <summary>
        /// Decimal.ToInt32 truncates toward zero, so 29.97 fps is sent as 29 and any request below
        /// 1 is sent as 0.
        /// </summary>
        protected override void SetFpsToCamera(decimal fps) => SetParamInt(TIRBG.IRBG_PARAM_Framerate_Hz, Decimal.ToInt32(fps));

        #endregion

        #region CameraBase Started / Stop / Release
        /// <summary>
        /// IsRunning is set after StartGrab regardless of its bool result, which is only logged.
        /// </summary>
        protected override void OnRequestStart()
        {
            StartGrab();
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            StopGrab();
            IsRunning = false;
        }

        /// <summary>
        /// Unloads the native library; after this no device call can succeed until LoadLibrary runs
        /// again.
        /// </summary>
        protected override void Release()
        {
            UnLoadLibrary();
        }

        #endregion
        /// <summary>
        /// Frame rate is an ordinary device parameter here, so it may be changed while grabbing.
        /// </summary>
        protected override bool CanSetFpsWhileRunning => true;

        public override CameraSupportedFeature SupportedFeaturesWhenOpen => SupportedFeatures;

        public override CameraSupportedFeature SupportedFeaturesWhenRunning => SupportedFeatures;

        /// <summary>
        /// The same feature set is reported whether the camera is only open or also running.
        /// </summary>
        private CameraSupportedFeature SupportedFeatures =>
                CameraSupportedFeature.AoiPosition |
                CameraSupportedFeature.ShownTemperatures |
                CameraSupportedFeature.LoadThermalCalibration |
                CameraSupportedFeature.Emissivity |
                CameraSupportedFeature.Transmittance;


        public event EventHandler<InfraCameraPropertyName> InfraPropertyChanged;

        /// <summary>
        /// The getter always returns and stores the fixed range -40 to 3000, so the setter's change
        /// check compares against that range.
        /// </summary>
        public RangeD SupportedTemperatures
        {
            get
            {
                _supportedTemperatures = new RangeD(-40, 3000);
                return _supportedTemperatures;
            }
            private set
            {
                // Equal ranges return early, so InfraPropertyChanged fires only on a real change.
                if (_supportedTemperatures.Equals(value))
                {
                    return;
                }
                _supportedTemperatures = value;
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.SupportedTemperatures);
            }
        }

        /// <summary>
        /// NewFrameArrived writes _shownTemperatures directly, so range updates from frames raise
        /// no InfraPropertyChanged event; only this setter does.
        /// </summary>
        public RangeD ShownTemperatures
        {
            get
            {
                return _shownTemperatures;
            }
            set
            {
                if (_shownTemperatures.Equals(value))
                {
                    return;
                }
                _shownTemperatures = value;
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.ShownTemperatures);
            }
        }

        public string UsedCalibrationFilePath => string.Empty;

        /// <summary>
        /// Read from and written to the device on every access; nothing is cached on this side.
        /// </summary>
        public double Emissivity
        {
            get
            {
                return GetParamFloat(TIRBG.IRBG_PARAM_IRBcorr_SimpleEps);
            }
            set
            {
                // Clamp example: 1.5 becomes 1.1 and 0.05 becomes 0.1; the result is then narrowed
                // to float for the device.
                var newValue = (Math.Min(Math.Max(value, EmissivityTransmissivityMin), EmissivityTransmissivityMax));
                SetParamFloat(TIRBG.IRBG_PARAM_IRBcorr_SimpleEps, (float)newValue);
                // The event fires on every set, even when the clamped value equals the current
                // one.
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Emissivity);
            }
        }

        /// <summary>
        /// Same clamp and event rule as Emissivity, applied to the simple tau correction parameter.
        /// </summary>
        public double Transmittance
        {
            get
            {
                return GetParamFloat(TIRBG.IRBG_PARAM_IRBcorr_SimpleTau);
            }
            set
            {
                var newValue = (Math.Min(Math.Max(value, EmissivityTransmissivityMin), EmissivityTransmissivityMax));
                SetParamFloat(TIRBG.IRBG_PARAM_IRBcorr_SimpleTau, (float)newValue);
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Transmittance);
            }
        }

        /// <summary>
        /// These four values are stored only on this object; no device call reads or writes them.
        /// </summary>
        public double AmbientTemperature { get; set; }

        public double AtmosphereTemperature { get; set; }

        public double Humidity { get; set; }

        public double ObjectDistance { get; set; }

        /// <summary>
        /// The path is not read; the method only sets both the remote window and the live window
        /// parameters to 0.
        /// </summary>
        public void LoadCalibration(string path)
        {
            RemoteWindow(0);
            LiveWindow(0);
        }

        /// <summary>
        /// Must succeed before CreateCamera or any other device call; failures are logged and
        /// reported as false, not thrown.
        /// </summary>
        public bool LoadLibrary()
        {
            uint result = 0;
            Console.WriteLine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
            var assemblyLocation = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            result = IRBgrabLib.InitLibrary();
            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                // The version buffer is fixed length, so trailing NUL bytes are removed before
                // logging.
                Log.Info("InitLib version " + GetLibraryVersion().Replace("\0", "") + " succeed");
                return true;
            }
            else
            {
                Log.Info("InitLib Error: " + TIRBG_RET.ToMessage(result));
                return false;
            }
        }

        public bool UnLoadLibrary()
        {
            uint result = IRBgrabLib.UnInitLibrary();
            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("UnInitLib succeed");
                return true;
            }
            else
            {
                Log.Info("UnInitLib Error: " + TIRBG_RET.ToMessage(result));
                return false;
            }
        }

        /// <summary>
        /// On failure the error message text is returned in place of the version, so the log line
        /// still shows something.
        /// </summary>
        private string GetLibraryVersion()
        {
            // Fixed 32-byte buffer filled by the library; any unused bytes stay zero and decode as
            // NUL characters.
            byte[] szVersion = new byte[32];
            uint result = IRBgrabLib.GetVersion(szVersion, szVersion.Length);
            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                return Encoding.UTF8.GetString(szVersion);
            }
            else
            {
                return TIRBG_RET.ToMessage(result);
            }
        }
        /// <summary>
        /// Returns true only when both the device creation and the frame callback registration
        /// succeed.
        /// </summary>
        public bool CreateCamera(int cameraId) 
        {
            uint result;
            uint result2 = 0;
            // Frees any earlier handle before creating a new one, so OpenCamera can run after the
            // constructor's probe.
            IRBgrabLib.FreeDevice(hDevHandle);
            result = IRBgrabLib.CreateDevice(ref hDevHandle, cameraId);
            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("CreateDevice succeed");
                // Registers this object for new frame callbacks, and the handler below turns each
                // OnNewFrame into a NewFrameArrived call.
                result2 = IRBgrabLib.SetOnNewFrameCallback(hDevHandle, this);
                IRBgrabLib.OnNewFrame += NewFrameArrived;
                if (result2 == TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    Log.Info("CreateDevice succeed, CallBack succeed");
                }
                else
                {
                    Log.Info("CreateDevice succeed, CallBack Error: " + TIRBG_RET.ToMessage(result2));
                }
            }
            else
            {
                Log.Info("CreateDevice Error: " + TIRBG_RET.ToMessage(result));
            }

            if (result == TIRBG_RET.IRBG_RET_SUCCESS && result2 == TIRBG_RET.IRBG_RET_SUCCESS)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Releases hDevHandle; the field keeps its old value, so calls made afterwards pass a
        /// freed handle.
        /// </summary>
        public bool FreeCamera()
        {
            uint result;
            result = IRBgrabLib.FreeDevice(hDevHandle);
            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("FreeDevice succeed");
            }
            else
            {
                Log.Info("FreeDevice Error: " + TIRBG_RET.ToMessage(result));
            }

            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// Returns iDevCount even on failure, in which case it holds whatever value it had before
        /// the call.
        /// </summary>
        public int SearchCameras()
        {
            uint result = IRBgrabLib.SearchDevices(hDevHandle, ref iDevCount);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("DevCnt: " + iDevCount.ToString());
            }
            else
            {
                Log.Info("Search Error: " + TIRBG_RET.ToMessage(result));
            }
            return iDevCount;
        }

        /// <summary>
        /// Connection result is logged and returned as a bool; callers such as OpenCamera go on
        /// whether or not it succeeded.
        /// </summary>
        public bool ConnectCamera()
        {
            uint result;
            result = IRBgrabLib.Connect(hDevHandle);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("Connect succeed");
            }
            else
            {
                Log.Info("Connect Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// Mirrors ConnectCamera: logs the outcome and returns false on any non-success code.
        /// </summary>
        public bool DisconnectCamera()
        {
            uint result;
            result = IRBgrabLib.Disconnect(hDevHandle);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("Disconnect succeed");
            }
            else
            {
                Log.Info("Disconnect Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// The second argument passed to Startgrab is 0; frames then arrive through the callback
        /// registered in CreateCamera.
        /// </summary>
        public bool StartGrab()
        {
            uint result = IRBgrabLib.Startgrab(hDevHandle, 0);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("StartGrab succeed");
            }
            else
            {
                Log.Info("StartGrab Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }
        /// <summary>
        /// Stops the frame callbacks; CloseCamera calls it before disconnecting.
        /// </summary>
        public bool StopGrab()
        {
            uint result = IRBgrabLib.Stopgrab(hDevHandle);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("StopGrab succeed");
            }
            else
            {
                Log.Info("StopGrab Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// Maps the operation code to the remote window parameter value: 1 gives 1, 2 gives -1, and
        /// any other code gives 0.
        /// </summary>
        public bool RemoteWindow(int window_operation)
        {
            uint result;
            Int32 para;
            switch (window_operation)
            {
                case 1:
                    {
                        para = 1;//set parameter 1
                    }
                    break;

                case 2:
                    {
                        para = -1;
                    }
                    break;

                default:
                    para = 0;
                    break;
            }

            // The mapped value is written straight to the device; the result is logged and
            // returned as a bool.
            result = IRBgrabLib.setParamInt32(hDevHandle, TIRBG.IRBG_PARAM_RemoteWindow, para);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("RemoteWindow succeed");
            }
            else
            {
                Log.Info("RemoteWindow Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// Same mapping as RemoteWindow (1 gives 1, 2 gives -1, others give 0), written to the live
        /// window parameter.
        /// </summary>
        public bool LiveWindow(int window_operation)
        {
            uint result;
            Int32 para;
            switch (window_operation)
            {
                case 1:
                    {
                        para = 1;//set parameter 1
                    }
                    break;
                case 2:
                    {
                        para = -1;
                    }
                    break;

                default:
                    para = 0;
                    break;
            }

            result = IRBgrabLib.setParamInt32(hDevHandle, TIRBG.IRBG_PARAM_LiveWindow, para);

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("LiveWindow succeed");
            }
            else
            {
                Log.Info("LiveWindow Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// Runs on the library's callback for each new frame: fetch data, check its size, scale it
        /// to 8-bit gray, store it and pass it on, with any failure dropping the frame silently.
        /// </summary>
        private unsafe void NewFrameArrived(object sender, EventArgs e)
        {
            // Marks a frame in progress for GetCameraImage; the outer finally always undoes it.
            Interlocked.Increment(ref iThreadState);
            try
            {
                int iDataType;
                // hData starts as the device handle and is replaced by GetData with a handle to
                // the frame's memory object.
                IntPtr hData = hDevHandle;
                UInt32 w = 0;
                UInt32 h = 0;
                UInt32 f = 0;
                // Variable for the FGImageType
                Int32 iBytesPerPixel = -1;
                Int32 Data_grabbed_width = -1;
                Int32 Data_grabbed_hight = -1;
                Int32 iDataSize = -1;
                float fMinValue = -99999;
                float fMaxValue = -99999;
                float fAvgValue = -99999;
                float fStddev = -99999;
                // Variable for the Image
                IntPtr pData = IntPtr.Zero;
                UInt16 runningMin = 0;
                UInt16 runningMax = 0;
                int colorValueInt = 0;

                // The choice made here decides which branch below scales the data and which pixel
                // format it must have.
                if (getdata_IRBGType == 1)
                    iDataType = TIRBG.IRBG_MEMOBJ_IR_DIGITFRAME;
                else
                    iDataType = TIRBG.IRBG_MEMOBJ_TEMPERATURES;

                // Returning before the inner try means MemFree runs only for data that GetData
                // actually produced.
                if (IRBgrabLib.GetData(hDevHandle, iDataType, ref hData) != TIRBG_RET.IRBG_RET_SUCCESS)
                    return;

                try
                {
                    // Fills width, height and the data type code f, which sets the expected bytes
                    // per pixel.
                    if (IRBgrabLib.GetDimension(hData, ref w, ref h, ref f) != TIRBG_RET.IRBG_RET_SUCCESS)
                        return;

                    // Get the image data
                    if (IRBgrabLib.GetDataPtr(hData, ref pData, ref iDataSize) != TIRBG_RET.IRBG_RET_SUCCESS)
                        return;

                    // Counts frames whose data pointer was obtained, before any size check, so
                    // dropped frames still take a number.
                    frame_id += 1;

                    // The datatype known in IRABLib
                    Data_grabbed_width = Convert.ToInt32(w);
                    Data_grabbed_hight = Convert.ToInt32(h);

                    // 16-bit gray gives 2 bytes per pixel and float temperatures give 4; for any
                    // other type the -1 default makes the size check fail, for example 640 x 480 x
                    // 2 must equal 614400.
                    if (f == TIRBG.IRBG_DATATYPE_UINT16) // TIRBG_gray16
                        iBytesPerPixel = 2;
                    else if (f == TIRBG.IRBG_DATATYPE_SINGLE) // TIRBG_radiometric
                        iBytesPerPixel = 4;

                    // imagedata size
                    if ((Data_grabbed_width * Data_grabbed_hight * iBytesPerPixel) != iDataSize)
                        return;
                    // Drops the frame while GetCameraImage holds the buffer, so the bitmap is
                    // never built from a buffer being replaced.
                    if (Interlocked.Add(ref iDrawState, 0) > 0)
                        return;

                    float fPix_col_LUT_fakt;

                    if (iDataType == TIRBG.IRBG_MEMOBJ_IR_DIGITFRAME)
                    {
                        if (iBytesPerPixel != 2)
                            return;
                        if (IRBgrabLib.GetDigitalValues(hData, ref runningMin, ref runningMax) != TIRBG_RET.IRBG_RET_SUCCESS)
                            return;

                        // Stretches the frame's digit range to 0..255; for min 1000 and max 2020
                        // the factor is 0.25, and a range of 0 uses factor 1 so every pixel maps
                        // to 0.
                        fPix_col_LUT_fakt = runningMax - runningMin;
                        if (fPix_col_LUT_fakt > 0)
                            fPix_col_LUT_fakt = 255F / fPix_col_LUT_fakt;
                        else
                            fPix_col_LUT_fakt = 1;
                        _shownTemperatures = new RangeD(fMinValue - 273.15, fMaxValue - 273.15);
                        // A new array is allocated for each frame, so a reference held by a reader
                        // keeps the old frame intact.
                        CurrentFrameData = new byte[Data_grabbed_width * Data_grabbed_hight];
                        CurrentFrameSize = new Size(Data_grabbed_width, Data_grabbed_hight);
                        try
                        {
                            // Reads the frame as consecutive 16-bit values, one per pixel, row
                            // after row.
                            ushort* pSource = (ushort*)pData;
                            Int64 count = Data_grabbed_hight * Data_grabbed_width;

                            for (int iW = 0; iW < count; iW++)
                            {
                                // With min 1000 and factor 0.25, a pixel of 1500 gives 125;
                                // results outside 0..255 are clamped below.
                                colorValueInt = (int)Math.Truncate((*pSource - runningMin) * fPix_col_LUT_fakt);

                                if (colorValueInt < 0)
                                    colorValueInt = 0;
                                if (colorValueInt > 255)
                                    colorValueInt = 255;
                                CurrentFrameData[iW] = Convert.ToByte(colorValueInt);
                                pSource++;
                            }
                            // Passes the finished gray frame on; an exception here or in the loop
                            // is swallowed and the frame is dropped.
                            DrawToMercury();
                        }
                        catch { return; }
                    }
                    else if (iDataType == TIRBG.IRBG_MEMOBJ_TEMPERATURES)
                    {
                        if (iBytesPerPixel != 4)
                            return;
                        // Gets the frame's minimum, maximum, mean and deviation in Kelvin, used
                        // here as the scaling bounds.
                        if (GetIRValuesInKelvin(hData, ref fMinValue, ref fMaxValue, ref fAvgValue, ref fStddev) == false)
                            return;

                        // With min 293.15 K and max 344.15 K the range is 51 and the factor 5; a
                        // flat frame keeps factor 1.
                        fPix_col_LUT_fakt = fMaxValue - fMinValue;
                        if (fPix_col_LUT_fakt > 0)
                            fPix_col_LUT_fakt = 255F / fPix_col_LUT_fakt;
                        else
                            fPix_col_LUT_fakt = 1;

                        CurrentFrameData = new byte[Data_grabbed_width * Data_grabbed_hight];
                        CurrentFrameSize = new Size(Data_grabbed_width, Data_grabbed_hight);
                        // The frame's Kelvin bounds are stored in Celsius, for example 293.15 K
                        // becomes 20 °C.
                        _shownTemperatures = new RangeD(fMinValue - 273.15, fMaxValue - 273.15);
                        try
                        {
                            float* pSource = (float*)pData;
                            Int64 count = Data_grabbed_hight * Data_grabbed_width;

                            for (int iW = 0; iW < count; iW++)
                            {
                                // Continuing the example, a pixel at 300.15 K gives (7 x 5) = 35.
                                colorValueInt = Convert.ToInt32(Math.Truncate(((pSource[0] - fMinValue) * fPix_col_LUT_fakt)));

                                if (colorValueInt < 0)
                                    colorValueInt = 0;
                                if (colorValueInt > 255)
                                    colorValueInt = 255;
                                CurrentFrameData[iW] = Convert.ToByte(colorValueInt);
                                pSource++;
                            }
                            DrawToMercury();
                        }
                        catch { return; }
                    }
                }
                finally
                {
                    // Releases the frame's memory object on every exit once GetData has succeeded,
                    // including early returns and swallowed exceptions.
                    IRBgrabLib.MemFree(ref hData);
                }
            }
            finally
            {

                // Always runs, so iThreadState returns to its earlier value even when the frame is
                // dropped.
                Interlocked.Decrement(ref iThreadState);
            }
        }

        /// <summary>
        /// The library returns the values in Kelvin; on failure the error is logged and the ref
        /// arguments keep whatever the call left in them.
        /// </summary>
        public bool GetIRValuesInKelvin(IntPtr handle, ref float minv, ref float maxv, ref float avg, ref float stddev)
        {
            uint result;
            result = IRBgrabLib.GetIRValues(handle, ref minv, ref maxv, ref avg, ref stddev);

            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("GetIRValues Error: " + TIRBG_RET.ToMessage(result));
            }
            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;

            return true;
        }
        /// <summary>
        /// Shifts minimum, maximum and mean by 273.15, so 300 K becomes 26.85 °C; stddev is a
        /// spread, so the offset does not change it.
        /// </summary>
        public bool GetIRValuesInCelsius(IntPtr handle, ref float minv, ref float maxv, ref float avg, ref float stddev)
        {
            bool bRet = GetIRValuesInKelvin(handle, ref minv, ref maxv, ref avg, ref stddev);
            if (bRet)
            {
                minv = minv - 273.15F;
                maxv = maxv - 273.15F;
                avg = avg - 273.15F;
            }

            return bRet;
        }
        /// <summary>
        /// Not-supported codes are logged once per parameter number, while every other error code
        /// is logged on every call.
        /// </summary>
        private void HandleGetParamError(int paramNumber, uint code)
        {
            if (code == TIRBG_RET.IRBG_RET_NOT_SUPPORTED) // do not report errors about unsupported params  more than once
            {
                if (!unsuportedParamNumbers.Contains(paramNumber))
                {
                    unsuportedParamNumbers.Add(paramNumber);
                    Log.Info("GetParam " + paramNumber + " Error: " + TIRBG_RET.ToMessage(code));
                }
            }
            else
            {
                Log.Info("GetParam " + paramNumber + " Error: " + TIRBG_RET.ToMessage(code));
            }

           
        }

        /// <summary>
        /// Returns 0 when the read fails or throws, so callers cannot tell a failed read from a
        /// real zero.
        /// </summary>
        public int GetParamInt(int paramNumber)
        {
            int value = 0;
            try
            {
                uint result = IRBgrabLib.getParamInt32(hDevHandle, paramNumber, ref value);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamInt catch Error");
            }
            return value;
        }

        /// <summary>
        /// Same pattern as GetParamInt for single-precision parameters: errors are logged, never
        /// thrown, and 0 is returned on failure.
        /// </summary>
        public float GetParamFloat(int paramNumber)
        {
            float value = 0;

            try
            {
                var result = IRBgrabLib.getParamSingle(hDevHandle, paramNumber, ref value);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamFloat catch Error");
            }
            return value;
        }

        /// <summary>
        /// Double version of the same read pattern, returning 0 when the call fails or throws.
        /// </summary>
        public double GetParamDouble(int paramNumber)
        {
            double value = 0;
            try
            {
                var result = IRBgrabLib.getParamDouble(hDevHandle, paramNumber, ref value);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamDouble catch Error");
            }
            return value;
        }

        /// <summary>
        /// 64-bit version, used by the constructor for the serial number and sensor dimensions.
        /// </summary>
        public long GetParamLong(int paramNumber)
        {
            long value = 0;
            try
            {
                var result = IRBgrabLib.getParamInt64(hDevHandle, paramNumber, ref value);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamLong catch Error");
            }
            return value;
        }
        /// <summary>
        /// The string is passed by ref, pre-filled with 128 asterisks; if the call does not replace
        /// it, that filler is what comes back.
        /// </summary>
        public string GetParamString(int paramNumber)
        {
            string str = new string('*', 128);

            try
            {
                var result = IRBgrabLib.getParamString(hDevHandle, paramNumber, ref str);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamString catch Error");
            }

            return str;
        }
        /// <summary>
        /// Builds a TIRBG_String that points at an unmanaged ANSI copy of a 128-character buffer
        /// and states that length.
        /// </summary>
        public string GetParamTibrgString(int paramNumber)
        {
            string str = new string('*', 128);
            try
            {
                TIRBG_String tibStr;
                tibStr.Text = Marshal.StringToHGlobalAnsi(str);
                tibStr.Len = 128;
                var result = IRBgrabLib.getParamTibrgString(hDevHandle, paramNumber, ref tibStr);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamTibrgString catch Error");
            }
            return str;
        }
        /// <summary>
        /// Wraps a TIRBG_String with length 0 in a TIRBG_IdxString at index 0 before asking the
        /// library for the parameter.
        /// </summary>
        public string GetParamIdxString(int paramNumber)
        {
            string str = "Hello GetParamIdxString";
            try
            {
                TIRBG_String tibStr;
                tibStr.Text = Marshal.StringToHGlobalAnsi(str);
                tibStr.Len = 0;
                TIRBG_IdxString idxStr;
                idxStr.Value = tibStr;
                idxStr.Index = 0;
                var result = IRBgrabLib.getParamIdxString(hDevHandle, paramNumber, ref idxStr);

                if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    HandleGetParamError(paramNumber, result);
                }
            }
            catch
            {
                Log.Info("GetParamIdxString catch Error");
            }
            return str;
        }
        /// <summary>
        /// result starts as an error code, so an exception thrown by the native call is reported as
        /// a failure and returns false.
        /// </summary>
        public bool SetParamInt(int paramNumber, int paramData)
        {
            uint result = TIRBG_RET.IRBG_RET_ERROR;
            try
            {
                result = IRBgrabLib.setParamInt32(hDevHandle, paramNumber, paramData);
            }
            catch
            {
                Log.Info("SetParamInt catch");
            }

            // Success is logged with the parameter's name from TIRBG.ToMessage together with the
            // value sent.
            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("Set " + TIRBG.ToMessage(paramNumber) + " to " + paramData.ToString() + " succeeded");
            }
            else
            {
                Log.Info("SetParam Error: " + TIRBG_RET.ToMessage(result));
            }

            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;
           
           return true;
        }

        /// <summary>
        /// Float version of SetParamInt with the same error default; the Emissivity and
        /// Transmittance setters use it.
        /// </summary>
        public bool SetParamFloat(int paramNumber, float paramData)
        {
            uint result = TIRBG_RET.IRBG_RET_ERROR;
            try
            {
                result = IRBgrabLib.setParamSingle(hDevHandle, paramNumber, paramData);
            }
            catch
            {
                Log.Info("SetParamFloat catch");
            }

            if (result == TIRBG_RET.IRBG_RET_SUCCESS)
            {
                Log.Info("Set " + TIRBG.ToMessage(paramNumber) + " to " + paramData.ToString() + " succeeded");
            }
            else
            {
                Log.Info("SetParam Error: " + TIRBG_RET.ToMessage(result));
            }

            if (result != TIRBG_RET.IRBG_RET_SUCCESS)
                return false;
            
            return true;
        }

        /// <summary>
        /// Builds a 24-bit gray Bitmap from CurrentFrameData, or returns null while a frame is
        /// being written or another draw is in progress.
        /// </summary>
        public unsafe Bitmap GetCameraImage()
        {
            if (iThreadState > 0)
                return null;


            // Read through Interlocked so the latest value written by the frame callback is seen.
            if (Interlocked.Add(ref iDrawState, 0) > 0)
                return null;

            // From here until the finally below, NewFrameArrived drops incoming frames instead of
            // replacing the buffer.
            Interlocked.Increment(ref iDrawState);
            try
            {

                Bitmap tempImg = new Bitmap(CurrentFrameSize.Width, CurrentFrameSize.Height);
                try
                {
                    BitmapData pDs = tempImg.LockBits(
                        rect: new Rectangle(0, 0, CurrentFrameSize.Width, CurrentFrameSize.Height),
                        flags: ImageLockMode.ReadWrite,
                        format: PixelFormat.Format24bppRgb);

                    // Copies each gray byte into three equal bytes, so each pixel takes one byte
                    // per channel and stays gray.
                    var col_pt_pDs = (byte*)pDs.Scan0;
                    Int64 count = CurrentFrameSize.Width * CurrentFrameSize.Height;
                    for (int r = 0; r < count; r++)
                    {
                        byte res = CurrentFrameData[r];
                        *(col_pt_pDs++) = res;
                        *(col_pt_pDs++) = res;
                        *(col_pt_pDs++) = res;
                    }
                    tempImg.UnlockBits(pDs);
                }
                catch
                {
                    tempImg.Dispose();
                }
                // On success the new bitmap replaces bmpatgui and the previous one is disposed, so
                // a returned image is valid only until the next successful call.
                if (tempImg != null)
                {
                    if (bmpatgui != null)
                        bmpatgui.Dispose();
                    bmpatgui = tempImg;
                }
                else
                    return null;
                tempImg = null;
            }
            finally
            {
                // Resets the draw flag to 0 in all cases, letting NewFrameArrived write frames
                // again.
                Interlocked.Exchange(ref iDrawState, 0);
            }
            return bmpatgui;
        }
        /// <summary>
        /// Wraps CurrentFrameData in a frame with timing info and fires it through CameraBase's
        /// post-processing.
        /// </summary>
        public void DrawToMercury()
        {
            DateTime time = DateTime.Now;
            // The same PerfCounter reading is passed as both the timestamp and the latency
            // argument of the frame info.
            var unixSeconds = PerfCounter.Instance.Seconds;
            var latencySeconds = unixSeconds;
            var frameInfo1 = new CameraFrameInfo(frame_id, time, unixSeconds, latencySeconds);
            // Buffer sized from CurrentFrameSize; the copy below moves exactly width x height
            // bytes, one per pixel.
            CountedRef<CameraFrameData> newBuffer = CameraFrameData.CreateCountedRef(CurrentFrameSize.Width, CurrentFrameSize.Height, false);
            try
            {
                //new Buffer Value
                Array.Copy(CurrentFrameData, newBuffer.Value.Data, CurrentFrameSize.Width * CurrentFrameSize.Height);

                #region Post Process
                // Post-processing and the new-frame event run synchronously on the callback thread
                // that called this method.
                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo1, newBuffer));
                #endregion
            }
            finally
            {
                // Disposed in finally, so the reference held here is released even when
                // post-processing throws.
                newBuffer?.Dispose();
            }
            
        }
    }
}
