/*
 * Extends a computed polygon area with a sphere and per-grid-point standard deviations for a
 * thermal grid area. When separately correlated points are included, correlation queues carry the
 * vertices of the reference's included polygons ahead of the grid data. This class skips that many
 * entries before the base class or its own code reads the rest. GetGraphData appends a radius of
 * curvature from the sphere to the base values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Deformed primitive representing a thermal grid area.
    /// </summary>
    [DataContract(Name = "TGA")]
    public sealed class DeformedThermalGridArea : ComputedPolygonArea, ISphere
    {
        /// <summary>
        /// Set once at construction to the total vertex count of the reference's included polygons,
        /// which must equal the number of vertices the reference enqueues ahead of its base points.
        /// </summary>
        private readonly int _numDiscaredPoints;

        internal DeformedThermalGridArea(ReferenceThermalGridArea refArea, DeformedPrimitiveCategory primitiveCategory)
            : base(refArea, primitiveCategory)
        {
            _numDiscaredPoints = refArea.IncludedPolygons.Sum(item => item.Vertices.Count);
        }

        public override PrimitiveType Type => PrimitiveType.ThermalGridArea;

        public DoublePoint[] StandardDeviations { get; private set; }

        [DataMember(Name = "S", EmitDefaultValue = false)]
        public DoubleSphere Sphere {
            get; set;
        }

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (includeSeparatelyCorrelatedPoints)
            {
                for (int i = 0; i < _numDiscaredPoints; i++)
                    queue.Dequeue();
            }

            base.UpdateCorrelablePoints(queue, includeSeparatelyCorrelatedPoints);
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (!includeSeparatelyCorrelatedPoints)
                return;

            for (int i = 0; i < _numDiscaredPoints; i++)
                queue.Dequeue();

            // One deviation is read per grid point, after the skipped vertices; the array is only
            // created when separately correlated points are included.
            StandardDeviations = new DoublePoint[GridPoints.Length];
            for (int i = 0; i < StandardDeviations.Length; i++)
                StandardDeviations[i] = queue.Dequeue();
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Only the reference type is checked here; refPrimitiveData is passed on to the base
            // class unchecked.
            if (!(refPrimitiveInfo is ReferenceThermalGridArea))
                throw new NotSupportedException("Invalid reference primitive type.");

            var data = base.GetGraphData(refPrimitiveInfo, refPrimitiveData, constantProvider);
            data.Add(new PrimitiveGraphDataUnit(Sphere.NullableRadius, GraphDataValueType.RadiusOfCurvature, refPrimitiveInfo));
            return data;
        }
    }
}
