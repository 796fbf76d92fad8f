using System;
using System.ComponentModel;
using System.Xml.Serialization;
using InputOutputHelper;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Parameters of the analog output service.
    /// </summary>
    [Serializable]
    public class AnalogOutputServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="AnalogOutputServiceParameters"/>.
        /// </summary>
        public AnalogOutputServiceParameters()
        {
            // The DigiGauge port parameters are created even when another device is chosen, so
            // UniqueIdentifier and Validate can read them without a null check.
            AnalogOutputDevice = AnalogOutputDevice.NonSpecified;
            DeviceNumber = 0;
            DigiGaugeConnectionParams = new ComDataParameters();
            // Default buffer of 100 ms of DigiGauge values.
            DigiGaugeBufferSizeMs = 100U;
        }

        /// <summary>
        /// Gets or sets the analog output device.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "analogOutputDevice")]
        [LocalizedDescription(ResourceType.Settings, "analogOutputDeviceDesc")]
        public AnalogOutputDevice AnalogOutputDevice { get; set; }
        
        /// <summary>
        /// Gets or sets the number of the physical device.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "analogDeviceNumber")]
        [LocalizedDescription(ResourceType.Settings, "analogDeviceNumberDesc")]
        public int DeviceNumber { get; set; }

        /// <summary>
        /// Gets or sets the COM port parameters, if the analog output device is set to <see cref="AnalogOutputDevice.DigiGauge"/>.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "digiGaugeConnectionParams")]
        [LocalizedDescription(ResourceType.Settings, "digiGaugeConnectionParamsDesc")]
        [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
        public ComDataParameters DigiGaugeConnectionParams { get; set; }
        
        /// <summary>
        /// Gets or sets the buffer size of the DigiGauge values.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "digiGaugeBufferSize")]
        [LocalizedDescription(ResourceType.Settings, "digiGaugeBufferSizeDesc")]
        public uint DigiGaugeBufferSizeMs { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // The identifier starts with the device's description text, so two devices of
                // different type never share it even with the same number.
                string deviceType = AnalogOutputDevice.GetDescription();
                // Only DigiGauge is told apart by its COM port; every other device is told apart
                // by DeviceNumber, for example "<description> 0" for the default.
                string deviceSpecific = AnalogOutputDevice == AnalogOutputDevice.DigiGauge
                    ? DigiGaugeConnectionParams.UniqueIdentifier
                    : DeviceNumber.ToString();

                return deviceType + " " + deviceSpecific;
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Devices other than DigiGauge always pass; a DigiGauge needs a non-empty port
            // identifier.
            return AnalogOutputDevice != AnalogOutputDevice.DigiGauge ||
                   DigiGaugeConnectionParams.UniqueIdentifier != string.Empty;
        }
    }
}
