using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Slave camera synchroniztion parameters
    /// </summary>
    public class SlaveCameraTriggerParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SlaveCameraTriggerParameters"/> class.
        /// </summary>
        public SlaveCameraTriggerParameters()
        {
            // The defaults are the first input pin and a rising edge; the CameraLink input and the
            // software trigger keep their type defaults.
            InputPinNumber = 0;
            RisingNotFalling = true;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Gets or sets Pin Number of NI Device.
        /// </summary>
        /// <value>Pin Number from 0 (first pin).</value>
        [Browsable(false),
        LocalizedDisplayName("slaveCameraPinNumber"),
        LocalizedDescription("slaveCameraPinNumberDesc")]
        public int InputPinNumber { get; set; }

        /// <summary>
        /// Gets or sets Rising/Falling Edge.
        /// </summary>
        /// <value>
        /// Rising/Falling edge of gate pulse.
        /// </value>
        [Browsable(false),
        LocalizedDisplayName("slaveCameraInputPinPolarity"),
        LocalizedDescription("slaveCameraInputPinPolarityDesc"),
        TypeConverter(typeof(RisingFallingBooleanConverter))]
        public bool RisingNotFalling { get; set; }

        /// <summary>
        /// Gets or sets the type of the CameraLink inpupt connector type to watch
        /// </summary>
        /// <value>CameraLink inpupt connector type.</value>
        [LocalizedDisplayName("slaveCameraClSignalInput"),
        LocalizedDescription("slaveCameraClSignalInputDesc")]
        public ClInputConnectorType CameraLinkSignalInput { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance should emit software trigger to high speed cameras (AOS and/or Phantom and/or Photron).
        /// </summary>
        [LocalizedDisplayName("slaveCameraEmitSwTrigger"),
        LocalizedDescription("slaveCameraEmitSwTriggerDesc"),
        TypeConverter(typeof(YesNoBooleanConverter))]
        public bool EmitSwTriggerToHighspeedCameras { get; set; }

        #endregion
    }
}
