using System;
using System.ComponentModel;
using System.Xml.Serialization;
using InputOutputHelper;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Configuration parameters of EvraRen's API.
    /// </summary>
    [Serializable]
    public class ApiServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ApiServiceParameters"/>.
        /// </summary>
        public ApiServiceParameters()
        {
            // The declared type is the abstract DigitalConnectionParameters, so a different
            // connection kind can be assigned later; IP is only the starting choice.
            ConnectionParameters = new InternetProtocolParameters();
            OutputFormat = new OutputFormatParameters();
        }

        /// <summary>
        /// Gets or sets the parameters of the physical connection to the remote client.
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

        /// <summary>
        /// Gets or sets a value indicating whether the data shall be marked as invalid, if the data value is generated in
        /// REFERENCE configuration mode.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "getReferenceDataAsInvalid")]
        [LocalizedDescription(ResourceType.Settings, "getReferenceDataAsInvalidDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool GetReferenceDataAsInvalid { get; set; }
        
        /// <inheritdoc />
        [Browsable(false)]
        public override string UniqueIdentifier
        {
            // Throws NullReferenceException if ConnectionParameters was set to null, since nothing
            // guards it here.
            get
            {
                return ConnectionParameters.UniqueIdentifier;
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Compared against the empty string only, so a null identifier from the connection
            // still counts as valid.
            return UniqueIdentifier != string.Empty;
        }
    }
}
