/*
 * Models a crack probe in a deformed image as a fixed axis plus a separately tracked current crack
 * end point, with averaged results kept in a table. The constructor seeds the axis from the
 * reference probe. The measured-point methods write and restore the points through a shared queue
 * in a fixed order. GetGraphData turns the averaged table into graph units drawn on the reference
 * axis. The probe keeps no correlation data of its own, so its correlation update methods consume
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "DeformedCrackProbe")]
    public sealed class DeformedCrackProbe : DeformedPrimitiveBase, ILine, ICrackData
    {
        public DeformedCrackProbe(ReferenceCrackProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            // Only copied-image and empty-world probes inherit the reference axis. Every other
            // category starts with an invalid axis, so IsValid stays false until
            // UpdateAllMeasuredPoints writes one.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive ||
                primitiveCategory == DeformedPrimitiveCategory.EmptyWorldPrimitive)
            {
                Axis = refProbe.Axis;
            }
            else
            {
                Axis = DoubleLine.Invalid;
            }
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.CrackProbe; }
        }

        public override bool IsValid
        {
            get { return Axis.IsValid && CurrentCrackEnd.IsValid; }
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(
            ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData,
            IHelperConstantProvider constantProvider)
        {
            ReferenceCrackProbe refPrimitive = refPrimitiveInfo as ReferenceCrackProbe;
            if (refPrimitive == null)
            {
                throw new InvalidOperationException("Invalid reference primitive type.");
            }

            // Emits a length and an angle change in degrees and in radians, all three plotted on
            // the reference axis. If Values is null, each unit carries a null value instead of
            // throwing.
            return new PrimitiveGraphDataUnit[]
            {
                new PrimitiveGraphDataUnit(
                    Values?.Get(GraphDataValueType.LengthEuclidean), GraphDataValueType.LengthEuclidean, refPrimitiveInfo, refPrimitive.Axis, GraphDataSelectorType.None, null),
                new PrimitiveGraphDataUnit(
                    Values?.Get(GraphDataValueType.AngleChangeDegrees), GraphDataValueType.AngleChangeDegrees, refPrimitiveInfo, refPrimitive.Axis, GraphDataSelectorType.None, null),
                new PrimitiveGraphDataUnit(
                    Values?.Get(GraphDataValueType.AngleChangeRadians), GraphDataValueType.AngleChangeRadians, refPrimitiveInfo, refPrimitive.Axis, GraphDataSelectorType.None, null)
            };
        }

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Crack does not store own correlation information
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Crack does not store own correlation information
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // For motion removal only the crack end goes through the queue, so one point is queued
            // instead of three. UpdateAllMeasuredPoints must be called with the same flag, or it
            // dequeues the wrong points.
            if (!reasonIsMotionRemoval)
            {
                queue.Enqueue(Axis.StartPoint);
                queue.Enqueue(Axis.EndPoint);
            }
            queue.Enqueue(CurrentCrackEnd);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            if (!reasonIsMotionRemoval)
            {
                Axis = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            }
            CurrentCrackEnd = queue.Dequeue();
        }
        
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Axis { get; private set; }
       
        DoubleLine ILine.Line
        {
            get
            {
                // The reported line runs from the axis start to the current crack end, not to the
                // axis end.
                return new DoubleLine(Axis.StartPoint, CurrentCrackEnd);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public DoublePoint CurrentCrackEnd { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public TableOfAverages Values { get; set; }
    }
}
