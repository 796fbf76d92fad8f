/*
 * Lets a primitive append its perspective-transform estimates, which may be null, to a shared
 * queue.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ICorrelationEstimated
    {
        void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints);
    }
}
