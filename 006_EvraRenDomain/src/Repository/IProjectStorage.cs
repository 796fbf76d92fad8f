/*
 * Gives the opened camera set and a way to try adding measured data with an array of counted frame
 * references. Also reinitialises storage; liveTestRunning defaults to false.
 */
namespace EvraRen.Domain.Repository
{
    using DataTypes;
    using Cameras;
    using Utilities;

    public interface IProjectStorage
    {
        IOpenedCameraSet CameraSet { get; }


        void TryAddFrameStorageData(MeasuredData measuredData,
            CountedRef<CameraFrameData>[] cameraFrameData,
            bool batchFinished,
            bool saveOnly);

        void ReInitialize(bool liveTestRunning = false);
    }
}
