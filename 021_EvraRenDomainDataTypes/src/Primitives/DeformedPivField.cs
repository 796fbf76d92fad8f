namespace EvraRen.Domain.DataTypes.Primitives
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using EvraRen.Domain.DataTypes.Geometry;

    [DataContract(Name = "PF")]
    public sealed class DeformedPivField : ComputedPolygonArea
    {
        internal DeformedPivField(ReferencePivField refArea, DeformedPrimitiveCategory primitiveCategory)
            : base(refArea, primitiveCategory)
        {
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.PivField; }
        }

        /// <summary>
        /// The queue holds one deviation per grid point, in grid order, when separately correlated
        /// points are included; those entries are consumed here so later primitives read their own
        /// entries.
        /// </summary>
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Without separately correlated points the queue holds nothing for this field, so
            // dequeuing would take other primitives' values.
            if (!includeSeparatelyCorrelatedPoints)
            {
                // Grid points are included in the list of separately correlated point only when motion windows were removed from the reference image.
                return;
            }

            for (int i = 0; i < GridPoints.Length; ++i)
            {
                queue.Dequeue();
            }
        }
    }
}
