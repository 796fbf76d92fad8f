/*
 * Finds which triangle of a 2D point mesh contains a point and the point's barycentric weights in
 * it. Create drops invalid points and every triangle touching one, renumbers the rest compactly,
 * and records which triangles use each point. LocatePoint tests only triangles around the nearest
 * mesh points and reports the match in the caller's original numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.Computation.Geometry
{
    public class PointLocator
    {
        #region Private Fields

        /// <summary>
        /// Maps a compact point index back to its position in the list passed to Create.
        /// </summary>
        private int[] _originalIndexes;
        private Sobriety.Geometry.Point2<float>[] _points;
        private PointSearcher _pointSearcher;
        private Sobriety.Geometry.Vector3<int>[] _triangles;
        /// <summary>
        /// For each compact point, the indices into _triangles of every kept triangle using it.
        /// </summary>
        private List<int>[] _trianglesByPoint;
        #endregion

        #region Construction

        private PointLocator() { }

        public static PointLocator Create(IList<DoublePoint> points2D, IList<Sobriety.Geometry.Vector3<int>> triangles)
        {
            if (points2D == null)
            {
                throw new ArgumentNullException("points2D");
            }
            if (triangles == null)
            {
                throw new ArgumentNullException("triangles");
            }

            var prunedToPoint2F = points2D.PruneToPoint2F().ToArray();

            var result = new PointLocator()
            {
                _originalIndexes = points2D.Select((p, i) => new { p, i }).Where(a => a.p.IsValid).Select(a => a.i).ToArray(),
                _points = prunedToPoint2F,
                _pointSearcher = new PointSearcher(prunedToPoint2F)
            };

            // Maps each original index to its compact index, or null for an invalid point; the
            // count is final only once ToArray has run the lambda over all points. Example: valid,
            // invalid, valid, valid give [0, null, 1, 2] and _originalIndexes [0, 2, 3].
            int validPointsCount = 0;
            int?[] validIndexes = points2D.Select((p) => p.IsValid ? validPointsCount++ : (int?)null).ToArray();

            List<int>[] tribp = result._trianglesByPoint = new List<int>[validPointsCount];
            for (int i = 0; i < validPointsCount; i++)
            {
                tribp[i] = new List<int>();
            }

            List<Sobriety.Geometry.Vector3<int>> viableTriangles = new List<Sobriety.Geometry.Vector3<int>>();
            foreach (var triangle in triangles)
            {
                int[] currentIndexes = { triangle.X, triangle.Y, triangle.Z };
                // With that example, triangle (0, 2, 3) is kept as (0, 1, 2) and (0, 1, 2) is
                // dropped.
                if (currentIndexes.Any(a => !validIndexes[a].HasValue))
                {
                    continue;
                }

                int currentTriangleIndex = viableTriangles.Count;
                viableTriangles.Add(new Sobriety.Geometry.Vector3<int>(validIndexes[triangle.X].Value, validIndexes[triangle.Y].Value, validIndexes[triangle.Z].Value));

                foreach (var index in currentIndexes)
                {
                    tribp[validIndexes[index].Value].Add(currentTriangleIndex);
                }
            }

            result._triangles = viableTriangles.ToArray();

            return result;
        }
        #endregion


        /// <summary>
        /// Requires a valid point. Gathers the triangles touching the six nearest mesh points and
        /// returns the first with all weights non-negative, so a point on an edge counts as inside.
        /// On failure both outputs are default and the result is false.
        /// </summary>
        public bool LocatePoint(DoublePoint point, out Sobriety.Geometry.Vector3<int> triangle, out Sobriety.Geometry.Vector3<float> trianglePosition)
        {
            Utilities.Contracts.LegacyContract.Requires<ArgumentException>(point.IsValid);
            if (_pointSearcher == null)
            {
                throw new ObjectDisposedException("this");
            }

            var knn = _pointSearcher.KnnSearch(point.ToPoint2F(), 6).SelectMany(pointId => _trianglesByPoint[pointId]).Distinct().ToArray();

            var locationPoint = point.ToPointF();
            foreach (var triangleCandidate in knn)
            {
                var candidatePosition = GetPositionInTriangle(triangleCandidate, locationPoint);

                if (candidatePosition.X < 0 || candidatePosition.Y < 0 || candidatePosition.Z < 0)
                {
                    continue;
                }

                trianglePosition = candidatePosition;
                var originalTriangle = _triangles[triangleCandidate];
                triangle = new Sobriety.Geometry.Vector3<int>(_originalIndexes[originalTriangle.X], _originalIndexes[originalTriangle.Y], _originalIndexes[originalTriangle.Z]);
                return true;
            }

            trianglePosition = default(Sobriety.Geometry.Vector3<float>);
            triangle = default(Sobriety.Geometry.Vector3<int>);
            return false;
        }

        /// <summary>
        /// Solves la·(a − c) + lb·(b − c) = p − c; the weights of a, b and c are la, lb and 1 − la
        /// − lb. Example: a (1,0), b (0,1), c (0,0) and p (0.25,0.25) give 0.25, 0.25 and 0.5.
        /// </summary>
        private Sobriety.Geometry.Vector3<float> GetPositionInTriangle(int triangleId, System.Drawing.PointF position)
        {
            int pointAIndex = _triangles[triangleId].X;
            int pointBIndex = _triangles[triangleId].Y;
            int pointCIndex = _triangles[triangleId].Z;
            float[] a = { _points[pointAIndex].X, _points[pointAIndex].Y };
            float[] b = { _points[pointBIndex].X, _points[pointBIndex].Y };
            float[] c = { _points[pointCIndex].X, _points[pointCIndex].Y };
            float[] p = { position.X, position.Y };

            var m = new MaNet.Matrix(2, 2);
            var v = new MaNet.Matrix(2, 1);

            for (int i = 0; i < 2; i++)
            {
                m.Set(i, 0, a[i] - c[i]);
                m.Set(i, 1, b[i] - c[i]);
                v.Set(i, 0, p[i] - c[i]);
            }

            var solution = m.Solve(v);
            var la = (float)solution.Get(0, 0);
            var lamb = (float)solution.Get(1, 0);

            return new Sobriety.Geometry.Vector3<float>(la, lamb, 1 - la - lamb);
        }
    }
}
