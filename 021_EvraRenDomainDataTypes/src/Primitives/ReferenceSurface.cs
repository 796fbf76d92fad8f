/*
 * Reference-state surface defined by a polygon component whose vertices are all sent for
 * correlation, and which triangulates that polygon on demand. A triangle cache is cleared whenever
 * the polygon raises VerticesChanged. The handler is attached in the first constructor and again
 * after deserialization, since deserialization does not run constructors. Triangles and
 * HideVectors are read through CommonSource, while a decorator builds its own polygon copy.
 * Deserialization also moves a legacy top-level tensor type into the polygon, mapping obsolete
 * values to LagrangianFinite.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;
using Sobriety.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Reference Surface primitive class.
    /// </summary>
    [DataContract(Name = "Surface")]
    public sealed class ReferenceSurface : DecorableReferencePrimitive<ReferenceSurface>, IPolygon, IAggregatePolygon, IVectorInfo, ICorrelationEstimated
    {
        private const EnhancedTensorType DefaultTensorType = EnhancedTensorType.LagrangianFinite;
        /// <summary>
        /// Readonly, yet the serializer fills it during deserialization like any other data member.
        /// </summary>
        [DataMember(Name = "Polygon")] readonly PolygonComponent _polygon;

        [DataMember(Name = "HideVectors", EmitDefaultValue = false)]
        private bool _hideVectors;

        /// <summary>
        /// Not a data member: the cache is null after deserialization and is rebuilt on the first
        /// request.
        /// </summary>
        Vector3<int>[] _triangles;

        /// <summary>
        /// Read only from older data; None means nothing to migrate, and the field is reset to None
        /// after migration so saved data carry the type only in the polygon.
        /// </summary>
        [DataMember(Name = "TensorType")]
        private EnhancedTensorType _legacyTensorType = EnhancedTensorType.None;

        #region Constructors

        internal ReferenceSurface(DoublePoint firstVertexPos)
        {
            if (!firstVertexPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "firstVertexPos");

            _polygon = new PolygonComponent(0, firstVertexPos, firstVertexPos)
            {
                TensorType = DefaultTensorType
            };
            HideVectors = true;

            // Any vertex change clears the cached triangulation so GetOrComputeTriangles rebuilds
            // it.
            _polygon.VerticesChanged += (sender, args) => _triangles = null;
        }

        internal ReferenceSurface(ReferenceSurface primitiveToDecorate)
            : base(primitiveToDecorate)
        {
            // No VerticesChanged handler is attached here; GetOrComputeTriangles reads triangles
            // through CommonSource, whose own handler clears that cache.
            _polygon = new PolygonComponent(primitiveToDecorate._polygon);
        }

        #endregion

        #region Implementation of IPolygon

        public PolygonComponent Polygon { get { return _polygon; } }
        /// <summary>
        /// The hidden state lives on the polygon component, so setting it here changes the
        /// polygon's flag.
        /// </summary>
        public override bool IsHidden
        {
            get { return Polygon.IsHidden; }
            internal set { Polygon.IsHidden = value; }
        }
        #endregion

        #region Implementation of IPolygonWithTransformEstimates

        /// <summary>
        /// Enqueues the transformation matrix estimates obtained by affine transformation (considering both the translational and affine
        /// parts of the transformation, ignoring other parts) into the queue. And translation is not applicable to surfaces.
        /// The estimates must be appended in the same order as in <see cref="Vertices"/>
        /// </summary>
        /// <param name="queue">The correlation estimate queue.</param>
        /// <param name="includeSeparatelyCorrelatedPoints">If true, the points that are correlated separately (without neighbors) must be included.
        /// If false, the estimates of the points that are correlated as a group must be included.</param>
        public void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?>/*!*/ queue, bool includeSeparatelyCorrelatedPoints)
        {
            Polygon.AppendCorrelationEstimates(queue, includeSeparatelyCorrelatedPoints);
        }

        #endregion

        #region Implementation of ReferencePrimitiveBase

        public IReadOnlyList<DoublePoint> Vertices { get { return Polygon.Vertices; } }

        public bool HideVectors
        {
            get { return CommonSource._hideVectors; }
            set { CommonSource._hideVectors = value; }
        }

        void RecomputeTrianglesIfRequired()
        {
            // Null marks the cache as stale; any non-null array, even an empty one, is reused.
            if (_triangles != null)
                return;
            // Triangulates from CommonSource's polygon vertices, passed as the single outline of a
            // Polygons set.
            var vertices = CommonSource._polygon.Vertices.ToArrayOfPoint2I();
            var polygons = new Polygons(new[] { vertices }, null);
            _triangles = MeshGeneration.ComputeTriangles(vertices, polygons);
        }

        public Vector3<int>[]/*!*/ GetOrComputeTriangles()
        {
            Contract.Ensures(Contract.Result<Vector3<int>[]>() != null);
            // Both the recomputation and the read go through CommonSource, so every instance using
            // the same CommonSource gets the same cached array.
            CommonSource.RecomputeTrianglesIfRequired();
            return CommonSource._triangles;
        }

        public override PrimitiveType Type { get { return PrimitiveType.Surface; } }

        /// <summary>
        /// Move leaves the surface unchanged; its vertices are not moved by this call.
        /// </summary>
        internal override void Move(params DoublePoint[] locations)
        {
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get { return new GraphDataValueType[] { }; }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            // Strains are offered only for 3D data; the 2D list is empty.
            get { return GraphDataValueTypeExtensions.Strains; }
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Every vertex is enqueued regardless of both flags, in Vertices order.
            foreach (var coord in _polygon.Vertices)
                queue.Enqueue(coord);
        }

        #endregion

        #region De-Serialization

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            // Re-attaches the cache-clearing handler on the non-decorator, because the constructor
            // that attaches it does not run during deserialization.
            if (!IsDecorator)
                _polygon.VerticesChanged += (sender, args) => _triangles = null;
            // The migration runs once: resetting the field to None means later saves store the
            // tensor type only in the polygon.
            if (!IsDecorator && (_legacyTensorType != EnhancedTensorType.None))
            {
                Polygon.TensorType = _legacyTensorType.IsEnumObsolete() ? EnhancedTensorType.LagrangianFinite : _legacyTensorType;
                _legacyTensorType = EnhancedTensorType.None;
            }
        }

        #endregion
    }
}
