/*
 * Bit flags for what a camera can do. Each member owns its own bit, so a camera's abilities
 * combine with | and are tested by masking.
 */
using System;

namespace EvraRen.Domain.Cameras {
	[Flags]
	public enum CameraSupportedFeature {
		None = 0,

		/// <summary>
		/// Supports shutter in ms
		/// </summary>
		ShutterMs = 1 << 0,
		GainIso = 1 << 1,
		HighSnr = 1 << 2,
		ConfigurationDialog = 1 << 3,
		AoiPosition = 1 << 4,

		AutoShutter = 1 << 5,
		AutoGain = 1 << 6,
		AutoFunctionAoi = 1 << 7,
		ShownTemperatures = 1 << 8,
		LoadThermalCalibration = 1 << 9,
		Emissivity = 1 << 10,
		AmbientTemperature = 1 << 11,
		Transmittance = 1 << 12,
		AirTemperature = 1 << 13,
		Lights = 1 << 14,
		Humidity = 1 << 15,
		/// <summary>
		/// ObjectDistance takes bit 16, so the seventeen feature bits fit well inside an int.
		/// </summary>
		ObjectDistance = 1 << 16,
	}
}
