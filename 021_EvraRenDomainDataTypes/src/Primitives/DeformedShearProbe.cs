/*
 * Holds the two blade lines of a deformed shear probe and turns them into angle and shear values
 * for graphs. Blade endpoints travel through shared point queues in a fixed order: first blade
 * start and end, then second blade start and end. The append, update and skip methods must
 * therefore agree on that order and on a count of four points. GetGraphData compares this instance
 * with the deformed state of the reference to derive the angle between the blades, its change, and
 * a shear value built from the relative length changes of both blades.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Deformed primitive representing a shear probe.
    /// </summary>
    [DataContract(Name = "SP")]
    public sealed class DeformedShearProbe : DeformedPrimitiveBase, IShear
    {
        /// <summary>
        /// Only the copied-image category copies the reference blades; for any other category both
        /// blades keep their default value until UpdatePoints fills them from a queue.
        /// </summary>
        internal DeformedShearProbe(ReferenceShearProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            switch (primitiveCategory)
            {
                case DeformedPrimitiveCategory.CopiedImagePrimitive:
                    FirstBlade = refProbe.FirstBlade;
                    SecondBlade = refProbe.SecondBlade;
                    break;
            }
        }

        [DataMember(Name = "FB", EmitDefaultValue = false)]
        public DoubleLine FirstBlade { get; private set; }

        [DataMember(Name = "SB", EmitDefaultValue = false)]
        public DoubleLine SecondBlade { get; private set; }

        public override PrimitiveType Type => PrimitiveType.ShearProbe;

        public override bool IsValid => FirstBlade.IsValid && SecondBlade.IsValid;

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints) => UpdatePoints(queue);

        /// <summary>
        /// Standard deviations are not stored for this probe; the four dequeues only skip its four
        /// entries, so the next primitive reading the same queue starts at its own points.
        /// </summary>
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            queue.Dequeue();
            queue.Dequeue();
            queue.Dequeue();
            queue.Dequeue();
        }

        /// <summary>
        /// The enqueue order must match UpdatePoints, which reads the same four points back in this
        /// order.
        /// </summary>
        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            queue.Enqueue(FirstBlade.StartPoint);
            queue.Enqueue(FirstBlade.EndPoint);
            queue.Enqueue(SecondBlade.StartPoint);
            queue.Enqueue(SecondBlade.EndPoint);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval) => UpdatePoints(queue);

        private void UpdatePoints(Queue<DoublePoint> queue)
        {
            // C# evaluates arguments left to right, so the first dequeued point becomes the start
            // and the second becomes the end of each line.
            FirstBlade = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            SecondBlade = new DoubleLine(queue.Dequeue(), queue.Dequeue());
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // refPrimitiveInfo must be the reference probe and refPrimitiveData its deformed
            // state, which supplies the reference blades; any other pairing throws.
            if (!(refPrimitiveInfo is ReferenceShearProbe && refPrimitiveData is DeformedShearProbe refProbeDeformation))
                throw new NotSupportedException("Invalid reference primitive type.");

            // A null angle stays null instead of being converted.
            double? NormAngleDeg(double? angle) => angle?.RadToDeg();

            var refAngleRad = refProbeDeformation.FirstBlade.AngleRadTo(refProbeDeformation.SecondBlade);
            var refAngleDeg = NormAngleDeg(refAngleRad);

            var angleRad = FirstBlade.AngleRadTo(SecondBlade);
            var angleDeg = NormAngleDeg(angleRad);

            var refLengthChange1 = FirstBlade.RelativeLengthChangeTo(refProbeDeformation.FirstBlade);
            var refLengthChange2 = SecondBlade.RelativeLengthChangeTo(refProbeDeformation.SecondBlade);

            // If either length change is null, shear is null. Example: relative changes of 0.02
            // and -0.03 give 0.02 + 0.03 = 0.05, because signs are dropped so that opposite
            // changes do not cancel.
            var shear = refLengthChange1 == null || refLengthChange2 == null
                ? (double?) null
                : Math.Abs(refLengthChange1.Value) + Math.Abs(refLengthChange2.Value);

            return new List<PrimitiveGraphDataUnit>
            {
                new PrimitiveGraphDataUnit(angleRad, GraphDataValueType.AngleRadians, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(angleDeg, GraphDataValueType.AngleDegrees, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(angleRad - refAngleRad, GraphDataValueType.AngleChangeRadians, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(angleDeg - refAngleDeg, GraphDataValueType.AngleChangeDegrees, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(shear, GraphDataValueType.ShearStrain, refPrimitiveInfo)
            };
        }
    }
}
