/*
 * Width tracking through shared queues: a primitive appends its tracked line and width line
 * arrays, and reads updated arrays back.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IWidthTrackable
    {
        void AppendWidthTrackedLine(Queue<DoubleLine> queue);
        void AppendWidthLines(Queue<DoubleLine[]> queue);
        void UpdateWidthLines(Queue<DoubleLine[]> linesQueue);
    }
}
