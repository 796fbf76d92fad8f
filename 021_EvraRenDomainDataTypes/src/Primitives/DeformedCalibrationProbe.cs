/*
 * A calibration probe's position and optional temperature in one deformed image, kept in step with
 * its reference probe. Shared queues carry points and values in and out; each method takes or
 * gives queue entries in a set order, so reads must mirror the matching writes. A fixed probe
 * reads or writes no correlation entries, and none for all-measured points when the reason is
 * motion removal. Graph data compares this probe with another deformed probe of the same
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "CP")]
    public sealed class DeformedCalibrationProbe : DeformedPrimitiveBase, IPoint, ITemperatureMapped
    {
        private readonly bool _isFixed;

        internal DeformedCalibrationProbe(ReferenceCalibrationProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            _isFixed = refProbe.IsFixed;
            // By operator precedence this reads "copied, or (empty and fixed)", so a copied image
            // always takes the reference position while an empty image takes it only for a fixed
            // probe.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive || primitiveCategory == DeformedPrimitiveCategory.EmptyImagePrimitive && _isFixed)
                Position = refProbe.Position;
        }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        [DataMember(Name = "T", EmitDefaultValue = false)]
        public double? TemperatureCelsius { get; internal set; }

        public override PrimitiveType Type => PrimitiveType.CalibrationProbe;

        /// <summary>
        /// Validity rests only on the position, so a probe whose position was never set or dequeued
        /// counts as invalid.
        /// </summary>
        public override bool IsValid => Position.IsValid;

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // A fixed probe takes no correlation entry, which keeps the queue aligned for the
            // primitives that follow.
            if (!_isFixed)
                Position = queue.Dequeue();
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (!_isFixed)
                queue.Dequeue();
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Both conditions must hold to skip, so a fixed probe is still enqueued for any reason
            // other than motion removal.
            if (!(reasonIsMotionRemoval && _isFixed))
                queue.Enqueue(Position);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            if (!(reasonIsMotionRemoval && _isFixed))
                Position = queue.Dequeue();
        }

        public void AppendTemperatureMappedPoints(Queue<DoublePoint> queue) =>
            queue.Enqueue(Position);

        public void UpdateTemperatures(Queue<double?> queue) =>
            TemperatureCelsius = queue.Dequeue();

        /// <summary>
        /// Extensions do not apply to a probe, but one entry is still consumed to keep the queue
        /// aligned.
        /// </summary>
        public void UpdateExtensions(Queue<double?> queue) => queue.Dequeue();

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Both the reference info and the compared data must be calibration probes, or no
            // graph data is produced.
            if (!(refPrimitiveInfo is ReferenceCalibrationProbe referenceProbe && refPrimitiveData is DeformedCalibrationProbe deformedProbe))
                throw new NotSupportedException("Invalid reference primitive type.");

            var data = new List<PrimitiveGraphDataUnit>();
            // Displacement is this position minus the compared probe's position, placed at the
            // reference probe's position.
            data.AddRange(PrimitiveGraphDataGeneration.GetDisplacementGraphDataUnits(Position - deformedProbe.Position, refPrimitiveInfo, referenceProbe.Position, GraphDataSelectorType.None, null));
            data.Add(new PrimitiveGraphDataUnit(TemperatureCelsius, GraphDataValueType.TemperatureCelsius,
                refPrimitiveInfo, GraphDataSelectorType.None, null));
            // Lifted nullable subtraction gives null when either temperature is null, for example
            // 25.0 minus null yields null.
            data.Add(new PrimitiveGraphDataUnit(TemperatureCelsius - deformedProbe.TemperatureCelsius,
                GraphDataValueType.TemperatureChangeCelsius, refPrimitiveInfo, GraphDataSelectorType.None, null));

            return data;
        }
    }
}
