using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A <see cref="ReferencePrimitiveBase"/> that represents a caliper line on the reference image.
    /// </summary>
    [DataContract(Name="CaliperLine")]
    public sealed class ImageCaliperLine : EstimatedReferencePrimitive<ImageCaliperLine>, ILine
    {
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCaliperLine"/> class.
        /// </summary>
        /// <param name="startPos">The start position of this caliper line.</param>
        /// <param name="endPos">The end position of this caliper line</param>
        internal ImageCaliperLine(DoublePoint startPos, DoublePoint endPos) : base(2)
        {
            // Each endpoint is checked on its own, so the exception names the first invalid
            // argument.
            if (!startPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "startPos");
            }

            if (!endPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "endPos");
            }

            Line = new DoubleLine(startPos, endPos);
        }

        /// <summary>
        /// Creates a decorator for the given line through the estimated-primitive base. Line is not
        /// copied in this constructor.
        /// </summary>
        internal ImageCaliperLine(ImageCaliperLine primitiveToDecorate) : base(primitiveToDecorate)
        {
            
        }
        #endregion

        /// <summary>
        /// Gets the line.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.CaliperLine; } }


        /// <inheritdoc />
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            // No value types are offered in 2D or 3D, so this primitive is never selected through
            // these lists.
            get { return new GraphDataValueType[0]; }
        }

        /// <inheritdoc />
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                return new GraphDataValueType[0];
            }
        }
        #region Class Methods

        /// <inheritdoc />
        internal override void Move(params DoublePoint[] locations)
        {
            // Only the first two locations are used, as start and end. Any extra entries are
            // ignored.
            if (locations == null || locations.Length < 2)
            {
                throw new ArgumentException("locations");
            }

            Line = new DoubleLine(locations[0], locations[1]);
        }

        /// <inheritdoc />
        internal override void AppendCorrelablePoints(System.Collections.Generic.Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            //Caliper lines are not correlated.
        }
        #endregion
    }
}
