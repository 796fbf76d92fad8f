using System;
using System.Runtime.Serialization;
using Sobriety.Geometry;
using System.Drawing;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Camera descriptor.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Cameras")]
    public class DeviceCameraInfo : DeviceCameraIdAndType
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCameraInfo"/> class.
        /// </summary>
        /// <param name="brandType">Camera type.</param>
        /// <param name="id">Camera unique id in the correct scope of the camera brand type.</param>
        /// <param name="available">If true the device is available, otherwise <c>false</c>.</param>
        /// <param name="name">Camera name. Cannot be <c>null</c>.</param>
        /// <param name="isNullCamera">If set to <c>true</c> the camera is null camera (dummy 'camera').</param>
        /// <param name="fps">Default or suggested fps. Zero means don't care.</param>
        public DeviceCameraInfo(ActiveCameraDeviceBrandType brandType, string id, bool available = true, string name = "", bool isNullCamera = false,  decimal fps = 0)
            : base(brandType, id)
        {
            // A new camera is essential by default, and its AOI starts empty, which means no AOI
            // is set.
            IsAvailable = available;
            // A null name is rejected, while the default empty name is allowed.
            CameraName = name ?? throw new ArgumentNullException("name");
            IsNullCamera = isNullCamera;
            RequestedFps = fps;
            IsEssential = true;
            Aoi = Rectangle.Empty;
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// Gets whether camera is avaliable for operating.
        /// </summary>
        [DataMember]
        public bool IsAvailable { get; private set; }


        /// <summary>
        /// Gets camera name.
        /// </summary>
        [DataMember]
        public string CameraName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is a null camera.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsNullCamera { get; private set; }

        /// <summary>
        /// Gets or sets default or suggested frame rate.
        /// </summary>
        [DataMember(Name = "RequestedFPS", EmitDefaultValue = false)]
        public decimal RequestedFps { get; set; }

        /// <summary>
        /// Gets or sets shutter speed in milliseconds.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal ShutterMs { get; set; }

        /// <summary>
        /// Gets or sets gain in ISO values.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? GainIso { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this camera is essential.
        /// If <c>true</c> DIC stops if the camera has been disconnected.
        /// </summary>
        [DataMember]
        public bool IsEssential { get; set; }

        /// <summary>
        /// Gets or sets area of interest. If <see cref="Rectangle.Empty"/> no AOI is set.
        /// </summary>
        [DataMember(Name = "AOI", EmitDefaultValue = false)]
        public Rectangle Aoi { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Auto Shutter is enabled.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool AutoShutterEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Auto Gain is enabled.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool AutoGainEnabled { get; set; }

        /// <summary>
        /// Gets or sets the rectangle to used for auto functions of the camera (shutter or gain or both).
        /// If <see cref="Rectangle.Empty"/> no AOI is set.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Rectangle AutoFunctionAoi { get; set; }

        /// <summary>
        /// Gets or sets some special Thermal camera properties.
        /// </summary>
        [DataMember]
        public ThermalCameraInfo ThermalCameraInfo { get; set; }

        /// <summary>
        /// This field reads the temperature range from data that stored it directly on the camera
        /// rather than inside ThermalCameraInfo.
        /// </summary>
        [DataMember(Name = "MappedTemperatureRange", EmitDefaultValue = false)]
        RangeD _legacyMappedTemperatureRange;


        #endregion
        #region Overrides
        /// <summary>
        /// This hook runs after the data members are filled in, because the constructor is not
        /// called during deserialization.
        /// </summary>
        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (CameraName == null)
            {
                CameraName = string.Empty;
            }
            // The old range is moved only when a ThermalCameraInfo object exists; if none was
            // loaded, the old range stays in this field.
            if (_legacyMappedTemperatureRange != null && ThermalCameraInfo != null)
            {
                ThermalCameraInfo.MappedTemperatureRange = _legacyMappedTemperatureRange;
                // Clearing the field after the move means the range is not written again under the
                // old name, since EmitDefaultValue is false.
                _legacyMappedTemperatureRange = null;
            }
        }

        public override string ToString()
        {
            return CameraName + " (SN: " + CameraId + ")";
        }
        #endregion
    }
}
