/*
 * Supplies float addition, negation and halving through INumericOperations<float>, letting generic
 * code do this arithmetic on float values.
 */
namespace EvraRen.Utilities
{
    public struct NumericOperationsFloat : INumericOperations<float>
    {
        public float Add(float val1, float val2)
        {
            return val1 + val2;
        }

        public float Negate(float val1)
        {
            return -val1;
        }

        public float Halve(float val1)
        {
            return val1 / 2;
        }
    }
}
