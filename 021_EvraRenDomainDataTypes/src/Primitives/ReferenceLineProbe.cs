/*
 * Defines the reference-image line probe: a line between two validated points, a width line,
 * fixed-end and lock flags, and a cross-section area. The flag and area properties read and write
 * the fields of CommonSource instead of this instance's own fields. Point correlation adds only
 * free endpoints, start before end, and adds estimates for them under the same conditions. The
 * deformed probe's update methods read the queues back in that order. Two lists of supported graph
 * value types are provided: a 3D set, and a larger 2D set that extends it.
 */
#region

using System;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Represents a reference image line probe in an <see cref="ISpecimenSetup"/> reference image <see cref="Geometry.DoublePoint"/>.
    /// </summary>
    [DataContract(Name = "LineProbe")]
    public sealed class ReferenceLineProbe : EstimatedReferencePrimitive<ReferenceLineProbe>, ISingleWidthLine, ILockableLine, IFixableLine, ILine, IStressableLine
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceLineProbe"/> class.
        /// </summary>
        /// <param name="startPos">The position of the start of the line.</param>
        /// <param name="endPos">The position of the end of the line.</param>
        internal ReferenceLineProbe(DoublePoint startPos, DoublePoint endPos)
            : base(2)
        {
            // Both endpoints must be valid at creation; an invalid one throws an exception that
            // names the offending parameter.
            if (!startPos.IsValid)
            {
                throw new ArgumentException(@"Reference primitives must be valid upon creation!", "startPos");
            }

            if (!endPos.IsValid)
            {
                throw new ArgumentException(@"Reference primitives must be valid upon creation!", "endPos");
            }

            Line = new DoubleLine(startPos, endPos);

            // The area defaults to 1 and is written through CommonSource like the other shared
            // members.
            CrossSectionArea = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceLineProbe"/> class.
        /// </summary>
        /// <param name="primitiveToDecorate">The primitive to decorate.</param>
        internal ReferenceLineProbe(ReferenceLineProbe primitiveToDecorate)
            : base(primitiveToDecorate)
        {
        }

        /// <summary>
        /// Gets a value indicating the type of geometric primitive that this <see cref="IReferencePrimitive"/> is representing.
        /// </summary>
        public override PrimitiveType Type
        {
            get { return PrimitiveType.LineProbe; }
        }


        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                //order by ordinal value is the list created for UI.
                return SupportedGraphDataValueTypes3D
                    .Concat(GraphDataValueTypeExtensions.Widths)
                    .Concat(GraphDataValueTypeExtensions.WidthChanges)
                    .Concat(GraphDataValueTypeExtensions.PolarLengths)
                    .Concat(GraphDataValueTypeExtensions.PolarLengthChanges)
                    .Concat(GraphDataValueTypeExtensions.PolarWidths)
                    .ConcatOne(GraphDataValueType.PoissonRatio)
                    .OrderBy(item => (item)).ToArray();
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                // Lengths, angles, angular rates and both stress types, sorted by enum ordinal
                // value.
                return
                    GraphDataValueTypeExtensions.Lengths.Concat(GraphDataValueTypeExtensions.LengthChanges)
                        .Concat(GraphDataValueTypeExtensions.AnglesToXAxis)
                        .Concat(GraphDataValueTypeExtensions.AngleChanges)
                        .Concat(GraphDataValueTypeExtensions.AngularAccelerations)
                        .Concat(GraphDataValueTypeExtensions.AngularVelocities)
                        .Concat(new[] { GraphDataValueType.Stress, GraphDataValueType.TrueStress })
                        .OrderBy(item => (item)).ToArray();
            }
        }


        #region accessors for DataContract members

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line
        {
            get;
            private set;
        }

        /// <summary>
        /// The serialized backing field; the public property accesses the field of CommonSource,
        /// which is not necessarily this instance.
        /// </summary>
        [DataMember(Name = "CrossSectionArea", EmitDefaultValue = false)]
        private double _crossSectionArea;

        public bool IsStartPointFixed
        {
            // The getter and setter both use CommonSource's field, so a value set here is also
            // read back from there.
            get { return CommonSource._isStartPointFixed; }
            set { CommonSource._isStartPointFixed = value; }
        }

        [DataMember(Name = "IsStartPointFixed", EmitDefaultValue = false)]
        private bool _isStartPointFixed;

        public bool IsEndPointFixed
        {
            get { return CommonSource._isEndPointFixed; }
            set { CommonSource._isEndPointFixed = value; }
        }

        [DataMember(Name = "IsEndPointFixed", EmitDefaultValue = false)]
        private bool _isEndPointFixed;

        public bool IsLengthAndRotationLocked
        {
            get { return CommonSource._isLengthAndRotationLocked; }
            set { CommonSource._isLengthAndRotationLocked = value; }
        }

        [DataMember(Name = "IsLengthAndRotationLocked", EmitDefaultValue = false)]
        private bool _isLengthAndRotationLocked;

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine WidthLine
        {
            get;
            set;
        }

        DoublePoint ISingleWidthLine.WidthAnchorPoint
        {
            get
            {
                // Recomputed on every access, from the current Line and WidthLine.
                return Line.Intersect2D(WidthLine);
            }
        }

        public double CrossSectionArea
        {
            get { return CommonSource._crossSectionArea; }
            set { CommonSource._crossSectionArea = value; }
        }
        #endregion

        internal override void Move(params DoublePoint[] locations)
        {
            // At least two locations are required; the first becomes the start, the second the
            // end, and any extra locations are ignored.
            if (locations == null || locations.Length < 2)
            {
                throw new ArgumentException("locations");
            }

            Line = new DoubleLine(locations[0], locations[1]);
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Only free endpoints are enqueued, start before end, so a probe with both ends fixed
            // adds nothing.
            if (!IsStartPointFixed)
            {
                queue.Enqueue(Line.StartPoint);
            }

            if (!IsEndPointFixed)
            {
                queue.Enqueue(Line.EndPoint);
            }
        }

        public override void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Estimates[0] belongs to the start point and Estimates[1] to the end point; they use
            // the same conditions as AppendCorrelablePoints so that each estimate lines up with
            // its point.
            if (!IsStartPointFixed)
            {
                queue.Enqueue(Estimates[0]);
            }

            if (!IsEndPointFixed)
            {
                queue.Enqueue(Estimates[1]);
            }
        }
    }
}
