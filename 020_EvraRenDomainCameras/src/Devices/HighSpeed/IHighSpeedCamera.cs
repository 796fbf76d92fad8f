using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed {
	/// <summary>
	/// Fans a single set of recording commands out to CameraCount high-speed cameras, which share
	/// one frame rate.
	/// </summary>
	public interface IHighSpeedCameraGroup : IDataFlowProvider, IDisposable {
		DecimalValueAndRange Fps { get; set; }
		int CameraCount { get; }
		int MaxSequenceLength { get; }
		bool ShadingSupported { get; }

		void SetShading();
		/// <summary>
		/// preTriggerLength is the part of sequenceLength recorded before the trigger, so it must
		/// not be more than sequenceLength, and sequenceLength not more than MaxSequenceLength.
		/// </summary>
		void ReadyCameraRecording(int sequenceLength, int preTriggerLength);
		void TriggerCameraRecording();
		void CancelCameraRecording();
		/// <summary>
		/// The returned list and the frame references it holds are counted, so the caller must
		/// dispose them to release the frame buffers.
		/// </summary>
		DisposableIList<CountedRef<CameraFrameData>> RetrieveHsFrames(IReadOnlyList<int> frameNumbers);
		/// <summary>
		/// cameraIndex runs from 0 to CameraCount - 1.
		/// </summary>
		CountedRef<CameraFrameData> RetrieveHsFrame(int frameNumber, int cameraIndex);

		event EventHandler FpsChanged;
		event EventHandler<FramesExposedEventArgs> FramesExposed;
	}

	/// <summary>
	/// A single high-speed camera; the recording order is ReadyCameraRecording, then
	/// TriggerCameraRecording, or CancelCameraRecording to abort.
	/// </summary>
	public interface IHighSpeedCamera {
		DecimalValueAndRange Fps { get; set; }

		int MaxSequenceLength { get; }
		bool ShadingSupported { get; }
		void SetShading();
		void ReadyCameraRecording(int sequenceLength, int preTriggerLength);

		/// <summary>
		/// Prerequisite to trigger recording is that ReadyCameraRecording(...) has been called
		/// </summary>
		void TriggerCameraRecording();
		void CancelCameraRecording();
		CountedRef<CameraFrameData> RetrieveHsFrame(int frameNum);

		/// <summary>
		/// To improve time accuracy, include this interface as a member in another class(e.g. IHighspeedCameraGroup) and expose this event in that class
		/// </summary>
		event EventHandler<FramesExposedEventArgs> FramesExposed;
	}
}
