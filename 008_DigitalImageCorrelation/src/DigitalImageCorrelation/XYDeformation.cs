using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Deformation state of a neighbourhood.
    /// </summary>
    public interface IDeformation
    {
    }

    /// <summary>
    /// Strain tensor types of continuum mechanics.
    /// </summary>
    public enum TensorType
    {
        RightCauchyGreen,
        LeftCauchyGreen,
        Finger,
        LagrangianFinite,
        EulerianAlmansiFinite,
        Biot,
        True,
        Almansi,
        /// <summary>Green-Lagrange strain of the fitted displacement field.</summary>
        PolynomialTensor,
    }

    /// <summary>
    /// Deformation of a neighbourhood in the XY plane (deformation gradient fitted to its points).
    /// </summary>
    public class XYDeformation : IDeformation
    {
        private readonly dic.XYDeformation _native;

        internal XYDeformation(dic.XYDeformation native)
        {
            _native = native;
        }

        internal dic.XYDeformation Native => _native;

        /// <summary>Where the fitted in-plane deformation carries a reference point.</summary>
        public static Point2<float> operator *(XYDeformation deformation, Point2<float> point)
        {
            dic.XYDeformation d = deformation._native;
            if (!d.Valid)
                return new Point2<float>(float.NaN, float.NaN);
            double x = point.X - d.ReferenceX, y = point.Y - d.ReferenceY;
            return new Point2<float>((float)(d.F00 * x + d.F01 * y + d.CurrentX), (float)(d.F10 * x + d.F11 * y + d.CurrentY));
        }

        /// <summary>The strain tensor of the type; null where the neighbourhood had too few points.</summary>
        public TensorXY Compute(TensorType tensorType)
        {
            if (!_native.Valid)
                return null;
            dic.StrainTensor2D t = _native.Compute((int)tensorType);
            return new TensorXY
            {
                Exx = t.Exx, Exy = t.Exy, Eyy = t.Eyy, E1 = t.E1, E2 = t.E2,
                DirectionE1 = new Vector2<double>(t.D1X, t.D1Y),
                DirectionE2 = new Vector2<double>(t.D2X, t.D2Y),
            };
        }
    }
}
