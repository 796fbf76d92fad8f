/*
 * Runs a background loop that copies the newest image of the camera's live cine into an unmanaged
 * buffer about every 40 ms. Each copy is signalled through ReportIdentifiedProgress(0), leaving
 * ImageHeader and ImageBuffer for the listener to read. The constructor opens the live cine
 * handle. Start sets the view use case, selects cine 0 for recording and sizes the buffer before
 * starting the runner. Stop interrupts the loop, and Dispose frees the buffer.
 */
using log4net;
using EvraRen.Domain.Cameras.Extensions;
using EvraRen.Utilities;
using PhSharp;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    class PhantomCameraGrabber : BackgroundRunner
    {
        #region Constants

        /// <summary>
        /// A 40 ms minimum gap caps delivery at 25 frames per second.
        /// </summary>
        private const int FrameRefreshMs = 40;

        #endregion Constants


        #region Fields

        private readonly uint _cameraNumber;
        private readonly IntPtr _liveCineHandle;
        private readonly Stopwatch _frameRefreshStopwatch = new Stopwatch();
        private uint _imageSizeInBytes;
        private uint _maxImageSizeInBytes;
        private PhSharp.IH _imageHeader;

        #endregion Fields


        #region Constructors

        public PhantomCameraGrabber(uint cameraNumber) : base("PhantomCameraGrabber", false)
        {
            _cameraNumber = cameraNumber;
            PhFile.PhGetCineLive((int)_cameraNumber, ref _liveCineHandle).CheckError();

            _frameRefreshStopwatch.Start();
        }

        #endregion Constructors


        #region Methods

        public IH ImageHeader => _imageHeader;
        public IntPtr ImageBuffer { get; private set; }

        public void Start()
        {
            if (IsTaskRunning)
                throw new InvalidOperationException("Grabbing is already running.");

            // Apply AOI etc.
            PhFile.PhSetUseCase(_liveCineHandle, UseCase.UC_VIEW).CheckError();
            PhCon.PhRecordSpecificCine(_cameraNumber, 0).CheckError();

            PhFile.PhGetCineInfo(_liveCineHandle, CineInfo.GCI_MAXIMGSIZE, out _imageSizeInBytes).CheckError();

            // The buffer is kept across Start and Stop and only grows when a larger image size is
            // reported.
            if (ImageBuffer == IntPtr.Zero)
            {
                ImageBuffer = Marshal.AllocHGlobal((int)_imageSizeInBytes);
                _maxImageSizeInBytes = _imageSizeInBytes;
            }
            else if (_imageSizeInBytes > _maxImageSizeInBytes)
            {
                ImageBuffer = Marshal.ReAllocHGlobal(ImageBuffer, new IntPtr(_imageSizeInBytes));
                _maxImageSizeInBytes= _imageSizeInBytes;
            }

            StartAsync();
        }

        public void Stop()
        {
            if (!IsTaskRunning)
                throw new InvalidOperationException("Grabber is not running.");
            InterruptJob(true);
        }

        protected override void DoRunnerJob()
        {
            // In case of interrupt request, stop & return
            while (!InterruptRequested)
            {
                // Add some dead time to not overwhelm the upper layers with too many frames
                if (_frameRefreshStopwatch.ElapsedMilliseconds < FrameRefreshMs)
                {
                    // Sleeps only for what remains of the 40 ms gap, never a negative amount.
                    Thread.Sleep(Math.Max(FrameRefreshMs - (int)_frameRefreshStopwatch.ElapsedMilliseconds, 0));
                }
                else
                {
                    _frameRefreshStopwatch.Restart();

                    var pr = new ImRange { First = 0, Cnt = 1 };
                    // Reads one image starting at number 0 of the live cine, overwriting
                    // ImageBuffer and the header each time.
                    PhFile.PhGetCineImage(_liveCineHandle, ref pr, ImageBuffer, _imageSizeInBytes, ref _imageHeader).CheckError();

                    // Dispatch the fact a new frame was obtained
                    ReportIdentifiedProgress(0);
                }
            }
        }

        public override void Dispose()
        {
            // Free any unmanaged memory used
            if (ImageBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ImageBuffer);
                ImageBuffer = IntPtr.Zero;
            }
            base.Dispose();
        }

        #endregion Methods
    }
}
