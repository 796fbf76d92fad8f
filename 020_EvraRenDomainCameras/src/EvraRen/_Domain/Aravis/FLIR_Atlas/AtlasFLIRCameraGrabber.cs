/*
 * Turns live images from a FLIR Atlas camera into grayscale frames published through CurrentFrame.
 * The constructor subscribes to the camera's events, and each received image is handed to
 * OnNewImage. OnNewImage converts 32bpp ARGB bitmaps into a packed width*height frame and throws
 * AtlasFLIRCameraException for any other pixel format. Conversion happens only while the
 * background job started by Start is running, because that job sets the _grabbing flag and clears
 * it once Stop interrupts it. Dispose detaches the handlers before the base disposal.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;

using AForge.Imaging;
using AForge.Imaging.Filters;

using Flir.Atlas.Live.Device;
using Flir.Atlas.Image;
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.Devices;
using EvraRen.Utilities;
using System.Runtime.InteropServices;

namespace EvraRen._Domain.Aravis.FLIR_Atlas
{
  internal class AtlasFLIRCameraGrabber : BackgroundRunner
  {
    private static readonly ILog
      Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private Flir.Atlas.Live.Device.Camera _camera;
    private Flir.Atlas.Live.Discovery.CameraDeviceInfo _cameraDeviceInfo;

    public CountedRef<CameraFrameData> CurrentFrame { get; private set; }

    /// <summary>
    /// Set only by DoRunnerJob; OnNewImage drops every image that arrives while it is false, so
    /// frames are produced only between Start and Stop.
    /// </summary>
    private bool _grabbing = false;

    private string LogPrefix = "AtlasFLIRCamera Grabber UnknownCamera: ";

    public AtlasFLIRCameraGrabber(Flir.Atlas.Live.Device.Camera camera, Flir.Atlas.Live.Discovery.CameraDeviceInfo cameraDeviceInfo)
      : base("AtlasFLIRCameraGrabber", false)
    {
      LogPrefix = $"AtlasFLIRCamera Grabber {cameraDeviceInfo.Name}: ";

      _camera = camera;
      _cameraDeviceInfo = cameraDeviceInfo;

      // These handlers stay attached from construction until Dispose, so the camera can raise them
      // before Start, and OnNewImage filters out those early images.
      _camera.DeviceError += ThermalCamera_DeviceError;
      _camera.ConnectionStatusChanged += ThermalCamera_ConnectionStatusChanged;
      _camera.ImageReceived += ThermalCamera_ImageReceived;
      _camera.ImageInitialized += ThermalCamera_ImageInitialized;
    }

    private void OnNewImage()
    {
      if (!_grabbing)
      {
        return;
      }

      ImageBase image = _camera.GetImage();

      if( image == null )
      {
        return;
      }

      // The lock is held while the bitmap is read and is released in the outer finally, including
      // when the pixel format is rejected.
      image.EnterLock();
      try
      {
        int width = image.Width;
        int height = image.Height;
        var bitmap = image.Image;

        if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
          var rect = new Rectangle(0, 0, width, height);
          BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);

          var frame = CameraFrameData.CreateCountedRef(width, height, false);

          try
          {
            var crop = new UnmanagedImage(data);
            using (var input = new AForge.Imaging.Filters.Grayscale(0.299, 0.587, 0.113).Apply(crop))
            {
              for (int y = 0; y < height; y++)
              {
                // Copies row by row because the grayscale image's stride can exceed its width
                // through padding, while the frame data is packed; for example, width 321 with
                // stride 324 copies 321 of each 324 bytes.
                Marshal.Copy(input.ImageData + y * input.Stride, frame.Value.Data, y * width, width);
              }
            }
          }
          finally
          {
            bitmap.UnlockBits(data);
          }

          // Assigned only after the copy completes and the bitmap is unlocked, so CurrentFrame
          // does not expose a partly filled frame.
          CurrentFrame = frame;

          this.ReportIdentifiedProgress(0);
        }
        else
        {
          throw new AtlasFLIRCameraException(LogPrefix + 
            String.Format("Unknown pixel format: {0}", bitmap.PixelFormat));
        }
      }
      finally
      {
        image.ExitLock();
      }
    }

    private void ThermalCamera_ImageInitialized(object sender, EventArgs e)
    {
    }

    private void ThermalCamera_ImageReceived(object sender, ImageReceivedEventArgs e)
    {
      OnNewImage();
    }

    private void ThermalCamera_ConnectionStatusChanged(object sender, Flir.Atlas.Live.ConnectionStatusChangedEventArgs e)
    {
      Log.Info(LogPrefix + "status changed: " + e.Status);
    }

    private void ThermalCamera_DeviceError(object sender, DeviceErrorEventArgs e)
    {
      Log.Error(LogPrefix + "Device Error: " + e.ErrorMessage);
    }

    public void Start()
    {
      if (IsTaskRunning)
      {
        return;
      }

      StartAsync();
    }

    public void Stop()
    {
      if (!IsTaskRunning)
      {
        return;
      }

      InterruptJob(true);
    }

    protected override void DoRunnerJob()
    {
      _grabbing = true;
      // The loop only polls for interruption every 100 ms; frames are handled by the ImageReceived
      // event, not by this loop.
      while (!InterruptRequested)
      {
        Thread.Sleep(100);
        this.ThermalCamera_ImageInitialized(null, null);
      }
      _grabbing = false;
    }

    public override void Dispose()
    {
      _camera.ImageReceived -= ThermalCamera_ImageReceived;
      _camera.ImageInitialized -= ThermalCamera_ImageInitialized;
      _camera.DeviceError -= ThermalCamera_DeviceError;
      _camera.ConnectionStatusChanged -= ThermalCamera_ConnectionStatusChanged;

      base.Dispose();
    }
  }
}
