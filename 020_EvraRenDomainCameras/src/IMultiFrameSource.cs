/*
 * Combined source for several cameras. NewFrame delivers multi-frame event data, and Reset and
 * Dispose manage its lifetime.
 */
using EvraRen.Domain.Cameras.CameraTypes;
using System;

namespace EvraRen.Domain.Cameras {
	public interface IMultiFrameSource : IDisposable {
		int CameraCount { get; }
		int HighSpeedCameraCount { get; }
		event EventHandler<CameraMultiFrameEventArgs> NewFrame;

		DeviceCameraInfo[] GetMasterApplicableCameraInfos(int[] refCameraIds);
		void Reset();
	}
}
