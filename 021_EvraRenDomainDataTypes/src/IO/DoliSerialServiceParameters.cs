using System;
using System.ComponentModel;
using System.Xml.Serialization;
using InputOutputHelper;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Parameters configuring the Zwick DOLI Serial output service.
    /// </summary>
    [Serializable]
    public class DoliSerialServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DoliSerialServiceParameters"/>.
        /// </summary>
        public DoliSerialServiceParameters()
        {
            // Default factor 100 for this protocol's float values.
            FloatFactor = 100;
            ComPortParameters = new ComDataParameters();
        }

        /// <summary>
        /// Gets or sets the float factor.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "doliFloatFactor")]
        [LocalizedDescription(ResourceType.Settings, "doliFloatFactorDesc")]
        public int FloatFactor{ get; set; }

        /// <summary>
        /// Gets or sets the parameters of the physical serial connection (such as COM1).
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "comPortParameters")]
        [LocalizedDescription(ResourceType.Settings, "comPortParametersDesc")]
        [System.ComponentModel.TypeConverter(typeof (ExpandableObjectConverter))]
        public ComDataParameters ComPortParameters { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // Identity is the serial port setup alone, so two DOLI services on the same port
                // share an identifier.
                return ComPortParameters.UniqueIdentifier;
            }
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Fails validation while the COM port parameters give an empty identifier.
            return UniqueIdentifier != string.Empty;
        }
    }
}
