/*
 * Polls a Photron camera's live image on a background runner. Start restarts the stopwatch and
 * launches DoRunnerJob. Each pass of the loop waits until 40 ms have passed since the last read,
 * then queries the resolution, reuses or reallocates the buffer, reads an 8-bit image into it,
 * publishes it and reports progress. Any SDK failure throws PhotronCameraException with the SDK's
 * error code, which ends the loop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    /// <summary>
    /// Reads the live image of a Photron camera as 8-bit data on a background thread, about every
    /// 40 ms, and reports each image through IdentifiedProgressChanged; CurrentFrameData holds the
    /// latest one.
    /// </summary>
    class PhotronCameraGrabber : BackgroundRunner
    {
        /// <summary>
        /// Minimum time between two reads, so at most about 25 images per second.
        /// </summary>
        private const int FrameRefreshMs = 40;
        /// <summary>
        /// Child number passed with the device number to every PDC call.
        /// </summary>
        private const uint ChildNo = 1;

        private readonly uint _deviceNo;
        private readonly Stopwatch _frameRefreshStopwatch = new Stopwatch();

        public PhotronCameraGrabber(uint deviceNo) : base("PhotronCameraGrabber", false)
        {
            _deviceNo = deviceNo;
        }

        /// <summary>
        /// The same array is refilled on later reads while the resolution stays the same, so a
        /// reference held by a listener changes with the next frame.
        /// </summary>
        public byte[] CurrentFrameData { get; private set; }

        public void Start()
        {
            if (IsTaskRunning)
                throw new InvalidOperationException("Grabbing is already running.");

            // The stopwatch starts at zero, so the first image is read only about 40 ms after
            // Start.
            _frameRefreshStopwatch.Restart();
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
            while (!InterruptRequested)
            {
                // For example, at 15 ms elapsed the loop sleeps 25 ms and checks again; Math.Max
                // keeps the sleep from going negative if time passes between the check and this
                // computation.
                if (_frameRefreshStopwatch.ElapsedMilliseconds < FrameRefreshMs)
                {
                    Thread.Sleep(Math.Max(FrameRefreshMs - (int)_frameRefreshStopwatch.ElapsedMilliseconds, 0));
                    continue;
                }
                _frameRefreshStopwatch.Restart();

                uint width, height, error;
                // The resolution is asked on every frame so that a change of the area of interest
                // is picked up at once.
                if (PhotronSdk.PDC_GetResolution(_deviceNo, ChildNo, out width, out height, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
                    throw new PhotronCameraException("PDC_GetResolution failed!", error);

                // The buffer follows the live resolution, so it is replaced when the AOI changes.
                var data = CurrentFrameData;
                // One byte per pixel in 8-bit mode, so 1024 x 1024 needs 1,048,576 bytes.
                if (data == null || data.Length != width * height)
                    data = new byte[width * height];
                if (PhotronSdk.PDC_GetLiveImageData(_deviceNo, ChildNo, (uint)PdcImageType.PDC_IMAGE_TYPE_8, data, out error) != (uint)PdcReturnCode.PDC_SUCCESS)
                    throw new PhotronCameraException("PDC_GetLiveImageData failed!", error);

                // The buffer is published only after the read has succeeded.
                CurrentFrameData = data;
                // Listeners get only the value 0 and read the image itself from CurrentFrameData.
                ReportIdentifiedProgress(0);
            }
        }
    }
}
