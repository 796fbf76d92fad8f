using System.ComponentModel;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Lists Thermal cameras that shall be created and used.
    /// </summary>
    public class ThermalCameraDevices : CameraDevicesBase
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether FLIR devices are active or not.
        /// </summary>
        /// <value><c>true</c> if FLIR devices are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("flirDevices"),
        LocalizedDescription("flirDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool FlirDevices
        {
            // This reads and writes only the FLIR bits, through the shared SetFlag in the base
            // class.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.FLIR); }
            set { SetFlag(ActiveCameraDeviceBrandType.FLIR, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AtlasFLIR devices are active or not.
        /// </summary>
        /// <value><c>true</c> if AtlasFLIR devices are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("AtlasFLIRDevices"),
        LocalizedDescription("AtlasFLIRDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool AtlasFLIRDevices
        {
            // This reads and writes only the AtlasFLIR bits.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.AtlasFLIR); }
            set { SetFlag(ActiveCameraDeviceBrandType.AtlasFLIR, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether MicroEpsilon devices are active or not.
        /// </summary>
        /// <value><c>true</c> if MicroEpsilon devices are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("microEpsilonDevices"),
        LocalizedDescription("microEpsilonDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool MicroEpsilonDevices
        {
            // This reads and writes only the MicroEpsilon bits.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.MicroEpsilon); }
            set { SetFlag(ActiveCameraDeviceBrandType.MicroEpsilon, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Xenics devices are active or not.
        /// </summary>
        /// <value><c>true</c> if Xenics devices are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("xenicsDevices"),
        LocalizedDescription("xenicsDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool XenicsDevices
        {
            // This reads and writes only the Xenics bits.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Xenics); }
            set { SetFlag(ActiveCameraDeviceBrandType.Xenics, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Infratec devices are active or not.
        /// </summary>
        /// <value><c>true</c> if Infratec devices are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("infratecDevices"),
        LocalizedDescription("infratecDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool InfratecDevices
        {
            // This reads and writes only the Infratec bits. Enabling all of these brands makes
            // AllDevices true only if they add up to exactly All.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Infratec); }
            set { SetFlag(ActiveCameraDeviceBrandType.Infratec, value); }
        }

        #endregion
    }
}
