using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Some special parameters mainly for Thermal cameras, that do not belong to the <see cref="DeviceCameraInfo"/> class.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Cameras")]
    public class ThermalCameraInfo
    {
        /// <summary>
        /// Gets or sets the mapped temperature range.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public RangeD MappedTemperatureRange { get; set; }

        /// <summary>
        /// Gets or sets the shown temperatures. If empty, default one will be used.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public RangeD ShownTemperatures { get; set; }


        /// <summary>
        /// Gets or sets the calibration file path to be used with the camera. If empty, default one will be used.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string CalibrationFilePath { get; set; }

        /// <summary>
        /// Gets or sets emissivity. 0.0 ... 1.0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Emissivity { get; set; }

        /// <summary>
        /// Gets or sets ambient temperature (Celsius).
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? AmbientTemperature { get; set; }

        /// <summary>
        /// Gets or sets transmittance. 0.0 ... 1.0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Transmittance { get; set; }

        /// <summary>
        /// Gets or sets atmosphere temperature (Celsius).
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? AtmosphereTemperature { get; set; }

        /// <summary>
        /// Gets or sets humidity (0.0 ... 1.0) of Relative humidity (0% ... 100%)/100.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Humidity { get; set; }

        /// <summary>
        /// Gets or sets distance (in meter).
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? ObjectDistance { get; set; }
    }
}
