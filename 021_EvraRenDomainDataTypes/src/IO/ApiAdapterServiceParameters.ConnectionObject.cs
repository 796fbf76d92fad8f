using System;
using System.ComponentModel;
using System.Xml.Serialization;
using InputOutputHelper;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Configuration parameters of EvraRen's adapted API.
    /// </summary>
    [Serializable]
    public class ApiAdapterServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ApiAdapterServiceParameters"/>.
        /// </summary>
        public ApiAdapterServiceParameters()
        {
            // The declared type is the abstract DigitalConnectionParameters, so another connection
            // kind can replace the IP default.
            ConnectionParameters = new InternetProtocolParameters();
        }

        /// <summary>
        /// Gets or sets the parameters of the physical connection to the remote client.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "connectionParams")]
        [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
        public DigitalConnectionParameters ConnectionParameters { get; set; }

        [Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // Throws NullReferenceException if ConnectionParameters was set to null.
                return ConnectionParameters.UniqueIdentifier;
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Only an empty identifier fails; null passes this comparison.
            return UniqueIdentifier != string.Empty;
        }
    }
}
