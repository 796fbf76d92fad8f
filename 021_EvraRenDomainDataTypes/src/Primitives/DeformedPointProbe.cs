/*
 * Holds the per-frame state of one tracked point: its position, an optional width line, a standard
 * deviation, and tables of averages and vectors. The queue methods let a caller gather points from
 * many primitives into one shared queue, process them, and hand the results back in the same
 * order. Each Append method here has a matching Update method that must read back exactly as many
 * items as were written. GetGraphData compares the current state with the reference probe to build
 * graph units.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using EvraRen.Domain.DataTypes.Geometry;
    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.DataTypes.TrackedData;
    using System.Linq;

    [DataContract(Name = "PP")]
    public sealed class DeformedPointProbe : DeformedPrimitiveBase, IPoint, ISingleWidthLine, IWidthTrackable, IVectorData
    {
        /// <summary>
        /// Only copied-image primitives take the reference position and width line; other
        /// categories leave them at their defaults until a queue update sets them. IsWidthTracked
        /// is copied in every case, and it fixes how many items the queue methods write and read
        /// for this probe.
        /// </summary>
        internal DeformedPointProbe(ReferencePointProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                this.Position = refProbe.Position;
                this.WidthLine = refProbe.WidthLine;
            }

            this.Values = new TableOfAverages();
            this.Vectors = new TableOfVectors();
            this.IsWidthTracked = refProbe.IsWidthTracked;
        }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }
        [DataMember(Name = "Va")]
        public TableOfAverages Values { get; set; }
        public DoublePoint StandardDeviation { get; private set; }
        [DataMember(Name = "Ve")]
        public TableOfVectors Vectors { get; set; }

        /// <summary>
        /// DataContract deserialization runs no constructor, so tables missing from the data would
        /// be null; empty ones are put in so Values.Get in GetGraphData can be called.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (this.Values == null)
            {
                this.Values = new TableOfAverages();
            }

            if (this.Vectors == null)
            {
                this.Vectors = new TableOfVectors();
            }
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.PointProbe; }
        }

        public override bool IsValid
        {
            // Validity depends only on Position; the width line is not checked.
            get { return this.Position.IsValid; }
        }

        /// <summary>
        /// Takes exactly one point, matching the single position a ReferencePointProbe enqueues in
        /// AppendCorrelablePoints; the flag is not used.
        /// </summary>
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            var newPosition = queue.Dequeue();

            this.Position = newPosition;
        }

        /// <summary>
        /// Takes one entry, the deviation for this probe's single point, so the queue stays aligned
        /// for the next primitive.
        /// </summary>
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            var standardDeviation = queue.Dequeue();
            
            this.StandardDeviation = standardDeviation;
        }

        /// <summary>
        /// Writes one point, or three when width is tracked, in the order position, width start,
        /// width end. UpdateAllMeasuredPoints reads them back in this same order.
        /// </summary>
        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            queue.Enqueue(this.Position);

            if (this.IsWidthTracked)
            {
                queue.Enqueue(this.WidthLine.StartPoint);
                queue.Enqueue(this.WidthLine.EndPoint);
            }
        }

        /// <summary>
        /// Reads the same one or three points in the order they were appended. The counts match
        /// because IsWidthTracked has no setter and is fixed at construction.
        /// </summary>
        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            var position = queue.Dequeue();

            this.Position = position;

            if (this.IsWidthTracked)
            {
                var widthLineStartPoint = queue.Dequeue();
                var widthLineEndPoint = queue.Dequeue();
                var widthLine = new DoubleLine(widthLineStartPoint, widthLineEndPoint);
                this.WidthLine = widthLine;
            }
        }

        /// <summary>
        /// Both reference arguments must be point-probe types, or NotSupportedException is thrown.
        /// Position, width, polar position and polar width units are built first. The width units
        /// take this probe's width vector together with the one from refPrimitiveData. Each
        /// supported type that none of these produced then gets a unit from the Values table, so
        /// every supported type appears in the result.
        /// </summary>
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            var ppInfo = refPrimitiveInfo as ReferencePointProbe;
            var ppData = refPrimitiveData as DeformedPointProbe;

            if (ppInfo == null || ppData == null)
            {
                throw new NotSupportedException("Invalid reference primitive type.");
            }

            var currentPosition = this.Position.ToPolarDoublePoint();
            // The polar width vector is the end point minus the start point, with both points
            // converted to polar form first.
            var vectorizedWidth = this.WidthLine.EndPoint.ToPolarDoublePoint() - this.WidthLine.StartPoint.ToPolarDoublePoint();

            var units = new List<PrimitiveGraphDataUnit>();
            units.AddRange(PrimitiveGraphDataGeneration.GetPositionGraphDataUnits(this.Position, refPrimitiveInfo, ppInfo.Position, GraphDataSelectorType.None));
            units.AddRange(PrimitiveGraphDataGeneration.GetWidthGraphDataUnits(this.WidthLine.Vector, ppData.WidthLine.Vector, refPrimitiveInfo, ppInfo.WidthLine, GraphDataSelectorType.None));
            units.AddRange(PrimitiveGraphDataGeneration.GetPolarPositionGraphDataUnits(currentPosition, refPrimitiveInfo, ppInfo.Position, GraphDataSelectorType.None));
            units.AddRange(PrimitiveGraphDataGeneration.GetPolarWidthGraphDataUnits(vectorizedWidth, refPrimitiveInfo, ppInfo.WidthLine, GraphDataSelectorType.None));

            var pgdvt = from unit in units select unit.ValueType;
            // Except gives each supported type once, leaving out any type already produced above.
            foreach (var type in refPrimitiveInfo.AllSupportedGraphDataValues.Except(pgdvt))
            {
                units.Add(new PrimitiveGraphDataUnit(this.Values.Get(type), type, refPrimitiveInfo, ppInfo.Position, GraphDataSelectorType.None));
            }
            return units;
        }

        DoublePoint ISingleWidthLine.WidthAnchorPoint { get { return this.Position; } }
        [DataMember(Name = "WL", EmitDefaultValue = false)]
        public DoubleLine WidthLine { get; set; }
        public bool IsWidthTracked { get; }

        /// <summary>
        /// Starts width tracking with a zero-length line at the probe position, only when width is
        /// tracked.
        /// </summary>
        public void AppendWidthTrackedLine(Queue<DoubleLine> queue)
        {
            if (this.IsWidthTracked)
            {
                var initialLine = new DoubleLine(this.Position, this.Position);
                queue.Enqueue(initialLine);
            }
        }

        public void AppendWidthLines(Queue<DoubleLine[]> queue)
        {
            if (!this.IsWidthTracked)
            {
                return;
            }

            var point = new DoubleLine[] { this.WidthLine };
            queue.Enqueue(point);
        }

        /// <summary>
        /// Reads one array per tracked probe, matching AppendWidthLines. It takes the array's first
        /// line, or the default line when the array is null.
        /// </summary>
        public void UpdateWidthLines(Queue<DoubleLine[]> linesQueue)
        {
            if (!this.IsWidthTracked)
            {
                return;
            }

            var widthLine = linesQueue.Dequeue();
            this.WidthLine = widthLine?.First() ?? default(DoubleLine);
        }
    }
}
