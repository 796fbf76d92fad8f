/*
 * Settings-level camera contract, extended by the area, multi-camera and thermal interfaces.
 * Numeric settings travel as DecimalValueAndRange or DecimalValueAndRangeItems, so a reader gets
 * the limits along with the value. Two CameraSupportedFeature masks tell which settings apply
 * while the camera is open and while it is running.
 */
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using System;

namespace EvraRen.Domain.Cameras {
	public interface IPropertyCamera : ITypeSafePropertyChanged<LiveCameraPropertyName>, IDataFlowProvider {
		event EventHandler StartingOrStopping;

		DeviceCameraInfo DeviceCameraInfo { get; }
		CameraSupportedFeature SupportedFeaturesWhenOpen { get; }
		CameraSupportedFeature SupportedFeaturesWhenRunning { get; }
		bool IsRunning { get; }

		DecimalValueAndRange ShutterMs { get; set; }
		DecimalValueAndRange GainIso { get; set; }
		DecimalValueAndRange Fps { get; set; }
		DecimalValueAndRangeItems HighSnr { get; set; }
		bool AutoShutterEnabled { get; set; }
		bool AutoGainEnabled { get; set; }
		bool LightsEnabled { get; set; }

		void ShowConfigDialog();
	}
}
