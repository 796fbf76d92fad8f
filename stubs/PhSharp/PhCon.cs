// Stand-in for the Phantom camera SDK's .NET wrapper PhSharp (camera devices, not served): no camera is
// connected, so the camera count is 0 and every call on a camera or cine answers ERR_NoCamera.
using System;
using System.Drawing;
using System.Text;

namespace PhSharp
{
    public static class PhCon
    {
        /// <summary>
        /// The real wrapper reports how many cameras it finds; this stub always gives 0 with
        /// ERR_Ok, so callers looping over cameras see none.
        /// </summary>
        public static HRESULT PhGetCameraCount(out int count)
        {
            count = 0;
            return HRESULT.ERR_Ok;
        }

        public static HRESULT PhGetCameraID(uint cameraNumber, out uint serial, StringBuilder name)
        {
            serial = 0;
            return HRESULT.ERR_NoCamera;
        }

        public static HRESULT PhGetCineParams(uint cameraNumber, int cine, ref AcquiParams parameters, IntPtr bitmapHeader) => HRESULT.ERR_NoCamera;

        public static HRESULT PhSetCineParams(uint cameraNumber, int cine, ref AcquiParams parameters) => HRESULT.ERR_NoCamera;

        public static HRESULT PhGetCameraOptions(uint cameraNumber, ref CameraOptions options) => HRESULT.ERR_NoCamera;

        public static HRESULT PhSetCameraOptions(uint cameraNumber, ref CameraOptions options) => HRESULT.ERR_NoCamera;

        public static HRESULT PhGetBitDepths(uint cameraNumber, out uint count, uint[] bitDepths)
        {
            count = 0;
            return HRESULT.ERR_NoCamera;
        }

        public static HRESULT PhGetResolutions(uint cameraNumber, Point[] resolutions, ref uint count, IntPtr candidates, IntPtr defaults)
        {
            count = 0;
            return HRESULT.ERR_NoCamera;
        }

        /// <summary>
        /// Always 0 here, where the real call gives the camera's number of cines; as a plain count
        /// it carries no error code.
        /// </summary>
        public static uint PhMaxCineCnt(uint cameraNumber) => 0;

        public static HRESULT PhGetCineStatus(uint cameraNumber, Cinestatus[] status) => HRESULT.ERR_NoCamera;

        public static HRESULT PhRecordCine(uint cameraNumber) => HRESULT.ERR_NoCamera;

        public static HRESULT PhRecordSpecificCine(uint cameraNumber, int cine) => HRESULT.ERR_NoCamera;

        public static HRESULT PhDeleteCine(uint cameraNumber, int cine) => HRESULT.ERR_NoCamera;

        public static HRESULT PhSendSoftwareTrigger(uint cameraNumber) => HRESULT.ERR_NoCamera;
    }

    public static class PhFile
    {
        public static HRESULT PhGetCineLive(int cameraNumber, ref IntPtr cineHandle) => HRESULT.ERR_NoCamera;

        public static HRESULT PhNewCineFromCamera(int cameraNumber, int cine, ref IntPtr cineHandle) => HRESULT.ERR_NoCamera;

        public static HRESULT PhGetCineInfo(IntPtr cineHandle, CineInfo selector, out int value)
        {
            value = 0;
            return HRESULT.ERR_InvalidCine;
        }

        public static HRESULT PhGetCineInfo(IntPtr cineHandle, CineInfo selector, out uint value)
        {
            value = 0;
            return HRESULT.ERR_InvalidCine;
        }

        public static HRESULT PhSetUseCase(IntPtr cineHandle, UseCase useCase) => HRESULT.ERR_InvalidCine;

        public static HRESULT PhDestroyCine(IntPtr cineHandle) => HRESULT.ERR_InvalidCine;

        /// <summary>The image range is the wrapper's own ImRange, which the calling code declares.</summary>
        public static HRESULT PhGetCineImage<TImRange>(IntPtr cineHandle, ref TImRange range, IntPtr buffer, uint bufferSize, ref IH header)
            where TImRange : struct => HRESULT.ERR_InvalidCine;
    }
}
