/*
 * Drives a Phantom high-speed camera through the PhSharp PhCon, PhFile and PhInt calls. Shutter,
 * gain, frame rate and area of interest each work the same way: read the acquisition parameters of
 * cine 0, change one field, write the whole structure back, then raise a property-changed notice.
 * OpenCamera creates a PhantomCameraGrabber, and each live frame it reports while running is
 * converted to 8-bit monochrome, plus RGB for colour sources, and posted as a new-frame event. For
 * triggered recording into cine 1, ReadyCameraRecording arms the camera and starts a polling
 * thread. When cine 1 is stored, that thread opens it, works out the first frame to keep, sizes a
 * reusable unmanaged buffer and raises FramesExposed, after which RetrieveHsFrame reads single
 * frames into that buffer.
 */
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Extensions;
using EvraRen.Utilities;
using DomainTools = EvraRen.Utilities.DomainTools;
using PhSharp;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    sealed class PhantomCamera : CameraBase, IHardwareSynchronizable, IHighSpeedCamera
    {
        #region Static fields

        private static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Static fields


        #region Fields

        /// <summary>
        /// Camera index passed to every PhCon call; PhFile calls take it cast to int.
        /// </summary>
        private readonly uint _cameraNumber;
        private readonly bool _preserveExternalSettings;
        /// <summary>
        /// Incremented before the IsRunning check, so frames that arrive while stopped still
        /// advance the frame numbers.
        /// </summary>
        private int _frameCount;
        private PhantomCameraGrabber _grabber;
        /// <summary>
        /// Set by CancelCameraRecording and checked by RecordCheckerThread on each polling pass.
        /// </summary>
        private bool _abortThread;

        /// <summary>
        /// Absolute image number in the recorded cine that RetrieveHsFrame treats as frame 0.
        /// </summary>
        private Int32 _recordStart;
        private Int32 _recordLength;
        /// <summary>
        /// The recorded cine handle and its image buffer are created by RecordCheckerThread and
        /// freed in Release.
        /// </summary>
        private IntPtr _recordCineHandle;
        private IntPtr _recordData;
        private UInt32 _imageSizeInBytes;
        /// <summary>
        /// Allocated size of _recordData; the buffer is only ever grown, never shrunk.
        /// </summary>
        private UInt32 _maxImageSizeInBytes;

        #endregion Fields


        #region Constructors

        public PhantomCamera(uint cameraNumber, bool preserveExternalSettings)
        {
            _cameraNumber = cameraNumber;
            _preserveExternalSettings = preserveExternalSettings;
        }

        #endregion Constructors


        #region Properties

        public bool PreserveExternalSettings => _preserveExternalSettings;

        #endregion Properties


        #region CameraBase Members

        public override DeviceCameraInfo DeviceCameraInfo
        {
            get
            {
                var sb = new StringBuilder(256);
                // The camera's numeric ID becomes the string identifier, and the text written into
                // the 256-character builder is passed alongside it.
                PhCon.PhGetCameraID(_cameraNumber, out var camId, sb).CheckError();
                return new DeviceCameraInfo(CameraTypes.ActiveCameraDeviceBrandType.Phantom, camId.ToString(), true, sb.ToString(), false, 0);
            }
        }

        /// <summary>
        /// The same two features are advertised whether the camera is only open or also running.
        /// </summary>
        public override CameraSupportedFeature SupportedFeaturesWhenOpen => SupportedFeaturesWhenRunning;
        public override CameraSupportedFeature SupportedFeaturesWhenRunning => CameraSupportedFeature.ShutterMs | CameraSupportedFeature.GainIso;

        public override DecimalValueAndRange ShutterMs
        {
            get
            {
                // Exposure is held in nanoseconds, so dividing by 1,000,000 gives milliseconds
                // (2500 gives 0.0025). The range runs from 1 ns to uint.MaxValue ns.
                var pAcq = GetCurrentAcquisitionParameters();
                return new DecimalValueAndRange
                {
                    Value = ((decimal)pAcq.Exposure / 1000000),
                    Minimum = 0.000001m,
                    Maximum = 4294.967295m
                };
            }

            set
            {
                var pr = GetCurrentAcquisitionParameters();
                // Milliseconds are stored as whole nanoseconds, so 0.0025 ms becomes 2500; fractions
                // below a nanosecond are cut off, and the cast only fits values up to the stated
                // maximum of 4294.967295 ms.
                pr.Exposure = (uint)(value.Value * 1000000);
                // Writes back the full structure for cine 0, so every field except the one changed
                // keeps the value just read.
                PhCon.PhSetCineParams(_cameraNumber, 0, ref pr).CheckError();
                FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
            }
        }

        public override DecimalValueAndRange GainIso
        {
            get
            {
                var currParams = GetCurrentAcquisitionParameters();
                return new DecimalValueAndRange
                {
                    Value = currParams.CamGain,
                    Minimum = 0,
                    Maximum = uint.MaxValue
                };
            }

            set
            {
                var pr = GetCurrentAcquisitionParameters();
                // Fractional gain is truncated by the cast; the advertised range is the full uint
                // range.
                pr.CamGain = (uint)(value.Value);
                PhCon.PhSetCineParams(_cameraNumber, 0, ref pr).CheckError();
                FirePropertyChanged(LiveCameraPropertyName.GainIso);
            }
        }

        /// <summary>
        /// Read-only underlying property indicating if FPS can be modified while the device is running.
        /// </summary>
        protected override bool CanSetFpsWhileRunning => true;

        /// <summary>
        /// No camera limit is queried, so the range is open up to decimal.MaxValue.
        /// </summary>
        protected override DecimalValueAndRange GetFps()
        {
            var pr = GetCurrentAcquisitionParameters();
            return new DecimalValueAndRange
            {
                Value = (decimal)pr.dFrameRate,
                Minimum = 0,
                Maximum = decimal.MaxValue
            };
        }

        protected override void SetFpsToCamera(decimal fps)
        {
            var pr = GetCurrentAcquisitionParameters();
            pr.dFrameRate = (double)fps;
            PhCon.PhSetCineParams(_cameraNumber, 0, ref pr).CheckError();
            FirePropertyChanged(LiveCameraPropertyName.Fps);
        }

        public override Rectangle Aoi
        {
            get
            {
                var pr = GetCurrentAcquisitionParameters();
                // Only width and height come from the camera, so the rectangle is placed centred
                // in MaxAoi. With MaxAoi 1280x800 and a 640x480 image, the origin is (320,160).
                return new Rectangle((MaxAoi.Width - (int)pr.ImWidth) / 2, (MaxAoi.Height - (int)pr.ImHeight) / 2, (int)pr.ImWidth, (int)pr.ImHeight);
            }
            set
            {
                var acq = GetCurrentAcquisitionParameters();
                // Only the requested size matters: the supported resolution with the smallest sum
                // of width and height differences wins. A request of 700x500 picks 640x480
                // (distance 80) over 800x600 (distance 200).
                var bestMatchResolution = GetSupportedResolutions().MinBy(item => Math.Abs(item.X - value.Width) + Math.Abs(item.Y - value.Height));
                acq.ImWidth = (uint)bestMatchResolution.X;
                acq.ImHeight = (uint)bestMatchResolution.Y;
                PhCon.PhSetCineParams(_cameraNumber, 0, ref acq).CheckError();
                FirePropertyChanged(LiveCameraPropertyName.Aoi);
            }
        }

        public override void OpenCamera()
        {
            if (IsOpen)
                throw new PhantomCameraException("Camera device is already open!");

            // The grabber is only created here; it starts grabbing when OnRequestStart runs.
            _grabber = new PhantomCameraGrabber(_cameraNumber);
            _grabber.IdentifiedProgressChanged += Grabber_IdentifiedProgressChanged;

            // Get and store max available resolution
            var supportedResolutions = GetSupportedResolutions();
            // Maximum width and maximum height are taken independently. With 1280x800 and
            // 1024x1024 supported, the stored size is 1280x1024.
            MaxFrameSize = new Size(supportedResolutions.Max(item => item.X), supportedResolutions.Max(item => item.Y));

            // These are the camera options, which hold the RAM bit depth, not cine parameters.
            var currentAcquiParams = GetCurrentCameraOptions();

            // If preserved flag is set, do not touch the bit depth or any other settings.
            if (PreserveExternalSettings)
            {
                Log.Info($"Phantom Camera: Preserving external PCC settings. Current RAM bit depth is {currentAcquiParams.RAMBitDepth}.");
            }
            else
            {
                // Try to set the bit depth to 8-bit, type is unsigned int
                uint[] bitDepths = new uint[20];
                // Room for up to 20 depths; nBitDepths tells how many entries are valid.
                PhCon.PhGetBitDepths(_cameraNumber, out uint nBitDepths, bitDepths).CheckError();
                // Only 8 bits is requested; if the camera lacks it, the current depth is kept.
                if (bitDepths.Take((int)nBitDepths).Contains(8u))
                {
                    currentAcquiParams.RAMBitDepth = 8;
                    PhCon.PhSetCameraOptions(_cameraNumber, ref currentAcquiParams).CheckError();
                }
                else
                {
                    Log.Warn($"Phantom Camera: Unable to set image format to monochrome! Using {currentAcquiParams.RAMBitDepth}-bit RGB instead.");
                }
            }

            // Set only after every call above succeeds, so a failing CheckError leaves the camera
            // marked closed.
            IsOpen = true;
        }

        public override void CloseCamera()
        {
            if (!IsOpen)
                throw new PhantomCameraException("Camera device is not open!");
            // Disposing the grabber frees its live buffer; the recording buffer and cine stay
            // until Release.
            _grabber?.Dispose();
            _grabber = null;
            IsOpen = false;
        }

        protected override void OnRequestStart()
        {
            // Requires OpenCamera to have created _grabber first.
            _grabber.Start();
            IsRunning = true;
        }

        protected override void OnRequestStop()
        {
            _grabber.Stop();
            IsRunning = false;
        }

        /// <summary>
        /// Frees recording resources and zeroes each pointer, so a second call does nothing.
        /// </summary>
        protected override void Release()
        {
            if (_recordData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_recordData);
                _recordData = IntPtr.Zero;
            }
            if (_recordCineHandle != IntPtr.Zero)
            {
                PhFile.PhDestroyCine(_recordCineHandle);
                _recordCineHandle = IntPtr.Zero;
            }
        }

        #endregion CameraBase Members


        #region IHardwareSynchronizable Members

        /// <summary>
        /// Only external triggering is offered: bus and master sync throw, and slave sync is
        /// handled as external sync.
        /// </summary>
        public CameraSyncMode SupportedSyncModes => CameraSyncMode.ExternalTrigger;
        public void SetFwBusSyncOn(bool broadcast) => throw new NotSupportedException();
        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars) => throw new NotSupportedException();

        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars) => SetExternalSyncOn(slavePars);

        public void SetExternalSyncOn(SlaveCameraTriggerParameters extPars)
        {
            var pr = GetCurrentAcquisitionParameters();
            pr.SyncImaging = SyncMode.SYNC_EXTERNAL;
            PhCon.PhSetCineParams(_cameraNumber, 0, ref pr).CheckError();

            var options = GetCurrentCameraOptions();
            // The options are only rewritten when the requested trigger edge differs from the
            // current one.
            if (options.RisingEdge == extPars.RisingNotFalling)
                return;

            options.RisingEdge = extPars.RisingNotFalling;
            PhCon.PhSetCameraOptions(_cameraNumber, ref options).CheckError();
        }

        public void SetSyncOff()
        {
            var pr = GetCurrentAcquisitionParameters();
            pr.SyncImaging = SyncMode.SYNC_INTERNAL;
            PhCon.PhSetCineParams(_cameraNumber, 0, ref pr).CheckError();
        }

        #endregion IHardwareSynchronizable Members


        #region IHighSpeedCamera Members

        /// <summary>
        /// Read from the image count of cine 0's acquisition parameters.
        /// </summary>
        public int MaxSequenceLength => (int)GetCurrentAcquisitionParameters().ImCount;

        public bool ShadingSupported => false;

        public void ReadyCameraRecording(Int32 sequenceLength, Int32 preTriggerLength)
        {
            _recordLength = sequenceLength;

            var acq = GetCurrentAcquisitionParameters();
            // The frames after the trigger are the total minus the pre-trigger part: 1000 with 200
            // before gives 800.
            acq.PTFrames = (uint)(sequenceLength - preTriggerLength);
            PhCon.PhSetCineParams(_cameraNumber, 0, ref acq).CheckError();

            PhCon.PhRecordCine(_cameraNumber).CheckError();

            _abortThread = false;
            // One new thread per arming; it ends once cine 1 is stored or _abortThread is set.
            var thread = new Thread(RecordCheckerThread);
            thread.Start();
        }

        public void TriggerCameraRecording()
        {
            PhCon.PhSendSoftwareTrigger(_cameraNumber).CheckError();
        }

        private void RecordCheckerThread()
        {
            while (true)
            {
                if (_abortThread)
                    return;
                // Index 1 of the status array is cine 1, the cine opened below. It is polled every
                // 10 ms until it is stored or an abort is requested.
                if (GetCineStatus()[1].Stored)
                    break;
                // busy wait plus actual sleep
                Thread.Sleep(10);
            }

            // Any previously recorded cine is destroyed before cine 1 is opened again.
            if (_recordCineHandle != IntPtr.Zero)
            {
                PhFile.PhDestroyCine(_recordCineHandle);
                _recordCineHandle = IntPtr.Zero;
            }
            PhFile.PhNewCineFromCamera((int)_cameraNumber, 1, ref _recordCineHandle).CheckError();

            PhFile.PhGetCineInfo(_recordCineHandle, CineInfo.GCI_FIRSTIMAGENO, out int firstImage).CheckError();
            PhFile.PhGetCineInfo(_recordCineHandle, CineInfo.GCI_TOTALIMAGECOUNT, out int totalImages).CheckError();
            // Keeps the last _recordLength images. With first image 0, 1200 total and a length of
            // 1000, frame 0 maps to image 200.
            _recordStart = firstImage + totalImages - _recordLength;

            // Largest image size in bytes, which sets how big the shared buffer must be.
            PhFile.PhGetCineInfo(_recordCineHandle, CineInfo.GCI_MAXIMGSIZE, out _imageSizeInBytes).CheckError();

            // Create (or reallocate) unmanaged buffer
            if (_recordData == IntPtr.Zero)
            {
                _recordData = Marshal.AllocHGlobal((int)_imageSizeInBytes);
                _maxImageSizeInBytes = _imageSizeInBytes;
            }
            else if (_imageSizeInBytes > _maxImageSizeInBytes)
            {
                _recordData = Marshal.ReAllocHGlobal(_recordData, new IntPtr(_imageSizeInBytes));
                _maxImageSizeInBytes = _imageSizeInBytes;
            }

            PhFile.PhSetUseCase(_recordCineHandle, UseCase.UC_VIEW).CheckError();

            // Raised on the polling thread, passing the number of frames that can be retrieved.
            FramesExposed?.Invoke(this, new FramesExposedEventArgs(_recordLength));
        }

        public void CancelCameraRecording()
        {
            // The flag stops the polling thread at its next check. Recording then switches back to
            // cine 0 and cine 1 is deleted.
            _abortThread = true;
            PhCon.PhRecordSpecificCine(_cameraNumber, 0).CheckError();
            PhCon.PhDeleteCine(_cameraNumber, 1).CheckError();
        }

        public EvraRen.Utilities.CountedRef<CameraFrameData> RetrieveHsFrame(Int32 frameNum)
        {
            // frameNum is relative to _recordStart, so this needs RecordCheckerThread to have
            // finished.
            var pr = new ImRange { First = _recordStart + frameNum, Cnt = 1 };
            IH ih = new IH();
            PhFile.PhGetCineImage(_recordCineHandle, ref pr, _recordData, _imageSizeInBytes, ref ih).CheckError();
            // 24 bits or more counts as colour, so the frame also gets an RGB plane.
            var data = CameraFrameData.CreateCountedRef(ih.biWidth, ih.biHeight, ih.biBitCount >= 24);
            ProcessAndCopyImageData(ih, _recordData, data.Value);
            return data;
        }

        public event EventHandler<FramesExposedEventArgs> FramesExposed;

        #endregion IHighSpeedCamera Members


        #region Private Members

        private AcquiParams GetCurrentAcquisitionParameters()
        {
            AcquiParams pr = new AcquiParams();
            // Each call fetches a fresh copy of cine 0's parameters, so setters never reuse stale
            // values.
            PhCon.PhGetCineParams(_cameraNumber, 0, ref pr, IntPtr.Zero).CheckError();
            return pr;
        }

        private CameraOptions GetCurrentCameraOptions()
        {
            CameraOptions options = new CameraOptions();
            PhCon.PhGetCameraOptions(_cameraNumber, ref options).CheckError();
            return options;
        }

        private Cinestatus[] GetCineStatus()
        {
            // Sized by the camera's maximum cine count; status index 1 is read by the polling
            // thread.
            uint cnt = PhCon.PhMaxCineCnt(_cameraNumber);
            var stat = new Cinestatus[cnt];
            PhCon.PhGetCineStatus(_cameraNumber, stat).CheckError();
            return stat;
        }

        /// <summary>
        /// Gets the supported resolutions supported by the camera.
        /// </summary>
        /// <returns>Array of supported resolutions (width, height) in pixels.</returns>
        private Point[] GetSupportedResolutions()
        {
            var resolutions = new Point[100];
            uint nResolutions = (uint)resolutions.Length;
            // nResolutions goes in as the capacity of 100 and comes back as the number filled.
            PhCon.PhGetResolutions(_cameraNumber, resolutions, ref nResolutions, IntPtr.Zero, IntPtr.Zero).CheckError();
            return resolutions.Take((int)nResolutions).ToArray();
        }

        private void Grabber_IdentifiedProgressChanged(object sender, IdentifiedProgressEventArgs e)
        {
            // Both timestamps are taken first so that they reflect when the notice arrived.
            var sysTime = DateTime.Now;
            var clockTimestamp = DomainTools.PerfCounter.Instance.Seconds;
            _frameCount++;

            if (!IsRunning)
                return;

            var camTimestamp = new CameraFrameInfo(_frameCount, sysTime, clockTimestamp, default(double?));

            // The frame buffer is released at the end of the using block, after the event has been
            // posted.
            using (var frameBuffer = CameraFrameData.CreateCountedRef(_grabber.ImageHeader.biWidth, _grabber.ImageHeader.biHeight,
                _grabber.ImageHeader.biBitCount >= 24))
            {
                ProcessAndCopyImageData(_grabber.ImageHeader, _grabber.ImageBuffer, frameBuffer.Value);

                PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(camTimestamp, frameBuffer));
            }
        }

        /// <summary>
        /// Utility method: Copies, perhaps reduces bit depth or extracts Y from given buffer.
        /// </summary>
        private static void ProcessAndCopyImageData(IH imageHeader, IntPtr srcData, CameraFrameData dstData)
        {
            // src is only set for colour input; dst always ends up holding 8-bit monochrome.
            AForge.Imaging.UnmanagedImage src = null, dst = null;
            try
            {
                // Assumes rows carry no padding: 640 pixels at 24 bits gives a stride of 1920.
                int stride = imageHeader.biWidth * (imageHeader.biBitCount / 8);
                switch (imageHeader.biBitCount)
                {
                    case 24:
                        // 24-bit RGB
                        src = new AForge.Imaging.UnmanagedImage(srcData, imageHeader.biWidth, imageHeader.biHeight, stride, PixelFormat.Format24bppRgb);
                        break;

                    case 16:
                        {
                            // Perform 16-to-8 bit conversion on place
                            var processedImageHeader = Reduce16BitImageTo8Bit(imageHeader, srcData);
                            // 16-bit monochrome is reduced in place to 8 bits, overwriting the
                            // source buffer.
                            dst = new AForge.Imaging.UnmanagedImage(srcData, processedImageHeader.biWidth, processedImageHeader.biHeight,
                                processedImageHeader.biWidth * (processedImageHeader.biBitCount / 8), PixelFormat.Format8bppIndexed);
                        }
                        break;

                    case 48:
                        {
                            // Perform 16-to-8 bit conversion on place
                            var processedImageHeader = Reduce16BitImageTo8Bit(imageHeader, srcData);
                            // 48-bit colour is reduced in place to 24-bit RGB and then handled
                            // like the 24-bit case.
                            src = new AForge.Imaging.UnmanagedImage(srcData, processedImageHeader.biWidth, processedImageHeader.biHeight,
                                processedImageHeader.biWidth * (processedImageHeader.biBitCount / 8), PixelFormat.Format24bppRgb);
                        }
                        break;

                    // Any depth not listed above is read as 8 bits per pixel.
                    default:
                        // 8-bit image
                        dst = new AForge.Imaging.UnmanagedImage(srcData, imageHeader.biWidth, imageHeader.biHeight, stride, PixelFormat.Format8bppIndexed);
                        break;
                }

                if (src != null)
                {
                    // Convert to monochrome first
                    dst = new AForge.Imaging.Filters.Grayscale(0.299, 0.587, 0.114).Apply(src);

                    // Copy RGB data
                    Marshal.Copy(src.ImageData, dstData.RgbData, 0, imageHeader.biWidth * imageHeader.biHeight * 3); // 3 = bytes per pixel
                }

                // Copy monochrome data
                Marshal.Copy(dst.ImageData, dstData.Data, 0, imageHeader.biWidth * imageHeader.biHeight); // 1 = bytes per pixel
            }
            finally
            {
                src?.Dispose();
                dst?.Dispose();
            }
        }

        private static IH Reduce16BitImageTo8Bit(IH imageHeader, IntPtr imageBuffer)
        {
            // IH is a struct copy; biSize 40 is the size of a BITMAPINFOHEADER. PhProcessImage
            // updates the copy to describe the reduced image.
            IH result = imageHeader;
            result.biSize = 40;

            // Prepare parameters
            var reduceParams = new REDUCE16TO8PARAMS { fGain16_8 = 1 };
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(reduceParams));
            Marshal.StructureToPtr(reduceParams, ptr, false);

            // Perform conversion
            PhInt.PhProcessImage(imageBuffer, imageBuffer, ref result, IMG_PROC.REDUCE16TO8, ptr).CheckError();
            Marshal.FreeHGlobal(ptr);

            return result;
        }

        #endregion Private Members
    }
}
