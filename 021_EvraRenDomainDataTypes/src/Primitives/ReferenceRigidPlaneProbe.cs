/*
 * Reference-state rigid plane probe holding a single position that must be valid when created.
 * Move takes the first supplied location. AppendCorrelablePoints contributes that position only
 * when separately correlated points are requested, and the deformed probe's queue updates mirror
 * this. It declares no supported 2D or 3D graph value types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Reference version of the rigid plane probe primitive.
    /// </summary>
    [DataContract(Name = "RigidPlaneProbe")]
    public sealed class ReferenceRigidPlaneProbe : ReferencePrimitiveBase, IPoint
    {
        internal ReferenceRigidPlaneProbe(DoublePoint position)
        {
            // Only construction checks validity; Move assigns whatever location it is given.
            if (!position.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "position");

            Position = position;
        }

        #region Implementation of IPoint

        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        #endregion

        #region Implementation of ReferencePrimitiveBase

        public override PrimitiveType Type
        {
            get { return PrimitiveType.RigidPlaneProbe; }
        }

        internal override void Move(params DoublePoint[] locations)
        {
            // Locations beyond the first are ignored.
            if (locations == null || locations.Length < 1)
                throw new ArgumentException("locations");

            Position = locations[0];
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Without the flag nothing is enqueued, so the deformed probe must dequeue nothing
            // under the same flag.
            if (includeSeparatelyCorrelatedPoints)
                queue.Enqueue(Position);
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get { return new GraphDataValueType[] { }; }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get { return new GraphDataValueType[] { }; }
        }

        #endregion
    }
}
