/*
 * Swaps Horizontal for Vertical; any value other than Horizontal maps to Horizontal.
 */
namespace EvraRen.Domain.Computation.Trackers
{
    public static class DirectionExtensions
    {
        public static Direction Rotate(this Direction direction)
        {
            return direction == Direction.Horizontal ? Direction.Vertical : Direction.Horizontal;
        }
    }
}
