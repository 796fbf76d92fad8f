/*
 * Describes a torsion probe on the reference image: a main line between two points, an optional
 * width line, and a diameter in millimetres. The deformed torsion probe halves that diameter to
 * get the radius it divides endpoint offsets by. The probe contributes the two line endpoints to
 * correlation, paired in order with its first two estimates. It offers the twist value types for
 * both 2D and 3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "TorsionProbe")]
    public sealed class ReferenceTorsionProbe : EstimatedReferencePrimitive<ReferenceTorsionProbe>, ISingleWidthLine, ILine
    {
        // New for Torsion, so required to be optional
        [DataMember]
        public double DiameterMm { get; set; }

        internal ReferenceTorsionProbe(DoublePoint startPos, DoublePoint endPos)
            : base(2)
        {
            if (!startPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "startPos");
            }

            if (!endPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "endPos");
            }

            Line = new DoubleLine(startPos, endPos);

            // Both constructors set a 10 mm default diameter. With it, a 2.5 mm endpoint shift
            // reads as a 30 degree twist.
            DiameterMm = 10.0;
        }

        internal ReferenceTorsionProbe(ReferenceTorsionProbe primitiveToDecorate) 
            : base(primitiveToDecorate) 
        {
            DiameterMm = 10.0;
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.TorsionProbe; }
        }
    
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // Sorted by enum value and identical to the 3D list.
                return GraphDataValueTypeExtensions.Twist
                    .OrderBy(item => item)
                    .ToArray();
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                return GraphDataValueTypeExtensions.Twist
                    .OrderBy(item => item)
                    .ToArray();
            }
        }

        DoublePoint ISingleWidthLine.WidthAnchorPoint
        {
            // The width anchor is the 2D crossing of the main line with the width line.
            get { return this.Line.Intersect2D(this.WidthLine); }
        }

        internal override void Move(params DoublePoint[] locations)
        {
            // Only the first two locations are used, and fewer than two is rejected.
            if (locations == null || locations.Length < 2)
            {
                throw new ArgumentException("locations");
            }
            Line = new DoubleLine(locations[0], locations[1]);
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            queue.Enqueue(Line.StartPoint);
            queue.Enqueue(Line.EndPoint);
        }

        public override void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Estimates are queued in the same order as the two endpoints from
            // AppendCorrelablePoints, so each estimate pairs with one point.
            queue.Enqueue(Estimates[0]);
            queue.Enqueue(Estimates[1]);
        }

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public DoubleLine WidthLine { get; set; }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            var val = DiameterMm;
        }
    }
}
