using System;
using System.ComponentModel;
using System.Xml.Serialization;
using InputOutputHelper;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Parameters configuring the RTSS-NG service.
    /// </summary>
    [Serializable]
    public class RtssNgServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="RtssNgServiceParameters"/>
        /// </summary>
        public RtssNgServiceParameters()
        {
            // Created up front so UniqueIdentifier can read it without a null check.
            ComPortParameters = new ComDataParameters();
        }

        /// <summary>
        /// Gets or sets the parameters of the physical serial connection (such as COM1).
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "comPortParameters")]
        [LocalizedDescription(ResourceType.Settings, "comPortParametersDesc")]
        [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
        public ComDataParameters ComPortParameters { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // Identity is the serial port setup only; throws if ComPortParameters was set to
                // null.
                return ComPortParameters.UniqueIdentifier;
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Fails while the port parameters give an empty identifier.
            return UniqueIdentifier != string.Empty;
        }
    }
}
