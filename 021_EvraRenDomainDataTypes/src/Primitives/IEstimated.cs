/*
 * Adds indexed read and write access to nullable perspective-transform estimates on top of
 * appending them.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IEstimated : ICorrelationEstimated
    {
        IReadOnlyList<PerspectiveTransformMatrix?> Estimates { get; }

        void SetEstimate(int index, PerspectiveTransformMatrix? value);
    }
}
