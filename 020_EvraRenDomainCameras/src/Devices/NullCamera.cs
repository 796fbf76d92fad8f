/*
 * Produces frame events with no image buffer from a periodic timer that starts at 100 Hz. Start
 * and stop run the timer, and each tick numbers a frame and raises the event. The frame rate is
 * read from and set on the timer directly.
 */
using System;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices
{
    /// <summary>
    /// Simple null camera that fires frames without image data at the timer rate.
    /// </summary>
    public class NullCamera : CameraBase
    {
        private const int DefaultFps = 100;
        private readonly PeriodicThreadTimer _timer;
        /// <summary>
        /// Incremented on every tick, giving ids 1, 2, 3 from the first tick; it is never reset, so
        /// a restart continues the count.
        /// </summary>
        private int _frameCount;

        public NullCamera()
        {
            _timer = TimerFactory.CreateTimerWithRequestedFrequency(DefaultFps);
            _timer.NextTick += Timer_Tick;
        }

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                // The current timer rate goes into the device info, so it reflects the latest
                // SetFpsToCamera.
                return new DeviceCameraInfo(ActiveCameraDeviceBrandType.Null, "NullCamera", true,
                                            "Null Camera", true, GetFps().Value);
            }
        }

        public override CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get { return CameraSupportedFeature.None; }
        }

        protected override bool CanSetFpsWhileRunning
        {
            get { return false; }
        }

        protected override DecimalValueAndRange GetFps()
        {
            return new DecimalValueAndRange
                       {
                           Minimum = 0,
                           Maximum = 1000,
                           Value = (decimal) _timer.TimerFrequencyHz
                       };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            _timer.ChangeFrequency((double) fps);
            FirePropertyChanged(LiveCameraPropertyName.Fps);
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
            // Unlike the other devices, no open or running state is checked here.
            _timer.Start();
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            _timer.Stop();
            IsRunning = false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // There is no IsRunning check: every tick raises a frame, with null in place of a
            // counted frame buffer.
            _frameCount++;
            var frameInfo = new CameraFrameInfo(_frameCount, DateTime.Now, PerfCounter.Instance.Seconds, null);
            PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, null));
        }

        protected override void Release()
        {
            // Unsubscribes before disposing so no late tick raises an event.
            _timer.NextTick -= Timer_Tick;
            _timer.Dispose();
        }
    }
}
