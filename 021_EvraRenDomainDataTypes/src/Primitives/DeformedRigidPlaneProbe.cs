/*
 * Holds the deformed-state position of a rigid plane probe and exchanges it with shared point
 * queues during correlation, standard-deviation and motion-removal passes. The constructor copies
 * the reference position only for copied-image primitives; otherwise Position keeps its default
 * until a queue update fills it. Each queue method reads or writes one point only when its flag is
 * set. Callers must therefore build and drain each queue with matching flags and in the same
 * primitive order, or later primitives would take the wrong points. No graph data is produced for
 * this primitive.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Deformed rigid plane probe primitive class.
    /// </summary>
    [DataContract(Name = "RPP")]
    public sealed class DeformedRigidPlaneProbe : DeformedPrimitiveBase, IPoint
    {
        #region Data Members

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        #endregion

        #region Constructors

        internal DeformedRigidPlaneProbe(ReferenceRigidPlaneProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
                Position = refProbe.Position;
        }

        #endregion

        #region Implementation of IPoint

        public override PrimitiveType Type
        {
            get { return PrimitiveType.RigidPlaneProbe; }
        }

        public override bool IsValid
        {
            // Validity is delegated entirely to the single stored point.
            get { return Position.IsValid; }
        }


        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Mirrors ReferenceRigidPlaneProbe.AppendCorrelablePoints, which enqueues the position
            // only under the same flag; dequeuing without it would shift every following
            // primitive's points.
            if (includeSeparatelyCorrelatedPoints)
                Position = queue.Dequeue();
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // The standard deviation of the position is discarded, but it must still be dequeued
            // to keep the queue aligned for later primitives.
            if (includeSeparatelyCorrelatedPoints)
                queue.Dequeue();
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // The point takes part only in motion-removal passes, and UpdateAllMeasuredPoints
            // checks the same flag so Append and Update stay aligned.
            if (reasonIsMotionRemoval)
                queue.Enqueue(Position);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            if (reasonIsMotionRemoval)
                Position = queue.Dequeue();
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            Contract.Ensures(Contract.Result<IList<PrimitiveGraphDataUnit>>() != null);
            // An empty array meets the non-null contract: the probe has no graph values, matching
            // the empty supported-type lists of the reference probe.
            return new PrimitiveGraphDataUnit[] { };
        }

        #endregion
    }
}
