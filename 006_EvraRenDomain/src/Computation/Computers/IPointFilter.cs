/*
 * Filters measured points at a measurement time and is told whether the batch is finished.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System.Collections.Generic;
    using DataTypes.Geometry;

    internal interface IPointFilter
    {
        IReadOnlyList<DoublePoint> Filter(IReadOnlyList<DoublePoint> measuredPoints, double measurementTime, bool batchFinished);
    }
}
