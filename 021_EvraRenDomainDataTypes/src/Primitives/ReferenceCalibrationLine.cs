/*
 * Defines the calibration line on the reference image as a line between two points that must be
 * valid at creation. Move replaces both points, and AppendCorrelablePoints writes start then end
 * into the queue, the order the deformed calibration line reads them back. Only length change
 * value types are offered, for 2D and 3D alike.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A <see cref="ReferencePrimitiveBase"/> that represents the calibration line on the reference image.
    /// </summary>
    [DataContract(Name = "CalibrationLine")]
    public sealed class ReferenceCalibrationLine : EstimatedReferencePrimitive<ReferenceCalibrationLine>, ILine
    {
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceCalibrationLine"/> class.
        /// </summary>
        /// <param name="startPos">The start position of this calibration line.</param>
        /// <param name="endPos">The end position of this calibration line.</param>
        internal ReferenceCalibrationLine(DoublePoint startPos, DoublePoint endPos) : base(2)
        {
            // Validity is checked only here; Move accepts any points.
            if (!startPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "startPos");
            }

            if (!endPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "endPos");
            }

            // Example: start (0,0) and end (10,0) give a horizontal line ten pixels long.
            Line = new DoubleLine(startPos, endPos);
        }

        /// <summary>
        /// This constructor takes its state from the decorated primitive through the base and does
        /// not assign Line itself.
        /// </summary>
        internal ReferenceCalibrationLine(ReferenceCalibrationLine primitiveToDecorate) : base(primitiveToDecorate)
        {
            
        }
        #endregion

        /// <summary>
        /// Gets the line.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.CalibrationLine; } }


        #region Class Methods

        /// <inheritdoc />
        internal override void Move(params DoublePoint[] locations)
        {
            // At least two locations are required, and any extra entries are ignored.
            if (locations == null || locations.Length < 2)
            {
                throw new ArgumentException("locations");
            }

            // locations[0] becomes the start point, and the same start/end order is used when the
            // points are queued.
            Line = new DoubleLine(locations[0], locations[1]);
        }

        /// <inheritdoc />
        internal override void AppendCorrelablePoints(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Queues two entries, start first, the order in which the deformed calibration line
            // dequeues them.
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
        }
        #endregion

        /// <inheritdoc />
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            // The 2D list is the same set as the 3D one: length changes only.
            get { return GraphDataValueTypeExtensions.LengthChanges; }
        }

        /// <inheritdoc />
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                // Only length changes are offered, matching the 2D list.
                return GraphDataValueTypeExtensions.LengthChanges;
            }
        }
    }
}
