/*
 * Describes a chain probe in the reference image: a line between two valid end points, a divider
 * array (six by default) and a segment array (one by default). Settings such as gauge span,
 * original gauge length, averaging threshold, cross-section area and the fixed flags live on
 * CommonSource, while each decorating instance keeps its own Dividers and Segments arrays.
 * SetSegmentsCount and SetDividerCount replace the source's arrays and raise private events that
 * make each registered decorator reallocate its own arrays. AdjustParameters fits the gauge span
 * and original gauge length to a line length, and the selected gauge ids point at the middle
 * gauge.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "ChainProbe")]
    public sealed class ReferenceChainProbe : EstimatedReferencePrimitive<ReferenceChainProbe>, IReferenceChain, IReferenceDividedLine,
        IDividedLine, ILine, IMultiGaugeLine, IStressableLine, IFixableLine
    {
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        [DataMember]
        public DoublePoint[] Dividers { get; private set; }

        [DataMember]
        public DoublePoint[] Segments { get; private set; }

        [DataMember]
        public double LastKnownLineLengthMm { get; private set; }

        public bool IsStartPointFixed
        {
            get { return CommonSource._isStartPointFixed; }
            set { CommonSource._isStartPointFixed = value; }
        }

        public bool IsEndPointFixed
        {
            get { return CommonSource._isEndPointFixed; }
            set { CommonSource._isEndPointFixed = value; }
        }

        #region Divider/segment count changed handlers

        private class DividerCountChangedEventArgs : EventArgs
        {
            public DividerCountChangedEventArgs(int numDividers)
            {
                NumDividers = numDividers;
            }

            public int NumDividers { get; }
        }

        private class SegmentCountChangedEventArgs : EventArgs
        {
            public SegmentCountChangedEventArgs(int numSegments)
            {
                NumSegments = numSegments;
            }

            public int NumSegments { get; }
        }

        /// <summary>
        /// Raised on CommonSource. Decorators subscribe in their decorating constructor and again
        /// after deserialization, because these events are not data members.
        /// </summary>
        private event EventHandler<DividerCountChangedEventArgs> DividerCountChanged;
        private event EventHandler<SegmentCountChangedEventArgs> SegmentCountChanged;

        #endregion Divider/segment count changed handlers

        private const int DefaultNumberOfDividers = 6;
        private const int DefaultNumberOfSegments = 1;

        [DataMember(Name = "AveragingThreshold", EmitDefaultValue = false)]
        private double? _averagingThreshold;

        [DataMember(Name = "CrossSectionArea", EmitDefaultValue = false)]
        private double _crossSectionArea;

        [DataMember(Name = "ExtendedGaugeMeasured")]
        private bool _extendedGaugeMeasured;

        [DataMember(Name = "GaugeSpan")]
        private int _gaugeSpan;

        [DataMember(Name = "OriginalGaugeLength")]
        private double _originalGaugeLength;

        [DataMember(Name = "IsEndPointFixed", EmitDefaultValue = false)]
        private bool _isEndPointFixed;

        [DataMember(Name = "IsStartPointFixed", EmitDefaultValue = false)]
        private bool _isStartPointFixed;

        /// <summary>
        /// Both end points must be valid. The divider and segment arrays start at their default
        /// counts, filled with default points.
        /// </summary>
        internal ReferenceChainProbe(DoublePoint startPos, DoublePoint endPos)
            : base(2)
        {
            if (!startPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(startPos));
            if (!endPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(endPos));

            Line = new DoubleLine(startPos, endPos);
            Dividers = new DoublePoint[DefaultNumberOfDividers];
            Segments = new DoublePoint[DefaultNumberOfSegments];
        }

        /// <summary>
        /// A decorator gets its own arrays of the source's current lengths, filled with default
        /// points. It then subscribes to the source's count changes so those lengths stay in step.
        /// </summary>
        internal ReferenceChainProbe(ReferenceChainProbe primitiveToDecorate)
            : base(primitiveToDecorate)
        {
            Dividers = new DoublePoint[primitiveToDecorate.Dividers.Length];
            Segments = new DoublePoint[primitiveToDecorate.Segments.Length];
            RegisterDecorateeEvents();
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.ChainProbe; }
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get { return SupportedGraphDataValueTypes3D; }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                return GraphDataValueTypeExtensions.Lengths
                    .Concat(GraphDataValueTypeExtensions.LengthChanges)
                    .Concat(new[] { GraphDataValueType.Stress, GraphDataValueType.TrueStress })
                    .OrderBy(item => item)
                    .ToArray();
            }
        }

        /// <summary>
        /// The early return compares this instance's segment count, but the new arrays are written
        /// to CommonSource. The divider count follows from the last fitted length: 100 mm at an
        /// original gauge length of 20 mm with 2 segments gives (int)(100 / 20 * 2) = 10 dividers,
        /// and any fraction is truncated. The divider array is replaced even when its count stays
        /// the same, and all new arrays hold default points.
        /// </summary>
        public void SetSegmentsCount(int numSegments)
        {
            if (Segments.Length == numSegments)
                return;

            var numDividers = (int) (LastKnownLineLengthMm / OriginalGaugeLength * numSegments);

            CommonSource.Segments = new DoublePoint[numSegments];
            CommonSource.SegmentCountChanged?.Invoke(CommonSource, new SegmentCountChangedEventArgs(numSegments));

            CommonSource.Dividers = new DoublePoint[numDividers];
            CommonSource.DividerCountChanged?.Invoke(CommonSource, new DividerCountChangedEventArgs(numDividers));
        }

        /// <summary>
        /// Replaces the source's divider array with one of default points, and decorators follow
        /// through the event. Earlier divider positions are not kept.
        /// </summary>
        public void SetDividerCount(int numDividers)
        {
            if (Dividers.Length == numDividers)
                return;

            CommonSource.Dividers = new DoublePoint[numDividers];
            CommonSource.DividerCountChanged?.Invoke(CommonSource, new DividerCountChangedEventArgs(numDividers));
        }

        /// <summary>
        /// Copies element by element into this instance's existing array, so the lengths must
        /// match. A null or differently sized array throws.
        /// </summary>
        public void SetAllDividers(DoublePoint[] dividers)
        {
            if (dividers == null || dividers.Length != Dividers.Length)
                throw new ArgumentException("Unexpected length!", nameof(dividers));

            for (var i = 0; i < dividers.Length; i++)
                Dividers[i] = dividers[i];
        }

        /// <summary>
        /// Index of the middle gauge for the normal span. 6 dividers with span 1 give 5 gauges and
        /// (6 - 1) / 2 = 2. With an even gauge count, integer division picks the upper of the two
        /// middle gauges.
        /// </summary>
        public int SelectedGaugeId
        {
            get { return (Dividers.Length - GaugeSpan) / 2; }
        }

        /// <summary>
        /// -1 marks the extended gauge as absent, and the deformed probe turns that into an invalid
        /// vector. Otherwise the span doubles: 6 dividers with span 1 give 4 gauges and index (6 -
        /// 2) / 2 = 2.
        /// </summary>
        public int SelectedExtendedGaugeId
        {
            get
            {
                if (!ExtendedGaugeMeasured)
                    return -1;

                return (Dividers.Length - GaugeSpan * 2) / 2;
            }
        }

        /// <summary>
        /// Stored on CommonSource, like the other settings below, so decorators and their source
        /// share one value.
        /// </summary>
        public double OriginalGaugeLength
        {
          get { return CommonSource._originalGaugeLength; }
            internal set
            {
                CommonSource._originalGaugeLength = value;
            }
        }

        public int GaugeSpan
        {
            get { return CommonSource._gaugeSpan; }
            private set
            {
                CommonSource._gaugeSpan = value;
            }
        }

        public bool ExtendedGaugeMeasured
        {
            get { return CommonSource._extendedGaugeMeasured; }
            internal set
            {
                CommonSource._extendedGaugeMeasured = value;
            }
        }

        public DoublePoint[] GetAllPoints()
        {
            return new[] { Line.StartPoint, Line.EndPoint }.Concat(Dividers).ToArray();
        }

        /// <summary>
        /// Uses the same gauge layout as the deformed probe: gauge i joins divider i and divider i
        /// + gaugeSpan.
        /// </summary>
        public DoubleLine[] GetGauges(int gaugeSpan)
        {
            var gauges = new DoubleLine[Dividers.Length - gaugeSpan];

            for (var i = 0; i < gauges.Length; i++)
                gauges[i] = new DoubleLine(Dividers[i], Dividers[i + gaugeSpan]);
            return gauges;
        }

        #region Chain averaging

        /// <summary>
        /// A null threshold switches averaging off in the deformed probe's graph data; otherwise
        /// the value is a strain limit in percent.
        /// </summary>
        public double? AveragingThreshold
        {
            get { return CommonSource._averagingThreshold; }
            internal set { CommonSource._averagingThreshold = value; }
        }

        #endregion Chain averaging


        public double CrossSectionArea
        {
            get { return CommonSource._crossSectionArea; }
            set { CommonSource._crossSectionArea = value; }
        }

#pragma warning disable IDE0060 // Remove unused parameter - method is needed for serialization!
        // ReSharper disable once UnusedMember.Local
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Dividers are required because the gauges and selected ids are sized from them, so
            // loading fails without them. A missing Segments array gets the default count.
            if (Dividers == null)
                throw new SerializationException("Required property Dividers was not deserialized.");

            if (Segments == null)
                Segments = new DoublePoint[DefaultNumberOfSegments];

            // Re-hook the event handlers that exist at runtime - for deserialized primitives
            if (IsDecorator)
            {
                RegisterDecorateeEvents();
                // A decorator returns here and never reinitialises estimates. Only a non-decorator
                // without loaded estimates has them recreated.
                return;
            }

            // Reinitialize the estimates
            if (Estimates == null)
                ReinitEstimates(2);
        }
#pragma warning restore IDE0060

        /// <summary>
        /// Each handler captures this instance and swaps in a fresh array of the announced length.
        /// A decorator's arrays therefore follow the source's counts, but their points are lost.
        /// </summary>
        private void RegisterDecorateeEvents()
        {
            CommonSource.DividerCountChanged += (s, e) => { Dividers = new DoublePoint[e.NumDividers]; };
            CommonSource.SegmentCountChanged += (s, e) => { Segments = new DoublePoint[e.NumSegments]; };
        }

        #region Implementation of IMovablePrimitive

        /// <summary>
        /// At least two locations are required; the first two become the line's start and end, and
        /// the dividers are not moved.
        /// </summary>
        internal override void Move(params DoublePoint[] locations)
        {
            if (locations == null || locations.Length < 2)
                throw new ArgumentException("locations");

            Line = new DoubleLine(locations[0], locations[1]);
        }

        #endregion Implementation of IMovablePrimitive

        #region Implementation of ICorrelablePrimitive

        /// <summary>
        /// The two modes enqueue separate sets: the end points only, or every divider in order. The
        /// fixed flags are not consulted here.
        /// </summary>
        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue,
            bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            if (!includeSeparatelyCorrelatedPoints)
            {
                queue.Enqueue(Line.StartPoint);
                queue.Enqueue(Line.EndPoint);
            }
            else
            {
                Dividers.ForEach(queue.Enqueue);
            }
        }

        #endregion Implementation of ICorrelablePrimitive

        #region IReferenceChain Implementation

        /// <summary>
        /// Returns the chain length modelled by the chosen settings, which is at most lineLengthMm
        /// whenever some span fits.
        /// </summary>
        public double AdjustParameters(double lineLengthMm, bool originalGaugeLengthFixed)
        {
            var numDividers = Dividers.Length;
            var modelledGaugeLength = 0.0;

            // Adjust gaugelength settings to match a new primitive length
            if (originalGaugeLengthFixed && OriginalGaugeLength > 0)
            {
                // Try to fit according to the original gauge length
                var n = (ExtendedGaugeMeasured) ? (numDividers - 1) / 2 : numDividers - 1;
                // With an extended gauge only half the divider intervals can be used, so that the
                // doubled span still fits: 6 dividers give n = 2 instead of 5.
                var gaugeSpan = 0;
                // Spans are tried from 1 upward, and the first whose modelled length fits is kept.
                // With 6 dividers, an original gauge length of 20 and a line of 90, span 1 models
                // 20 * 5 = 100 and span 2 models 10 * 5 = 50, so GaugeSpan becomes 2 and 50 is
                // returned. If no span fits, span n and its length are kept; with n of 0 the loop
                // never runs and both GaugeSpan and the result are 0.
                while (gaugeSpan < n)
                {
                    gaugeSpan++;
                    modelledGaugeLength = OriginalGaugeLength / gaugeSpan * (numDividers - 1);
                    if (modelledGaugeLength <= lineLengthMm)
                        break;
                }
                GaugeSpan = gaugeSpan;
            }
            else
            {
                // Assume equal segment distances - fit according to the line length
                OriginalGaugeLength = lineLengthMm / (numDividers - 1);
                // The dividers are spaced evenly over the line: 100 mm with 6 dividers gives an
                // original gauge length of 20 and a modelled length of 20 * 5 = 100, equal to the
                // line length.
                GaugeSpan = 1;
                modelledGaugeLength = OriginalGaugeLength * (numDividers - 1);
            }

            // Kept for SetSegmentsCount, which derives the new divider count from this length.
            LastKnownLineLengthMm = lineLengthMm;
            return modelledGaugeLength;
        }

        #endregion IReferenceChain Implementation


    }
}
