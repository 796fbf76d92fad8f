/*
 * Holds the deformed state of a torsion probe: a tracked line, an optional width line and a table
 * of averaged values. Points travel through queues that must be filled and drained in the same
 * order: the two line endpoints first, then the two width-line endpoints when width tracking is
 * on. GetGraphData derives twist angles by comparing this line with the line of a second deformed
 * probe and scaling each endpoint offset by the reference diameter. It then fills any other
 * supported value types from the table.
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
    [DataContract(Name = "TrP")]
    public sealed class DeformedTorsionProbe : DeformedPrimitiveBase, ILine, ISingleWidthLine, IWidthTrackable
    {
        internal DeformedTorsionProbe(ReferenceTorsionProbe refProbe,
            DeformedPrimitiveCategory primitiveCategory)
        {
            // Width tracking is fixed at construction from the reference and has no setter. It
            // decides whether the queue methods below move the width line.
            IsWidthTracked = refProbe.IsWidthTracked;

            // Copied-image probes take both lines from the reference. Empty-world probes get a
            // line of invalid points, so IsValid is false. Other categories keep the default line.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = refProbe.Line;
                WidthLine = refProbe.WidthLine;
            }
            else if (primitiveCategory == DeformedPrimitiveCategory.EmptyWorldPrimitive)
            {
                Line = new DoubleLine(DoublePoint.Invalid, DoublePoint.Invalid);
            }

            Values = new TableOfAverages();
        }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        [DataMember]
        public TableOfAverages Values { get; set; }

        // Compatibility with earlier persisted data
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Deserialization does not run the constructor, so data saved without a table would
            // otherwise leave Values null for GetGraphData.
            if (Values == null)
            {
                Values = new TableOfAverages();
            }
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.TorsionProbe; }
        }

        public override bool IsValid
        {
            get { return Line.IsValid; }
        }

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Two standard deviations are discarded to keep the queue aligned with the two line
            // endpoints consumed by UpdateCorrelablePoints.
            queue.Dequeue();
            queue.Dequeue();
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
            if (this.IsWidthTracked)
            {
                queue.Enqueue(WidthLine.StartPoint);
                queue.Enqueue(WidthLine.EndPoint);
            }
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            if (IsWidthTracked)
            {
                WidthLine = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            }
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(
            ReferencePrimitiveBase refPrimitiveInfo, 
            DeformedPrimitiveBase refPrimitiveData,
            IHelperConstantProvider constantProvider)
        {
            ReferenceTorsionProbe refPrimitive = refPrimitiveInfo as ReferenceTorsionProbe;
            DeformedTorsionProbe refDeformedData = refPrimitiveData as DeformedTorsionProbe;
            if (refPrimitive == null || refDeformedData == null)
            {
                throw new NotSupportedException("Invalid reference primitive type.");
            }

            var graphDataList = new List<PrimitiveGraphDataUnit>();

            // Each endpoint's offset from the other probe's endpoint is signed by its X direction
            // and divided by the radius. The result is clamped to [-1, 1], so pi/2 - acos gives an
            // angle in [-pi/2, pi/2]. With a 10 mm diameter, a 2.5 mm shift in +X gives 0.5 and 30
            // degrees, and the same shift in -X gives -30 degrees. A 7 mm shift clamps to 90
            // degrees. An offset along Y alone counts as positive.
            var p1 = (Line.StartPoint - refDeformedData.Line.StartPoint);
            var l1 = p1.Length();
            if (p1.X < 0)
            {
                l1 = -l1;
            }
            var l1Normalized = l1 / (0.5 * refPrimitive.DiameterMm);
            var w1 = Math.PI / 2 - Math.Acos(Math.Min(Math.Max(l1Normalized, -1), 1));
            var w1Deg = UnitConverter.RadToDeg(w1);

            var p2 = (Line.EndPoint - refDeformedData.Line.EndPoint);
            var l2 = p2.Length();
            if (p2.X < 0)
            {
                l2 = -l2;
            }
            var l2Normalized = l2 / (0.5 * refPrimitive.DiameterMm);
            var w2 = Math.PI / 2 - Math.Acos(Math.Min(Math.Max(l2Normalized, -1), 1));
            var w2Deg = UnitConverter.RadToDeg(w2);

            // The difference between start and end twist is reported first, in degrees and
            // radians, followed by each end's own angle.
            graphDataList.Add(new PrimitiveGraphDataUnit(w1Deg - w2Deg, GraphDataValueType.TwistDiffAngleDegree, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));
            graphDataList.Add(new PrimitiveGraphDataUnit(w1 - w2, GraphDataValueType.TwistDiffAngleRad, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));
            graphDataList.Add(new PrimitiveGraphDataUnit(w1Deg, GraphDataValueType.StartTwistAngleDegree, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));
            graphDataList.Add(new PrimitiveGraphDataUnit(w1, GraphDataValueType.StartTwistAngleRad, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));
            graphDataList.Add(new PrimitiveGraphDataUnit(w2Deg, GraphDataValueType.EndTwistAngleDegree, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));
            graphDataList.Add(new PrimitiveGraphDataUnit(w2, GraphDataValueType.EndTwistAngleRad, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));

            // Every supported value type not computed above is read from the averaged table.
            // Except also drops duplicates, so no type is added twice.
            var alreadyAddedValueTypes = graphDataList.Select(unit => unit.ValueType);
            foreach (var valueType in refPrimitiveInfo.AllSupportedGraphDataValues.Except(alreadyAddedValueTypes))
            {
                graphDataList.Add(new PrimitiveGraphDataUnit(Values.Get(valueType), valueType, refPrimitiveInfo, refPrimitive.Line, GraphDataSelectorType.None, null));
            }
            return graphDataList;
        }

        DoublePoint ISingleWidthLine.WidthAnchorPoint
        {
            // The anchor is where the width line crosses the tracked line in 2D.
            get { return this.Line.Intersect2D(this.WidthLine); }
        }

        // Data members for deserializing persisted data
        [DataMember(Name = "WL", EmitDefaultValue = false)]
        public DoubleLine WidthLine { get; set; }

        public bool IsWidthTracked { get; }

        public void AppendWidthTrackedLine(Queue<DoubleLine> queue)
        {
            if (IsWidthTracked)
            {
                // Enqueues the main line, not the width line, and only when width tracking is on.
                queue.Enqueue(Line);
            }
        }

        public void AppendWidthLines(Queue<DoubleLine[]> queue)
        {
            if (!IsWidthTracked) return;
            queue.Enqueue(new DoubleLine[] { WidthLine });
        }

        public void UpdateWidthLines(Queue<DoubleLine[]> linesQueue)
        {
            if (!IsWidthTracked) return;
            // Each call consumes one array and keeps only its first line. A null array yields the
            // default line, while an empty array makes First throw.
            var widthLines = linesQueue.Dequeue();

            WidthLine = widthLines?.First() ?? default(DoubleLine);
        }
    }
}
