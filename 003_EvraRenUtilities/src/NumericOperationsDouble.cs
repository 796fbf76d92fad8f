/*
 * Supplies double addition, negation and halving through INumericOperations<double>, letting
 * generic code do this arithmetic on double values.
 */
namespace EvraRen.Utilities
{
    public struct NumericOperationsDouble : INumericOperations<double>
    {
        public double Add(double val1, double val2)
        {
            return val1 + val2;
        }

        public double Negate(double val1)
        {
            return -val1;
        }

        public double Halve(double val1)
        {
            return val1 / 2;
        }
    }
}
