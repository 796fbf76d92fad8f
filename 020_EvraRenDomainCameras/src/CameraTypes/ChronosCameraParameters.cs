using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Chronos camera parameters.
    /// </summary>
    public class ChronosCameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the IP addresses (separated by ";") at which the cameras are looked for. Empty means none.
        /// </summary>
        [LocalizedDisplayName("chronosIpAddresses"),
        LocalizedDescription("chronosIpAddressesDesc")]
        public string ChronosIpAddresses { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the SMB folder into which the cameras save their videos.
        /// </summary>
        [LocalizedDisplayName("ChronosSmbFolderPath"),
        LocalizedDescription("ChronosSmbFolderPathDesc")]
        public string ChronosSmbFolderPath { get; set; } = string.Empty;
        #endregion
    }
}
