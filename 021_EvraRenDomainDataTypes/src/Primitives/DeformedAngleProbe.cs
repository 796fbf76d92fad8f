/*
 * Holds the tracked position of an angle probe in a deformed image as a vertex and two ray end
 * points. The points start as copies of the reference probe only in the CopiedImagePrimitive
 * category. They move through shared queues in a fixed order: vertex, first ray end, second ray
 * end. AppendAllMeasuredPoints enqueues them, and the update methods dequeue the same three, so
 * the caller must keep each primitive's slice of the queue together and in sequence. GetGraphData
 * compares the angle between the rays here with that of a reference deformed probe. It reports the
 * end angle and its change, each in radians and in degrees.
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
    /// Represents a deformed <see cref="ReferenceAngleProbe"/>.
    /// </summary>
    [DataContract(Name="AP")]
    public sealed class DeformedAngleProbe : DeformedPrimitiveBase, IAngle
    {
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeformedAngleProbe"/> class.
        /// </summary>
        /// <param name="refProbe">The <see cref="ReferenceAngleProbe"/> upon which this object is based on.</param>
        /// <param name="primitiveCategory">The category of this object, i.e. what role it serves in the tracking process.</param>
        internal DeformedAngleProbe(ReferenceAngleProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            // For any other category the three points keep their defaults until a queue update
            // sets them.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Vertex = refProbe.Vertex;
                FirstRayEnd = refProbe.FirstRayEnd;
                SecondRayEnd = refProbe.SecondRayEnd;
            }
        }
        #endregion

        /// <summary>
        /// Gets the vertex of the angle.
        /// </summary>
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public DoublePoint Vertex { get; private set; }

        /// <summary>
        /// Gets the position of the second point of the first ray of the angle.
        /// </summary>
        [DataMember(Name = "FRE", EmitDefaultValue = false)]
        public DoublePoint FirstRayEnd { get; private set; }

        /// <summary>
        /// Gets the position of the second point of the second ray of the angle.
        /// </summary>
        [DataMember(Name = "SRE", EmitDefaultValue = false)]
        public DoublePoint SecondRayEnd { get; private set; }

        /// <summary>
        /// Both rays are rebuilt from the current points on each access, so they follow every queue
        /// update.
        /// </summary>
        private DoubleLine FirstRay => new DoubleLine(Vertex, FirstRayEnd);

        private DoubleLine SecondRay => new DoubleLine(Vertex, SecondRayEnd);

        #region Properties

        public override PrimitiveType Type { get { return PrimitiveType.AngleProbe; } }

        /// <summary>
        /// The probe is valid only when all three points are valid; one bad point invalidates the
        /// whole probe.
        /// </summary>
        public override bool IsValid { get { return Vertex.IsValid && FirstRayEnd.IsValid && SecondRayEnd.IsValid; } }
        #endregion

        /// <inheritdoc />
        internal override void UpdateCorrelablePoints(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Consumes three points in the order AppendAllMeasuredPoints writes them;
            // includeSeparatelyCorrelatedPoints has no effect for this probe.
            UpdatePoints(queue);
        }

        /// <inheritdoc />
        internal override void UpdateStandardDeviations(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            //ignore 3 Vertices
            queue.Dequeue(); queue.Dequeue(); queue.Dequeue();
        }

        /// <inheritdoc />
        internal override void AppendAllMeasuredPoints(System.Collections.Generic.Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // This order defines the slot layout that UpdatePoints reads back.
            queue.Enqueue(Vertex);
            queue.Enqueue(FirstRayEnd);
            queue.Enqueue(SecondRayEnd);
        }

        /// <inheritdoc />
        internal override void UpdateAllMeasuredPoints(System.Collections.Generic.Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Same three-point consumption as the correlation update; reasonIsMotionRemoval does
            // not change it.
            UpdatePoints(queue);
        }

        /// <summary>
        /// Dequeues exactly three points. With fewer left, Queue.Dequeue throws
        /// InvalidOperationException, and the points already assigned stay changed.
        /// </summary>
        private void UpdatePoints(System.Collections.Generic.Queue<DoublePoint> queue)
        {
            Vertex = queue.Dequeue();
            FirstRayEnd = queue.Dequeue();
            SecondRayEnd = queue.Dequeue();
        }

        /// <inheritdoc />
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Both references must be angle probes. refPrimitiveInfo is only passed on as the
            // source identity of the returned units.
            if (!(refPrimitiveInfo is ReferenceAngleProbe && refPrimitiveData is DeformedAngleProbe))
            {
                throw new NotSupportedException("Invalid reference primitive type.");
            }

            var refDeformedPrimitive = (DeformedAngleProbe)refPrimitiveData;

            // Start and end angles use the same flag on the reference rays and on this probe's
            // rays. A null angle stays null through the degree conversion, and the lifted
            // subtraction below then gives a null change. Example: a start of 1.0 rad and an end
            // of 1.2 rad give a change of 0.2 rad, about 11.46 degrees.
            double? angleStartRad = refDeformedPrimitive.FirstRay.AngleRadTo(refDeformedPrimitive.SecondRay, false), 
                angleStartDeg = angleStartRad.HasValue ? UnitConverter.RadToDeg(angleStartRad.Value) : (double?)null,
                angleEndRad = FirstRay.AngleRadTo(SecondRay, false),
                angleEndDeg = angleEndRad.HasValue ? UnitConverter.RadToDeg(angleEndRad.Value) : (double?)null;

            // Returns four units in a fixed order (end angle in radians, end angle in degrees,
            // change in radians, change in degrees), none with a selector.
            return new List<PrimitiveGraphDataUnit>
                       {
                           new PrimitiveGraphDataUnit(angleEndRad, GraphDataValueType.AngleRadians, refPrimitiveInfo),
                           new PrimitiveGraphDataUnit(angleEndDeg, GraphDataValueType.AngleDegrees, refPrimitiveInfo),
                           new PrimitiveGraphDataUnit(angleEndRad - angleStartRad, GraphDataValueType.AngleChangeRadians, refPrimitiveInfo),
                           new PrimitiveGraphDataUnit(angleEndDeg - angleStartDeg, GraphDataValueType.AngleChangeDegrees, refPrimitiveInfo)
                       };
        }
    }
}
