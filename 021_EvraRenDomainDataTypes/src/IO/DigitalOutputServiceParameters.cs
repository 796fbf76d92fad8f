using System;
using System.ComponentModel;
using System.Xml.Serialization;
using InputOutputHelper;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Configuration parameters of the digital output service.
    /// </summary>
    [Serializable]
    public class DigitalOutputServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DigitalOutputServiceParameters"/>.
        /// </summary>
        public DigitalOutputServiceParameters()
        {
            // Starts on a COM port, though any DigitalConnectionParameters subtype can be
            // assigned.
            ConnectionParameters = new ComDataParameters();
            OutputFormat = new OutputFormatParameters();
        }

        /// <summary>
        /// Gets or sets the parameters of the physical COM port connection.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "connectionParams")]
        [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
        public DigitalConnectionParameters ConnectionParameters { get; set; }

        /// <summary>
        /// Gets or sets the output format configuration for the data output.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "outputFormat")]
        [LocalizedDescription(ResourceType.Settings, "outputFormatDesc")]
        [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
        public OutputFormatParameters OutputFormat { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // Identity is the connection alone; the output format does not take part, so two
                // services on one port share it.
                return ConnectionParameters.UniqueIdentifier;
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Fails while the connection gives an empty identifier; null passes.
            return UniqueIdentifier != string.Empty;
        }
    }
}
