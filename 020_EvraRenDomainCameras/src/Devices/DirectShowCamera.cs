/*
 * Adapts a ManagedCameraLib WebCamera to the camera base class. The device is created in the
 * constructor with the requested index, size and rate. Opening subscribes to its new-frame event
 * and closing unsubscribes, while start and stop drive the device's capture. Once running, each
 * device frame is copied as gray and as bitmap data into a new counted frame buffer and raised as
 * a new-frame event. Shutter, gain, rate, frame size and name are read from and written to the
 * device directly.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using ManagedCameraLib;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities.DomainTools;
using CameraEventArgs = ManagedCameraLib.CameraEventArgs;

namespace EvraRen.Domain.Cameras.Devices
{
    internal sealed class DirectShowCamera : CameraBase
    {
        #region Fields

        private readonly WebCamera _camera;
        /// <summary>
        /// Counts every device frame received, including those dropped while not running, so ids
        /// can jump: after 5 frames while stopped, the first running frame gets id 6.
        /// </summary>
        private int _frameCount;

        #endregion

        #region Constructor, Destructor

        [DebuggerStepThrough]
        internal DirectShowCamera(int cameraIndex, int defaultWidth, int defaultHeight, bool isMaxResolution, double fps)
        {
            try
            {
                _camera = new WebCamera(cameraIndex, defaultWidth, defaultHeight, isMaxResolution) {FPS = fps};
            }
            catch (Exception)
            {
                // Dispose runs before the exception is rethrown; Release copes with the unassigned
                // field through the null-conditional call.
                Dispose();
                throw;
            }
        }
        #endregion

        #region Methods

        private void Camera_OnNewFrame(object sender, CameraEventArgs e)
        {
            // Timestamps are taken before any copying so they reflect arrival time rather than the
            // end of the copy.
            double now = PerfCounter.Instance.Seconds;
            DateTime nowTime = DateTime.Now;
            _frameCount++;
            if (!IsRunning)
                return;

            var frameInfo = new CameraFrameInfo(_frameCount, nowTime, now, null);
            using (var cRef = CameraFrameData.CreateCountedRef(MaxFrameSize.Width, MaxFrameSize.Height, true))
            {
                // ReSharper disable IntroduceOptionalParameters.Local
                _camera.CopyFrameData(ImageConversionMethod.ToGray, true, cRef.Value.Data);
                // Both copies fill the same buffer, gray into Data and the bitmap conversion into
                // RgbData, before it is handed to the event.
                _camera.CopyFrameData(ImageConversionMethod.ToBitmap, true, cRef.Value.RgbData);
                // ReSharper restore IntroduceOptionalParameters.Local

                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, cRef));
            }
        }

        protected override void Release()
        {
            _camera?.Dispose();
        }
        #endregion

        //------------------------------------------------------------------------------------
        #region ICameraDevice Properties
        //------------------------------------------------------------------------------------
        public override Size MaxFrameSize
        {
            // Read from the device each time, so buffers follow its current width and height.
            get { return new Size(_camera.Width, _camera.Height); }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get
            {
                return CameraSupportedFeature.ShutterMs | CameraSupportedFeature.GainIso |
                       CameraSupportedFeature.ConfigurationDialog | CameraSupportedFeature.AoiPosition |
                       CameraSupportedFeature.AutoShutter| CameraSupportedFeature.AutoFunctionAoi;
            }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenRunning
        {
            // Everything supported when open stays available while running.
            get { return SupportedFeaturesWhenOpen; }
        }

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                return new DecimalValueAndRange
                           {
                               Minimum = 0,
                               Maximum = 1000,
                               Value = (decimal) _camera.ShutterMs
                           };
            }
            set
            {
                _camera.ShutterMs = (double) value.Value;
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }

        public override DecimalValueAndRange GainIso
        {
            get
            {
                return new DecimalValueAndRange
                           {
                               Minimum = 0,
                               Maximum = 100000,
                               Value = (decimal) _camera.Gain
                           };
            }
            set
            {
                // Rounds half up to an integer gain: 12.5 becomes 13 and 12.4 becomes 12.
                _camera.Gain = (int) Math.Floor(value.Value + 0.5m);
                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }

        protected override bool CanSetFpsWhileRunning
        {
            get { return false; }
        }

        protected override DecimalValueAndRange GetFps()
        {
            return new DecimalValueAndRange
                       {
                           Value = (decimal) _camera.FPS,
                           Minimum = 0.1m,
                           Maximum = 100m
                       };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            _camera.FPS = (double) fps;
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                string name = _camera.CameraName + " " + _camera.Index;
                return new DeviceCameraInfo(ActiveCameraDeviceBrandType.DirectShow, name, true, name, false, decimal.Zero);
            }
        }

        public override void ShowConfigDialog()
        {
            _camera.DisplayCameraPropertiesDialog();
        }
        #endregion

        //------------------------------------------------------------------------------------
        #region ICameraExt Methods
        //------------------------------------------------------------------------------------
        public override void OpenCamera()
        {
            // A second open throws, reported as an IOException.
            if (IsOpen)
                throw new IOException("Camera device is already being used by another process.");

            _camera.OnNewFrame += Camera_OnNewFrame;
            IsOpen = true;
        }

        public override void CloseCamera()
        {
            // No state check; unsubscribing stops frames reaching Camera_OnNewFrame even if the
            // device is still capturing.
            _camera.OnNewFrame -= Camera_OnNewFrame;
            IsOpen = false;
        }

        protected override void OnRequestStart()
        {
            _camera.StartCamera();
            // IsRunning is set only after the device starts, so frames arriving in between are
            // counted but dropped.
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            // Cleared first so frames arriving while the device stops are dropped.
            IsRunning = false;
            _camera.StopCamera();
        }
        #endregion
    }
}
