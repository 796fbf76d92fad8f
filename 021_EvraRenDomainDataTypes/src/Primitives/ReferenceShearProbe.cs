/*
 * Describes a shear probe on the reference image as two blades, each a line between two points.
 * All four points must be valid at creation. Move and AppendCorrelablePoints use one fixed order,
 * first blade start and end, then second blade start and end, so correlated positions map back to
 * the right blade ends. The same set of graph value types is offered for 2D and 3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "ShearProbe")]
    public sealed class ReferenceShearProbe : ReferencePrimitiveBase, IShear
    {
        internal ReferenceShearProbe(
            DoublePoint firstBladeStartPos,
            DoublePoint firstBladeEndPos,
            DoublePoint secondBladeStartPos,
            DoublePoint secondBladeEndPos)
        {
            // Each point is checked on its own, so the exception names the invalid argument.
            if (!firstBladeStartPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "firstBladeStartPos");
            }

            if (!firstBladeEndPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "firstBladeEndPos");
            }

            if (!secondBladeStartPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "secondBladeStartPos");
            }

            if (!secondBladeEndPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "secondBladeEndPos");
            }

            FirstBlade = new DoubleLine(firstBladeStartPos, firstBladeEndPos);
            SecondBlade = new DoubleLine(secondBladeStartPos, secondBladeEndPos);
        }

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine FirstBlade { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine SecondBlade { get; private set; }

        public bool IsValid
        {
            get { return this.FirstBlade.IsValid && this.SecondBlade.IsValid; }
        }

        /// <summary>
        /// With EmitDefaultValue off, an unlocked probe leaves this member out of serialized data.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsAngleLocked { get; set; }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.ShearProbe; }
        }

        internal override void Move(params DoublePoint[] locations)
        {
            // Fewer than four locations is rejected. Locations beyond the fourth are ignored.
            if (locations == null || locations.Length < 4)
            {
                throw new ArgumentException("locations");
            }
            FirstBlade = new DoubleLine(locations[0], locations[1]);
            SecondBlade = new DoubleLine(locations[2], locations[3]);
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // 2D data offers exactly what 3D offers.
                return this.SupportedGraphDataValueTypes3D;
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                // Combines all angle and angle-change types with shear strain and sorts them by
                // enum value, building a new array on each read.
                return GraphDataValueTypeExtensions.Angles
                    .Concat(GraphDataValueTypeExtensions.AngleChanges)
                    .ConcatOne(GraphDataValueType.ShearStrain)
                    .OrderBy(item => item)
                    .ToArray();
            }
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Points are queued in the same order in which Move reads them.
            queue.Enqueue(FirstBlade.StartPoint);
            queue.Enqueue(FirstBlade.EndPoint);
            queue.Enqueue(SecondBlade.StartPoint);
            queue.Enqueue(SecondBlade.EndPoint);
        }
    }

}
