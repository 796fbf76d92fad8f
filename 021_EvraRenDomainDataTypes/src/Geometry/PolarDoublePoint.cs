/*
 * Defines an immutable polar coordinate, with rho and phi in radians, plus a validity flag, and
 * supplies its values to graphs through IGraphDataProvider. The operators work component-wise on
 * rho and phi, and any invalid operand yields Invalid. GetGraphDataValue maps each rho or phi
 * graph value type to a raw, absolute or degree-converted value, returning null for an invalid
 * point.
 */
using System;
using System.ComponentModel;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Geometry
{
    [ImmutableObject(true)]
    public struct PolarDoublePoint : IGraphDataProvider
    {
        /// <summary>
        /// Invalid is never assigned, so it holds the default struct: _isValid is false and both
        /// components are zero. A parameterless new PolarDoublePoint() is likewise invalid.
        /// </summary>
        public static readonly PolarDoublePoint Invalid;

        private readonly bool _isValid;
        private readonly double _rho;
        private readonly double _phi;

        public PolarDoublePoint(bool isValid, double rho, double phi)
        {
            _isValid = isValid;
            _rho = rho;
            _phi = phi;
        }

        /// <summary>
        /// This shortcut for internal results always marks the point valid.
        /// </summary>
        private PolarDoublePoint(double rho, double phi)
            : this(true, rho, phi)
        {
        }

        public double? NullableRho =>
            _isValid ? new double?(_rho) : new double?();

        public double? NullablePhiRad =>
            _isValid ? new double?(_phi) : new double?();

        /// <summary>
        /// Converts radians to degrees; for example, phi = π/2 gives 90.
        /// </summary>
        public double? NullablePhiDeg =>
            _isValid ? new double?(_phi / Math.PI * 180.0) : new double?();

        /// <summary>
        /// Addition is component-wise, not vector addition: (1, 0) + (1, π) gives (2, π), not the
        /// polar form of the Cartesian sum.
        /// </summary>
        public static PolarDoublePoint operator +(PolarDoublePoint p0, PolarDoublePoint p1)
        {
            return !p0._isValid || !p1._isValid ? Invalid : new PolarDoublePoint(p0._rho + p1._rho, p0._phi + p1._phi);
        }

        public static PolarDoublePoint operator -(PolarDoublePoint p)
        {
            return !p._isValid ? Invalid : new PolarDoublePoint(-p._rho, -p._phi);
        }

        /// <summary>
        /// Subtraction goes through unary minus, which negates both rho and phi.
        /// </summary>
        public static PolarDoublePoint operator -(PolarDoublePoint p0, PolarDoublePoint p1)
        {
            return !p0._isValid || !p1._isValid ? Invalid : p0 + -p1;
        }

        public static PolarDoublePoint operator *(PolarDoublePoint p, double factor)
        {
            return !p._isValid ? Invalid : new PolarDoublePoint(p._rho * factor, p._phi * factor);
        }

        /// <summary>
        /// Only a zero divisor has a magnitude below double.Epsilon, so division by zero returns
        /// Invalid instead of infinities. Otherwise it multiplies by the reciprocal; for example,
        /// (4, 2) / 2 gives (2, 1).
        /// </summary>
        public static PolarDoublePoint operator /(PolarDoublePoint p0, double divider)
        {
            return Math.Abs(divider) < double.Epsilon ? Invalid : p0 * (1.0 / divider);
        }

        /// <summary>
        /// Takes the absolute value of each component; for example, (-2, -π/4) gives (2, π/4).
        /// </summary>
        public PolarDoublePoint GetElementwiseAbs()
        {
            return !_isValid ? Invalid : new PolarDoublePoint(Math.Abs(_rho), Math.Abs(_phi));
        }

        /// <summary>
        /// Position, displacement, length-change, velocity and acceleration types return the signed
        /// value. Length and width types return its absolute value. Any type outside these cases
        /// throws InvalidOperationException rather than returning null.
        /// </summary>
        public double? GetGraphDataValue(GraphDataValueType graphDataValueType)
        {
            switch (graphDataValueType)
            {
                case GraphDataValueType.PositionRho:
                case GraphDataValueType.DisplacementInRho:
                case GraphDataValueType.LengthChangeInRho:
                case GraphDataValueType.VelocityRho:
                case GraphDataValueType.AccelerationRho:
                    return NullableRho;
                case GraphDataValueType.LengthInRho:
                case GraphDataValueType.WidthInRho:
                    return !_isValid ? new double?() : new double?(Math.Abs(_rho));
                case GraphDataValueType.PositionPhiRadians:
                case GraphDataValueType.DisplacementInPhiRadians:
                case GraphDataValueType.LengthChangeInPhiRadians:
                case GraphDataValueType.VelocityPhiRadians:
                case GraphDataValueType.AccelerationPhiRadians:
                    return NullablePhiRad;
                case GraphDataValueType.LengthInPhiRadians:
                case GraphDataValueType.WidthInPhiRadians:
                    return !_isValid ? new double?() : new double?(Math.Abs(_phi));
                case GraphDataValueType.PositionPhiDegrees:
                case GraphDataValueType.DisplacementInPhiDegrees:
                case GraphDataValueType.LengthChangeInPhiDegrees:
                case GraphDataValueType.VelocityPhiDegrees:
                case GraphDataValueType.AccelerationPhiDegrees:
                    return NullablePhiDeg;
                case GraphDataValueType.LengthInPhiDegrees:
                case GraphDataValueType.WidthInPhiDegrees:
                    // The validity test comes first and guards the .Value read, because
                    // NullablePhiDeg is null for an invalid point.
                    return !_isValid ? new double?() : new double?(Math.Abs(NullablePhiDeg.Value));
                default:
                    throw new InvalidOperationException(
                        "selected GraphDataValueType cannot be stored in PolarDoublePoint");
            }
        }
    }
}
