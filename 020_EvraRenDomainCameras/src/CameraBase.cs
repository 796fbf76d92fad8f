using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

using Sobriety.Geometry;
using log4net;
using EvraRen.Utilities;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Properties;
using ManagedCameraLib;
using Flir.Atlas.Image;
using Basler.Pylon;
using tc.cam.net;
using uEye;
using tc.cam.platinum.net;
using Camera = Basler.Pylon.Camera;

namespace EvraRen.Domain.Cameras
{
    /// <summary>
    /// Base for single cameras. It crops frames in software to the virtual AOI, runs auto exposure
    /// and corrects computer timestamps before raising NewFrame.
    /// </summary>
    public abstract class CameraBase : IPhysicalCamera
    {
        private readonly CameraTimestampCorrector _timestampCorrector = new CameraTimestampCorrector();
        private bool _computerTimestampCorrectionEnabled;
        private bool _isRunning;
        private readonly object _autoShutterLock = new object();

        /// <summary>
        /// Additional simple AOI that is applied entirely in software by this camera base. If not applicable, this field should have a width and height of 0.
        /// <para>This is a way to accomplish AOI on cameras that do not support it (or support it with a large variable time penalty, etc.).</para>
        /// <para>This AOI is applied on all data fed into the field by <see cref="NewFrame"/> event, all GetEstimatedDataFlowInfo and MaxAoi computations respect this AOI (this base class implementation side only).</para>
        /// </summary>
        private readonly object _virtualAoiLock = new object();
        /// <summary>
        /// An empty rectangle means no software crop, so the full MaxAoi is used.
        /// </summary>
        private Rectangle _virtualAoi = Rectangle.Empty;

        //Cache Aoi & Fps after applying changes to values during run.
        private decimal? _cachedFps;
        /// <summary>
        /// Sizes and fps are cached when capture starts, and refreshed on change notifications
        /// while running. This lets the data-flow estimate avoid querying the device.
        /// </summary>
        private Size _cachedAoi;

        //Auto exposure / shutter.
        private Tools.AutoExposureComputer _autoExposureComputer;

        //A parameter that tells the CameraProvider class whether the request should be issued to the next camera or not. (Default: true)
        public virtual bool ContinueCameraRequests { get; set; } = true;

        public virtual bool IsConnected { get; }
        #region Abstract methods that subclasses MUST implement.
        /// <summary>
        /// Open the camera handle.
        /// </summary>
        ///   <exception cref="CameraOpenFailureException"/>
        public abstract void OpenCamera();

        /// <summary>
        /// Close a camera handle.
        /// </summary>
        public abstract void CloseCamera();

        public abstract DeviceCameraInfo DeviceCameraInfo { get; }

        protected abstract bool CanSetFpsWhileRunning { get; }

        /// <summary>
        /// Get current fps of the camera.
        /// </summary>
        protected abstract DecimalValueAndRange GetFps();

        /// <summary>
        /// Sets fps of the camera.
        /// </summary>
        protected abstract void SetFpsToCamera(decimal fps);

        protected abstract void OnRequestStart();

        protected abstract void OnRequestStop();

        protected abstract void Release();
        #endregion Abstract methods that subclasses MUST implement.

        #region Public properties

        private bool VirtualAoiApplicable { get { lock (_virtualAoiLock) { return _virtualAoi != Rectangle.Empty; } } }

        protected Rectangle MaxAoi { get { return new Rectangle(new Point(0, 0), MaxFrameSize); } }

        public static uint[] PhotronCameraIds { get; set; }

        public static bool isUpdatingCameraInfo { get; set; } = false;

        #endregion Public properties

        #region IDisposable 

        public void Dispose()
        {
            Release();
        }

        #endregion IDisposable

        /// <summary>
        /// Indicates whether the current camera is connected (at network level) and open (handle is allocated).
        /// </summary>
        public virtual bool IsOpen { get; protected set; }

        /// <summary>
        /// Determines whether a running capture is currently in progress for this camera.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }

            protected set
            {
                _isRunning = value;
                StartingOrStopping?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsBaslerCamera()
        {
            // Compares the name of the pylon Camera type with its own full name. The result
            // therefore depends only on the referenced library, not on this instance.
            if (typeof(Camera).ToString() == "Basler.Pylon.Camera")
            {
                return true;
            }

            else
            {
                return false;
            }
        }

        public void SetComputerTimestampCorrectionEnabled(bool enabled)
        {
            if (_computerTimestampCorrectionEnabled != enabled)
            {
                _computerTimestampCorrectionEnabled = enabled;
                // Toggling correction restarts the corrector, so the next frame is treated as the
                // first.
                _timestampCorrector.ResetForFirstFrame();
            }
        }

        #region Camera control methods

        /// <summary>
        /// Request the camera to start its capture loop.
        /// </summary>
        public void RequestStart()
        {
            // Caches and the corrector are reset before the subclass starts capturing, so the
            // first frame sees fresh values.
            RefreshFpsCache();
            RefreshAoiCache();
            _timestampCorrector.ResetForFirstFrame();
            OnRequestStart();
        }

        /// <summary>
        /// Request the camera to stop its capture loop.
        /// </summary>
        public void RequestStop()
        {
            // Stop failures are logged and swallowed, so callers such as the Fps setter continue
            // to restart.
            try
            {
                OnRequestStop();
            }
            catch (Exception ex)
            {
                Log.Error("Failed to stop the specified camera!", ex);
            }
        }
        #endregion Camera control methods

        public event EventHandler StartingOrStopping;
        public event TypeSafePropertyChangedEventHandler<LiveCameraPropertyName> PropertyChanged;

        public event EventHandler<CameraSingleFrameEventArgs> NewFrame;
        public event EventHandler CameraDisconnected;
        public void CameraWasDisconnected()
        {
            // Raised with a null sender and null args.
            CameraDisconnected?.Invoke(null, null);
        }

        #region Base implementation of IPhysicalCamera members that SUBCLASSES SHOULD OVERRIDE

        #region IPropertyCamera

        public virtual CameraSupportedFeature SupportedFeaturesWhenOpen
        {
            get
            {
                return
                    CameraSupportedFeature.AoiPosition |
                    CameraSupportedFeature.AutoShutter |
                    CameraSupportedFeature.AutoFunctionAoi;
            }
        }

        public virtual CameraSupportedFeature SupportedFeaturesWhenRunning
        {
            get
            {
                // Running features are limited to those also available when open.
                return
                    this.SupportedFeaturesWhenOpen &
                    (
                        CameraSupportedFeature.ShutterMs |
                        CameraSupportedFeature.GainIso |
                        CameraSupportedFeature.AutoShutter |
                        CameraSupportedFeature.AutoGain |
                        CameraSupportedFeature.AutoFunctionAoi |
                        CameraSupportedFeature.Lights
                    );
            }
        }
        #endregion IPropertyCamera
        #region IPhysicalCamera

        public virtual Size MaxFrameSize { get; protected set; }

        public virtual DecimalValueAndRange ShutterMs { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public virtual DecimalValueAndRange GainIso { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public DecimalValueAndRange Fps
        {
            get
            {
                //Basler cams need to check what is the state of Fps, but their Isopen() returns "false", so I override like this;
                if (!this.IsOpen && !IsBaslerCamera())
                {
                    throw new NotSupportedException("Cannot query FPS property, camera closed.");
                }
                return this.GetFps();
            }

            set
            {
                //Basler cams need to check what is the state of Fps, but their Isopen() returns "false", so I override like this;
                if (!this.IsOpen && !IsBaslerCamera())
                {
                    throw new NotSupportedException("Cannot set FPS property, camera closed.");
                }

                bool restartCamera = false;
                // For cameras that cannot change fps live, capture is stopped, fps is set, and
                // capture is then restarted.
                if (this.IsRunning && !this.CanSetFpsWhileRunning)
                {
                    this.RequestStop(); //Prepare for settings adjustment.
                    restartCamera = true;
                }

                //Truncate fps to limits.
                var limits = this.GetFps();
                var truncatedFps = value.Value;
                // A bound of 0 or less counts as "no limit". For example, value 500 with range
                // 1..120 gives 120, and with max 0 it stays 500.
                if (limits.Minimum > 0)
                {
                    truncatedFps = Math.Max(truncatedFps, limits.Minimum);
                }
                if (limits.Maximum > 0)
                {
                    truncatedFps = Math.Min(truncatedFps, limits.Maximum);
                }

                //Set new limit.
                if (truncatedFps >= 0)
                {
                    this.SetFpsToCamera(truncatedFps);
                }
                else
                {
                    throw new Exception("Failed to set FPS.");
                }

                if (restartCamera)
                {
                    this.RequestStart(); //Restart camera after settings adjustment.
                }
            }
        }

        public virtual DecimalValueAndRangeItems HighSnr { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        public virtual Rectangle Aoi
        {
            get
            {
                lock (_virtualAoiLock)
                {
                    return VirtualAoiApplicable ? _virtualAoi : MaxAoi;
                }
            }

            set
            {
                var aoiChanged = false;
                lock (_virtualAoiLock)
                {
                    // Setting the full frame is stored as Empty, so the fast path in frame
                    // processing skips the copy.
                    if (value == MaxAoi)
                    {
                        value = Rectangle.Empty; //As a prohibition to unnecessarily splitting the AOI mechanics - less of a headache.
                    }

                    if (_virtualAoi != value)
                    {
                        _virtualAoi = value;
                        aoiChanged = true;
                    }
                }

                if (aoiChanged)
                {
                    FirePropertyChanged(LiveCameraPropertyName.Aoi);
                }
            }
        }

        /// <summary>
        /// Reads the shutter range before taking the lock. Enabling creates a fresh computer with
        /// that range, and disabling drops it.
        /// </summary>
        public virtual bool AutoShutterEnabled { get { lock (_autoShutterLock) { return _autoExposureComputer != null; } } set { var fullRange = ShutterMs; lock (_autoShutterLock) { _autoExposureComputer = value ? new Tools.AutoExposureComputer((double)fullRange.Minimum, (double)fullRange.Maximum) : null; } } }

        public virtual bool AutoGainEnabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public virtual bool LightsEnabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public virtual Rectangle AutoFunctionAoi { get; set; }

        public virtual CameraDataFlowInfo GetEstimatedDataFlowInfo()
        {
            if (!this.IsOpen)
            {
                return new CameraDataFlowInfo();
            }

            // Uses the cached AOI and fps from start, so the estimate reflects values as of the
            // last refresh.
            return new CameraDataFlowInfo(
                _cachedAoi.Width * _cachedAoi.Height, //This value includes possible AOI optimizations already, as it's taken from what PropertyCamera services will provide depending on whether AOI optimization is supported or not.
                _cachedFps);
        }

        #endregion IPhysicalCamera

        public virtual void ShowConfigDialog()
        {
            throw new NotSupportedException();
        }

        public virtual void SetShading()
        {
            throw new NotSupportedException();
        }

        #endregion Base implementation of IPhysicalCamera members that SUBCLASSES SHOULD OVERRIDE

        #region Protected methods

        /// <summary>
        /// Returns the minimum followed by powers of two from 2 up to the maximum. For example,
        /// 1..10 gives 1, 2, 4, 8, and 3..10 gives 3, 2, 4, 8. Stops before int overflow only if
        /// the maximum is below 2^31.
        /// </summary>
        protected static List<decimal> GetHighSnrValues(decimal minimum, decimal maximum)
        {
            var ret = new List<decimal>();

            int power = 0;
            decimal value = minimum;
            while (value <= maximum)
            {
                ret.Add(value);
                ++power;
                value = 1 << power;
            }

            return ret;
        }

        /// <summary>
        /// Sends a new frame event to listeners, if requested applies post-processing on this frame firstly;
        /// </summary>
        /// <param name="args"><see cref="NewFrame"/> arguments.</param>
        protected void PostProcessAndFireNewFrameEvent(CameraSingleFrameEventArgs args)
        {
            // Timestamps are corrected before any other processing, so handlers and auto exposure
            // see corrected times.
            if (_computerTimestampCorrectionEnabled)
            {
                var correctedTimestamp = _timestampCorrector.GetNextCorrectedTimestamp(args.Info.FrameId, args.Info.ComputerClockTimeSeconds);
                args.Info = args.Info.CloneWithChangedComputerTimeSeconds(correctedTimestamp);
            }

            bool replacedData = false;
            try
            {
                //Trivial checking on input frame data.
                if (args.IsValid)
                {
                    //Fast path check - unlock if "virtual aoi" method is not needed (avoid deep copies of data).
                    if (VirtualAoiApplicable)
                    {
                        Rectangle aoi;
                        lock (_virtualAoiLock)
                        {
                            // The lock is re-entrant, so reading Aoi inside it is fine. A value of
                            // Empty is excluded by the check above.
                            aoi = Aoi; //Single atomic assignment, don't touch again. We don't need thread safety for the crop anyway, because we have our own copy of the original data. 
                        }

                        var hasRgb = args.Data.Value.RgbData != null;

                        // The crop is copied into a new buffer sized to the AOI. The original
                        // frame keeps its owner.
                        var newData = CameraFrameData.CreateCountedRef(aoi.Width, aoi.Height, hasRgb);
                        args.Data.Value.Data.CopyRoiTo(MaxFrameSize.Width, aoi, newData.Value.Data);
                        if (hasRgb)
                        {
                            // RGB rows hold three bytes per pixel, so X and width are tripled. For
                            // example, AOI x 10, width 100 becomes x 30, width 300 over a row
                            // stride of width*3.
                            var rgbAoi = aoi; rgbAoi.X *= 3; rgbAoi.Width *= 3;
                            args.Data.Value.RgbData.CopyRoiTo(MaxFrameSize.Width * 3, rgbAoi, newData.Value.RgbData);
                        }

                        args.Data = newData;

                        replacedData = true;
                    }

                    //Auto-shutter.
                    {
                        double? exposureRecommendation = null;
                        lock (_autoShutterLock)
                        {
                            if (_autoExposureComputer != null)
                            {
                                // Runs on the cropped data when a crop applies. The time is
                                // seconds since DateTime.MinValue.
                                exposureRecommendation = _autoExposureComputer.ComputeNewExposure(
                                    (args.Info.DateTime - DateTime.MinValue).TotalMilliseconds / 1000,
                                    args.Data.Value,
                                    SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoFunctionAoi) ? AutoFunctionAoi : default(Rectangle?), //Pass ROI not only to sample the data (that is already done at this point in this camera base class) but also 'inform' the computer on how related the current aoi is to the ROI.
                                    (double)ShutterMs.Value);

                            }
                        }
                        if (exposureRecommendation.HasValue)
                        {
                            // Applied outside the lock because the ShutterMs setter may re-enter
                            // camera code. Only Value is set, with no range.
                            ShutterMs = new DecimalValueAndRange() { Value = (decimal)exposureRecommendation.Value };
                        }

                    }
                }

                NewFrame?.Invoke(this, args);
            }
            finally
            {
                // Only the copy created here is disposed. Input data stays with the caller.
                // Handlers must not keep the reference after the event.
                if (replacedData)
                {
                    //If data was replaced upon above post-processing, dispose of it to not leak memory.
                    args.Data.Dispose();
                }
            }
        }

        protected void FirePropertyChanged(LiveCameraPropertyName name)
        {
            // Caches are refreshed only while running. When stopped, the next RequestStart
            // refreshes them.
            if (name == LiveCameraPropertyName.Fps && IsRunning)
            {
                this.RefreshFpsCache();
            }

            if (name == LiveCameraPropertyName.Aoi && IsRunning)
            {
                RefreshAoiCache();
            }

            this.PropertyChanged?.Invoke(this, name);
        }

        private void RefreshFpsCache()
        {
            _cachedFps = this.Fps.Value;
        }

        private void RefreshAoiCache()
        {
            _cachedAoi = this.Aoi.Size;
        }

        public override string ToString()
        {
            return this.DeviceCameraInfo.ToString();
        }
        #endregion Protected methods

        #region Private vars

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Private vars
    }
}
