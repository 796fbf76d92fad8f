using System;

using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Panels
{
	/// <summary>
	/// Titles each camera window, marking the reference camera in stereo scenes and the master
	/// camera under master/slave sync.
	/// </summary>
	public class MasterCameraPresenter : SceneProjectPresenterBase<ICameraView>
	{
		protected MasterCameraPresenter(EvraRenApplicationUiServices appServices, ICameraView[] views) : base(appServices, views)
		{
		}

		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();

			// Subscribes only when the scene has cameras; titles are still set for every view
			// either way.
			if (SceneCameraOrNull != null)
			{
				ProjectStorage.CameraSet.SyncedCameras.SyncStateChanged += SyncedCameras_SyncStateChanged;
			}

			foreach (ICameraView view in Views)
				SetWindowTitle(view);
		}

		protected override void OnWindowClose()
		{
			if (SceneCameraOrNull != null)
			{
				ProjectStorage.CameraSet.SyncedCameras.SyncStateChanged -= SyncedCameras_SyncStateChanged;
			}

			base.OnWindowClose();
		}

		private void SyncedCameras_SyncStateChanged(object sender, EventArgs e)
		{
			foreach (ICameraView view in Views)
				SetWindowTitle(view);
		}

		private void SetWindowTitle(ICameraView view)
		{
			var prefix = string.Empty;
			var camIndex = view.Id.CamStorageIndex;
			// In a stereo scene, storage index 0 is the reference camera.
			if (SceneStorage is StereoSceneStorage && camIndex == 0)
				prefix += $"{PresenterStrings.cameraReferencePrefix} ";

			// Master is marked only while master/slave sync is active and this camera's
			// id matches the sync master id; otherwise the generic camera label is used.
			if (ProjectStorage.CameraSet != null &&
			    ProjectStorage.CameraSet.SyncedCameras.IsSyncActive &&
			    ProjectStorage.CameraSet.SyncedCameras.CurrentSyncParameters.Mode == CameraSyncMode.MasterSlave &&
			    SceneCameraOrNull.Cameras[camIndex].DeviceCameraInfo.CameraId == ProjectStorage.CameraSet.SyncedCameras.CurrentSyncParameters.MasterCameraId)
				prefix += PresenterStrings.masterCameraTitle;
			else
				prefix += PresenterStrings.cameraStr;
			// Mono scenes have one camera, so no index is appended; for example a stereo index 0
			// becomes the reference prefix, the camera label, then "0".
			if (view.Id.SceneType != SceneGroupConfigType.Mono)
				prefix = $"{prefix} {camIndex.ToString()}";
			view.Text = prefix;
		}
	}
}
