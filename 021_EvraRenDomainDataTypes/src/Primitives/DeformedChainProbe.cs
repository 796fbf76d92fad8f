/*
 * Holds the measured state of one chain probe in a deformed image: two line end points, the
 * divider points, per-run stress values, and the gauge indices copied from its reference probe.
 * Points move to and from outside code through queues in a fixed order: start point, end point,
 * then dividers. Every Append/Update pair must write and read that same order and count. Gauges
 * are lines between dividers a fixed span apart. GetGraphData compares the selected gauge, or the
 * mean of the valid gauges when it is within the averaging threshold, against the first gauge of a
 * reference deformed probe, and emits length and stress graph units.
 */
using System;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "ChP")]
    public sealed class DeformedChainProbe : DeformedPrimitiveBase, IMultiGaugeLine, IDividedLine, ILine, IStressComputable
    {
        [DataMember(Name = "SV")]
        private ValueNamePair[] _stressValues = Array.Empty<ValueNamePair>();

        /// <summary>
        /// A copied-image probe takes the reference line and a copy of its dividers. Any other
        /// category leaves Line at its default and gets a same-length divider array of default
        /// points, filled later through the queue updates.
        /// </summary>
        internal DeformedChainProbe(ReferenceChainProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = refProbe.Line;
                Dividers = refProbe.Dividers.Select(item => item).ToArray();
            }
            else
            {
                Dividers = new DoublePoint[refProbe.Dividers.Length];
            }

            SelectedGaugeId = refProbe.SelectedGaugeId;
            SelectedExtendedGaugeId = refProbe.SelectedExtendedGaugeId;
        }

        public override PrimitiveType Type => PrimitiveType.ChainProbe;

        /// <summary>
        /// One valid divider is enough for the probe to count as valid; with no dividers it is
        /// invalid.
        /// </summary>
        public override bool IsValid => Dividers.Any(item => item.IsValid);

        public DoubleLine Line { get; private set; }

        [DataMember(Name = "S")]
        public DoublePoint[] Segments { get; private set; }

        [DataMember(Name = "D")]
        public DoublePoint[] Dividers { get; private set; }

        [DefaultValue(-1)]
        [DataMember(Name = "SGI")]
        public int SelectedGaugeId { get; set; }

        [DefaultValue(-1)]
        [DataMember(Name = "SEGI")]
        public int SelectedExtendedGaugeId { get; set; }

        public DoublePoint[] GetAllPoints()
        {
            return new[] { Line.StartPoint, Line.EndPoint }.Concat(Dividers).ToArray();
        }

        /// <summary>
        /// Gauge i runs from divider i to divider i + gaugeSpan, so there are Dividers.Length -
        /// gaugeSpan gauges: 6 dividers with span 2 give 4 gauges. gaugeSpan must not exceed
        /// Dividers.Length, or the array size would be negative.
        /// </summary>
        public DoubleLine[] GetGauges(int gaugeSpan)
        {
            var gauges = new DoubleLine[Dividers.Length - gaugeSpan];

            for (var i = 0; i < gauges.Length; i++)
                gauges[i] = new DoubleLine(Dividers[i], Dividers[i + gaugeSpan]);
            return gauges;
        }

        public void SetStressValues(ValueNamePair[] stressValues)
        {
            _stressValues = stressValues;
        }

#pragma warning disable IDE0060 // Remove unused parameter - method is needed for serialization!
        // ReSharper disable once UnusedMember.Local
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Null members are replaced by empty arrays, so GetGraphData and the queue methods
            // never meet null after loading data that lacks them.
            if (_stressValues == null)
                _stressValues = Array.Empty<ValueNamePair>();

            if (Dividers == null)
                Dividers = Array.Empty<DoublePoint>();
        }
#pragma warning restore IDE0060

        /// <summary>
        /// With includeSeparatelyCorrelatedPoints false, the next two entries become the line end
        /// points. Otherwise one entry per divider is taken, matching the count the reference probe
        /// enqueues in that mode.
        /// </summary>
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue,
            bool includeSeparatelyCorrelatedPoints)
        {
            if (!includeSeparatelyCorrelatedPoints)
                Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            else
                UpdateDividers(queue);
        }

        /// <summary>
        /// Consumes exactly as many entries as UpdateCorrelablePoints but discards them, so the
        /// queue stays aligned for whatever is read after this probe.
        /// </summary>
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (!includeSeparatelyCorrelatedPoints)
            {
                queue.Dequeue();
                queue.Dequeue();
            }
            else
            {
                for (var i = 0; i < Dividers.Length; i++)
                    queue.Dequeue();
            }
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
            Dividers.ForEach(queue.Enqueue);
        }

        /// <summary>
        /// Reads back exactly what AppendAllMeasuredPoints wrote: two end points, then one point
        /// per divider.
        /// </summary>
        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
            UpdateDividers(queue);
        }

        /// <summary>
        /// Overwrites in place, so the divider count never changes here. The queue must hold at
        /// least Dividers.Length entries, or Dequeue throws.
        /// </summary>
        private void UpdateDividers(Queue<DoublePoint> queue)
        {
            for (var i = 0; i < Dividers.Length; i++)
                Dividers[i] = queue.Dequeue();
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            var refInfo = refPrimitiveInfo as ReferenceChainProbe;
            var refProbe = refPrimitiveData as DeformedChainProbe;

            // Both reference arguments must be chain probes; any other type throws.
            if (refInfo == null || refProbe == null)
                throw new NotSupportedException("Invalid reference primitive type.");

            var graphData = new List<PrimitiveGraphDataUnit>();
            AddSelectedGaugeDataUnits(graphData, refInfo, refProbe, this, refInfo.GaugeSpan, SelectedGaugeId,
                        "L0", _stressValues);

            // The extended gauge spans twice the normal span and gets its own descriptor. It is
            // only added when the reference recorded an extended measurement.
            if (refInfo.ExtendedGaugeMeasured)
                AddSelectedGaugeDataUnits(graphData, refInfo, refProbe, this, refInfo.GaugeSpan * 2, SelectedExtendedGaugeId,
                    "L0'", _stressValues);

            return graphData;
        }

        private static void AddSelectedGaugeDataUnits(List<PrimitiveGraphDataUnit> graphData, ReferenceChainProbe refInfo, DeformedChainProbe refProbe,
            DeformedChainProbe defProbe, int gaugeSpan, int selectedGaugeId, string descriptor, ValueNamePair[] stressValues)
        {
            // Get the reference values from the first gauge of the reference probe
            var referenceValues = refProbe.GetGauges(gaugeSpan).First().Vector;

            // Get the difference vector (used as basis for the graph data) from the selected gauge section
            var gauges = defProbe.GetGauges(gaugeSpan);

            // The selected gauge will be invalid for ignored data
            var selectedDiff = selectedGaugeId == -1
                ? DoublePoint.Invalid
                : gauges[selectedGaugeId].Vector;

            // The mean vector replaces the selected gauge only when its strain in percent is at
            // most the threshold. For example, a reference length of 10 and a mean length of 10.2
            // give a strain of 2, so a threshold of 5 selects the mean. Invalid gauges are left
            // out of the mean, and with none valid the selected gauge is kept.
            if (refInfo.AveragingThreshold != null)
            {
                // Evaluate averaging
                var validGauges = gauges.Where(gauge => gauge.IsValid).ToArray();

                if (validGauges.Length > 0)
                {
                    // Calculate the average vector and the derived strain - that's the one we should compare against the threshold
                    var avgVector = validGauges.Aggregate(new DoublePoint(0d, 0d, 0d), (sum, gauge) => sum + gauge.Vector) / validGauges.Length;
                    var actualStrain = 100 * (avgVector.NullableLength() - referenceValues.NullableLength()) / referenceValues.NullableLength();

                    if (actualStrain <= refInfo.AveragingThreshold)
                        selectedDiff = avgVector;
                }
            }

            // The length units and the stress units are built from the same chosen vector and the
            // same reference vector.
            graphData.AddRange(PrimitiveGraphDataGeneration.GetLineGraphDataUnits(selectedDiff, referenceValues, refInfo, refInfo.Line, GraphDataSelectorType.LongestGauge, descriptor));
            graphData.AddRange(PrimitiveGraphDataGeneration.GetStressGraphDataUnits(stressValues, selectedDiff, referenceValues, refInfo, refInfo.Line, GraphDataSelectorType.LongestGauge, descriptor));
        }
    }
}
