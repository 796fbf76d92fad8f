/*
 * Maps a reference primitive to its matching deformed counterpart and declares the per-type
 * operations every deformed primitive must provide. Create picks the concrete class from the
 * reference primitive's Type and passes the reference object and category to that class's
 * constructor. The remaining abstract members are given a caller-owned Queue<DoublePoint> plus a
 * flag, and each derived class decides how its points go through that queue. GetGraphData builds
 * graph output from a reference primitive, a second deformed primitive and a constant provider.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GraphData;
    using Geometry;
    using TrackedData;

    // IMPORTANT: changing the name of this type will break serialization!
    // The total reason of the name is the serialized size of the files.
    // This structure was designed to be very memory efficient and therefore good for serialization/deserialization.
    [DataContract(Name = "P")]
    public abstract class DeformedPrimitiveBase
    {
        /// <summary>
        /// Abstract so that each derived class states its own primitive kind.
        /// </summary>
        public abstract PrimitiveType Type { get; }

        /// <summary>
        /// Gets if the instance contains enough information to be valid. What it actually means depends on the derivation.
        /// </summary>
        public abstract bool IsValid { get; }

        /// <summary>
        /// The case is chosen from refPrimitive.Type, not from its runtime class, and the 'as' cast
        /// gives null when the two disagree. A null refPrimitive throws NullReferenceException when
        /// Type is read. Example: a ReferenceTorsionProbe whose Type is TorsionProbe yields a
        /// DeformedTorsionProbe built with the same category.
        /// </summary>
        public static DeformedPrimitiveBase Create(ReferencePrimitiveBase refPrimitive, DeformedPrimitiveCategory primitiveCategory)
        {
            switch (refPrimitive.Type)
            {
                case PrimitiveType.PointProbe:
                    return new DeformedPointProbe(refPrimitive as ReferencePointProbe, primitiveCategory);

                case PrimitiveType.RigidPlaneProbe:
                    return new DeformedRigidPlaneProbe(refPrimitive as ReferenceRigidPlaneProbe, primitiveCategory);

                case PrimitiveType.CalibrationProbe:
                    return new DeformedCalibrationProbe(refPrimitive as ReferenceCalibrationProbe, primitiveCategory);

                case PrimitiveType.CalibrationLine:
                    return new DeformedCalibrationLine(refPrimitive as ReferenceCalibrationLine, primitiveCategory);

                case PrimitiveType.LineProbe:
                    return new DeformedLineProbe(refPrimitive as ReferenceLineProbe, primitiveCategory);

                case PrimitiveType.ChainProbe:
                    return new DeformedChainProbe(refPrimitive as ReferenceChainProbe, primitiveCategory);

                case PrimitiveType.PolylineProbe:
                    return new DeformedPolylineProbe(refPrimitive as ReferencePolylineProbe, primitiveCategory);

                case PrimitiveType.ForceGauge:
                    return new DeformedForceGauge(refPrimitive as ReferenceForceGauge, primitiveCategory);

                case PrimitiveType.StrainGauge:
                    return new DeformedStrainGauge(refPrimitive as ReferenceStrainGauge, primitiveCategory);

                case PrimitiveType.NeckGauge:
                    return new DeformedNeckGauge(refPrimitive as ReferenceNeckGauge, primitiveCategory);

                case PrimitiveType.Surface:
                    return new DeformedSurface(refPrimitive as ReferenceSurface, primitiveCategory);

                case PrimitiveType.GridArea:
                    return new DeformedGridArea(refPrimitive as ReferenceGridArea, primitiveCategory);

                case PrimitiveType.PivField:
                    return new DeformedPivField(refPrimitive as ReferencePivField, primitiveCategory);

                case PrimitiveType.PointGroup:
                    return new DeformedPointGroup(refPrimitive as ReferencePointGroup, primitiveCategory);

                case PrimitiveType.ThermalProbe:
                    return new DeformedThermalProbe(refPrimitive as ReferenceThermalProbe, primitiveCategory);

                case PrimitiveType.CrackProbe:
                    return new DeformedCrackProbe(refPrimitive as ReferenceCrackProbe, primitiveCategory);

                case PrimitiveType.AngleProbe:
                    return new DeformedAngleProbe(refPrimitive as ReferenceAngleProbe, primitiveCategory);

                case PrimitiveType.ShearProbe:
                    return new DeformedShearProbe(refPrimitive as ReferenceShearProbe, primitiveCategory);

                case PrimitiveType.CaliperLine:
                    // The two caliper kinds are the only cases whose reference side is an Image...
                    // class and whose result is a Scene... class rather than a Deformed... class.
                    return new SceneCaliperLine(refPrimitive as ImageCaliperLine, primitiveCategory);

                case PrimitiveType.ScaleCaliperLine:
                    return new SceneScaleCaliperLine(refPrimitive as ImageScaleCaliperLine, primitiveCategory);

                case PrimitiveType.TorsionProbe:
                    return new DeformedTorsionProbe(refPrimitive as ReferenceTorsionProbe, primitiveCategory);

                case PrimitiveType.ThermalGridArea:
                    return new DeformedThermalGridArea(refPrimitive as ReferenceThermalGridArea, primitiveCategory);

                default:
                    // Any PrimitiveType value not listed above, including an undefined numeric
                    // value cast to the enum, ends here.
                    throw new NotSupportedException("Type");
            }
        }

        /// <summary>
        /// Derived classes build the graph data units for this deformed state, with
        /// refPrimitiveInfo as the reference primitive definition, refPrimitiveData as a second
        /// deformed primitive and constants taken from constantProvider.
        /// </summary>
        internal abstract IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider);

        /// <summary>
        /// Adds points to queue. Impure contract - method adds points from correlated primitive to the queue.
        /// </summary>
        /// <param name="queue"> none-nullable </param>
        /// <param name="includeSeparatelyCorrelatedPoints"> </param>
        internal abstract void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints);

        /// <summary>
        /// Takes the same caller-owned queue and flag as UpdateCorrelablePoints; what happens to
        /// each point is left to the derived class.
        /// </summary>
        internal abstract void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints);

        /// <summary>
        /// Derived classes add measured points to the queue; reasonIsMotionRemoval tells them the
        /// call is made for motion removal, and its effect is set per derived class.
        /// </summary>
        internal abstract void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval);

        /// <summary>
        /// Takes the same arguments as AppendAllMeasuredPoints; the derived class decides how the
        /// queue is used.
        /// </summary>
        internal abstract void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval);
    }
}
