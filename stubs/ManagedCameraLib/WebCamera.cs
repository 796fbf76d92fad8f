// Stand-in for ManagedCameraLib, the DirectShow (webcam) camera library (camera devices, not served): no
// DirectShow device exists here, so the camera count is 0 and opening a camera by its index fails.
using System;

namespace ManagedCameraLib
{
    public enum ImageConversionMethod
    {
        ToGray,
        ToBitmap
    }

    public class CameraEventArgs : EventArgs
    {
    }

    public class WebCamera : IDisposable
    {
        /// <summary>The number of DirectShow video devices: none here.</summary>
        public static int GetCameraCount() => 0;

        public WebCamera(int cameraIndex, int defaultWidth, int defaultHeight, bool isMaxResolution)
        {
            throw new ArgumentOutOfRangeException(nameof(cameraIndex), cameraIndex, "No DirectShow video device has this index.");
        }

        public event EventHandler<CameraEventArgs> OnNewFrame;

        public int Index { get; }
        public string CameraName { get; }
        public int Width { get; }
        public int Height { get; }
        public double ShutterMs { get; set; }
        public int Gain { get; set; }
        public double FPS { get; set; }

        public void CopyFrameData(ImageConversionMethod method, bool flip, byte[] destination)
        {
        }

        public void DisplayCameraPropertiesDialog()
        {
        }

        public void StartCamera()
        {
        }

        public void StopCamera()
        {
        }

        public void Dispose()
        {
        }
    }
}
