using InputOutputHelper;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// This class holds the values for communicating with EvraRen Mobile API over TCP.
    /// </summary>
    [System.Serializable]
    public class ApiMobileServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// Binds the API listener on all local interfaces by default.
        /// </summary>
        public const string DefaultAPIServer = "0.0.0.0";
        public const int DefaultAPIPort = 1599;
        public const int DefaultStreamPort = 1600;
        public const int DefaultFpsLimit = 15;

        /// <summary>
        /// Connection parameters are created here, so UniqueIdentifier and Validate can read them
        /// without a null check after construction.
        /// </summary>
        public ApiMobileServiceParameters()
        {
            ConnectionParameters = new InternetProtocolParameters()
            {
                PortNumber = DefaultAPIPort,
                ServerAddress = DefaultAPIServer,
            };
            // The stream runs on its own port, one above the default API port (1599 and 1600).
            StreamPortNumber = DefaultStreamPort;
            FpsLimit = DefaultFpsLimit;
        }

        #region parameters

        /// <summary>
        /// Connection parameters, where the port number is Meant for mobile api.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.Settings, "connectionParams")]
        public DigitalConnectionParameters ConnectionParameters { get; set; }

        /// <summary>
        /// Port number for where the stream is run and control commands are received on.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "tcpPortNumberStream")]
        [LocalizedDescription(ResourceType.Settings, "tcpPortNumberStreamDesc")]
        public int StreamPortNumber { get; set; }

        /// <summary>
        /// Desired FrameRate
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "maxFpsForStream")]
        [LocalizedDescription(ResourceType.Settings, "maxFpsForStreamDesc")]
        public int FpsLimit { get; set; }

        #endregion

        #region implementation

        [System.ComponentModel.Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                // Identity comes from the connection alone, so two services with the same
                // connection share an identifier even if stream port or frame limit differ.
                return ConnectionParameters.UniqueIdentifier;
            }
        }

        /// <summary>
        /// For simple cloning...
        /// </summary>
        /// <returns></returns>
        public ApiServiceParameters ToApiServiceParameters()
        {
            // The connection object is shared, not copied, so changing it through either instance
            // affects both; stream port and frame limit are not carried over.
            return new ApiServiceParameters()
            {
                ConnectionParameters = ConnectionParameters,
                OutputFormat = new OutputFormatParameters(),
                GetReferenceDataAsInvalid = false,
                ServiceId = ServiceId,
                RanBeforeAppClosing = RanBeforeAppClosing
            };
        }

        #endregion

        #region IVerifiable Members

        public override bool Validate()
        {
            // Valid only when the connection yields a non-empty identifier.
            return UniqueIdentifier != string.Empty;
        }

        #endregion
    }
}
