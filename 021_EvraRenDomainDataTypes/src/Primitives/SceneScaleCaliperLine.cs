/*
 * Holds a scale caliper line in the deformed scene, seeded from the image caliper line. It has no
 * correlation or standard-deviation data of its own. It moves its two endpoints through the
 * measured-point queue and reports its length as its only graph value.
 */
using System;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public sealed class SceneScaleCaliperLine : DeformedPrimitiveBase, ILine
    {
        internal SceneScaleCaliperLine(ImageScaleCaliperLine imageLine,
            DeformedPrimitiveCategory primitiveCategory)
        {
            // The line is copied only for copied-image primitives. Any other category keeps the
            // default line until UpdateAllMeasuredPoints sets it.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = imageLine.Line;
            }
        }

        public DoubleLine Line { get; private set; }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.ScaleCaliperLine; }
        }

        public override bool IsValid
        {
            get { return Line.IsValid; }
        }

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Start then end point, matching the two dequeues in UpdateAllMeasuredPoints.
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(
            ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData,
            IHelperConstantProvider constantProvider)
        {
            // NullableLength supplies a nullable length, and no line geometry is passed to this
            // unit.
            var lengthDataUnit = new PrimitiveGraphDataUnit(
                Line.NullableLength, GraphDataValueType.LengthEuclidean, refPrimitiveInfo, GraphDataSelectorType.None, null);

            return new[] 
            { 
                lengthDataUnit
            };
        }
    }
}
