using System;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Accumulates increments by index: moving from index a to b draws b - a increments from the
    /// provider.
    /// </summary>
    public class IndexedIncrementValueIntegrator
    {
        private int _lastIndex;
        private double _lastValue;

        public IndexedIncrementValueIntegrator()
        {
            Init(0, 0);
        }

        public void Init(int indexWhichYieldsInitValue, double initValue)
        {
            _lastIndex = indexWhichYieldsInitValue;
            _lastValue = initValue;
        }

        public double? GetNextValue(int index, ProvideIncrementValueDelegate incrementProvider)
        {
            int diff = index - _lastIndex;
            if (diff < 0)
            {
                // Going back in index throws; the same index adds nothing and returns the current
                // value.
                throw new ArgumentException("The method must be called with ever increasing or the same index to ensure consistency.", nameof(index));
            }

            double accumulatedIncrement = 0;
            while (diff-- > 0)
            {
                double? incrementVal = incrementProvider();
                if (incrementVal.HasValue)
                {
                    accumulatedIncrement += incrementVal.Value;
                }
                else
                {
                    // Any null increment aborts the call without changing state, so the next call
                    // retries from the last committed index.
                    return null;
                }
            }
            // State is committed only after every increment succeeded.
            _lastValue += accumulatedIncrement;
            _lastIndex = index;

            return _lastValue;
        }
    }
}
