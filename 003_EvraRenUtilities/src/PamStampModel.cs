/*
 * Holds a parsed mesh as the parser fills it: point coordinates, and a flat index list where each
 * three consecutive entries name one triangle's corners in Points.
 */
using System.Collections.Generic;
using Sobriety.Geometry;

namespace EvraRen.Utilities
{
    public class PamStampModel
    {
        public IReadOnlyList<Point3<double>> Points { get; }
        public IReadOnlyList<int> TriangleIndices { get; }

        public PamStampModel(IReadOnlyList<Point3<double>> points, IReadOnlyList<int> triangles)
        {
            Points = points;
            TriangleIndices = triangles;
        }
    }
}
