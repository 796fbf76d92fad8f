/*
 * Holds a force gauge's line for one deformed image and turns it into graph data. The constructor
 * takes the start and end fixed flags from the reference gauge and uses them to seed the line.
 * Free endpoints are then exchanged through shared point queues. They move start first, then end,
 * in the same order that ReferenceForceGauge.AppendCorrelablePoints enqueues them, so any other
 * order would shift the points of later primitives. GetGraphData reports the length, a spring
 * force and stress values, all measured against a reference deformed gauge.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GraphData;
    using Geometry;
    using TrackedData;
    using Utilities;

    /// <summary>
    /// Represents a deformed force gauge primitive.
    /// </summary>
    [DataContract(Name = "FG")]
    public sealed class DeformedForceGauge : DeformedPrimitiveBase, ILine, IStressComputable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeformedForceGauge"/> class.
        /// </summary>
        internal DeformedForceGauge(ReferenceForceGauge refGauge, DeformedPrimitiveCategory primitiveCategory)
        {
            this._isStartPointFixed = refGauge.IsStartPointFixed;
            this._isEndPointFixed = refGauge.IsEndPointFixed;

            // Any category not listed here leaves Line at its default value.
            switch (primitiveCategory)
            {
                case DeformedPrimitiveCategory.CopiedImagePrimitive:
                    this.Line = refGauge.Line;
                    break;
                case DeformedPrimitiveCategory.EmptyImagePrimitive:
                    // Only fixed endpoints are known without correlation, so each free endpoint
                    // starts as DoublePoint.Invalid until queue updates supply it.
                    this.Line = new DoubleLine(this._isStartPointFixed ? refGauge.Line.StartPoint : DoublePoint.Invalid, 
                        this._isEndPointFixed ? refGauge.Line.EndPoint : DoublePoint.Invalid);
                    break;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <remarks>
        /// There are two points in this line representing its start and end points.
        /// They correspond to the start and end points of the reference
        /// primitive (<see cref="ReferenceForceGauge.Line"/>).
        /// </remarks>
        [DataMember(Name = "L", EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        /// <summary>
        /// See <see cref="IStressComputable.SetStressValues"/>.
        /// </summary>
        public void SetStressValues(ValueNamePair[] stressValues)
        {
            // The array reference is stored as passed, not copied.
            this._stressValues = stressValues;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// This starts as an empty array, so GetGraphData has stress values to pass even if none
        /// are ever set.
        /// </summary>
        [DataMember(Name = "SV")]
        private ValueNamePair[] _stressValues = new ValueNamePair[0];

        private readonly bool _isStartPointFixed;

        private readonly bool _isEndPointFixed;

        /// <summary>
        /// Invoked upon deserialization.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // The deserializer does not run field initializers, so a missing or null "SV" entry is
            // replaced here with an empty array.
            if (this._stressValues == null)
                this._stressValues = new ValueNamePair[0];
        }

        #endregion

        #region Overriden Members

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.ForceGauge; } }

        /// <inheritdoc />
        public override bool IsValid { get { return this.Line.IsValid; } }

        #endregion

        #region Internal Members

        /// <inheritdoc />
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // The start is dequeued before the end, and only for free endpoints. For example, with
            // the start fixed and the end free, one point is dequeued and it becomes the new end.
            this.Line = new DoubleLine(this._isStartPointFixed ? this.Line.StartPoint : queue.Dequeue(), this._isEndPointFixed ? this.Line.EndPoint : queue.Dequeue());
        }

        /// <inheritdoc />
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // This consumes one entry per free endpoint without storing it, so the queue stays
            // aligned for the primitives that follow.
            if (!this._isStartPointFixed)
            {
                queue.Dequeue();
            }

            if (!this._isEndPointFixed)
            {
                queue.Dequeue();
            }
        }

        /// <inheritdoc />
        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Outside motion removal, both endpoints are always enqueued. During motion removal,
            // fixed endpoints are left out.
            if (!reasonIsMotionRemoval || !this._isStartPointFixed)
            {
                queue.Enqueue(this.Line.StartPoint);
            }
            if (!reasonIsMotionRemoval || !this._isEndPointFixed)
            {
                queue.Enqueue(this.Line.EndPoint);
            }
        }

        /// <inheritdoc />
        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // This must dequeue under exactly the conditions AppendAllMeasuredPoints used to
            // enqueue, or later primitives read the wrong points.
            this.Line = new DoubleLine( reasonIsMotionRemoval && this._isStartPointFixed
                                            ? this.Line.StartPoint
                                            : queue.Dequeue(),
                                        reasonIsMotionRemoval && this._isEndPointFixed
                                            ? this.Line.EndPoint
                                            : queue.Dequeue());
        }

        /// <inheritdoc />
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo,
                                                                    DeformedPrimitiveBase refPrimitiveData,
                                                                        IHelperConstantProvider constantProvider)
        {
            var refGaugeInfo = refPrimitiveInfo as ReferenceForceGauge;
            var refGaugeData = refPrimitiveData as DeformedForceGauge;
            // Both the reference settings and the reference deformed data must belong to a force
            // gauge.
            if (refGaugeInfo == null || refGaugeData == null) throw new NotSupportedException("Invalid reference primitive type.");

            // A null change in length gives a null force rather than an exception.
            double? changeInLength = this.Line.AbsoluteLengthChangeTo(refGaugeData.Line);
            // This applies Hooke's law with the reference stiffness. For example, a stiffness of
            // 10 and a length change of 0.5 give a force of 5.
            double? forceRead = changeInLength == null ? null : (double?)refGaugeInfo.Stiffness*changeInLength.Value;

            var dataUnits = new List<PrimitiveGraphDataUnit>
                                {
                                    new PrimitiveGraphDataUnit(this.Line.NullableLength,
                                                                GraphDataValueType.LengthEuclidean,
                                                                refPrimitiveInfo,
                                                                refGaugeInfo.Line,
                                                                GraphDataSelectorType.None),
                                    new PrimitiveGraphDataUnit( forceRead,
                                                                GraphDataValueType.Force,
                                                                refPrimitiveInfo,
                                                                refGaugeInfo.Line,
                                                                GraphDataSelectorType.None)
                                };
            // Stress units are built from the stored stress values and both line vectors, and they
            // follow the length and force units.
            dataUnits.AddRange(PrimitiveGraphDataGeneration.GetStressGraphDataUnits(this._stressValues, this.Line.Vector, refGaugeData.Line.Vector, refPrimitiveInfo, refGaugeInfo.Line));
            return dataUnits;
        }

        #endregion
    }
}
