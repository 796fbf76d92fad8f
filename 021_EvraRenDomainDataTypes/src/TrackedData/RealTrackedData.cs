using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Tracked data of real system,
    /// which is roughly extension of <see cref="DeformedTrackedData"/> class by implementing Serializable Data Contract
    /// and some additional properties.
    /// </summary>
    [DataContract(Name = "RTD")]
    public sealed class RealTrackedData : DeformedTrackedData
    {
        public RealTrackedData()
        { }

        /// <summary>
        /// The constructor.
        /// </summary>
        public RealTrackedData(ReferenceTrackedData referenceData, DeformedPrimitiveCategory primitivesCategory) :
            base(referenceData, primitivesCategory)
        { }

        /// <summary>
        /// Extract the source vibrography data of some computed area.
        /// </summary>
        /// <exception cref="NotSupportedException">The given primitive is not a computed area.</exception>
        public double?[] ExtractSourceVibrographyData(PrimitiveType type, GraphDataValueType valueType)
        {
            // Index -1 is passed instead of a real index, so the lookup depends on how
            // FindPrimitiveByTypeIndex treats -1.
            var primitive = FindPrimitiveByTypeIndex(type, -1);
            // Only computed polygon areas hold full-field values; a null result also fails this
            // check and throws.
            if (!(primitive is ComputedPolygonArea computedArea))
            {
                throw new NotSupportedException("Primitive is not applicable for extraction of full-field data!");
            }

            // One nullable value per point; null entries are points with no value for that value
            // type.
            return computedArea.GetValues(valueType);
        }
    }
}
