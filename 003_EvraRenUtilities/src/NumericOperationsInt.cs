/*
 * Supplies int arithmetic for INumericOperations<int>; Halve uses integer division, which
 * truncates toward zero, so 7 gives 3 and -7 gives -3.
 */
namespace EvraRen.Utilities
{
    public struct NumericOperationsInt : INumericOperations<int>
    {
        public int Add(int val1, int val2)
        {
            return val1 + val2;
        }

        public int Negate(int val1)
        {
            return -val1;
        }

        public int Halve(int val1)
        {
            return val1 / 2;
        }
    }
}
