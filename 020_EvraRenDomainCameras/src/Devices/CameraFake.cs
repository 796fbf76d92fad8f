/*
 * Emulates a camera by replaying a directory of grayscale image files as frames. The constructor
 * sorts the files and sizes frames from the first one. It then subscribes to a
 * FrameIndexSequenceGenerator: either its own, or one passed in and shared with other fakes that
 * have the same file count. On each NextFrame tick while running, it loads the file at the tick's
 * file index into a new counted frame buffer, may take the shutter value from the file name, and
 * raises the new-frame event. Callers must open before starting and stop before closing; settings
 * are kept in fields and reported back, and the sync methods only check state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using DigitalImageCorrelation.IO;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Cameras.Devices
{
    public class CameraFake : CameraBase, IHardwareSynchronizable
    {
        /// <summary>
        /// Shared by all instances; each constructor takes the current value as its CamId and then
        /// increments it, so the first fake gets 0 and the second gets 1.
        /// </summary>
        private static int _cameraFakeCount;

        //------------------------------------------------------------------------------------
        #region Fields
        //------------------------------------------------------------------------------------
        protected readonly int CamId;
        /// <summary>
        /// Current settings as last set; the getters report them back, and none of them changes
        /// image content, though the shutter can also be overwritten from a file name.
        /// </summary>
        private decimal _actualGainIso;
        private decimal _actualHighSnr = 4m;
        private decimal _actualShutterMs = 40m;
        private decimal _actualFps = 10m;
        private readonly decimal _maxFps = 1000m;
        /// <summary>
        /// Image paths in sorted order; the generator's FrameFileIndex indexes into this array.
        /// </summary>
        protected readonly string[] ImageFiles;
        #endregion

        //------------------------------------------------------------------------------------
        #region Constructor/Destructor
        //------------------------------------------------------------------------------------
        internal CameraFake(double requiredFps, string imageExtension, string imageDirectory, FrameIndexSequenceGenerator syncToken)
        {
            if (!Directory.Exists(imageDirectory))
                throw new ArgumentException(imageDirectory + " directory does not exist.");

            string[] files = Directory.GetFiles(imageDirectory, "*." + imageExtension);
            // One file or none throws; at least two are required.
            if (files.Length < 2)
                throw new ArgumentException("Need at least 2 files with the " + imageExtension + " extension.");

            // Default string sort, so frame order follows the names: 'img10' sorts before 'img2',
            // which means numbered sequences stay in order only when the numbers are zero-padded.
            Array.Sort(files);
            ImageFiles = files;
            CamId = _cameraFakeCount++;

            // Without a shared token, a private generator is built at the requested rate over this
            // fake's file count. With one, every fake on it gets the same frame indices, so the
            // counts must agree: a token over 50 frames rejects a directory with 49 files.
            SyncToken = syncToken ?? new FrameIndexSequenceGenerator(requiredFps, this, ImageFiles.Length);
            if (SyncToken.TotalFrameCount != ImageFiles.Length)
                throw new ArgumentException("The number of frames in the directory must be the same for all synchronized camera fakes.", "syncToken");

            SyncToken.NextFrame += SyncToken_NextFrame;

            // The flag is get-only and set only here, so it stays false and the sleeps in
            // OpenCamera and CloseCamera never run.
            EmulateOpenCloseDelay = false;

            // The first image fixes MaxFrameSize; every later frame buffer is allocated at this
            // size, and a file of another size makes SyncToken_NextFrame throw.
            Matrix<byte> mat = ImageLoader.LoadGrayImage(ImageFiles[0], null);
            MaxFrameSize = new Size(mat.Width, mat.Height);
        }
        #endregion

        //------------------------------------------------------------------------------------
        #region Properties
        //------------------------------------------------------------------------------------
        public FrameIndexSequenceGenerator SyncToken { get; private set; }
        /// <summary>
        /// If true, open and close will wait for a few seconds, otherwise not.
        /// </summary>
        private bool EmulateOpenCloseDelay { get; }
        #endregion


        //------------------------------------------------------------------------------------
        #region Methods
        //------------------------------------------------------------------------------------
        protected virtual void SyncToken_NextFrame(object sender, FrameIndexSequenceGeneratorEventArgs e)
        {
            // Ticks that arrive while stopped are dropped before any buffer is allocated or any
            // file is read.
            if (!IsRunning)
                return;

            var frameInfo = new CameraFrameInfo(e.FrameId, DateTime.Now, PerfCounter.Instance.Seconds, null);
            // The local reference is released when the block ends, after the event has been
            // raised.
            using (CountedRef<CameraFrameData> cRef = CameraFrameData.CreateCountedRef(MaxFrameSize.Width, MaxFrameSize.Height, false))
            {
                string fileName = ImageFiles[e.FrameFileIndex];
                Matrix<byte> mat = cRef.Value.AsMatrix();
                // The loader is given the buffer's matrix; getting back anything other than that
                // same instance is treated as a size mismatch.
                if (ImageLoader.LoadGrayImage(fileName, mat) != mat)
                    throw new InvalidOperationException("Loaded image had different size than expected/required.");

                // If file name contains a number followed by ms, then use it as shutter, otherwise ignore.
                string fnNow = Path.GetFileNameWithoutExtension(fileName);
                if (fnNow != null && fnNow.EndsWith("ms"))
                {
                    // For '12.5ms.png' the name without extension is '12.5ms'; removing the last
                    // two characters leaves '12.5', which becomes the shutter. A name like
                    // 'frame_003' is skipped, and a conversion that yields no value leaves the
                    // previous shutter in place.
                    decimal? shutter = StringConversions.ConvertToNullable<decimal>(fnNow.Remove(fnNow.Length - 2));
                    if (shutter.HasValue)
                        _actualShutterMs = shutter.Value;
                }

                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, cRef));
            }
        }
        #endregion

        /// <summary>
        /// Unsubscribes before releasing the token so no further ticks reach this camera, then
        /// clears the property.
        /// </summary>
        protected override void Release()
        {
            SyncToken.NextFrame -= SyncToken_NextFrame;
            SyncToken.Release(this);
            SyncToken = null;
        }

        //------------------------------------------------------------------------------------
        #region ICameraDevice Properties
        //------------------------------------------------------------------------------------
        public override CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get
            {
                return CameraSupportedFeature.ShutterMs | CameraSupportedFeature.GainIso | CameraSupportedFeature.HighSnr | CameraSupportedFeature.AoiPosition |
                       CameraSupportedFeature.AutoShutter | CameraSupportedFeature.AutoGain | CameraSupportedFeature.AutoFunctionAoi | CameraSupportedFeature.Lights;
            }
        }

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                return new DeviceCameraInfo(ActiveCameraDeviceBrandType.RegularFake, "CameraFake " + CamId,
                                            true, "CameraFake " + CamId, false, decimal.Zero);
            }
        }

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                // Reading requires an open camera; the setter has no such check, and a shutter
                // read from a later file name can replace a value set here.
                if (!IsOpen)
                    throw new NotSupportedException("Cannot query property, camera closed.");
                return new DecimalValueAndRange
                {
                    Minimum = 0.000001m,
                    Maximum = 1000m,
                    Value = _actualShutterMs
                };
            }
            set
            {
                // Only Value is taken from the incoming range; its Minimum and Maximum are
                // ignored.
                _actualShutterMs = value.Value;
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }

        public override DecimalValueAndRange GainIso
        {
            get
            {
                if (!IsOpen)
                    throw new NotSupportedException("Cannot query property, camera closed.");
                return new DecimalValueAndRange
                {
                    Minimum = decimal.Zero,
                    Maximum = 680m,
                    Value = _actualGainIso
                };
            }
            set
            {
                _actualGainIso = value.Value;
                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }

        protected override bool CanSetFpsWhileRunning
        {
            get { return false; }
        }

        protected override DecimalValueAndRange GetFps()
        {
            // Reports the last rate set, starting at 10, within 0.01 to 1000; it is not read back
            // from the generator.
            return new DecimalValueAndRange
            {
                Minimum = 0.01m,
                Maximum = _maxFps,
                Value = _actualFps
            };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            _actualFps = fps;
            // With a shared token, this changes the frame rate for every fake that shares it.
            SyncToken.ChangeFrequency((double)fps);
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        public override DecimalValueAndRangeItems HighSnr
        {
            get
            {
                if (!IsOpen)
                    throw new NotSupportedException("Cannot query property, camera closed.");
                return new DecimalValueAndRangeItems
                {
                    Value = _actualHighSnr,
                    RangeItems = GetHighSnrValues(decimal.Zero, 64m)
                };
            }
            set
            {
                _actualHighSnr = value.Value;
                FirePropertyChanged(LiveCameraPropertyName.HighSnr);
            }
        }

        /// <summary>
        /// Both flags are only stored; they change no frame behaviour.
        /// </summary>
        public override bool AutoGainEnabled { get; set; }

        public override bool LightsEnabled { get; set; }
        #endregion


        #region ICameraDevice Methods
        public override void OpenCamera()
        {
            if (IsRunning)
                throw new NotSupportedException("Cannot open camera which is already running.");
            if (IsOpen)
                throw new NotSupportedException("Cannot open camera which is already opened.");

            if (EmulateOpenCloseDelay)
                Thread.Sleep(3000);

            IsOpen = true;
        }

        public override void CloseCamera()
        {
            if (IsRunning)
                throw new NotSupportedException("Cannot close camera which is running.");
            if (!IsOpen)
                throw new NotSupportedException("Cannot close camera which is already closed.");

            if (EmulateOpenCloseDelay)
                Thread.Sleep(1000);

            IsOpen = false;
        }

        protected override void OnRequestStart()
        {
            if (!IsOpen)
                throw new NotSupportedException("Cannot start camera which has not been opened.");
            if (IsRunning)
                throw new NotSupportedException("Cannot start camera which is already running.");

            // Set before starting the generator so the first tick is not dropped by the IsRunning
            // check in SyncToken_NextFrame.
            IsRunning = true;
            SyncToken.Start();
        }

        protected override void OnRequestStop()
        {
            if (!IsOpen)
                throw new NotSupportedException("Cannot stop camera which has not been opened.");
            if (!IsRunning)
                throw new NotSupportedException("Cannot stop camera which is not running.");

            // Cleared before stopping the generator so ticks that arrive during Stop are ignored.
            IsRunning = false;
            SyncToken.Stop();
        }
        #endregion


        #region IHardwareSynchronizable Members
        public CameraSyncMode SupportedSyncModes
        {
            // Three modes are advertised, but the Set methods below only check state and change no
            // timing; frames always follow SyncToken.
            get { return CameraSyncMode.FwBusSync | CameraSyncMode.ExternalTrigger | CameraSyncMode.MasterSlave; }
        }

        public void SetFwBusSyncOn(bool broadcast)
        {
            ThrowOnInvalidStateWhenSettingSync();
        }

        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            ThrowOnInvalidStateWhenSettingSync();
        }

        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            ThrowOnInvalidStateWhenSettingSync();
        }

        public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            ThrowOnInvalidStateWhenSettingSync();
        }

        /// <summary>
        /// Has no state check and no effect.
        /// </summary>
        public void SetSyncOff()
        {
        }

        private void ThrowOnInvalidStateWhenSettingSync()
        {
            // Sync may be configured only while the camera is open and not running.
            if (!IsOpen || IsRunning)
                throw new InvalidOperationException("Camera must be open and not running.");
        }
        #endregion
    }
}
