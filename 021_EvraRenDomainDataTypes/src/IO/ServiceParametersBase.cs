using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Defines the base structure for all I/O services.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(AnalogOutputServiceParameters))] 
    [XmlInclude(typeof(ApiServiceParameters))] 
    [XmlInclude(typeof(ApiAdapterServiceParameters))] 
    [XmlInclude(typeof(ApiMobileServiceParameters))] 
    [XmlInclude(typeof(DoliSerialServiceParameters))] 
    [XmlInclude(typeof(DigitalOutputServiceParameters))]
    [XmlInclude(typeof(RtssNgServiceParameters))] 
    [XmlInclude(typeof(TestingMachineOutputServiceParameters))]
    public abstract class ServiceParametersBase : Utilities.MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Gets a unique identifier of this setting.
        /// Example: COM1 Baud Rate 9600 Parity None Data Bits 8 Stop Bits One
        /// </summary>
        public abstract string UniqueIdentifier { get; }

        /// <summary>
        /// Validates the parameters.
        /// </summary>
        public abstract bool Validate();
        
        /// <summary>
        /// Gets or sets a value indicating whether the output was already running before closing EvraRen.
        /// Should be false when saving the current settings.
        /// </summary>
        [Browsable(false)]
        public bool RanBeforeAppClosing { get; set; }
        
        /// <summary>
        /// Gets or sets the ordinal position of this instance in the IoController.ServiceParametersContainer's list.
        /// This is set when loading settings.
        /// This helps identifying output services that are of the same instance type, for example the services: 'DigitalOutput' 1 and 2.
        /// </summary>
        [Browsable(false)]
        public int ServiceId { get; set; }
    }
}
