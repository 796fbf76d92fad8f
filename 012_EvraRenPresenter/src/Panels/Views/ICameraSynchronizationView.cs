/*
 * View contract for camera synchronization: get or set the sync parameters, set the sync checkbox,
 * enable sync and high-speed controls, and list master cameras with their sync modes.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface ICameraSynchronizationView : IPanelView
{
    CameraSyncParameters CameraSyncParameters { get; set; }

    void SetCameraSyncChecked(bool value);

    void PopulateMasterCameraIdsAndSyncFeatures(DeviceCameraInfo[] masterCameraInfos, CameraSyncMode syncModes);

    void CameraSyncEnabled(bool enabled);

    void HighSpeedEnabled(bool enabled);
}
