/*
 * Abstract base that leaves both ISelectedPoint grid-point members to derived classes.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    internal abstract class SelectedPointContract : ISelectedPoint
    {
        public abstract int[] AssociatedGridPoints { get; }

        public abstract float[] AssociatedGridPointsWeights { get; }
    }
}
