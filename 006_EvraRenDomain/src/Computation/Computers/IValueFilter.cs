/*
 * Reduces time-stamped values to an optional value at a target time.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System.Collections.Generic;

    internal interface IValueFilter
    {
        double? Filter(IEnumerable<ValueTimePair> values, double targetTime);
    }
}
