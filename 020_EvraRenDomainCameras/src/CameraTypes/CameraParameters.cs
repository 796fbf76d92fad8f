using System;
using System.ComponentModel;
using System.Xml.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Specific camera parameters.
    /// </summary>
    public class CameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Every nested parameter object is created up front, so a fresh instance never holds a
        /// null group for a property grid to expand.
        /// </summary>
        public CameraParameters()
        {
            SlaveCameraTriggerParameters = new SlaveCameraTriggerParameters();
            MasterCameraTriggerParameters = new MasterCameraTriggerParameters();
            EthernetCameraParameters = new EthernetCameraParameters();
            BaslerCameraParameters = new BaslerCameraParameters();
            DirectShowCameraParameters = new DirectShowCameraParameters();
            IDSCameraParameters = new IDSCameraParameters();
            PhotronCameraParameters = new PhotronCameraParameters();
            PhantomCameraParameters = new PhantomCameraParameters();
            ChronosCameraParameters = new ChronosCameraParameters();
            CameraDisplayParameters = new CameraDisplayParameters();
            CameraFakeParameters = new CameraFakeParameters();
            // One is the documented minimum for the buffer size, but the setter does not enforce
            // it, so smaller values can still arrive.
            CameraFrameInputBufferSize = 1;
        }
        #endregion

        #region Public Properties


        /// <summary>
        /// Gets or sets Slave Camera Trigger Parameters.
        /// </summary>
        /// <value>Slave Camera Trigger Parameters.</value>
        [LocalizedDisplayName("slaveCameraTriggerParameters"),
        LocalizedDescription("slaveCameraTriggerParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public SlaveCameraTriggerParameters SlaveCameraTriggerParameters { get; set; }

        /// <summary>
        /// Gets or sets Master Camera Trigger Parameters.
        /// </summary>
        [LocalizedDisplayName("masterCameraTriggerParameters"),
        LocalizedDescription("masterCameraTriggerParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public MasterCameraTriggerParameters MasterCameraTriggerParameters { get; set; }

        /// <summary>
        /// Gets or sets Ethernet camera parameters.
        /// </summary>
        /// <value>Ethernet camera parameters.</value>
        [LocalizedDisplayName("ethernetCameraParameters"),
        LocalizedDescription("ethernetCameraParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public EthernetCameraParameters EthernetCameraParameters { get; set; }

        /// <summary>
        /// Gets or sets Basler camera parameters.
        /// </summary>
        /// <value>Basler camera parameters.</value>
        [System.ComponentModel.Browsable(false),
        LocalizedDisplayName("baslerCameraParameters"),
        LocalizedDescription("baslerCameraParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public BaslerCameraParameters BaslerCameraParameters { get; set; }

        /// <summary>
        /// Gets or sets DirectShow camera parameters.
        /// </summary>
        /// <value>DirectShow camera parameters.</value>
        [LocalizedDisplayName("directShowCameraParameters"),
        LocalizedDescription("directShowCameraParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public DirectShowCameraParameters DirectShowCameraParameters { get; set; }

        /// <summary>
        /// Gets or sets IDS camera parameters.
        /// </summary>
        /// <value>IDS camera parameters.</value>
        [LocalizedDisplayName("idsCameraParameters"),
        LocalizedDescription("idsCameraParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public IDSCameraParameters IDSCameraParameters { get; set; }

        /// <summary>
        /// Gets or sets Photron camera parameters.
        /// </summary>
        /// <value>Photron camera parameters.</value>
        [System.ComponentModel.Browsable(false),
        LocalizedDisplayName("photronCameraParameters"),
        LocalizedDescription("photronCameraParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public PhotronCameraParameters PhotronCameraParameters { get; set; }

        /// <summary>
        /// The backing field lets the getter rebuild the Phantom group when a value loaded without
        /// it leaves the field null.
        /// </summary>
        private PhantomCameraParameters _phantomCameraParameters;
        [Browsable(false)]
        [LocalizedDisplayName("phantomCameraParameters"),
         LocalizedDescription("phantomCameraParametersDesc"),
         TypeConverter(typeof(ExpandableObjectConverter))]
        public PhantomCameraParameters PhantomCameraParameters
        {
            get
            {
                // A null here is replaced on first read, so callers never see a null Phantom group
                // even after a null was assigned.
                if (_phantomCameraParameters == null)
                {
                    _phantomCameraParameters = new PhantomCameraParameters();
                }

                return _phantomCameraParameters;
            }
            set { _phantomCameraParameters = value; }
        }

        /// <summary>
        /// Gets or sets Chronos camera parameters.
        /// </summary>
        /// <value>Chronos camera parameters.</value>
        [LocalizedDisplayName("chronosCameraParameters"),
        LocalizedDescription("chronosCameraParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public ChronosCameraParameters ChronosCameraParameters { get; set; }

        /// <summary>
        /// Gets or sets Camera display parameters.
        /// </summary>
        [LocalizedDisplayName("cameraDisplayParameters"),
        LocalizedDescription("cameraDisplayParametersDesc"),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public CameraDisplayParameters CameraDisplayParameters { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the fake cameras.
        /// </summary>
        [Browsable(false)]
        public CameraFakeParameters CameraFakeParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Time Stamp provided by the driver should be corrected by the system.
        /// </summary>
        [LocalizedDisplayName("systemTimestampCorrectionEnabled"),
        LocalizedDescription("systemTimestampCorrectionEnabledDesc"),
        TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SystemTimestampCorrectionEnabled { get; set; }

        /// <summary>
        /// Gets or sets Camera Frame Input Buffer Size.
        /// </summary>
        /// <value>Camera frame input buffer size. Minumum value is 1.</value>
        [LocalizedDisplayName("cameraFrameInputBufferSize"),
        LocalizedDescription("cameraFrameInputBufferSizeDesc")]
        public int CameraFrameInputBufferSize { get; set; }
        #endregion
    }
}
