using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Phantom camera parameters.
    /// </summary>
    public class PhantomCameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the settings made on the camera by another program are kept.
        /// </summary>
        [LocalizedDisplayName("preservePhantomExternalSettings"),
        LocalizedDescription("preservePhantomExternalSettingsDesc"),
        TypeConverter(typeof(YesNoBooleanConverter))]
        public bool PreserveExternalSettings { get; set; }
        #endregion
    }
}
