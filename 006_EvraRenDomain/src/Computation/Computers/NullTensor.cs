namespace EvraRen.Domain.Computation.Computers
{
    using EvraRen.Domain.DataTypes.Geometry;
    using EvraRen.Domain.DataTypes.GraphData;

    /// <summary>
    /// Defines an empty tensor that always returns nothing.
    /// </summary>
    internal class NullTensor : ITensor
    {
        /// <summary>
        /// Gets the value for the given type.
        /// </summary>
        /// <param name="type">The type of the requested value.</param>
        /// <returns>
        /// The value as <see cref="System.Double" />.
        /// The value <see langword="null" /> is returned if the given type is
        /// not supported.
        /// </returns>
        public double? GetValue(GraphDataValueType type)
        {
            // Every type is treated as unsupported, so callers can use this in place of a real
            // tensor without null checks.
            return null;
        }

        /// <summary>
        /// Gets the principal direction for the given type.
        /// </summary>
        /// <param name="type">The type of the requested direction.</param>
        /// <returns>
        /// The value as <see cref="DoublePoint" />.
        /// The value <see cref="DoublePoint.Invalid" /> is returned if the given type is
        /// not supported.
        /// </returns>
        public DoublePoint GetPrincipalDirection(GraphDataValueType type)
        {
            // Invalid rather than a zero vector, so callers can tell "no direction" apart from a
            // real direction.
            return DoublePoint.Invalid;
        }
    }
}
