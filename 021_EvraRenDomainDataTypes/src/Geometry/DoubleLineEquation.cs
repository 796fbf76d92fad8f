namespace EvraRen.Domain.DataTypes.Geometry
{
    /// <summary>
    /// Represents linear equation given by coefficients A and B ( y = A + Bx )
    /// </summary>
    public struct DoubleLineEquation
    {
        /// <summary>
        /// Intercept: the value of y at x = 0.
        /// </summary>
        public double A;
        /// <summary>
        /// Slope.
        /// </summary>
        public double B;

        public DoubleLineEquation(double a, double b)
        {
            A = a;
            B = b;
        }

        /// <summary>
        /// Creates equation for line based on two points
        /// </summary>
        public DoubleLineEquation(DoublePoint p1, DoublePoint p2)
        {
            // Points with the same X give an infinite or NaN slope; nothing here catches that, and
            // point validity is not checked.
            B = (p2.Y - p1.Y) / (p2.X - p1.X);
            A = p1.Y - B * p1.X;
        }

        /// <summary>
        /// Returns y from linear equation
        /// </summary>
        public double GetY(double x)
        {
            return A + B * x;
        }
    }
}
