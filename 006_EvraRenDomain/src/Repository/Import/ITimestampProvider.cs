/*
 * Returns the camera frame info for a frame index.
 */
namespace EvraRen.Domain.Repository.Import
{
    using EvraRen.Domain.Cameras;

    public interface ITimestampProvider
    {
        CameraFrameInfo GetCameraFrameInfo(int frameIndex);
    }
}
