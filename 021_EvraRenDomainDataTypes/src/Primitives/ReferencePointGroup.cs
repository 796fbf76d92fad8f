/*
 * Defines a reference point group: original point positions with one estimate per point, whose
 * mean serves as the group position. An instance can decorate another group. A decorator copies
 * the points and subscribes to the decoratee's add and remove events, while the independence flag,
 * point additions and removals, and estimates all go through CommonSource. Adding or removing a
 * point updates the source list, resizes its estimates while keeping existing ones, then raises an
 * event so decorators mirror the change. Supported graph types are the 3D set, plus polar types in
 * 2D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using System.Runtime.Serialization;
using Utilities = EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Represents a collection of reference points in an image.
    /// </summary>
    [DataContract]
    public sealed class ReferencePointGroup : EstimatedReferencePrimitive<ReferencePointGroup>, IPointGroup, IPoint
    {
        /// <summary>
        /// The property reads and writes this field on CommonSource, so a decorator shares the
        /// source's value.
        /// </summary>
        [DataMember(Name = "ArePointsIndependent", EmitDefaultValue = false)]
        private bool _arePointsIndependent;

        /// <summary>
        /// The initializer does not run on data-contract deserialization, which is why
        /// OnDeserialized checks for null.
        /// </summary>
        [DataMember(Name = "Points")]
        private List<DoublePoint> _points = new List<DoublePoint>();

        /// <summary>
        /// Initializes a new instance of a <see cref="ReferencePointGroup"/>.
        /// </summary>
        public ReferencePointGroup(IReadOnlyCollection<DoublePoint> positions) : base(positions.Count)
        {
            // Rejects a collection containing any invalid point. An empty collection is accepted,
            // and its count is passed to the base constructor.
            if (positions.Any(item => !item.IsValid))
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(positions));
            }

            this._points.AddRange(positions);
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="ReferencePointGroup"/>.
        /// </summary>
        public ReferencePointGroup(ReferencePointGroup primitiveToDecorate) : base(primitiveToDecorate)
        {
            // The decorator keeps its own copy, so Move and MovePoint on it change only its list,
            // while additions and removals arrive through the events.
            this._points = primitiveToDecorate.Points.ToList();
            this.RegisterDecorateeEvents();
        }

        public override PrimitiveType Type => PrimitiveType.PointGroup;

        public bool ArePointsIndependent
        {
            get => this.CommonSource._arePointsIndependent;
            internal set => this.CommonSource._arePointsIndependent = value;
        }

        /// <summary>
        /// The 2D set is the 3D set plus polar positions, displacements, velocities and
        /// accelerations, sorted by enum value. Both arrays are rebuilt on each access.
        /// </summary>
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal =>
            (
            from item in SupportedGraphDataValueTypes3D
            .Concat(GraphDataValueTypeExtensions.PolarPositions)
            .Concat(GraphDataValueTypeExtensions.PolarDisplacements)
            .Concat(GraphDataValueTypeExtensions.PolarVelocities)
            .Concat(GraphDataValueTypeExtensions.PolarAccelerations)
            orderby item
            select item
            ).ToArray();

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D =>
            (
            from item in GraphDataValueTypeExtensions.Positions
            .Concat(GraphDataValueTypeExtensions.Displacements)
            .Concat(GraphDataValueTypeExtensions.Velocities)
            .Concat(GraphDataValueTypeExtensions.Accelerations)
            .Concat(GraphDataValueTypeExtensions.AngleChanges)
            .Concat(GraphDataValueTypeExtensions.AngularAccelerations)
            .Concat(GraphDataValueTypeExtensions.AngularVelocities)
            orderby item
            select item
            ).ToArray();

        /// <summary>
        /// See <see cref="IPointGroup.Points"/>.
        /// </summary>
        public IReadOnlyList<DoublePoint> Points => this._points.AsReadOnly();

        /// <summary>
        /// See <see cref="IPoint.Position"/>.
        /// </summary>
        public DoublePoint Position => this.Points.Count > 0 ? this.Points.Average() : DoublePoint.Invalid;

        internal override void Move(params DoublePoint[] locations)
        {
            // Only the first location is used, as the new mean of the group.
            if(locations == null || locations.Length < 1) { throw new ArgumentException(nameof(locations)); }

            // The mean is taken once before the loop, and every point is shifted by the same
            // amount. Example: points (0,0) and (2,0) have mean (1,0), so Move((5,5)) shifts them
            // by (4,5) to (4,5) and (6,5).
            var displacement = locations[0] - this.Position;
            for (var i = 0; i < this._points.Count; i++)
            {
                this._points[i] += displacement;
            }
        }

        internal void AddPoint(DoublePoint position)
        {
            // The point is added to the source's list first, because AddEstimate sizes the
            // estimates from that list. The event then lets each registered decorator append the
            // same location.
            this.CommonSource._points.Add(position);
            this.CommonSource.AddEstimate();
            this.CommonSource.PointAdded?.Invoke(this.CommonSource, new PointAddedEventArgs(position));
        }

        internal void MovePoint(int index, DoublePoint position)
        {
            // Changes only this instance's list. An index out of range throws
            // ArgumentOutOfRangeException.
            this._points[index] = position;
        }

        internal void RemovePoint(int index)
        {
            // The point must be removed before RemoveEstimate, which sizes the estimates from the
            // already shortened list.
            this.CommonSource._points.RemoveAt(index);
            this.CommonSource.RemoveEstimate(index);
            this.CommonSource.PointRemoved?.Invoke(this.CommonSource, new PointRemovedEventArgs(index));
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Both flags are ignored, and every point is enqueued in list order.
            foreach (var p in this.Points)
            {
                queue.Enqueue(p);
            }
        }

        /// <summary>
        /// Make sure that the point list is present when deserialized.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext c)
        {
            if(this._points == null) { throw new SerializationException("Required field '_points' was not deserialized."); }

            // Event subscriptions are not serialized, so a deserialized decorator must subscribe
            // to its source again.
            if (this.IsDecorator)
            {
                this.RegisterDecorateeEvents();
            }
        }

        private void RegisterDecorateeEvents()
        {
            // Each handler captures this instance, so the source keeps its decorators reachable
            // for as long as it lives.
            this.CommonSource.PointAdded += (sender, args) =>
            {
                this._points.Add(args.Location);
            };
            this.CommonSource.PointRemoved += (sender, args) =>
            {
                this._points.RemoveAt(args.Index);
            };
        }

        private void AddEstimate()
        {
            if (this.IsDecorator) { throw new InvalidOperationException("The instance does not own any estimates!"); }
            // Runs after the point has been appended. Example: with four points, the estimates are
            // reinitialized to four slots and old estimates 0 to 2 are copied back, leaving the
            // new slot as ReinitEstimates set it.
            var oldEstimates = this.Estimates.ToArray();
            this.ReinitEstimates(this._points.Count);
            for (var i = 0; i < this._points.Count - 1; i++)
            {
                this.SetEstimate(i, oldEstimates[i]);
            }
        }

        private void RemoveEstimate(int index)
        {
            if (this.IsDecorator) { throw new InvalidOperationException("The instance does not own any estimates!"); }
            // Example: removing index 1 from estimates e0, e1, e2, e3 reinitializes three slots
            // and fills them with e0, e2 and e3.
            var newEstimateList = this.Estimates.ToList();
            newEstimateList.RemoveAt(index);
            this.ReinitEstimates(this._points.Count);
            for (var i = 0; i < this._points.Count; i++)
            {
                this.SetEstimate(i, newEstimateList[i]);
            }
        }

        /// <summary>
        /// Raised when a point is added to the group.
        /// </summary>
        event EventHandler<PointAddedEventArgs> PointAdded;

        /// <summary>
        /// Raised when a point is removed from the group.
        /// </summary>
        event EventHandler<PointRemovedEventArgs> PointRemoved;

        /// <summary>
        /// Event data for a point added to the group.
        /// </summary>
        private class PointAddedEventArgs : EventArgs
        {
            public PointAddedEventArgs(DoublePoint location)
            {
                this.Location = location;
            }

            public DoublePoint Location { get; }
        }

        /// <summary>
        /// Event data for a point removed from the group.
        /// </summary>
        private class PointRemovedEventArgs : EventArgs
        {
            public PointRemovedEventArgs(int index)
            {
                this.Index = index;
            }

            public int Index { get; }
        }
    }
}
