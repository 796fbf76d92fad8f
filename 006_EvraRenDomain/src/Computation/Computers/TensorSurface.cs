namespace EvraRen.Domain.Computation.Computers
{
    using EvraRen.Domain.DataTypes.Geometry;
    using EvraRen.Domain.DataTypes.GraphData;
    /// <summary>
    /// Represents a two dimensional tensor function.
    /// </summary>
    internal class TensorSurface : ITensor
    {
        /// <summary>
        /// The DIC tensor surface that is wrapped by this instance to provide
        /// the full functionality of <see cref="ITensor" />.
        /// </summary>
        private readonly DigitalImageCorrelation.TensorSurface _dicTensor;

        /// <summary>Initializes a new instance of the <see cref="TensorSurface" /> class.</summary>
        /// <param name="dicTensor">The DIC tensor.</param>
        public TensorSurface(DigitalImageCorrelation.TensorSurface dicTensor)
        {
            // A null DIC tensor is accepted here; the getters then answer as if no type were
            // supported instead of throwing.
            _dicTensor = dicTensor;
        }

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
            // With no wrapped tensor, this behaves like NullTensor, so callers see the same "no
            // value" result either way.
            if (_dicTensor == null)
            {
                return null;
            }

            // The two principal strains of the surface are the DIC eigenvalues E1 and E2.
            switch (type)
            {
                case GraphDataValueType.StrainE1:
                    return _dicTensor.E1;
                case GraphDataValueType.StrainE2:
                    return _dicTensor.E2;
                default:
                    return null;
            }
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
            // Same null handling as GetValue, so a value and its direction are either both present
            // or both absent.
            if (_dicTensor == null)
            {
                return DoublePoint.Invalid;
            }

            // The direction for each eigenvalue type must match the value that GetValue returns
            // for that type.
            switch (type)
            {
                case GraphDataValueType.StrainE1:
                    return new DoublePoint(_dicTensor.DirectionE1);
                case GraphDataValueType.StrainE2:
                    return new DoublePoint(_dicTensor.DirectionE2);
                default:
                    return DoublePoint.Invalid;
            }
        }
    }
}
