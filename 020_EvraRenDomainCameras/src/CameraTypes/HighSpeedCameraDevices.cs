using System.ComponentModel;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Lists HighSpeed cameras that shall be created and used.
    /// </summary>
    public class HighSpeedCameraDevices : CameraDevicesBase
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether AOS deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if AOS deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("aosDevices"),
        LocalizedDescription("aosDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool AosDevices
        {
            // HasFlag tests all the bits of the value, so this reads true only when every AOS bit
            // is set.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.AOS); }
            // Each setter changes only its own brand's bits and leaves the other brands unchanged.
            set { SetFlag(ActiveCameraDeviceBrandType.AOS, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Phantom deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if Phantom deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("phantomDevices"),
        LocalizedDescription("phantomDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool PhantomDevices
        {
            // This is true only when every bit of Phantom is set in Types.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Phantom); }
            set { SetFlag(ActiveCameraDeviceBrandType.Phantom, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Photron deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if Photron deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("photronDevices"),
        LocalizedDescription("photronDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool PhotronDevices
        {
            // This is true only when every bit of Photron is set in Types.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Photron); }
            set { SetFlag(ActiveCameraDeviceBrandType.Photron, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Chronos deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if Chronos deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("chronosDevices"),
        LocalizedDescription("chronosDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool ChronosDevices
        {
            // This is true only when every bit of Chronos is set in Types.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Chronos); }
            set { SetFlag(ActiveCameraDeviceBrandType.Chronos, value); }
        }

        #endregion
    }
}
