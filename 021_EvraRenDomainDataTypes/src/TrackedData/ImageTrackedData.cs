using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Tracked data for image,
    /// which is roughly extension of <see cref="DeformedTrackedData"/> class by implementing Serializable Data Contract. 
    /// </summary>
    [DataContract(Name = "ITD")]
    public sealed class ImageTrackedData : DeformedTrackedData
    {
        /// <summary>
        /// Parameterless constructor for serializers and callers that fill the data later.
        /// </summary>
        public ImageTrackedData()
        { }

        /// <summary>
        /// The constructor.
        /// </summary>
        public ImageTrackedData(ReferenceTrackedData referenceData, DeformedPrimitiveCategory primitivesCategory) :
            base(referenceData, primitivesCategory)
        { }

        /// <summary>
        /// EmitDefaultValue false leaves a null matrix out of the serialized output, so data
        /// without motion removal omits it.
        /// </summary>
        [DataMember(Name = "MRM", EmitDefaultValue = false)]
        public PerspectiveTransformMatrix? MotionRemovalMatrix { get; set; }

        /// <summary>
        /// Null when no motion-removal coordinate system was computed; it is left out of the output
        /// then.
        /// </summary>
        [DataMember(Name = "MRS", EmitDefaultValue = false)]
        public DoubleCoordinateSystem? MotionRemovalSystem { get; set; }
    }
}
