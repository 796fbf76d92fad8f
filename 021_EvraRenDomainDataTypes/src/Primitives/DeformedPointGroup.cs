/*
 * Holds the measured positions of a point group in one image, one array slot per point of its
 * reference group, along with a table of averaged values. Position is either set explicitly or
 * computed as the mean of the points, and rewriting the points from a queue drops any explicit
 * position. The queue methods read or write one entry per point, in array order, so callers must
 * walk primitives in the same sequence for the queues to stay aligned. Graph data combines the
 * group position, its polar form, table values for the remaining supported types and, for
 * independent points, per-point series.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using Utilities = EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Represents a collection of points in an image.
    /// </summary>
    [DataContract(Name = "PG")]
    public sealed class DeformedPointGroup : DeformedPrimitiveBase, IPointGroup, IPoint
    {
        /// <summary>
        /// Initializes a new instance of a <see cref="DeformedPointGroup"/>.
        /// </summary>
        public DeformedPointGroup(ReferencePointGroup refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            // Copied primitives take the reference points. Otherwise the array only gets the
            // reference's length with default elements, so later queue updates can fill it slot by
            // slot.
            this._points = primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive ? refProbe.Points.ToArray() : new DoublePoint[refProbe.Points.Count];
            this.Values = new TableOfAverages();
        }

        /// <summary>
        /// Set to true only by the Position setter and cleared by UpdatePoints, so an explicit
        /// position survives until the points are rewritten.
        /// </summary>
        [DataMember(Name = "IPS")]
        private bool _isPositionSet;

        [DataMember(Name = "Pts", IsRequired = true)]
        private DoublePoint[] _points;

        [DataMember(Name = "Pos")]
        private DoublePoint _position;

        public double? AngleRadians { get; set; }

        public override PrimitiveType Type => PrimitiveType.PointGroup;

        [DataMember]
        public TableOfAverages Values { get; set; }

        /// <summary>
        /// See <see cref="IPointGroup.Points"/>
        /// </summary>
        public IReadOnlyList<DoublePoint> Points => this._points;

        /// <summary>
        /// See <see cref="IPoint.Position"/>.
        /// </summary>
        public DoublePoint Position
        {
            set
            {
                this._isPositionSet = true;
                this._position = value;
            }
            get
            {
                // When no position has been set, the mean is recomputed on every read. Example:
                // points (0,0) and (2,4) give (1,2). The result is also stored in _position, which
                // is the value that gets serialized.
                if (this._isPositionSet)
                {
                    return this._position;
                }

                // An empty group has no mean, so it reports DoublePoint.Invalid, and IsValid is
                // then false.
                this._position = this.Points.Count > 0 ? this.Points.Average() : DoublePoint.Invalid;
                return this._position;
            }
        }

        public override bool IsValid => this.Position.IsValid;

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Both casts throw if the reference primitive or its data is not of the point-group
            // types.
            var refPointGroupInfo = refPrimitiveInfo as ReferencePointGroup ?? throw new System.InvalidOperationException("Invalid reference primitive type.");
            var refPointGroupData = refPrimitiveData as DeformedPointGroup ?? throw new System.InvalidOperationException("Invalid reference primitive type.");
            var result = new List<PrimitiveGraphDataUnit>();
            result.AddRange(PrimitiveGraphDataGeneration.GetPositionGraphDataUnits(this.Position, refPrimitiveInfo, refPointGroupInfo.Position));
            result.AddRange(PrimitiveGraphDataGeneration.GetPolarPositionGraphDataUnits(this.Position.ToPolarDoublePoint(), refPrimitiveInfo, refPointGroupInfo.Position));
            // Collects the value types already covered by the position and polar units. The loop
            // then fills only the other supported types, taking them from the Values table.
            var aggregratedValueTypes = from unit in result select unit.ValueType;
            foreach (var valueType in refPrimitiveInfo.AllSupportedGraphDataValues.Except(aggregratedValueTypes))
            {
                result.Add(
                    new PrimitiveGraphDataUnit(this.Values.Get(valueType), valueType, refPrimitiveInfo, refPointGroupInfo.Position)
                    );
            }

            // Point i is paired with point i of refPointGroupData, so that group needs at least as
            // many points as this one. The label comes from the index.
            if (refPointGroupInfo.ArePointsIndependent)
            {
                for (var i = 0; i < this.Points.Count; i++)
                {
                    var point = this.Points[i]; var refPoint = refPointGroupData.Points[i];
                    var polarPoint = point.ToPolarDoublePoint(); var polarRefPoint = refPoint.ToPolarDoublePoint();
                    var id = Utilities.StringExtensions.GenerateLabelFromId(i);
                    result.AddRange(PrimitiveGraphDataGeneration.GetPositionGraphDataUnits(point, refPrimitiveInfo, refPoint, GraphDataSelectorType.Point, id));
                    // Displacement is the difference between matching points. Example: point (5,3)
                    // against reference point (4,1) gives (1,2).
                    result.AddRange(PrimitiveGraphDataGeneration.GetDisplacementGraphDataUnits(point - refPoint, refPrimitiveInfo, refPoint, GraphDataSelectorType.Point, id));
                    result.AddRange(PrimitiveGraphDataGeneration.GetPolarPositionGraphDataUnits(polarPoint, refPrimitiveInfo, refPoint, GraphDataSelectorType.Point, id));
                    result.AddRange(PrimitiveGraphDataGeneration.GetPolarDisplacementGraphDataUnits(polarPoint - polarRefPoint, refPrimitiveInfo, refPoint, GraphDataSelectorType.Point, id));
                }
            }

            return result;
        }

        /// <summary>
        /// includeSeparatelyCorrelatedPoints has no effect here, and every point is replaced from
        /// the queue.
        /// </summary>
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints) { this.UpdatePoints(queue); }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Deviations are not stored. One entry per point is discarded so that the next
            // primitive starts reading at its own entries.
            for (var i = 0; i < this._points.Length; i++)
            {
                queue.Dequeue();
            }
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            foreach (var p in this.Points)
            {
                queue.Enqueue(p);
            }
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval) { this.UpdatePoints(queue); }

        /// <summary>
        /// The queue must hold at least one entry per point in this group, otherwise Dequeue throws
        /// InvalidOperationException partway through the update.
        /// </summary>
        private void UpdatePoints(Queue<DoublePoint> queue)
        {
            for (var i = 0; i < this._points.Length; i++)
            {
                this._points[i] = queue.Dequeue();
            }

            // Clearing the flag makes Position fall back to the mean of the new points.
            this._isPositionSet = false;
        }

        /// <summary>
        /// Make sure that the table of values is present when deserialized.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext c)
        {
            // Constructors do not run during data-contract deserialization, so a stream without
            // this member would leave Values null.
            if (this.Values == null)
            {
                this.Values = new TableOfAverages();
            }
        }
    }
}
