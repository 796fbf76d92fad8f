namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using GraphData;
    using Geometry;
    using TrackedData;

    /// <summary>
    /// Represents a deformed grid area primitive.
    /// </summary>
    [DataContract(Name = "GA")]
    public sealed class DeformedGridArea : ComputedPolygonArea, ISphere
    {
        #region Private Members

        /// <summary>
        /// This is the number of polygon vertices the reference area enqueues ahead of the grid
        /// points. It is captured at construction, so it must match the reference area's polygons
        /// when queues are exchanged.
        /// </summary>
        private readonly int _numDiscaredPoints;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeformedGridArea"/> class.
        /// </summary>
        internal DeformedGridArea(ReferenceGridArea refArea, DeformedPrimitiveCategory primitiveCategory)
            : base(refArea, primitiveCategory)
        {
            // One queue entry is counted per vertex, over all included polygons.
            this._numDiscaredPoints = refArea.IncludedPolygons.Sum(item => item.Vertices.Count);
        }
        #endregion

        #region IDeformedPrimitive members

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.GridArea; } }
        #endregion

        #region ISphere members

        /// <summary>
        /// Gets the std. dev. values corresponding to all points in the area.
        /// </summary>
        public DoublePoint[] StandardDeviations { get; private set; }

        /// <summary>
        /// Gets or sets the sphere resulting from the sphere fit.
        /// </summary>
        /// <remarks>
        /// May be invalid if the grid area has no estimates and if no sphere fit has been computed.
        /// </remarks>
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        [DataMember(Name = "S", EmitDefaultValue = false)]
        public DoubleSphere Sphere { get; set; }
        #endregion

        #region Internal Members

        /// <inheritdoc />
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // The polygon vertex results are dropped here; only the base class's points are kept.
            if (includeSeparatelyCorrelatedPoints)
            {
                for (int i = 0; i < this._numDiscaredPoints; i++)
                {
                    queue.Dequeue();
                }
            }

            // The base class must see the queue positioned at the first point after the vertices.
            base.UpdateCorrelablePoints(queue, includeSeparatelyCorrelatedPoints);
        }

        /// <inheritdoc />
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Without separately correlated points, the standard deviation queue is not read and
            // StandardDeviations keeps its previous value.
            if (!includeSeparatelyCorrelatedPoints) return;

            for (int i = 0; i < this._numDiscaredPoints; i++)
            {
                queue.Dequeue();
            }

            // After skipping the vertex entries, one deviation is read per grid point.
            this.StandardDeviations = new DoublePoint[this.GridPoints.Length];
            for (int i = 0; i < this.StandardDeviations.Length; i++)
                this.StandardDeviations[i] = queue.Dequeue();
        }

        /// <inheritdoc />
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, 
                                                                        DeformedPrimitiveBase refPrimitiveData,
                                                                        IHelperConstantProvider constantProvider)
        {
            // The base class reads the surface values first; the radius of curvature is then added
            // to its list.
            if (!(refPrimitiveInfo is ReferenceGridArea))
                throw new NotSupportedException("Invalid reference primitive type.");

            // Compute the rest of the surface attributes first.
            IList<PrimitiveGraphDataUnit> units = base.GetGraphData(refPrimitiveInfo, refPrimitiveData, constantProvider);

            // Add the sphere primitive on top.
            units.Add(new PrimitiveGraphDataUnit(this.Sphere.NullableRadius, GraphDataValueType.RadiusOfCurvature, refPrimitiveInfo, GraphDataSelectorType.None));

            return units;
        }
        #endregion
    }
}
