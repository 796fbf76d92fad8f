using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Geometry
{
    /// <summary>
    /// Class represents geometric quadrilateral with four points
    /// </summary>
    [DataContract(Name = "DQ", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [ImmutableObject(true)]
    public struct DoubleQuad
    {
        /// <summary>
        /// Starting point
        /// </summary>
        [DataMember(Name = "P0", EmitDefaultValue = false)]
        public readonly DoublePoint Point0;
        /// <summary>
        /// X starting point
        /// </summary>
        [DataMember(Name = "PX", EmitDefaultValue = false)]
        public readonly DoublePoint PointX;
        /// <summary>
        /// Y starting point
        /// </summary>
        [DataMember(Name = "PY", EmitDefaultValue = false)]
        public readonly DoublePoint PointY;
        /// <summary>
        /// XY starting point
        /// </summary>
        [DataMember(Name = "PXY", EmitDefaultValue = false)]
        public readonly DoublePoint PointXy;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="point0">starting point</param>
        /// <param name="pointX">X starting point</param>
        /// <param name="pointY">Y starting point</param>
        /// <param name="pointXy">XY starting point</param>
        public DoubleQuad(DoublePoint point0, DoublePoint pointX, DoublePoint pointY, DoublePoint pointXy)
        {
            // The points are stored as given; no check is made that they form a quadrilateral or
            // are valid.
            Point0 = point0;
            PointX = pointX;
            PointY = pointY;
            PointXy = pointXy;
        }

        /// <summary>
        /// Returns information if the quadrilaterals is valid (all four points are valid)
        /// </summary>
        public bool IsValid => Point0.IsValid && PointX.IsValid && PointY.IsValid && PointXy.IsValid;

        /// <summary>
        /// Quadrilateral operator - shifted by the point
        /// </summary>
        /// <param name="quad">Quad</param>
        /// <param name="pt">Point</param>
        /// <returns>Shifted quad</returns>
        public static DoubleQuad operator +(DoubleQuad quad, DoublePoint pt)
            => new DoubleQuad(quad.Point0 + pt, quad.PointX + pt, quad.PointY + pt, quad.PointXy + pt);

        /// <summary>
        /// Quadrilateral operator - shifted by -pt
        /// </summary>
        /// <param name="quad">Quadrilateral</param>
        /// <param name="pt">Point</param>
        /// <returns>Shifted quad</returns>
        public static DoubleQuad operator -(DoubleQuad quad, DoublePoint pt)
            => new DoubleQuad(quad.Point0 - pt, quad.PointX - pt, quad.PointY - pt, quad.PointXy - pt);
    }
}
