using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// DirectShow camera parameters.
    /// </summary>
    public class DirectShowCameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowCameraParameters"/> class.
        /// </summary>
        public DirectShowCameraParameters()
        {
            // By default the maximum resolution is used; the 640 x 480 values only matter once
            // UseMaxResolution is turned off.
            UseMaxResolution = true;
            DefaultWidth = 640;
            DefaultHeight = 480;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Gets or sets a value indicating whether Max available resolution should be used.
        /// If set to <see langword="false"/> <see cref="DefaultWidth"/> x <see cref="DefaultHeight"/> resolution will be used.
        /// </summary>
        [LocalizedDisplayName("useMaxResolution"),
        LocalizedDescription("useMaxResolutionDesc"),
        TypeConverter(typeof(YesNoBooleanConverter))]
        public bool UseMaxResolution { get; set; }

        /// <summary>
        /// Gets or sets the default width.
        /// </summary>
        /// <value>The default width.</value>
        [LocalizedDisplayName("defaultWidth"),
        LocalizedDescription("defaultWidthDesc")]
        public int DefaultWidth { get; set; }

        /// <summary>
        /// Gets or sets the default height.
        /// </summary>
        /// <value>The default height.</value>
        [LocalizedDisplayName("defaultHeight"),
        LocalizedDescription("defaultHeightDesc")]
        public int DefaultHeight { get; set; }
        #endregion
    }
}
