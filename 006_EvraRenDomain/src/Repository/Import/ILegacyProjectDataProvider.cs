/*
 * Extends the timestamp provider with timestamp and sensor data counts, a preferred source camera
 * index, and optional sensor and sync box data per frame.
 */
namespace EvraRen.Domain.Repository.Import
{
    using Cameras;
    using DataTypes;
    using Testers;

    public interface ILegacyProjectDataProvider : ITimestampProvider
    {
        int TimestampCount { get; }

        int SensorDataCount { get; }

        void SetPreferredSourceCameraIndex(int value);

        SensorData? GetTestingMachineSensorData(int frameIndex);

        SyncBoxData? GetSyncBoxData(int frameIndex);
    }
}
