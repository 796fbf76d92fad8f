using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Short camera descriptor. Can be used to uniquely identify a camera.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Cameras")]
    [ImmutableObject(true)]
    public class DeviceCameraIdAndType
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCameraIdAndType"/> class.
        /// </summary>
        /// <param name="brandType">Camera type.</param>
        /// <param name="id">Camera id.</param>
        /// <exception cref="ArgumentNullException">Argument <paramref name="id"/> cannot be <c>null</c>.</exception>
        public DeviceCameraIdAndType(ActiveCameraDeviceBrandType brandType, string id)
        {
            // The brand is stored without checks; only the id is required.
            BrandType = brandType;
            // A null id is rejected here so that Equals, ToString and GetHashCode can use it
            // without guarding against null.
            CameraId = id ?? throw new ArgumentNullException(nameof(id));
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets camera brand type.
        /// </summary>
        [DataMember]
        public ActiveCameraDeviceBrandType BrandType { get; private set; }

        /// <summary>
        /// Gets camera id.
        /// </summary>
        [DataMember]
        public string CameraId { get; private set; }
        #endregion

        #region Overrides
        /// <summary>
        /// Deserialization skips the constructor, so an id missing from the stored data would stay
        /// null; it becomes empty instead.
        /// </summary>
        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (CameraId == null)
            {
                CameraId = string.Empty;
            }
        }

        public override string ToString()
        {
            return CameraId + "[" + BrandType.GetDescription() + "]";
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as DeviceCameraIdAndType;

            if (other == null)
            {
                return false;
            }

            // Two descriptors are equal only when both brand and id match, so the same id under
            // two brands stays distinct.
            return BrandType == other.BrandType && CameraId == other.CameraId;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals and relies on CameraId being non-null,
            // which the constructor and the deserialization hook both ensure.
            return BrandType.GetHashCode() ^ CameraId.GetHashCode();
        }
        #endregion
    }
}
