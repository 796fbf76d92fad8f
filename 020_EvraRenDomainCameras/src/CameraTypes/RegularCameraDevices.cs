using System.ComponentModel;
using System.Linq;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Lists regular camera that shall be created and used. Used for download and register values from/to preset files.
    /// </summary>
    public class RegularCameraDevices : CameraDevicesBase
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RegularCameraDevices"/> class.
        /// </summary>
        public RegularCameraDevices()
        {
            // The CameraLink group is created here so that the property grid and preset loading
            // find it non-null.
            CameraLinkParameters = new CameraLinkParameters();
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether Basler deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if Basler deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("baslerDevices"),
        LocalizedDescription("baslerDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool BaslerDevices
        {
            // Each flag property reads and writes one bit of Types; the value is true only when
            // every bit of the brand is set.
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Basler); }
            set { SetFlag(ActiveCameraDeviceBrandType.Basler, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IDS deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if IDS deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("idsDevices"),
        LocalizedDescription("idsDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool IdsDevices
        {
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.IDS); }
            // Turning one brand off never changes the others, because SetFlag masks only the given
            // type.
            set { SetFlag(ActiveCameraDeviceBrandType.IDS, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether PointGreySpinnaker deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if PointGreySpinnaker deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("pointGreySpinnakerDevices"),
        LocalizedDescription("pointGreySpinnakerDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool PointGreySpinnakerDevices
        {
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.PointGreySpinnaker); }
            // This reads and writes only the PointGreySpinnaker bits.
            set { SetFlag(ActiveCameraDeviceBrandType.PointGreySpinnaker, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Sapera deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if Sapera deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("saperaDevices"),
        LocalizedDescription("saperaDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool SaperaDevices
        {
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Sapera); }
            // This reads and writes only the Sapera bits.
            set { SetFlag(ActiveCameraDeviceBrandType.Sapera, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether XIMEA deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if XIMEA deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("ximeaDevices"),
        LocalizedDescription("ximeaDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool XimeaDevices
        {
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.Ximea); }
            // This reads and writes only the Ximea bits.
            set { SetFlag(ActiveCameraDeviceBrandType.Ximea, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether DirectShow deviecs are active or not.
        /// </summary>
        /// <value><c>true</c> if DirectShow deviecs are active; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("directShowDevices"),
        LocalizedDescription("directShowDevicesDesc"),
        TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool DirectShowDevices
        {
            get { return Types.HasFlag(ActiveCameraDeviceBrandType.DirectShow); }
            // This reads and writes only the DirectShow bits; AllDevices stays true only when
            // Types equals All exactly.
            set { SetFlag(ActiveCameraDeviceBrandType.DirectShow, value); }
        }

        /// <summary>
        /// Gets or sets CameraLink settings.
        /// </summary>
        /// <value>CameraLink settings.</value>
        [LocalizedDisplayName("cameraLinkParameters"),
        LocalizedDescription("cameraLinkParametersDesc"),
        System.ComponentModel.TypeConverter(
            typeof(System.ComponentModel.ExpandableObjectConverter))]
        public CameraLinkParameters CameraLinkParameters { get; set; }

        #endregion
    }
}
