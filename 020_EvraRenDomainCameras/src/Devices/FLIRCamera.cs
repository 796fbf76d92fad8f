using System;
using System.Drawing;
using System.Reflection;
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using tc.cam.net;
using tc.cam.platinum.net;

namespace EvraRen.Domain.Cameras.Devices
{
    internal sealed class FLIRCamera : CameraBase, IInfraCamera
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const double FallbackMaxShutterMs = 1000.0;
        private const double FallbackMaxFrameRate = 100.0;

        private readonly Camera _camera;

        private readonly string _cameraName;

        private readonly string _cameraSerial;

        private bool _shutterSupported;

        private ushort _aoiMinWidth;
        private ushort _aoiMinHeight;
        private ushort _aoiXInc;
        private ushort _aoiYInc;

        private ushort _imageWidth;
        private ushort _imageHeight;

        private FLIRCameraGrabber _backgroundGrabber;

        public FLIRCamera(CameraInfo cameraInfo)
        {
            _cameraName = string.Empty;

            _camera = new Camera
            {
                CameraInfo = cameraInfo
            };

            if (!_camera.Connect())
            {
                throw new NotSupportedException("Unable to connect to the FLIR camera!");
            }

            var controller = _camera.Controller as PlatinumController;
            if (controller != null)
            {
                controller.GetSerialNumber(ref _cameraSerial);
                controller.GetCameraName(ref _cameraName);
            }
            else
            {
                _cameraSerial = _camera.Controller.UniqueIdentity;
            }

            _camera.Disconnect();
        }

        public override DeviceCameraInfo DeviceCameraInfo =>
            new DeviceCameraInfo(ActiveCameraDeviceBrandType.FLIR, _cameraSerial, true, _cameraName, false)
            {
                ThermalCameraInfo = new ThermalCameraInfo()
            };

        public override CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get
            {
                var features = CameraSupportedFeature.ConfigurationDialog |
                               CameraSupportedFeature.AoiPosition |
                               CameraSupportedFeature.ShownTemperatures;

                if (_shutterSupported)
                {
                    features |= CameraSupportedFeature.ShutterMs;
                }

                return features;
            }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenRunning =>
          base.SupportedFeaturesWhenRunning | CameraSupportedFeature.ShownTemperatures;

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                double intTime;
                _camera.Controller.GetIntegrationTime(0, out intTime);

                double minIntTime;
                _camera.Controller.GetMinIntegrationTime(out minIntTime);

                double maxIntTime;
                if (!_camera.Controller.GetMaxIntegrationTime(out maxIntTime))
                {
                    maxIntTime = FallbackMaxShutterMs;
                }

                return new DecimalValueAndRange
                {
                    Value = (decimal)intTime,
                    Minimum = (decimal)minIntTime,
                    Maximum = (decimal)maxIntTime
                };
            }
            set
            {
                if (!_shutterSupported)
                {
                    return;
                }

                if (!_camera.Controller.SetIntegrationTime(0, (double)value.Value))
                {
                    Log.Warn("FLIR camera: Unable to set integration time!");
                }
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);

                ReinitShownTemperatures();
            }
        }

        protected override bool CanSetFpsWhileRunning => true;

        protected override DecimalValueAndRange GetFps()
        {
            double fps;
            _camera.Controller.GetFrameRate(0, out fps);

            double minFps;
            _camera.Controller.GetMinFrameRate(out minFps);

            double maxFps;
            if (!_camera.Controller.GetMaxFrameRate(0, out maxFps))
            {
                maxFps = FallbackMaxFrameRate;
            }

            return new DecimalValueAndRange
            {
                Value = (decimal)fps,
                Minimum = (decimal)minFps,
                Maximum = (decimal)maxFps
            };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            if (!_camera.Controller.SetFrameRate(0, (double)fps))
            {
                Log.Warn("FLIR camera: SetFrameRate() failed!");
            }
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        public override Rectangle Aoi
        {
            get
            {
                ushort x, y, width, height;
                _camera.Controller.GetWindow(out x, out y, out width, out height);
                return new Rectangle(x, y, width, height);
            }
            set
            {
                if (IsRunning)
                {
                    throw new NotSupportedException("Cannot set AOI property, camera is running.");
                }

                // align x/y to multiple of xy_inc
                var alignedValue = new Rectangle(
                    value.X / _aoiXInc * _aoiXInc,
                    value.Y / _aoiYInc * _aoiYInc,
                    (value.Width + _aoiXInc - 1) / _aoiXInc * _aoiXInc,
                    (value.Height + _aoiYInc - 1) / _aoiYInc * _aoiYInc);

                // make sure width/height are multiple of xy_inc and within limits
                alignedValue.Width = Math.Max(alignedValue.Width, _aoiMinWidth);
                alignedValue.Height = Math.Max(alignedValue.Height, _aoiMinHeight);
                if (alignedValue.X + alignedValue.Width > MaxFrameSize.Width)
                {
                    alignedValue.Width -= _aoiXInc;
                }
                if (alignedValue.Y + alignedValue.Height > MaxFrameSize.Height)
                {
                    alignedValue.Height -= _aoiYInc;
                }

                if (!_camera.Controller.SetWindow((ushort)alignedValue.X, (ushort)alignedValue.Y, (ushort)alignedValue.Width, (ushort)alignedValue.Height))
                {
                    Log.Warn("FLIR camera: SetWindow() failed!");
                }

                FirePropertyChanged(LiveCameraPropertyName.Aoi);
            }
        }

        public override void ShowConfigDialog()
        {
            if (!_camera.ShowController(IntPtr.Zero))
            {
                Log.Warn("FLIR camera: ShowController() failed!");
            }
        }

        public override bool IsOpen => _camera.IsConnected();

        public override void OpenCamera()
        {
            if (!_camera.Connect())
            {
                throw new NotSupportedException("Unable to connect to the FLIR camera!");
            }

            _camera.FrameSizeChanged += Camera_FrameSizeChanged;

            if (_camera.Controller is PlatinumController)
            {
                if (!_camera.Controller.SetVideoPreset(0))
                {
                    Log.Warn("FLIR camera: SetVideoPreset() failed!");
                }

                if (!_camera.Controller.SetNumAvailablePresets(1))
                {
                    Log.Warn("FLIR camera: SetNumAvailablePresets() failed!");
                }
            }
            else
            {
                if (!_camera.Controller.SetActivePreset(0))
                {
                    Log.Warn("FLIR camera: SetActivePreset() failed!");
                }

                if (!_camera.Controller.SetVideoPreset(0))
                {
                    Log.Warn("FLIR camera: SetVideoPreset() failed!");
                }

                if (!_camera.Controller.SetSequencingMode(SequencingMode.Off))
                {
                    Log.Warn("FLIR camera: SetSequencingMode() failed!");
                }
            }

            if (!_camera.SetUnit(tc.net.Unit.KelvinCentiDegree, tc.net.TempType.Target))
            {
                Log.Warn("FLIR camera: SetUnit() failed!");
            }

            _camera.Controller.GetCanSetIntegrationTime(ref _shutterSupported);

            ushort maxWidth = 0, maxHeight = 0;
            _camera.Controller.GetWindowLimits(ref _aoiMinWidth, ref maxWidth, ref _aoiMinHeight, ref maxHeight, ref _aoiXInc, ref _aoiYInc);
            MaxFrameSize = new Size(maxWidth, maxHeight);

            _backgroundGrabber = new FLIRCameraGrabber(_camera);
            _backgroundGrabber.IdentifiedProgressChanged += BackgroundGrabber_IdentifiedProgressChanged;

            ReinitShownTemperatures();
        }

        public override void CloseCamera()
        {
            if (_camera.IsControllerVisible())
            {
                _camera.HideController();
            }

            _backgroundGrabber.IdentifiedProgressChanged -= BackgroundGrabber_IdentifiedProgressChanged;
            _camera.FrameSizeChanged -= Camera_FrameSizeChanged;
            _camera.Disconnect();
        }

        protected override void OnRequestStart()
        {
            if (!_camera.GetImageSize(ref _imageWidth, ref _imageHeight))
            {
                var aoi = Aoi;
                _imageWidth = (ushort)aoi.Width;
                _imageHeight = (ushort)aoi.Height;
            }

            _camera.StartAcquire();
            IsRunning = true;

            _backgroundGrabber.StartGrabLoop();
        }

        protected override void OnRequestStop()
        {
            _backgroundGrabber.StopGrabLoop();
            IsRunning = false;
            _camera.EndAcquire();
        }

        public RangeD SupportedTemperatures
        {
            get
            {
                var minTemp = 0.0f;
                var maxTemp = 0.0f;

                if (_shutterSupported)
                {
                    _camera.Controller.GetFactoryCalibrationRange(0, ref minTemp, ref maxTemp);
                }
                else
                {
                    var controller = _camera.Controller as PlatinumController;
                    if (controller != null)
                    {
                        string nucHwName;
                        if (!controller.GetPresetNucName(0, out nucHwName))
                        {
                            Log.Warn("FLIR camera grabber: GetPresetNucName() failed!");
                        }

                        uint nucId;
                        if (!controller.GetNucId(nucHwName, out nucId))
                        {
                            Log.Warn("FLIR camera grabber: GetNucId() failed!");
                        }

                        uint intTime = 0;
                        uint frameRate = 0;
                        uint temperatureIndex = 0;
                        if (!controller.GetNucCalibRange(nucId, ref intTime, ref frameRate, ref temperatureIndex, ref minTemp, ref maxTemp))
                        {
                            Log.Warn("FLIR camera grabber: GetNucCalibRange() failed!");
                        }
                    }
                    else
                    {
                        return new RangeD(5, 500);
                    }
                }

                minTemp -= 273.15f;
                maxTemp -= 273.15f;
                return new RangeD(minTemp, maxTemp);
            }
        }

        private RangeD shownTemperatures;

        public RangeD ShownTemperatures
        {
            get => shownTemperatures;
            set
            {
                if (_backgroundGrabber == null)
                {
                    throw new InvalidOperationException("Please initialize grabber first!");
                }

                _backgroundGrabber.SetTemperatureRange(value);
                shownTemperatures = value;
                InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.ShownTemperatures);
            }
        }

        private void ReinitShownTemperatures()
        {
            if (_shutterSupported)
            {
                double intTime;
                if (!_camera.Controller.GetIntegrationTime(0, out intTime))
                {
                    Log.Warn("FLIR camera grabber: GetIntegrationTime() failed!");
                }

                float minTemp, maxTemp;
                if (!_camera.Controller.GetFactoryCalibrationRangeForIntTime(0, (float)intTime, out minTemp, out maxTemp))
                {
                    Log.Warn("FLIR camera grabber: GetFactoryCalibrationRangeForIntTime() failed!");
                }

                minTemp -= 273.15f;
                maxTemp -= 273.15f;
                ShownTemperatures = new RangeD(minTemp, maxTemp);
            }
            else
            {
                ShownTemperatures = SupportedTemperatures;
            }
        }

        public string UsedCalibrationFilePath => string.Empty;

        public double Emissivity { get; set; }

        public double Transmittance { get; set; }

        public double AmbientTemperature { get; set; }

        public double AtmosphereTemperature { get; set; }

        public double Humidity { get; set; }

        public double ObjectDistance { get; set; }

        public void LoadCalibration(string path)
        {
            }

        public event EventHandler<InfraCameraPropertyName> InfraPropertyChanged;

        private void BackgroundGrabber_IdentifiedProgressChanged(object sender, IdentifiedProgressEventArgs e)
        {
            if (!IsRunning)
            {
                return;
            }

            var cameraFrameInfo = new CameraFrameInfo(
                _backgroundGrabber.FrameNumber,
                _backgroundGrabber.TimestampDateTime,
                _backgroundGrabber.ComputerTimeSeconds,
                _backgroundGrabber.TimestampSeconds);

            using (var singleFrameRaw = CameraFrameData.CreateCountedRef(_imageWidth, _imageHeight))
            {
                Array.Copy(_backgroundGrabber.FrameData, 0, singleFrameRaw.Value.Data, 0, _imageWidth * _imageHeight);
                var eventArgs = new CameraSingleFrameEventArgs(cameraFrameInfo, singleFrameRaw);
                PostProcessAndFireNewFrameEvent(eventArgs);
            }
        }

        private void Camera_FrameSizeChanged()
        {
            FirePropertyChanged(LiveCameraPropertyName.Aoi);
        }

        protected override void Release()
        {
            _backgroundGrabber?.Dispose();
            _camera?.Dispose();
        }
    }
}
