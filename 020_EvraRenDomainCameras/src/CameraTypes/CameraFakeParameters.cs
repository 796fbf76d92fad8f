using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Parameters of the fake cameras (<see cref="ActiveCameraDeviceBrandType.RegularFake"/>,
    /// <see cref="ActiveCameraDeviceBrandType.HighspeedFake"/>), which replay folders of grey images.
    /// </summary>
    public class CameraFakeParameters : MemberwiseEqualityAndClonableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the image folders, one fake camera each; the fakes run synchronized, so every folder must hold as many images.
        /// </summary>
        public string[] ImageDirectories { get; set; } = new string[0];

        /// <summary>
        /// Gets or sets the extension (without the dot) of the images that are replayed.
        /// </summary>
        public string ImageExtension { get; set; } = "png";

        /// <summary>
        /// Gets or sets the frame rate at which the images are replayed.
        /// </summary>
        public double Fps { get; set; } = 10;
        #endregion
    }
}
