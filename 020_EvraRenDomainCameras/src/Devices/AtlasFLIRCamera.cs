using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Flir.Atlas.Live.Device;
using Flir.Atlas.Live.Discovery;
using Flir.Atlas.Live.ImageSource;
using log4net;
using EvraRen._Domain.Aravis.FLIR_Atlas;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices
{
    internal sealed class AtlasFLIRCamera : CameraBase, IInfraCamera
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const double KELVIN_CELSIUS_OFFSET = 273.15;

        private const int FRAMERATE_MIN = 0;
        private const int FRAMERATE_MAX = 60;


        private const ImageFormat EXPECTED_IMAGE_FORMAT = default(ImageFormat);

        private Camera _camera;

        // for now we only have one camera and one device id, codecs name
        private readonly CameraDeviceInfo _cameraDeviceInfo;

        private AtlasFLIRCameraGrabber _grabber;

        // Since we are not using shutters we cannot read this values
        // so I decide to read first frame and after that I will set shutter to manual mode
        private bool setTempRangesToManualAfterFirstRead;

        // We have more than one cameras either emulated one ore physical one
        // Emulated one could be used every time to test algorithm and physical one is one probably created by Flir employers
        public string Name;

        // Unique Id of camera
        private string Id;

        private Interface Intrfc;

        private string Tag;

        private List<ImageFormat> StreamingFormats;

        private decimal? MaxFps = default(decimal?);

        private bool IsEmulator;

        private int _frameCount;

        private string LogPrefix = "AtlasFLIRCamera UnknownCamera: ";

        public AtlasFLIRCamera(DeviceIdentifier device)
        {
            IsOpen = false;
            Name = device.Name;
            Id = device.DeviceId;
            Intrfc = device.Interface;
            Tag = device.ToString();
            IsEmulator = Name == "Camera Emulator";

            EmulatorRange = new RangeD(0, 50);

            LogPrefix = "AtlasFLIRCamera " + Name + ": ";

            _cameraDeviceInfo = ThermalCameraScanner.Resolve(device);
            StreamingFormats = _cameraDeviceInfo.StreamingFormats;
            if (!StreamingFormats.Contains(EXPECTED_IMAGE_FORMAT))
            {
                throw new AtlasFLIRCameraException(LogPrefix + "This is not supported thermal camera. EXPECTED_IMAGE_FORMAT not supported");
            }

            _camera = new ThermalCamera();
            _cameraDeviceInfo.SelectedStreamingFormat = EXPECTED_IMAGE_FORMAT;

            // Used for grabbing frames
            _grabber = new AtlasFLIRCameraGrabber(_camera, _cameraDeviceInfo);
            _grabber.IdentifiedProgressChanged += Grabber_IdentifiedProgressChanged;
        }

        #region CameraBase implementation

        public override CameraSupportedFeature SupportedFeaturesWhenOpen => SupportedFeatures;

        public override CameraSupportedFeature SupportedFeaturesWhenRunning => SupportedFeatures;

        private CameraSupportedFeature SupportedFeatures => CameraSupportedFeature.ShownTemperatures | CameraSupportedFeature.Emissivity | CameraSupportedFeature.AmbientTemperature | CameraSupportedFeature.Transmittance |
                                                            CameraSupportedFeature.AirTemperature | CameraSupportedFeature.Lights | CameraSupportedFeature.Humidity | CameraSupportedFeature.ObjectDistance;

        public override void OpenCamera()
        {
            if (IsOpen)
            {
                return;
            }

            _camera.Connect(_cameraDeviceInfo);
            IsOpen = true;
        }

        public override void CloseCamera()
        {
            IsOpen = false;

            _grabber.Stop();

            if (_camera.IsConnected)
            {
                _camera.Disconnect();
            }
        }

        protected override void OnRequestStart()
        {
            setTempRangesToManualAfterFirstRead = true;
            _grabber.Start();
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            if (_grabber == null)
            {
                throw new AtlasFLIRCameraException(LogPrefix + "grabber was not initialized");
            }

            _grabber.Stop();
            IsRunning = false;
        }

        protected override void Release()
        {
            _grabber.Stop();

            if (_camera.IsConnected)
            {
                _camera.Disconnect();
            }
        }

        public override DeviceCameraInfo DeviceCameraInfo => new DeviceCameraInfo(ActiveCameraDeviceBrandType.AtlasFLIR, Id, true, Name, false)
        {
            ThermalCameraInfo = new ThermalCameraInfo()
        };

        protected override bool CanSetFpsWhileRunning => true;

        protected override DecimalValueAndRange GetFps()
        {
            if (!_camera.IsConnected)
            {
                Log.Warn(LogPrefix + "Camera is not connected, unable to read FPS");
                return default(DecimalValueAndRange);
            }

            if (!MaxFps.HasValue)
            {
                // This list will be available for a client and we need to get max 
                // We should guess that system is returning all supported fps in a proper order so we need to loop all values and 
                // collect values that are numeric parsable and take max value
                string[] fpss = _camera.EnumerateFrameRates();
                foreach (string fps in fpss)
                {
                    if (string.IsNullOrWhiteSpace(fps))
                    {
                        continue;
                    }

                    decimal numFps;

                    // It is done like this because I encountered one cameara where expected formating was with comma
                    // so all values collection looks like this: 
                    // [0] "",
                    // [1] "2.000000",
                    // [2] "20,000000" 
                    if (fps.Contains(',') || fps.Contains('.'))
                    {
                        // Replacing formating of String
                        string fpsTmp = fps.Replace(',', '.');
                        numFps = Convert.ToDecimal(Math.Round(Convert.ToDecimal(fpsTmp, CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        numFps = Convert.ToDecimal(fps);
                    }

                    if (!MaxFps.HasValue)
                    {
                        MaxFps = numFps;
                    }
                    else if (numFps > MaxFps)
                    {
                        MaxFps = numFps;
                    }
                }
            }

            DecimalValueAndRange res = new DecimalValueAndRange();
            res.Value = Convert.ToDecimal(_camera.Fps);
            res.Minimum = Convert.ToDecimal(FRAMERATE_MIN);
            res.Maximum = MaxFps ?? Convert.ToDecimal(FRAMERATE_MAX);

            return res;
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            if (!_camera.IsConnected)
            {
                Log.Warn(LogPrefix + "Camera is not connected, unable to set FPS");
                return;
            }

            _camera.RemoteControl.SetValue(".rtp.frequency", (double)fps);
        }

        public override Size MaxFrameSize
        {
            get
            {
                if (!_camera.IsConnected)
                {
                    Log.Warn(LogPrefix + "Camera is not connected, unable to set FPS");
                    return new Size(0, 0);
                }

                try
                {
                    Flir.Atlas.Image.ImageBase img = _camera.GetImage();
                    return new Size(img.Width, img.Height);
                }
                catch
                {
                    return new Size(0, 0);
                }
            }
            protected set { }
        }

        #endregion CameraBase implementation    

        #region IInfraCamera implementation

        public RangeD SupportedTemperatures => new RangeD(-500, 9999);

        private RangeD EmulatorRange { get; set; }

        /// <summary>
        /// They should be set to command: .image.sysimg.basicImgData.extraInfo.lowT --> lowT + 273,15 (LevelMin)
        /// They should be set to command: .image.sysimg.basicImgData.extraInfo.highT --> highT + 273,15 (LevelMax)
        /// 
        /// and before that .image.contadj.adjMode is changed to "manual"
        /// </summary>
        public RangeD ShownTemperatures
        {
            get
            {
                if (!_camera.IsConnected)
                {
                    return new RangeD(0, 0);
                }

                RangeD shownTempRange =
                    new RangeD(_camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.extraInfo.lowT") - KELVIN_CELSIUS_OFFSET,
                               _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.extraInfo.highT") - KELVIN_CELSIUS_OFFSET);

                if (IsEmulator)
                {
                    shownTempRange = EmulatorRange;
                }

                if (setTempRangesToManualAfterFirstRead)
                {
                    setTempRangesToManualAfterFirstRead = false;
                    ShownTemperatures = shownTempRange;
                }

                return shownTempRange;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (IsEmulator)
                    {
                        EmulatorRange = value;
                    }
                    else
                    {
                        _camera.RemoteControl.SetValue(".image.contadj.adjMode", "manual", true);
                        _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.extraInfo.lowT", value.Min + KELVIN_CELSIUS_OFFSET);
                        _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.extraInfo.highT", value.Max + KELVIN_CELSIUS_OFFSET);
                    }

                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.ShownTemperatures);
                }
            }
        }

        public string UsedCalibrationFilePath => string.Empty;

        public override bool LightsEnabled
        {
            get
            {
                try
                {
                    if (_camera.IsConnected)
                    {
                        // This property is selected from remote get 
                        // using This xml file is showing this is valid parameter:
                        // "Name": "torch",
                        // "Range": [
                        // {
                        // "ID": ".system.vcam.torch",
                        return _camera.RemoteControl.GetBoolValue(".system.vcam.torch");
                    }
                }
                catch
                {
                    Log.Warn(LogPrefix + "Unable to read state of light");
                }

                return false;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    try
                    {
                        // This is the proper by documentation flir how to set flash for device
                        _camera.RemoteControl.SetValue(".system.vcam.torch", value);
                    }
                    catch
                    {
                        Log.Warn(LogPrefix + "Unable to set state of light");
                    }
                }
            }
        }

        public double Emissivity
        {
            get
            {
                if (_camera.IsConnected)
                {
                    return _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.objectParams.emissivity");
                }

                return 0;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (value.Equals(Emissivity))
                    {
                        return;
                    }

                    _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.objectParams.emissivity", value);
                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Emissivity);
                }
            }
        }

        public double Transmittance
        {
            get
            {
                if (_camera.IsConnected)
                {
                    return _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.objectParams.extOptTransm");
                }

                return 0;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (value.Equals(Transmittance))
                    {
                        return;
                    }

                    _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.objectParams.extOptTransm", value);
                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Transmittance);
                }
            }
        }

        public double AmbientTemperature
        {
            get
            {
                if (_camera.IsConnected)
                {
                    return _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.objectParams.ambTemp") - KELVIN_CELSIUS_OFFSET;
                }

                return 0;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (value.Equals(AmbientTemperature))
                    {
                        return;
                    }

                    _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.objectParams.ambTemp", value + KELVIN_CELSIUS_OFFSET);
                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.AmbientTemperature);
                }
            }
        }

        public double AtmosphereTemperature
        {
            get
            {
                if (_camera.IsConnected)
                {
                    return _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.objectParams.atmTemp") - KELVIN_CELSIUS_OFFSET;
                }

                return 0;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (value.Equals(AtmosphereTemperature))
                    {
                        return;
                    }

                    _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.objectParams.atmTemp", value + KELVIN_CELSIUS_OFFSET);
                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.AtmosphereTemperature);
                }
            }
        }

        //Allowed range: 0-1, 0:0%, 1-100%
        public double Humidity
        {
            get
            {
                if (_camera.IsConnected)
                {
                    return _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.objectParams.relHum") * 100;
                }

                return 0;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (value.Equals(Humidity))
                    {
                        return;
                    }

                    _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.objectParams.relHum", value / 100);
                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.Humidity);
                }
            }
        }

        public double ObjectDistance
        {
            get
            {
                if (_camera.IsConnected)
                {
                    return _camera.RemoteControl.GetDoubleValue(".image.sysimg.basicImgData.objectParams.objectDistance");
                }

                return 0;
            }
            set
            {
                if (_camera.IsConnected)
                {
                    if (value.Equals(ObjectDistance))
                    {
                        return;
                    }

                    _camera.RemoteControl.SetValue(".image.sysimg.basicImgData.objectParams.objectDistance", value);
                    InfraPropertyChanged?.Invoke(this, InfraCameraPropertyName.ObjectDistance);
                }
            }
        }

        public event EventHandler<InfraCameraPropertyName> InfraPropertyChanged;

        public void LoadCalibration(string path)
        {
            throw new NotSupportedException("Loading a calibration is not supported by this camera.");
        }

        #endregion IInfraCamera implementation

        private void Grabber_IdentifiedProgressChanged(object sender, IdentifiedProgressEventArgs e)
        {
            DateTime timestampDateTime = DateTime.Now;

            double timestampSeconds = PerfCounter.Instance.Seconds;

            if (_grabber?.CurrentFrame == null)
            {
                return;
            }

            _frameCount++;

            if (!IsRunning)
            {
                return;
            }

            CameraFrameInfo info = new CameraFrameInfo(_frameCount, timestampDateTime, timestampSeconds);
            CountedRef<CameraFrameData> cameraFrameData = _grabber.CurrentFrame;
            CameraSingleFrameEventArgs newFrameArgs = new CameraSingleFrameEventArgs(info, cameraFrameData);
            PostProcessAndFireNewFrameEvent(newFrameArgs);
            DisposableExtensions.DisposeIfValid(cameraFrameData);
        }
    }
}
