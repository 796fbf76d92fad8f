/*
 * Holds the tracked position of a calibration line in a deformed image as one line. Its start and
 * end points move through shared queues, start point first. The line copies the reference line
 * only in the CopiedImagePrimitive category. GetGraphData checks that both references are
 * calibration lines and hands the length calculation to the shared line graph helper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Represents a deformed <see cref="ReferenceCalibrationLine"/>.
    /// </summary>
    [DataContract(Name="CL")]
    public sealed class DeformedCalibrationLine : DeformedPrimitiveBase, ILine
    {
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeformedCalibrationLine"/> class.
        /// </summary>
        /// <param name="refProbe">The <see cref="ReferenceCalibrationLine"/> upon which this object is based on.</param>
        /// <param name="primitiveCategory">The category of this object, i.e. what role it serves in the tracking process.</param>
        internal DeformedCalibrationLine(ReferenceCalibrationLine refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            // For any other category the line keeps its default until a queue update sets it.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = refProbe.Line;
            }
        }
        #endregion


        /// <summary>
        /// Gets the line.
        /// </summary>
        [DataMember(Name = "L", EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        #region Properties

        public override PrimitiveType Type { get { return PrimitiveType.CalibrationLine; } }

        /// <inheritdoc />
        public override bool IsValid { get { return Line.IsValid; } }
        #endregion

        /// <inheritdoc />
        internal override void UpdateCorrelablePoints(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Consumes two points, start then end, in the order AppendAllMeasuredPoints writes
            // them.
            UpdatePoints(queue);
        }

        /// <inheritdoc />
        internal override void UpdateStandardDeviations(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            //ignore 2 points
            queue.Dequeue(); queue.Dequeue();
        }

        /// <inheritdoc />
        internal override void AppendAllMeasuredPoints(System.Collections.Generic.Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Start before end; UpdatePoints relies on this order.
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
        }

        /// <inheritdoc />
        internal override void UpdateAllMeasuredPoints(System.Collections.Generic.Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Same two-point consumption as the correlation update; reasonIsMotionRemoval does not
            // change it.
            UpdatePoints(queue);
        }

        private void UpdatePoints(System.Collections.Generic.Queue<DoublePoint> queue)
        {
            // C# evaluates arguments left to right, so the first dequeued point becomes the start
            // point, matching the append order.
            Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
        }

        /// <inheritdoc />
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // The as-cast yields null for any other type and for null, so both cases end in
            // NotSupportedException.
            var calibrationRefPrimitive = refPrimitiveInfo as ReferenceCalibrationLine;
            if (calibrationRefPrimitive == null ||
                !(refPrimitiveData is DeformedCalibrationLine))
            {
                throw new NotSupportedException("Invalid reference primitive type.");
            }

            var deformedPrimitive = (DeformedCalibrationLine)refPrimitiveData;
            var result = new List<PrimitiveGraphDataUnit>();
            // This line's vector is passed first and the reference deformed line's vector second.
            // The reference calibration line is passed as well, so the helper can work from the
            // undeformed line.
            result.AddRange(PrimitiveGraphDataGeneration.GetLineGraphDataUnits(Line.Vector, deformedPrimitive.Line.Vector, refPrimitiveInfo, calibrationRefPrimitive.Line));

            // Returns a new list that the caller can modify without touching any shared state.
            return result;
        }
    }
}
