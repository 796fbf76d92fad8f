/*
 * Edge tracking through shared queues: a primitive appends its edge rectangles, middle lines and
 * line arrays, and reads updated line arrays back.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IEdgeTrackable
    {
        void AppendEdgeRectangles(Queue<DoubleRectangle> queue);
        void AppendEdgeRectangleMiddleLines(Queue<DoubleLine> queue);
        void AppendEdgeLines(Queue<DoubleLine[]> queue);
        void UpdateEdgeLines(Queue<DoubleLine[]> linesQueue);
    }
}
