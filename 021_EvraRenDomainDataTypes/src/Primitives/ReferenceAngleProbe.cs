using System;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A <see cref="ReferencePrimitiveBase"/> that represents an angle probe on the reference image.
    /// </summary>
    [DataContract(Name = "AngleProbe")]
    public sealed class ReferenceAngleProbe : ReferencePrimitiveBase, IAngle
    {
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceAngleProbe"/> class.
        /// </summary>
        /// <param name="vertexPos">The position of the vertex of the angle.</param>
        /// <param name="firstRayEndPos">The position of the second point of the first ray of the angle.</param>
        /// <param name="secondRayEndPos">The position of the Second point of the second ray of the angle.</param>
        internal ReferenceAngleProbe(DoublePoint vertexPos, DoublePoint firstRayEndPos, DoublePoint secondRayEndPos)
        {
            // Each point is checked on its own, so the exception names the first invalid argument.
            if (!vertexPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "vertexPos");
            }
            
            if (!firstRayEndPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "firstRayEndPos");
            }
            
            if (!secondRayEndPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "secondRayEndPos");
            }
            
            Vertex = vertexPos;
            FirstRayEnd = firstRayEndPos;
            SecondRayEnd = secondRayEndPos;
        }
        #endregion

        /// <summary>
        /// Gets the vertex of the angle.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Vertex { get; private set; }

        /// <summary>
        /// Gets the position of the second point of the first ray of the angle.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint FirstRayEnd { get; private set; }

        /// <summary>
        /// Gets the position of the second point of the second ray of the angle.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint SecondRayEnd { get; private set; }

        #region Properties

        /// <inheritdoc />
        public bool IsValid => Vertex.IsValid && FirstRayEnd.IsValid && SecondRayEnd.IsValid;

        /// <summary>
        /// Gets a value indicating whether to draw angle arc lock solid.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsAngleLocked { get; set; }

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.AngleProbe; } }
        #endregion

        #region Class Methods

        /// <inheritdoc />
        internal override void Move(params DoublePoint[] locations)
        {
            // Locations are read in the order vertex, first ray end, second ray end. Any extra
            // entries are ignored.
            if (locations == null || locations.Length < 3)
            {
                throw new ArgumentException("locations");
            }

            Vertex = locations[0];
            FirstRayEnd = locations[1];
            SecondRayEnd = locations[2];
        }
        #endregion

        /// <inheritdoc />
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal { get { return SupportedGraphDataValueTypes3D; } }

        /// <inheritdoc />
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D =>
            GraphDataValueTypeExtensions.Angles.Concat(GraphDataValueTypeExtensions.AngleChanges).OrderBy(item => item).ToArray();

        /// <inheritdoc />
        internal override void AppendCorrelablePoints(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // This order (vertex, first ray end, second ray end) must match the order in which
            // DeformedAngleProbe dequeues the points. Otherwise the points get swapped.
            queue.Enqueue(Vertex);
            queue.Enqueue(FirstRayEnd);
            queue.Enqueue(SecondRayEnd);
        }
    }
}
