/*
 * Describes a scale caliper line placed on the reference image, stored as a single line between
 * two points. It is built only from valid points and can be moved to new endpoints. It offers no
 * graph value types in 2D or 3D. It adds nothing to the correlation queue, so its endpoints are
 * not correlated through this class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "ScaleCaliperLine")]
    public sealed class ImageScaleCaliperLine : EstimatedReferencePrimitive<ImageScaleCaliperLine>, ILine
    {
        internal ImageScaleCaliperLine(DoublePoint startPos, DoublePoint endPos)
            : base(2)
        {
            // Both endpoints are checked separately, so the exception names the invalid one.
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

        internal ImageScaleCaliperLine(ImageScaleCaliperLine primitiveToDecorate) 
            : base(primitiveToDecorate) 
        {
        }

        internal override void Move(params DoublePoint[] locations)
        {
            // At least two locations are required. The first two become the endpoints, and any
            // extra ones are ignored.
            if (locations == null || locations.Length < 2)
            {
                throw new ArgumentException("locations");
            }
            Line = new DoubleLine(locations[0], locations[1]);
        }

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.ScaleCaliperLine; }
        }
        
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                return new GraphDataValueType[0];
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                return new GraphDataValueType[0];
            }
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
        }
    }
}
