/*
 * Connects to an external thermal camera application through the IPC2 interface and turns its
 * temperature frames into 8-bit images for the camera framework. The constructor registers the
 * connection callbacks and starts the connection, throwing if that fails. Once connected,
 * OnInitCompleted reads the serial number and temperature range, OnFrameInit records the frame
 * size, and OnNewFrameEx2 scales each frame over ShownTemperatures and fires the new-frame event.
 * Open, close, start and stop only flip the base flags; frames arriving while not running are
 * dropped. If the server side stops, the connection is released and a 200 ms timer retries
 * ReinitializeIpc until it succeeds. Release stops that retry or restores and releases the
 * connection.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

using EvraRen.Domain.Cameras.MicroEpsilonUtils;

using log4net;

namespace EvraRen.Domain.Cameras.Devices
{
    public class MicroEpsilonCamera : CameraBase, IInfraCamera
    {
        public MicroEpsilonCamera()
        {
            // The tick handler is attached before the first connection attempt, since
            // OnServerStopped may start the timer at any point after that.
            _initTimer = TimerFactory.CreateTimerWithTickInterval(InitIntervalMs);
            _initTimer.NextTick += InitTimer_Tick;

            if (!ReinitializeIpc())
                throw new InvalidOperationException("Failed to initialize MICRO-EPSILON camera - unable to connect!");
        }

        /// <summary>
        /// A new info object is built on each access, with the serial number as read by
        /// OnInitCompleted.
        /// </summary>
        public override CameraTypes.DeviceCameraInfo DeviceCameraInfo => new CameraTypes.DeviceCameraInfo(CameraTypes.ActiveCameraDeviceBrandType.MicroEpsilon,
            _serialNumber.ToString(), available: true, "TIM Connect", isNullCamera: false, fps: 0.0M) 
            { ThermalCameraInfo = new CameraTypes.ThermalCameraInfo() };

        public override CameraSupportedFeature SupportedFeaturesWhenOpen => SupportedFeatures;

        public override CameraSupportedFeature SupportedFeaturesWhenRunning => SupportedFeatures;

        private CameraSupportedFeature SupportedFeatures => CameraSupportedFeature.AoiPosition |
                                                            CameraSupportedFeature.ShownTemperatures |
                                                            CameraSupportedFeature.Emissivity |
                                                            CameraSupportedFeature.AmbientTemperature |
                                                            CameraSupportedFeature.Transmittance;

        protected override bool CanSetFpsWhileRunning => true;

        protected override CameraTypes.DecimalValueAndRange GetFps()
        {
            return default;
        }

        protected override void SetFpsToCamera(decimal fps)
        {
        }

        public override void OpenCamera()
        {
            IsOpen = true;
        }

        public override void CloseCamera()
        {
            IsOpen = false;
        }

        protected override void OnRequestStart()
        {
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            IsRunning = false;
        }

        public RangeD SupportedTemperatures
        {
            get => _supportedTemperatures;
            private set
            {
                // The change event fires only when the value actually differs.
                if (_supportedTemperatures.Equals(value))
                    return;
                _supportedTemperatures = value;
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.SupportedTemperatures);
            }
        }

        public RangeD ShownTemperatures
        {
            get => _shownTemperatures;
            set
            {
                if (_shownTemperatures.Equals(value))
                    return;
                _shownTemperatures = value;
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.ShownTemperatures);
            }
        }

        public string UsedCalibrationFilePath => string.Empty;

        public double Emissivity
        {
            // The value is read live from the connection on each get, not cached here.
            get => IPC2.GetFixedEmissivity(IpcIndex);
            set
            {
                // Clamped to 0.1..1.1 before sending; for example, 0.05 is sent as 0.1.
                double valueToSet = Math.Min(Math.Max(value, EmissivityTransmissivityMin), EmissivityTransmissivityMax);
                IPC2.SetFixedEmissivity(IpcIndex, (float)valueToSet);
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Emissivity);
            }
        }

        public double AmbientTemperature
        {
            get => IPC2.GetFixedTempAmbient(IpcIndex);
            set
            {
                // Unlike emissivity and transmittance, the ambient temperature is sent without
                // clamping.
                IPC2.SetFixedTempAmbient(IpcIndex, (float)value);
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.AmbientTemperature);
            }
        }

        public double Transmittance
        {
            get => IPC2.GetFixedTransmissivity(IpcIndex);
            set
            {
                double valueToSet = Math.Min(Math.Max(value, EmissivityTransmissivityMin), EmissivityTransmissivityMax);
                IPC2.SetFixedTransmissivity(IpcIndex, (float)valueToSet);
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Transmittance);
            }
        }

        public double AtmosphereTemperature { get; set; }

        public double Humidity { get; set; }

        public double ObjectDistance { get; set; }

        public void LoadCalibration(string path)
        {
        }

        public event EventHandler<InfraCameraPropertyName> InfraPropertyChanged;

        /// <summary>
        /// Performs each setup step in order and stops at the first one that does not return
        /// StatusOk, returning false. Run comes last, so all four callbacks are registered before
        /// the connection starts.
        /// </summary>
        private bool ReinitializeIpc()
        {
            if (IPC2.Init(IpcIndex) != StatusOk)
            {
                Log.Warn("IPC2.Init() failed!");
                return false;
            }

            // Each delegate is stored in the long-lived _ipc instance, which keeps it referenced
            // for as long as this camera exists.
            _ipc.OnInitCompleted = OnInitCompleted;
            if (IPC2.SetCallback_OnInitCompleted(IpcIndex, _ipc.OnInitCompleted) != StatusOk)
            {
                Log.Warn("IPC2.SetCallback_OnInitCompleted() failed!");
                return false;
            }

            _ipc.OnFrameIRInit = OnFrameInit;
            if (IPC2.SetCallback_OnFrameInit(IpcIndex, _ipc.OnFrameIRInit) != StatusOk)
            {
                Log.Warn("IPC2.SetCallback_OnFrameInit() failed!");
                return false;
            }

            _ipc.OnNewFrameIREx2 = OnNewFrameEx2;
            if (IPC2.SetCallback_OnNewFrameEx2(IpcIndex, _ipc.OnNewFrameIREx2) != StatusOk)
            {
                Log.Warn("IPC2.SetCallback_OnNewFrameEx2() failed!");
                return false;
            }

            _ipc.OnServerStopped = OnServerStopped;
            if (IPC2.SetCallback_OnServerStopped(IpcIndex, _ipc.OnServerStopped) != StatusOk)
            {
                Log.Warn("IPC2.SetCallback_OnServerStopped() failed!");
                return false;
            }

            if (IPC2.Run(IpcIndex) != StatusOk)
            {
                Log.Warn("IPC2.Run() failed!");
                return false;
            }

            return true;
        }

        private int OnInitCompleted()
        {
            // The serial number is read only on the first completed initialization, and reconnects
            // keep it.
            if (_serialNumber == 0)
                _serialNumber = IPC2.GetSerialNumber(IpcIndex);

            if (IPC2.GetIPCMode(IpcIndex) != 1)
            {
                if (IPC2.SetIPCMode(IpcIndex, 1) != StatusOk)
                    Log.Warn("IPC2.SetIPCMode() failed!");
            }

            // The previous window size is saved only when this code does the embedding; otherwise
            // both sizes stay null and Release skips restoring them.
            if (!IPC2.GetMainWindowEmbedded(IpcIndex))
            {
                IPC2.SetMainWindowEmbedded(IpcIndex, true);

                _oldWindowWidth = IPC2.GetMainWindowWidth(IpcIndex);
                _oldWindowHeight = IPC2.GetMainWindowHeight(IpcIndex);

                IPC2.SetMainWindowWidth(IpcIndex, 0);
                IPC2.SetMainWindowHeight(IpcIndex, 0);
            }

            uint index = IPC2.GetTempRangeIndex(IpcIndex);
            float minValue = IPC2.GetTempMinRange(IpcIndex, index);
            float maxValue = IPC2.GetTempMaxRange(IpcIndex, index);
            // Both ranges are reset to the camera's currently selected range, and each setter
            // raises its event if the value changed.
            ShownTemperatures = SupportedTemperatures = new RangeD(minValue, maxValue);

            return StatusOk;
        }

        private int OnFrameInit(int frameWidth, int frameHeight, int frameDepth)
        {
            MaxFrameSize = new Size(frameWidth, frameHeight);
            return 0;
        }

        private int OnNewFrameEx2(IntPtr data, IntPtr metadata)
        {
            if (!IsRunning)
                return StatusOk;

            // Arrival times are taken before any marshalling so they sit as close as possible to
            // the callback's entry.
            double frameTimestampPerfCounter = PerfCounter.Instance.Seconds;
            DateTime computerTime = DateTime.Now;

            var frameResult = (IPC2.FrameMetadata2)Marshal.PtrToStructure(metadata, typeof(IPC2.FrameMetadata2));

            CameraFrameInfo frameInfo = new CameraFrameInfo(frameId: (int)frameResult.Counter,
                                                            computerTime,
                                                            frameTimestampPerfCounter,
                                                            cameraInternalTimeSeconds: frameResult.Timestamp * 1E-7);

            // A failed query drops the frame and logs a warning, but still returns StatusOk to the
            // server.
            if (IPC2.GetFrameConfig(IpcIndex, out int width, out int height, out int pixelSize) != StatusOk)
            {
                Log.Warn("IPC2.GetFrameConfig() failed!");
                return StatusOk;
            }

            ushort tempDataFormat = IPC2.GetTempRangeDecimal(IpcIndex, clientwishsvalue: true);
            if (tempDataFormat == 0)
            {
                Log.Warn("IPC2.GetTempRangeDecimal() failed!");
                return StatusOk;
            }

            // The shown range is copied once, so the whole frame uses one pair of bounds.
            double tMin = _shownTemperatures.Min;
            double tMax = _shownTemperatures.Max;
            using (var frame = CameraFrameData.CreateCountedRef(width, height, withRgb: false))
            {
                var frameData = frame.Value.Data;
                for (int i = 0; i < width * height; ++i)
                {
                    // Each pixel is read as a signed 16-bit value at a stride of pixelSize bytes.
                    var value = Marshal.ReadInt16(data, i * pixelSize);

                    double pixelTemp;
                    switch (tempDataFormat)
                    {
                        case 1:
                            // For example, a raw value of 1250 gives (1250 − 1000) / 10 = 25.0
                            // degrees under format 1, while format 2 would read 2500 as 25.00.
                            pixelTemp = (value - 1000.0) / 10.0;
                            break;
                        case 2:
                            pixelTemp = value / 100.0;
                            break;
                        default:
                            // Any other format throws from inside the server's frame callback.
                            throw new InvalidOperationException();
                    }

                    // Maps tMin to 0 and tMax to 255, clamped. With a shown range of 20..40, a
                    // pixel at 30 gives 127.
                    double pixelValueTemp = 255 * (pixelTemp - tMin) / (tMax - tMin);
                    pixelValueTemp = Math.Min(Math.Max(pixelValueTemp, 0), 255);
                    frameData[i] = (byte)pixelValueTemp;
                }

                // The frame is disposed when the using block ends, after this call returns.
                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, frame));
            }
            return StatusOk;
        }

        /// <summary>
        /// The connection is released here, so Release only needs to stop the timer while a retry
        /// is pending.
        /// </summary>
        private int OnServerStopped(int reason)
        {
            Log.Warn("IPC2 connection terminated from server side!");
            IPC2.Release(IpcIndex);
            _initTimer.Start();
            return StatusOk;
        }

        private void InitTimer_Tick(object sender, EventArgs e)
        {
            // Each tick retries the full setup, and the timer stops after the first successful
            // attempt.
            if (ReinitializeIpc())
                _initTimer.Stop();
        }

        protected override void Release()
        {
            // A running timer means OnServerStopped has already released the connection, so only
            // the retry is stopped.
            if (_initTimer.IsRunning)
                _initTimer.Stop();
            else
            {
                // Un-embeds the main window and restores the size saved by OnInitCompleted before
                // releasing the connection.
                IPC2.SetMainWindowEmbedded(IpcIndex, false);

                if (_oldWindowWidth.HasValue && _oldWindowHeight.HasValue)
                {
                    IPC2.SetMainWindowWidth(IpcIndex, _oldWindowWidth.Value);
                    IPC2.SetMainWindowHeight(IpcIndex, _oldWindowHeight.Value);
                }

                IPC2.Release(IpcIndex);
            }

            // The timer is disposed on both paths.
            _initTimer.Dispose();
        }

        private const int InitIntervalMs = 200;
        private const ushort IpcIndex = 0;

        private readonly IPC2 _ipc = new IPC2(1);

        private readonly PeriodicThreadTimer _initTimer;
        private uint _serialNumber;

        private ushort? _oldWindowWidth;
        private ushort? _oldWindowHeight;

        private RangeD _supportedTemperatures = new RangeD();
        private RangeD _shownTemperatures = new RangeD();

        private const int StatusOk = 0;
        private const double EmissivityTransmissivityMin = 0.1;
        private const double EmissivityTransmissivityMax = 1.1;

        private readonly static ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
