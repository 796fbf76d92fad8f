/*
 * Reference-image definition of a point probe: one position, an optional width line, and the
 * vector type to show. It adds one point to correlation queues, matching the one point its
 * deformed counterpart takes back. It moves to the first location it is given. The shown vector
 * type is read from and written to CommonSource, so every instance that resolves to the same
 * source shares one setting.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.DataTypes.Geometry;

    [DataContract(Name = "PointProbe")]
    public sealed class ReferencePointProbe : EstimatedReferencePrimitive<ReferencePointProbe>, IPoint, ISingleWidthLine, IVectorSelectionInfo
    {
        [DataMember(Name = "Position", EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        /// <summary>
        /// Backing field for ShownVectorType; the accessors only read and write this field on the
        /// CommonSource instance.
        /// </summary>
        [DataMember(Name = "ShownVectorType", EmitDefaultValue = false)]
        private GraphDataValueType _shownVectorType;

        /// <summary>
        /// Rejects an invalid position with ArgumentException, so a newly created probe always has
        /// a valid position.
        /// </summary>
        internal ReferencePointProbe(DoublePoint position)
            : base(1)
        {
            if (!position.IsValid)
            {
                throw new System.ArgumentException("Reference primitives must be valid upon creation!", nameof(position));
            }

            this.Position = position;
        }

        /// <summary>
        /// Position and WidthLine are not set by this constructor.
        /// </summary>
        internal ReferencePointProbe(ReferencePointProbe primitiveToDecorate)
            : base(primitiveToDecorate)
        {
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.PointProbe; }
        }

        /// <summary>
        /// Null or empty input throws; when several locations are given, only the first is used.
        /// </summary>
        internal override void Move(params DoublePoint[] locations)
        {
            if (locations == null || locations.Length < 1)
            {
                throw new System.ArgumentException(nameof(locations));
            }

            this.Position = locations[0];
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // The 2D set is the 3D set plus the width and polar groups, sorted by enum value.
                return SupportedGraphDataValueTypes3D
                    .Concat(GraphDataValueTypeExtensions.Widths)
                    .Concat(GraphDataValueTypeExtensions.WidthChanges)
                    .Concat(GraphDataValueTypeExtensions.PolarPositions)
                    .Concat(GraphDataValueTypeExtensions.PolarDisplacements)
                    .Concat(GraphDataValueTypeExtensions.PolarWidths)
                    .Concat(GraphDataValueTypeExtensions.PolarVelocities)
                    .Concat(GraphDataValueTypeExtensions.PolarAccelerations)
                    .OrderBy((item) => item).ToArray();
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                // Plain positions, motion and standard deviations; these are also the base of the
                // 2D set.
                return GraphDataValueTypeExtensions.Positions
                    .Concat(GraphDataValueTypeExtensions.Displacements)
                    .Concat(GraphDataValueTypeExtensions.Velocities)
                    .Concat(GraphDataValueTypeExtensions.Accelerations)
                    .Concat(GraphDataValueTypeExtensions.StandardDeviations)
                    .OrderBy((item) => item).ToArray();
            }
        }

        /// <summary>
        /// Always enqueues exactly one point, and both flags are ignored;
        /// DeformedPointProbe.UpdateCorrelablePoints dequeues that one point.
        /// </summary>
        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            queue.Enqueue(this.Position);
        }

        DoublePoint ISingleWidthLine.WidthAnchorPoint { get { return this.Position; } }
        [DataMember(Name = "WidthLine", EmitDefaultValue = false)]
        public DoubleLine WidthLine { get; set; }

        /// <summary>
        /// Reads and writes go through CommonSource, so a change made on one instance shows on
        /// every instance that shares that source.
        /// </summary>
        public GraphDataValueType ShownVectorType
        {
            get { return this.CommonSource._shownVectorType; }
            set { this.CommonSource._shownVectorType = value; }
        }
    }
}
