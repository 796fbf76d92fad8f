using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Camera display parameters.
    /// </summary>
    public class CameraDisplayParameters : MemberwiseEqualityAndClonableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the frame rate that a regular camera starts with.
        /// </summary>
        [LocalizedDisplayName("cameraDefaultFPS"),
        LocalizedDescription("cameraDefaultFPSDesc")]
        public decimal DefaultCameraFPS { get; set; } = 10m;
        #endregion
    }
}
