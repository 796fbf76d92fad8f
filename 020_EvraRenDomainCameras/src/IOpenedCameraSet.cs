/*
 * Handle to a set of opened cameras. It starts and stops them together and exposes the multi-frame
 * source, the synced cameras and the property cameras. It also reports per-group data-flow
 * estimates and validates grouped camera parameters. Dispose releases the whole set.
 */
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using System;
using System.Collections.Generic;

namespace EvraRen.Domain.Cameras {
	public interface IOpenedCameraSet : IDisposable {
		bool IsRunning { get; }
		double RealFps { get; }
		int HighSpeedCameraCount { get; }

		IMultiFrameSource MultiCamera { get; }
		SyncedCameraSet SyncedCameras { get; }
		IReadOnlyList<IPropertyCameras> PropertyCameras { get; }

		event EventHandler StopAllDueToCameraDisconnectionHandler;

		void StartAll();
		void StopAll();
		void ToggleAllLights(bool lightsEnabled);
		IHighSpeedCameraGroup GetHighSpeedCameras();
		IReadOnlyList<CameraDataFlowInfo> GetTotalEstimatedDataFlowInfos();
		void SetComputerTimestampCorrectionEnabled(bool value);
		void ValidateCameraParameters(DeviceCameraInfo[][] groups);
	}
}
