/*
 * Contract for stored camera frames. It gives counts, reference-counted frame data and measured
 * data per frame, file paths and camera info. It also copies image files and has a save buffer
 * whose emptiness can be checked or awaited. Saving failures and saving progress arrive through
 * events.
 */
namespace EvraRen.Domain.Repository 
{
    using System;
    using System.Collections.Generic;
    using Cameras;
    using Cameras.CameraTypes;
    using DataTypes;
    using Utilities;

    public interface IFrameStorage
    {
        int NumberOfCameras { get; }

        int Count { get; }

        int BatchCount { get; }

        bool IsEmpty { get; }

        bool IsBufferEmpty { get; }

        event EventHandler<FailedEventArgs> FramesSavingFailedAsync;

        event EventHandler<IdentifiedProgressEventArgs> SavingProgressChanged;

        /// <summary>
        /// Both overloads return a disposable list of counted frame references, which the caller
        /// owns and should dispose.
        /// </summary>
        DisposableIList<CountedRef<CameraFrameData>> GetFrameData(int frameIndex);

        DisposableIList<CountedRef<CameraFrameData>> GetFrameData(int frameIndex, int sceneIndex);

        MeasuredData GetMeasuredData(int index);

        IReadOnlyList<string> GetFullFramePaths(int index);

        IReadOnlyList<IReadOnlyList<string>> GetAllFullFramePaths();

        bool CameraFrameFilesExist(int index);

        IReadOnlyList<int> GetCameraFrameIndices(int sceneStorageId);

        int[] GetRefCameraIndices();

        int GetNumberOfDroppedFrames();

        DeviceCameraInfo GetCameraInfo(int sceneIndex, int cameraIndex);

        void CopyImageFilesIntoProjectDir(IReadOnlyList<IReadOnlyList<string>> imagePaths);

        void CopyImageFilesIntoRemoteDir(string remoteDirPath, string futureProjectDirPath, string conversionExtension);

        void ClearAllBatchIds();

        void WaitForBufferToEmpty();
    }
}
