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

        /// <summary>
        /// Gets or sets the unit in which the camera panel shows the shutter time.
        /// </summary>
        [LocalizedDisplayName("shutterDisplayUnit"),
        LocalizedDescription("shutterDisplayUnitDesc")]
        public CameraShutterDisplayUnit ShutterDisplayUnit { get; set; }
        #endregion
    }
}
