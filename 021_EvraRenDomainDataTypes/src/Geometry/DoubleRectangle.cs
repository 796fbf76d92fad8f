/*
 * Defines an immutable axis-aligned box stored as two corner points, serialized under the short
 * contract names DR, TL and BR. Width, Height, Depth and Center are derived from the corners, and
 * a containment test checks every axis against both corners with a tolerance.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.DataTypes.Geometry
{
    [DataContract(Name = "DR", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [ImmutableObject(true)]
    public struct DoubleRectangle
    {
        [DataMember(Name = "TL", EmitDefaultValue = false)] public readonly DoublePoint TopLeft;
        [DataMember(Name = "BR", EmitDefaultValue = false)] public readonly DoublePoint BottomRight;

        /// <summary>
        /// Places the corners at the center minus and plus half of each extent. For example, center
        /// (10,10,0), width 4 and height 2 give TopLeft (8,9,0) and BottomRight (12,11,0). An
        /// invalid center makes both corners Invalid, so IsValid is false.
        /// </summary>
        public DoubleRectangle(DoublePoint center, double width, double height, double depth = 0.0)
        {
            if (center.IsValid)
            {
                TopLeft = new DoublePoint(center.X - width / 2.0, center.Y - height / 2.0, center.Z - depth / 2.0);
                BottomRight = new DoublePoint(center.X + width / 2.0, center.Y + height / 2.0, center.Z + depth / 2.0);
                return;
            }

            TopLeft = DoublePoint.Invalid;
            BottomRight = DoublePoint.Invalid;
        }

        /// <summary>
        /// Stores the corners as given, with no check on their order. If topLeft exceeds
        /// bottomRight on an axis, the matching extent comes out negative.
        /// </summary>
        public DoubleRectangle(DoublePoint topLeft, DoublePoint bottomRight)
        {
            TopLeft = topLeft;
            BottomRight = bottomRight;
        }

        public bool IsValid => TopLeft.IsValid && BottomRight.IsValid;

        public DoublePoint Center => (TopLeft + BottomRight) / 2.0;

        public double Width => BottomRight.X - TopLeft.X;

        public double Height => BottomRight.Y - TopLeft.Y;

        public double Depth => BottomRight.Z - TopLeft.Z;

        /// <summary>
        /// The test is inclusive and widens the box by the tolerance on every side; for example, x
        /// from 0 to 10 with tolerance 0.5 accepts x from -0.5 to 10.5. The tolerance must be
        /// non-negative.
        /// </summary>
        public bool IsPointInside(DoublePoint point, double tolerance)
        {
            LegacyContract.Requires<ArgumentException>(tolerance >= 0.0);
            return IsLessOrEqual(TopLeft, point, tolerance) && IsLessOrEqual(point, BottomRight, tolerance);
        }

        /// <summary>
        /// All three axes must pass, so Z is also tested. For a flat box, the point's Z must lie
        /// within the tolerance of the corners' shared Z.
        /// </summary>
        private static bool IsLessOrEqual(DoublePoint a, DoublePoint b, double tolerance)
        {
            return a.X <= b.X + tolerance && a.Y <= b.Y + tolerance && a.Z <= b.Z + tolerance;
        }
    }
}
