using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Enumerates points describing a Primitive for temperature mapping purposes.
    /// </summary>
    public interface ITemperatureMapped
    {
        /// <summary>
        /// Points are appended in order; the Update methods then read values back from the queue in
        /// that same order.
        /// </summary>
        void AppendTemperatureMappedPoints(Queue<DoublePoint> queue);
        void UpdateTemperatures(Queue<double?> queue);
        void UpdateExtensions(Queue<double?> queue);
    }
}
