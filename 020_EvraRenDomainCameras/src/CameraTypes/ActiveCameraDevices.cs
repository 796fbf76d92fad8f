/*
 * Groups the regular, high-speed and thermal device lists into one settings object that a property
 * grid shows as three expandable nodes, and answers questions about all of them together. Types
 * ORs the brand flags that each list reports. IsAnyCameraDeviceEnabled checks that union against
 * None. DisableAllCameras forwards to each list in turn.
 */
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Lists the camera devices that shall be created and used: regular, high-speed and thermal ones.
    /// </summary>
    public class ActiveCameraDevices : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Every list is created here because Types and both methods read all three lists, so a
        /// fresh object can be queried before any list has been assigned.
        /// </summary>
        public ActiveCameraDevices()
        {
            RegularCameras = new RegularCameraDevices();
            HighSpeedCameras = new HighSpeedCameraDevices();
            ThermalCameras = new ThermalCameraDevices();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// ExpandableObjectConverter lets the grid open the nested list and edit its own properties
        /// in place.
        /// </summary>
        [LocalizedDisplayName("regularCameras"),
        LocalizedDescription("regularCamerasDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public RegularCameraDevices RegularCameras { get; set; }

        [LocalizedDisplayName("highSpeedCameras"),
        LocalizedDescription("highSpeedCamerasDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public HighSpeedCameraDevices HighSpeedCameras { get; set; }

        [LocalizedDisplayName("thermalCameras"),
        LocalizedDescription("thermalCamerasDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public ThermalCameraDevices ThermalCameras { get; set; }

        /// <summary>
        /// Gets the brands that are active in any of the lists.
        /// </summary>
        [Browsable(false)]
        public ActiveCameraDeviceBrandType Types => RegularCameras.Types | HighSpeedCameras.Types | ThermalCameras.Types;
        #endregion

        #region Public Methods

        /// <summary>
        /// Each list clears its own cameras, after which Types is expected to report no brands.
        /// </summary>
        public void DisableAllCameras()
        {
            RegularCameras.DisableAllCameras();
            HighSpeedCameras.DisableAllCameras();
            ThermalCameras.DisableAllCameras();
        }

        /// <summary>
        /// True as soon as any list sets any brand bit; for example, one enabled thermal brand
        /// alone makes the union non-zero.
        /// </summary>
        public bool IsAnyCameraDeviceEnabled()
        {
            return Types != ActiveCameraDeviceBrandType.None;
        }
        #endregion
    }
}
