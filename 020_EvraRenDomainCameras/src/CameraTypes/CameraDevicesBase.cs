using System;
using Newtonsoft.Json;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Base for all camera devices lists.
    /// </summary>
    public abstract class CameraDevicesBase : MemberwiseEqualityAndClonableObject
    {
        #region Construction / Destruction

        /// <summary>
        /// Prevent from instantiation.
        /// </summary>
        internal CameraDevicesBase()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets flag.
        /// </summary>
        /// <param name="type">Type of the device.</param>
        /// <param name="enable">If <c>true</c> device is active, otherwise inactive.</param>
        protected void SetFlag(ActiveCameraDeviceBrandType type, bool enable)
        {
            // Both branches touch only the bits of type, so other brands' flags are kept; a
            // combined value turns every flag it holds on or off together.
            if (enable)
            {
                Types |= type;
            }
            else
            {
                Types &= ~type;
            }
        }

        /// <summary>
        /// Deactivates every device type of this list.
        /// </summary>
        public void DisableAllCameras()
        {
            Types = ActiveCameraDeviceBrandType.None;
        }
        #endregion

        #region Public Properties
        [JsonIgnore]
        [LocalizedDisplayName("allDevices")]
        public bool AllDevices
        {
            // Subtracting the enum values compares them exactly, so this is true only when Types
            // equals All and no subset will do.
            get { return (Math.Abs(ActiveCameraDeviceBrandType.All - Types) < 1e-3); }
            set
            {
                // Setting false is ignored, because clearing every brand is not the same thing as
                // leaving the list as it was.
                if (value)
                {
                    Types = (ActiveCameraDeviceBrandType.All);
                }
            }
        }


        /// <summary>
        /// Gets or sets flags that indicate the activated device types.
        /// </summary>
        public ActiveCameraDeviceBrandType Types { get; set; }
        #endregion
    }
}
