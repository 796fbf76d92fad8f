using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Camera Link parameters.
    /// </summary>
    public class CameraLinkParameters : MemberwiseEqualityAndClonableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the configuration (CCF) file that the Sapera frame grabbers load.
        /// </summary>
        public string ConfigFile { get; set; } = string.Empty;
        #endregion
    }
}
