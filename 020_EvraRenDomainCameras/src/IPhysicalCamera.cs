/*
 * Internal single-device contract: open and close the camera, then request start or stop. Frames
 * arrive through NewFrame, and CameraDisconnected reports loss of the device.
 */
using System;

namespace EvraRen.Domain.Cameras {
	internal interface IPhysicalCamera : IPropertyCameraWithAoi {
		bool ContinueCameraRequests { get; }
		bool IsConnected { get; }
		bool IsOpen { get; }
		bool IsRunning { get; }

		event EventHandler<CameraSingleFrameEventArgs> NewFrame;
		event EventHandler CameraDisconnected;

		void SetComputerTimestampCorrectionEnabled(bool enabled);

		void OpenCamera();
		void CloseCamera();

		void RequestStart();
		void RequestStop();
	}
}
