using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Ethernet low level parameters.
    /// </summary>
    public class EthernetCameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetCameraParameters"/> class.
        /// </summary>
        public EthernetCameraParameters()
        {
            // 1500 bytes is the standard Ethernet payload size, used here as the starting packet
            // size.
            NetworkPacketSizeMTU = 1500;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Gets or sets Network packet size MTU.
        /// </summary>
        [LocalizedDisplayName("networkPacketSizeMTU"),
        LocalizedDescription("networkPacketSizeMTUDesc")]
        public uint NetworkPacketSizeMTU { get; set; }
        #endregion
    }
}
