/*
 * Holds the measured state of a line probe in one image: the tracked line, an optional width line,
 * a table of averaged values and stress values, all seeded from a reference probe. The constructor
 * copies the fixed-end and width-tracking flags from the reference. Correlation code then
 * exchanges points through shared queues, where every append and update walks the start point,
 * then the end point, then the width line ends, under matching conditions. GetGraphData compares
 * this probe with another deformed probe for the same reference and builds length, width, angle,
 * Poisson ratio, stress and polar units. Any supported value type still missing is filled from the
 * averages table.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

#endregion

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Represents a deformed image line probe in an <see cref="ISpecimenSetup"/> reference image <see cref="Geometry.DoublePoint" />.
    /// </summary>
    [DataContract(Name = "LP")]
    public sealed class DeformedLineProbe: DeformedPrimitiveBase, ILine, ISingleWidthLine, IWidthTrackable,
                                           IStressComputable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeformedLineProbe"/> class.
        /// </summary>
        /// <param name="refProbe">The associated reference primitive that this data is being collected for.</param>
        /// <param name="primitiveCategory">Category specifying whether a regular primitive or a copied primitive is intended.</param>
        internal DeformedLineProbe(ReferenceLineProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            // The flags are copied into readonly fields, so later changes to the reference probe's
            // flags do not reach this instance; they decide which endpoints take part in every
            // queue exchange below.
            _isStartPointFixed = refProbe.IsStartPointFixed;
            _isEndPointFixed = refProbe.IsEndPointFixed;
            IsWidthTracked = refProbe.IsWidthTracked;
            
            
            // A copied primitive starts from the full reference geometry, including the width
            // line. An empty primitive keeps only the fixed endpoints. Any other category leaves
            // Line at its default.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = refProbe.Line;
                WidthLine = refProbe.WidthLine;
            }
            else if (primitiveCategory == DeformedPrimitiveCategory.EmptyImagePrimitive)
            {
                // Free endpoints are set to DoublePoint.Invalid until correlation supplies them;
                // for example, with only the start fixed, the line becomes (reference start,
                // Invalid).
                Line = new DoubleLine(_isStartPointFixed? refProbe.Line.StartPoint:DoublePoint.Invalid, _isEndPointFixed ? refProbe.Line.EndPoint : DoublePoint.Invalid);
            }
            //Width line is not initialized here since it must be initialized AFTER widthDimensions are calculated using estimations after the first correlation attempt.

            Values = new TableOfAverages();
        }

        #region accessors for DataContract members

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public DoubleLine Line
        {
            get;
            private set;
        }

        [DataMember]
        public TableOfAverages Values
        {
            get;
            set;
        }

        /// <summary>
        /// Stress values are supplied from outside through SetStressValues and passed unchanged to
        /// the stress graph units in GetGraphData.
        /// </summary>
        [DataMember(Name = "SV")] //short name
        private ValueNamePair[] _stressValues = new ValueNamePair[0];
        /// <summary>
        /// The given array reference is stored as is; a null argument is not replaced here, only
        /// after deserialization.
        /// </summary>
        public void SetStressValues(ValueNamePair[] stressValues)
        {
            _stressValues = stressValues;
        }


        /// <summary>
        /// Restores empty stress values and an empty value table when they were not deserialized.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Data contract deserialization runs neither constructors nor field initializers, so
            // members absent from the stream arrive null.
            if (_stressValues == null)
            {
                _stressValues = new ValueNamePair[0];
            }

            if (Values == null)
            {
                Values = new TableOfAverages();
            }
        }
        #endregion


        public override PrimitiveType Type
        {
            get { return PrimitiveType.LineProbe; }
        }

        public override bool IsValid
        {
            // Validity depends on the main line only; the width line is not checked.
            get { return Line.IsValid; }
        }

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // C# evaluates arguments left to right, so the start point is dequeued before the end
            // point, and each fixed endpoint keeps its current position without consuming an
            // entry. For example, with the start fixed, only one point is dequeued, and it becomes
            // the new end.
            var newLine = new DoubleLine(_isStartPointFixed? Line.StartPoint: queue.Dequeue(), _isEndPointFixed? Line.EndPoint: queue.Dequeue());
            Line = newLine;
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Discards one entry per free endpoint so the shared queue stays aligned for the
            // primitive that reads next.
            if (!_isStartPointFixed)
            {
                queue.Dequeue();
            }

            if (!_isEndPointFixed)
            {
                queue.Dequeue();
            }
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // For motion removal, fixed endpoints are skipped; otherwise both ends are added. Two
            // width line points follow when width is tracked, so the queue gets between zero and
            // four points.
            if (!reasonIsMotionRemoval || !_isStartPointFixed)
            {
                queue.Enqueue(Line.StartPoint);
            }

            if (!reasonIsMotionRemoval || !_isEndPointFixed)
            {
                queue.Enqueue(Line.EndPoint);
            }

            if (IsWidthTracked)
            {
                queue.Enqueue(WidthLine.StartPoint);
                queue.Enqueue(WidthLine.EndPoint);
            }
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Uses the same conditions and order as AppendAllMeasuredPoints, so each dequeue
            // receives the point that was enqueued for that slot.
            var newLine = new DoubleLine(reasonIsMotionRemoval && _isStartPointFixed ? Line.StartPoint : queue.Dequeue(), reasonIsMotionRemoval && _isEndPointFixed ? Line.EndPoint : queue.Dequeue());
            
            Line = newLine;

            if (IsWidthTracked)
            {
                WidthLine = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            }
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            var refProbe = refPrimitiveInfo as ReferenceLineProbe;
            var probeData = refPrimitiveData as DeformedLineProbe;

            // Both arguments must be line probe types; any other combination throws before any
            // value is computed.
            if (refProbe == null || probeData == null)
            {
                throw new NotSupportedException("Invalid reference primitive type.");
            }

            // A unit line along the positive x axis; measuring Line against it gives the probe's
            // orientation.
            var xAxisLineReference = new DoubleLine(new DoublePoint(0, 0), new DoublePoint(1,0));

            var angleChange = Line.AngleRadTo(xAxisLineReference, true);

            // A missing angle stays null in degrees instead of being converted.
            var angleChangeDegree = angleChange.HasValue ? (double?)UnitConverter.RadToDeg(angleChange.Value): null;
            
            var lengthChange = Line.RelativeLengthChangeTo(probeData.Line);

            var widthLengthChange = WidthLine.RelativeLengthChangeTo(probeData.WidthLine);

            // Ratio is minus the relative width change over the relative length change, and is
            // null when either is missing or the length change is within double.Epsilon of zero.
            // Example: length +0.02 and width -0.006 give 0.3.
            var poissonRatio = widthLengthChange.HasValue && lengthChange.HasValue && Math.Abs(lengthChange.Value) > double.Epsilon ? (double?)(-widthLengthChange.Value / lengthChange.Value) : null;

            // The endpoint differences in polar form, for this line, the compared line and the
            // width line, feed the polar graph units below.
            var rect = Line.EndPoint.ToPolarDoublePoint() - Line.StartPoint.ToPolarDoublePoint();

            var rect2 = probeData.Line.EndPoint.ToPolarDoublePoint() - probeData.Line.StartPoint.ToPolarDoublePoint();

            var widthRect = WidthLine.EndPoint.ToPolarDoublePoint() - WidthLine.StartPoint.ToPolarDoublePoint();

            var data = new List<PrimitiveGraphDataUnit>();
            data.AddRange(PrimitiveGraphDataGeneration.GetLineGraphDataUnits(Line.Vector, probeData.Line.Vector, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None, null));
            data.AddRange(PrimitiveGraphDataGeneration.GetWidthGraphDataUnits(WidthLine.Vector, probeData.WidthLine.Vector, refPrimitiveInfo, refProbe.WidthLine, GraphDataSelectorType.None, null));
            data.Add(new PrimitiveGraphDataUnit(angleChange, GraphDataValueType.AngleToXAxisRadians, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None));
            data.Add(new PrimitiveGraphDataUnit(angleChangeDegree, GraphDataValueType.AngleToXAxisDegrees, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None));
            data.Add(new PrimitiveGraphDataUnit(poissonRatio, GraphDataValueType.PoissonRatio, refPrimitiveInfo, GraphDataSelectorType.None));
            data.AddRange(PrimitiveGraphDataGeneration.GetStressGraphDataUnits(_stressValues, Line.Vector, probeData.Line.Vector, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None, null));
            data.AddRange(PrimitiveGraphDataGeneration.GetPolarLineGraphDataUnits(rect, rect2, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None, null));
            data.AddRange(PrimitiveGraphDataGeneration.GetPolarWidthGraphDataUnits(widthRect, refPrimitiveInfo, refProbe.WidthLine, GraphDataSelectorType.None, null));


            // Every value type produced by the groups above is collected, so that only the types
            // still missing are looked up next.
            var computedValues = data.Select(unit=>unit.ValueType);

            var missingValues = refPrimitiveInfo.AllSupportedGraphDataValues.Except(computedValues);
            foreach (var missingValue in missingValues)
            {
                // Missing types are read from the averages table, so the result covers every
                // supported type of the reference primitive.
                data.Add(new PrimitiveGraphDataUnit(Values.Get(missingValue), missingValue, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None));
            }

            return data;
        }

        #region ISingleWidthLine Members

        DoublePoint ISingleWidthLine.WidthAnchorPoint
        {
            get
            {
                // Recomputed on every access from the current main and width lines.
                return Line.Intersect2D(WidthLine);
            }
        }

        [DataMember(Name = "WL", EmitDefaultValue = false)]
        public DoubleLine WidthLine
        {
            get;
            set;
        }
        #endregion


        private readonly bool _isStartPointFixed;

        private readonly bool _isEndPointFixed;
        public bool IsWidthTracked { get; }

        public void AppendWidthTrackedLine(Queue<DoubleLine> queue)
        {
            // Only width-tracked probes contribute their main line, keeping this queue in step
            // with AppendWidthLines.
            if (IsWidthTracked)
            {
                queue.Enqueue(Line);
            }
        }

        public void AppendWidthLines(Queue<DoubleLine[]> queue)
        {
            if (!IsWidthTracked)
            {
                return;
            }
            // Each tracked probe adds a one-element array, and UpdateWidthLines reads back its
            // first element.
            var lineArray = new DoubleLine[] { WidthLine };
            queue.Enqueue(lineArray);
        }

        public void UpdateWidthLines(Queue<DoubleLine[]> linesQueue)
        {
            if (!IsWidthTracked)
            {
                return;
            }
            var value = linesQueue.Dequeue();
            // A null array resets the width line to its default value.
            WidthLine = value == null ? default(DoubleLine) : value.First();
        }
    }
}
