/*
 * Stores the deformed-state quad corners and center of a strain gauge, with tables of averaged
 * values and vectors, and turns the averages into graph data. The queue methods consume or produce
 * exactly five points per gauge in the order Point0, PointX, PointY, PointXy, Center. This matches
 * ReferenceStrainGauge.AppendCorrelablePoints. Unlike the rigid probe, the flags are ignored, so
 * every gauge always takes part. Deserialization restores missing tables and runs a one-time
 * legacy strain correction guarded by a serialized flag, and GetGraphData derives Poisson ratios
 * from the averaged normal strains.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Deformed strain gauge primitive class.
    /// </summary>
    [DataContract(Name = "SG")]
    public sealed class DeformedStrainGauge : DeformedPrimitiveBase, IQuad, IMeasuredOnce, IVectorData
    {
        #region Data Members

        [DataMember(Name = "A")] public TableOfAverages Averages { get; set; }

        [DataMember(Name = "Q", EmitDefaultValue = false)] public DoubleQuad Quad { get; private set; }

        [DataMember(Name = "C", EmitDefaultValue = false)] public DoublePoint Center { get; private set; }
        /// <summary>
        /// Builds a fresh five-element array on each call, in the same order UpdatePoints reads, so
        /// AppendAllMeasuredPoints followed by UpdateAllMeasuredPoints round-trips the geometry.
        /// </summary>
        public IReadOnlyList<DoublePoint> AllPoints { get { return new[] { Quad.Point0, Quad.PointX, Quad.PointY, Quad.PointXy, Center }; } }

        [DataMember(Name = "V")] public TableOfVectors Vectors { get; set; }

        /// <summary>
        /// True for newly constructed gauges; data contract deserialization does not run field
        /// initializers, so data lacking the LSC member leave it false and trigger the correction
        /// in OnValuesDeserialized.
        /// </summary>
        [DataMember(Name = "LSC")] private bool _legacyStrainsCorrected = true;
        #endregion

        #region Constructors

        internal DeformedStrainGauge(ReferenceStrainGauge refGauge, DeformedPrimitiveCategory primitiveCategory)
        {
            // Only copied-image primitives start with the reference geometry; others keep default
            // geometry, and so may be invalid, until a queue update.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Quad = refGauge.Quad;
                Center = refGauge.Center;
            }
            Averages = new TableOfAverages();
            Vectors = new TableOfVectors();
        }

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            // The tables can be null after deserializing data that omit them, because the
            // constructor is not run.
            if (Averages == null)
                Averages = new TableOfAverages();
            if (Vectors == null)
                Vectors = new TableOfVectors();
            // Setting the flag after correcting ensures the strain conversion is applied once, and
            // the corrected data are saved with the flag true.
            if (!_legacyStrainsCorrected)
            {
                Averages.UpdateLegacyStrainValues();
                _legacyStrainsCorrected = true;
            }
        }

        #endregion

        #region Implementation of DeformedPrimitiveBase

        public override PrimitiveType Type
        {
            get { return PrimitiveType.StrainGauge; }
        }

        public override bool IsValid
        {
            get { return Quad.IsValid; }
        }

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            UpdatePoints(queue);
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Five standard deviations, one per corner and one for the center, are discarded to
            // keep the queue aligned.
            queue.Dequeue(); queue.Dequeue(); queue.Dequeue(); queue.Dequeue(); queue.Dequeue();
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            AllPoints.ForEach(queue.Enqueue);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            UpdatePoints(queue);
        }

        void UpdatePoints(Queue<DoublePoint> queue)
        {
            // Arguments are evaluated left to right, so the first four dequeued points become
            // Point0, PointX, PointY and PointXy in that order.
            Quad = new DoubleQuad(queue.Dequeue(), queue.Dequeue(), queue.Dequeue(), queue.Dequeue());
            Center = queue.Dequeue();
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Poisson ratios are the negated ratios of the normal strains: exx = 0.002 and eyy =
            // -0.0006 give vXy = -(0.002 / -0.0006) ≈ 3.33 and vYx = 0.3. A ratio is null when
            // either strain is missing or its divisor's magnitude does not exceed double.Epsilon,
            // which avoids division by zero. Seven units are returned in a fixed order, and any of
            // them may carry a null value.
            Contract.Ensures(Contract.Result<IList<PrimitiveGraphDataUnit>>() != null);

            // ReSharper disable PossibleInvalidOperationException
            double? exx = Averages.Get(GraphDataValueType.StrainExx),
                    eyy = Averages.Get(GraphDataValueType.StrainEyy),
                    vXy = (exx.HasValue && eyy.HasValue && Math.Abs(eyy.Value) > double.Epsilon) ? (double?) -(exx.Value / eyy.Value) : null,
                    vYx = (exx.HasValue && eyy.HasValue && Math.Abs(exx.Value) > double.Epsilon) ? (double?) -(eyy.Value / exx.Value) : null;
            // ReSharper restore PossibleInvalidOperationException
            return new[]
            {
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainE1), GraphDataValueType.StrainE1, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainE2), GraphDataValueType.StrainE2, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(exx, GraphDataValueType.StrainExx, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(eyy, GraphDataValueType.StrainEyy, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainExy), GraphDataValueType.StrainExy, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(vXy, GraphDataValueType.PoissonRatioXy, refPrimitiveInfo),
                new PrimitiveGraphDataUnit(vYx, GraphDataValueType.PoissonRatioYx, refPrimitiveInfo)
            };
        }

        #endregion
    }
}
