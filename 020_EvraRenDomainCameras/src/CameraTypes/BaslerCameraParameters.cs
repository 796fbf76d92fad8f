using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Basler camera parameters.
    /// </summary>
    public class BaslerCameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the camera drives the lights through its lights line.
        /// </summary>
        [LocalizedDisplayName("allowLightControl"),
        LocalizedDescription("allowLightControlDesc"),
        TypeConverter(typeof(YesNoBooleanConverter))]
        public bool AllowLightControl { get; set; }
        #endregion
    }
}
