/*
 * A selected point holding associated grid point numbers and float weights.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ISelectedPoint
    {
        int[] AssociatedGridPoints { get; }
        float[] AssociatedGridPointsWeights { get; }
    }
}
