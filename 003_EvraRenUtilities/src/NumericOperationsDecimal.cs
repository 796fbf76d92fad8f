/*
 * Supplies decimal addition, negation and halving through INumericOperations<decimal>, so generic
 * code can run this arithmetic on decimal values.
 */
namespace EvraRen.Utilities
{
    public struct NumericOperationsDecimal : INumericOperations<decimal>
    {
        public decimal Add(decimal val1, decimal val2)
        {
            return val1 + val2;
        }

        public decimal Negate(decimal val1)
        {
            return -val1;
        }

        public decimal Halve(decimal val1)
        {
            return val1 / 2;
        }
    }
}
