/*
 * Names carried by InfraPropertyChanged, one for each thermal property of IInfraCamera.
 */
namespace EvraRen.Domain.Cameras {
	public enum InfraCameraPropertyName {
		SupportedTemperatures,
		ShownTemperatures,
		UsedCalibrationFilePath,
		Emissivity,
		AmbientTemperature,
		Transmittance,
		AtmosphereTemperature,
		Humidity,
		ObjectDistance,
	}
}
