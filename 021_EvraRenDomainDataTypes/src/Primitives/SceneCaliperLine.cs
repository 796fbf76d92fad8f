using System;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Represents a scene caliper line.
    /// </summary>
    public sealed class SceneCaliperLine : DeformedPrimitiveBase, ILine
    {
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneCaliperLine" /> class.
        /// </summary>
        /// <param name="imageLine">The reference caliper line.</param>
        /// <param name="primitiveCategory">The category of this scene caliper line.</param>
        internal SceneCaliperLine(ImageCaliperLine imageLine, DeformedPrimitiveCategory primitiveCategory)
        {
            // Only a copied image primitive takes over the line from the image caliper line.
            // Otherwise Line stays at its default, and IsValid stays false until the points are
            // updated.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = imageLine.Line;
            }
        }

        #endregion

        /// <summary>
        /// Gets the line.
        /// </summary>
        public DoubleLine Line { get; private set; }

        #region Properties

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.CaliperLine; } }

        /// <inheritdoc />
        public override bool IsValid { get { return Line.IsValid; } }
        #endregion

        /// <inheritdoc />
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            //Caliper lines are not correlated.
        }

        /// <inheritdoc />
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            //Caliper lines are not correlated.
        }

        /// <inheritdoc />
        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // The start point is enqueued before the end point, which is the order in which
            // UpdateAllMeasuredPoints reads them back.
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
        }

        /// <inheritdoc />
        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // The arguments are evaluated left to right, so the first dequeued point becomes the
            // start point.
            Line = new DoubleLine(queue.Dequeue(), queue.Dequeue());
        }

        /// <inheritdoc />
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // The current Euclidean length is reported. It is null when the line has no length,
            // and it does not use refPrimitiveData.
            PrimitiveGraphDataUnit graphDataUnit = new PrimitiveGraphDataUnit(Line.NullableLength, GraphDataValueType.LengthEuclidean, refPrimitiveInfo);
            return new[] { graphDataUnit };
        }
    }
}
