/*
 * Reference definition of a PIV field area that uses the local data range by default and treats
 * every graph value type as computed in every sector. In 2D it offers displacements, velocities
 * and accelerations in both Cartesian and polar form, sorted by enum value. In 3D it offers none.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.DataTypes.Geometry;

    [DataContract(Name = "PivField")]
    public sealed class ReferencePivField : ReferencePolygonalArea
    {
        private const DataRangeType DefaultRangeTypePrivate = DataRangeType.Local;

        internal ReferencePivField()
            : base(DefaultRangeTypePrivate)
        {
        }

        protected override DataRangeType DefaultRangeType
        {
            get { return DefaultRangeTypePrivate; }
        }

        /// <summary>
        /// Returns true for any value type and any sector index; neither argument is checked.
        /// </summary>
        internal override bool IsValueTypeComputedInSector(GraphDataValueType valueType, int sectorIndex)
        {
            return true;
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.PivField; }
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // The six groups are joined and then sorted by enum value, so their order in the
                // list does not affect the result.
                return GraphDataValueTypeExtensions.Displacements
                    .Concat(GraphDataValueTypeExtensions.Velocities)
                    .Concat(GraphDataValueTypeExtensions.Accelerations)
                    .Concat(GraphDataValueTypeExtensions.PolarDisplacements)
                    .Concat(GraphDataValueTypeExtensions.PolarVelocities)
                    .Concat(GraphDataValueTypeExtensions.PolarAccelerations)
                    .OrderBy((item) => item).ToArray();
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            // A fresh empty array, so a PIV field has no 3D graph values.
            get { return new GraphDataValueType[0]; }
        }
    }
}
