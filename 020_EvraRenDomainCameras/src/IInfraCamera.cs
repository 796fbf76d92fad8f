/*
 * Thermal camera contract. On top of the property camera members, it exposes temperature ranges,
 * radiometric correction values and a calibration file loader. Changes to these are raised through
 * InfraPropertyChanged, tagged with an InfraCameraPropertyName.
 */
using EvraRen.Utilities;
using System;

namespace EvraRen.Domain.Cameras {
	public interface IInfraCamera : IPropertyCamera, ITypeSafePropertyChanged<LiveCameraPropertyName>, IDataFlowProvider {
		event EventHandler<InfraCameraPropertyName> InfraPropertyChanged;

		RangeD SupportedTemperatures { get; }
		RangeD ShownTemperatures { get; set; }
		string UsedCalibrationFilePath { get; }

		double Emissivity { get; set; }
		double Transmittance { get; set; }
		double AmbientTemperature { get; set; }
		double AtmosphereTemperature { get; set; }
		double Humidity { get; set; }
		double ObjectDistance { get; set; }

		void LoadCalibration(string path);
	}
}
