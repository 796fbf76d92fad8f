/*
 * Holds the local and remote TCP port numbers for the API adapter service and reports the pair as
 * a single identifier string.
 */
using InputOutputHelper;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// This class holds the values for communicating with other application using TCP.
    /// </summary>
    [System.Serializable]
    public class ApiAdapterServiceParameters : ServiceParametersBase
    {
        /// <summary>
        /// These are the defaults the constructor assigns, and as public constants they can be read
        /// without an instance.
        /// </summary>
        public const int DefaultLocalPort = 5854;
        public const int DefaultRemotePort = 1595;

        public ApiAdapterServiceParameters()
        {
            LocalPortNumber = DefaultLocalPort;
            RemotePortNumber = DefaultRemotePort;
        }

        #region parameters

        /// <summary>
        /// Port number
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "tcpPortNumberLocal")]
        [LocalizedDescription(ResourceType.Settings, "tcpPortNumberLocalDesc")]
        public int LocalPortNumber { get; set; }

        /// <summary>
        /// Port number
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "tcpPortNumberRemote")]
        [LocalizedDescription(ResourceType.Settings, "tcpPortNumberRemoteDesc")]
        public int RemotePortNumber { get; set; }

        #endregion

        #region implementation

        /// <summary>
        /// Hidden from property grids; the string is the local port, a comma and space, then the
        /// remote port, so the defaults give "5854, 1595" and two parameter sets with the same pair
        /// of ports yield the same identifier.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string UniqueIdentifier
        {
            get
            {
                return LocalPortNumber.ToString() + ", " + RemotePortNumber.ToString();
            }
        }

        #endregion

        #region IVerifiable Members

        public override bool Validate()
        {
            return true;
        }

        #endregion
    }
}
