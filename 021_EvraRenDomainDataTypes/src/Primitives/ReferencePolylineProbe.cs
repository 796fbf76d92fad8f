/*
 * A polyline probe in a reference image: a start and end line plus divider points that split it
 * into segments, with one more segment than dividers. It can stand on its own or decorate a common
 * source, which holds the shared flags and array counts. Count changes go to the common source and
 * are announced through its private events. Decorators subscribe to those events when constructed
 * or deserialized and reallocate their own arrays, so every instance keeps the same counts.
 * Correlable points come out as start, end and then dividers, leaving out any fixed end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "PolylineProbe")]
    public sealed class ReferencePolylineProbe : EstimatedReferencePrimitive<ReferencePolylineProbe>, IReferencePolyline
    {
        /// <summary>
        /// Two dividers and three segments are the defaults, keeping the segment count at the
        /// divider count plus one.
        /// </summary>
        private const int DefaultNumberOfDividers = 2;
        private const int DefaultNumberOfSegments = 3;

        //Decoratable serializable properties:
        [DataMember(Name = "AreSegmentsIndependent", EmitDefaultValue = false)]
        private bool _areSegmentsIndependent;
        [DataMember(Name = "FreeEdit", EmitDefaultValue = false)]
        private bool _freeEdit;
        [DataMember(Name = "IsEndPointFixed", EmitDefaultValue = false)]
        private bool _isEndPointFixed;
        [DataMember(Name = "IsLengthAndRotationLocked", EmitDefaultValue = false)]
        private bool _isLengthAndRotationLocked;
        [DataMember(Name = "IsStartPointFixed", EmitDefaultValue = false)]
        private bool _isStartPointFixed;

        internal ReferencePolylineProbe(DoublePoint startPos, DoublePoint endPos) : base(4)
        {
            // Both end points must be valid, so a probe is never built on an invalid line.
            if (!startPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(startPos));
            if (!endPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(endPos));

            Line = new DoubleLine(startPos, endPos);
            Dividers = new DoublePoint[DefaultNumberOfDividers];
            Segments = new DoublePoint[DefaultNumberOfSegments];
        }

        /// <summary>
        /// Only the array lengths come from the decorated probe; the new arrays start with default
        /// points and are not copies.
        /// </summary>
        internal ReferencePolylineProbe(ReferencePolylineProbe primitiveToDecorate) : base(primitiveToDecorate)
        {
            Dividers = new DoublePoint[primitiveToDecorate.Dividers.Length];
            Segments = new DoublePoint[primitiveToDecorate.Segments.Length];
            RegisterDecorateeEvents();
        }

        /// <summary>
        /// DataContract deserialization does not run constructors, so the required Dividers check
        /// and the event subscription of a decorator are done here.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (Dividers == null)
                throw new SerializationException($"Required property {nameof(Dividers)} was not deserialized.");
            if (IsDecorator)
                RegisterDecorateeEvents();
        }

        /// <summary>
        /// The handlers replace this instance's arrays with new default-filled ones at the
        /// announced size, dropping earlier points. The common source keeps a reference to this
        /// instance through them.
        /// </summary>
        private void RegisterDecorateeEvents()
        {
            CommonSource.DividerCountChanged += (s, e) => Dividers = new DoublePoint[e.NumDividers];
            CommonSource.SegmentCountChanged += (s, e) => Segments = new DoublePoint[e.NumSegments];
        }
        
        public override PrimitiveType Type => PrimitiveType.PolylineProbe;

        /// <summary>
        /// Only the first two locations are used, as start and end; any further entries are ignored
        /// and the dividers keep their values.
        /// </summary>
        internal override void Move(params DoublePoint[] locations)
        {
            if (locations == null || locations.Length < 2)
                throw new ArgumentException(nameof(locations));

            Line = new DoubleLine(locations[0], locations[1]);
        }

        private event EventHandler<DividerCountChangedEventArgs> DividerCountChanged;
        private event EventHandler<SegmentCountChangedEventArgs> SegmentCountChanged;

        /// <summary>
        /// Each access rebuilds and sorts a fresh array.
        /// </summary>
        private GraphDataValueType[] SupportedGraphDataValueTypes2DAnd3D => GraphDataValueTypeExtensions.Lengths
            .Concat(GraphDataValueTypeExtensions.LengthChanges)
            .Concat(GraphDataValueTypeExtensions.Curvatures)
            .ConcatOne(GraphDataValueType.MaximumDeflection)
            .OrderBy(item => item)
            .ToArray();

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal => 
            SupportedGraphDataValueTypes2DAnd3D
                .Concat(GraphDataValueTypeExtensions.PolarLengths)
                .Concat(GraphDataValueTypeExtensions.PolarLengthChanges)
                .OrderBy(item => item)
                .ToArray();

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D =>
            SupportedGraphDataValueTypes2DAnd3D
                .ConcatOne(GraphDataValueType.RadiusOfCurvature)
                .OrderBy(item => item)
                .ToArray();

        /// <summary>
        /// Queue order is start, end, then each divider. A fixed end is left out, so the matching
        /// reads must skip it in the same way.
        /// </summary>
        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            if (!IsStartPointFixed)
                queue.Enqueue(Line.StartPoint);
            if (!IsEndPointFixed)
                queue.Enqueue(Line.EndPoint);

            Dividers.ForEach(queue.Enqueue);
        }

        private class SegmentCountChangedEventArgs : EventArgs
        {
            public SegmentCountChangedEventArgs(int numSegments)
            {
                NumSegments = numSegments;
            }

            public int NumSegments { get; }
        }

        private class DividerCountChangedEventArgs : EventArgs
        {
            public DividerCountChangedEventArgs(int numDividers)
            {
                NumDividers = numDividers;
            }

            public int NumDividers { get; }
        }

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        [DataMember]
        public DoublePoint[] Dividers { get; private set; }

        [DataMember]
        public DoublePoint[] Segments { get; private set; }

        /// <summary>
        /// The check uses this instance's own segment count, which the events keep equal to the
        /// common source's count. For example, 4 segments gives 3 dividers and reinitializes 2 + 3
        /// = 5 estimates, the same number of points GetAllPoints returns. Segments are replaced and
        /// announced before dividers, so decorators have the new segment arrays before the
        /// estimates are reset.
        /// </summary>
        public void SetSegmentsCount(int numSegments)
        {
            if (Segments.Length == numSegments)
                return;

            var numDividers = numSegments - 1;
            CommonSource.Segments = new DoublePoint[numSegments];
            CommonSource.SegmentCountChanged?.Invoke(CommonSource, new SegmentCountChangedEventArgs(numSegments));
            CommonSource.Dividers = new DoublePoint[numDividers];
            CommonSource.ReinitEstimates(DefaultNumberOfDividers + numDividers);
            CommonSource.DividerCountChanged?.Invoke(CommonSource, new DividerCountChangedEventArgs(numDividers));
        }

        /// <summary>
        /// Mirrors SetSegmentsCount from the divider side: 1 divider gives 2 segments and 3
        /// estimates, with the same order of replacement and notification.
        /// </summary>
        public void SetDividerCount(int numDividers)
        {
            if (Dividers.Length == numDividers)
                return;

            var numSegments = numDividers + 1;
            CommonSource.Segments = new DoublePoint[numSegments];
            CommonSource.SegmentCountChanged?.Invoke(CommonSource, new SegmentCountChangedEventArgs(numSegments));
            CommonSource.Dividers = new DoublePoint[numDividers];
            CommonSource.ReinitEstimates(DefaultNumberOfDividers + numDividers);
            CommonSource.DividerCountChanged?.Invoke(CommonSource, new DividerCountChangedEventArgs(numDividers));
        }

        /// <summary>
        /// Values are copied into the existing array, so it keeps its identity. The length must
        /// equal the current divider count, which SetDividerCount sets.
        /// </summary>
        public void SetAllDividers(DoublePoint[] dividers)
        {
            if (dividers == null || dividers.Length != Dividers.Length)
                throw new ArgumentException("Unexpected length!", nameof(dividers));

            for (int i = 0; i < dividers.Length; i++)
                Dividers[i] = dividers[i];
        }

        /// <summary>
        /// The flags live on the common source, so setting one through any decorator changes it for
        /// all of them.
        /// </summary>
        public bool IsStartPointFixed { get => CommonSource._isStartPointFixed; set => CommonSource._isStartPointFixed = value; }
        public bool IsEndPointFixed { get => CommonSource._isEndPointFixed; set => CommonSource._isEndPointFixed = value; }

        public bool IsLengthAndRotationLocked { get => CommonSource._isLengthAndRotationLocked; set => CommonSource._isLengthAndRotationLocked = value; }

        public bool AreSegmentsIndependent { get => CommonSource._areSegmentsIndependent; internal set => CommonSource._areSegmentsIndependent = value; }

        public bool FreeEdit { get => CommonSource._freeEdit; internal set => CommonSource._freeEdit = value; }

        /// <summary>
        /// Always start, end, then dividers, so the array holds two more points than there are
        /// dividers.
        /// </summary>
        public DoublePoint[] GetAllPoints() => new[] { Line.StartPoint, Line.EndPoint }.Concat(Dividers).ToArray();
    }
}
