/*
 * Builds a row of cross-section paths across a crack on a triangulated measurement grid.
 * GenerateSections takes the highest-strain sample on the crack segment as the centre and
 * reconstructs it through the camera calibration. It then searches along the crack on both sides
 * for start points whose reconstructed distance from the centre is a whole multiple of the
 * spacing. Each start is extended perpendicular to the crack until the walk leaves the mesh. The
 * centre fields are written by GenerateSections and read by the distance search, so they are valid
 * only after that method has set them.
 */
using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.Computation.Geometry
{
    public class ComplexSectionGenerator
    {
        /// <summary>
        /// Tolerance for ending the distance search, applied in millimetres to the distance error
        /// and in pixels to the change in search distance.
        /// </summary>
        private const double PreferredPrecision = 0.01;

        private readonly PointLocator _pointLocator;
        private readonly PointMapper _pointMapper;

        /// <summary>
        /// Grids of the cameras after the first. ConvertPxPointToMm applies a triangle and weights
        /// found in the first camera's grid to each of these, so they share its point numbering.
        /// </summary>
        private readonly DoublePoint[][] _otherCameraGridPoints;
        private readonly Nullable<double>[] _strainValues;
        private readonly int _strainDataStepPx;

        /// <summary>
        /// Centre of the row of sections, set by GenerateSections before any start-point search;
        /// RecursiveFindPathStartOnLineSegment measures from these.
        /// </summary>
        private DoublePoint _centerPathStartPx;
        private DoublePoint _centerPathStartMm;

        public ComplexSectionGenerator(DoublePoint[][] cameraGridPoints, Sobriety.Geometry.Vector3<int>[] triangles, double?[] strainValues, CameraCalibration calibration, int strainDataStepPx)
        {
            if (cameraGridPoints == null || cameraGridPoints.Any(item => item == null))
            {
                throw new NullReferenceException("cameraGridPoints");
            }
            if (triangles == null)
            {
                throw new NullReferenceException("triangles");
            }
            if (calibration == null)
            {
                throw new ArgumentNullException("calibration");
            }
            if (strainDataStepPx <= 0)
            {
                throw new ArgumentOutOfRangeException("strainDataStepPx");
            }

            _pointLocator = PointLocator.Create(cameraGridPoints[0], triangles);
            _pointMapper = PointMapper.Create3D(calibration.Calibration.Cameras, 0);

            _otherCameraGridPoints = cameraGridPoints.Skip(1).ToArray();

            _strainValues = strainValues;
            _strainDataStepPx = strainDataStepPx;
        }

        public ISelectedPath[] GenerateSections(DoubleLine crackLineSegmentPx, int sectionCount, double sectionSpacingMm)
        {
            if (!crackLineSegmentPx.IsValid)
            {
                return null;
            }

            _centerPathStartPx = FindPointWithMaxStrainOnLineSegment(crackLineSegmentPx);
            _centerPathStartMm = ConvertPxPointToMm(_centerPathStartPx);

            if (!_centerPathStartMm.IsValid)
            {
                return null;
            }

            var crackDirectionPx = crackLineSegmentPx.Vector.GetNormalized();
            // Rotates the unit crack direction by 90 degrees, e.g. (1,0) becomes (0,1); every
            // section runs along this.
            var perpendicularDirectionPx = new DoublePoint(-crackDirectionPx.Y, crackDirectionPx.X);

            // Starts are ordered from the farthest on the +crack side, through the centre, to the
            // farthest on the other side: sectionCount 5 gives 2 + 1 + 2, 4 gives 2 + 1 + 1, and 0
            // or 1 gives only the centre.
            var startPoints = new List<DoublePoint>();
            for (int i = sectionCount / 2; i > 0; --i)
            {
                var targetDistanceMm = sectionSpacingMm * i;
                var currentDistancePx = _strainDataStepPx * i;
                var pathStart = RecursiveFindPathStartOnLineSegment(crackDirectionPx, targetDistanceMm, currentDistancePx, 0);
                startPoints.Add(pathStart);
            }
            startPoints.Add(_centerPathStartPx);
            for (int i = 1; i <= (sectionCount - 1) / 2; ++i)
            {
                var targetDistanceMm = sectionSpacingMm * i;
                var currentDistancePx = _strainDataStepPx * i;
                var pathStart = RecursiveFindPathStartOnLineSegment(-crackDirectionPx, targetDistanceMm, currentDistancePx, 0);
                startPoints.Add(pathStart);
            }

            var result = new List<ISelectedPath>();
            // Names follow start order: 'A', 'B', 'C' and so on.
            char currentName = 'A';
            foreach (var pathStart in startPoints)
            {
                var path = GeneratePath(pathStart, perpendicularDirectionPx, currentName.ToString());
                result.Add(path);
                currentName++;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Samples the segment every _strainDataStepPx pixels, always including its start, and
        /// keeps the first sample with the strictly highest strain; samples without a value are
        /// skipped. A 10 px segment with a 4 px step is sampled at 0, 4 and 8 px. If no sample has
        /// a value, the result is Invalid.
        /// </summary>
        private DoublePoint FindPointWithMaxStrainOnLineSegment(DoubleLine lineSegmentPx)
        {
            if (!lineSegmentPx.IsValid)
            {
                return DoublePoint.Invalid;
            }

            var maxLoc = DoublePoint.Invalid;
            double maxValue = Double.MinValue;

            var currentPoint = lineSegmentPx.StartPoint;
            var step = lineSegmentPx.Vector.GetNormalized() * _strainDataStepPx;

            do
            {
                var strain = ComputedPolygonArea.GetSelectedPointValue(LocatePoint(currentPoint), _strainValues);
                if (strain.HasValue)
                {
                    if (strain > maxValue)
                    {
                        maxLoc = currentPoint;
                        maxValue = strain.Value;
                    }
                }

                currentPoint += step;
            } while (lineSegmentPx.StartPoint.DistanceTo(currentPoint) <= lineSegmentPx.Length);

            return maxLoc;
        }

        /// <summary>
        /// Points walked along the direction are reversed so they lead into the start, and the
        /// points walked the opposite way follow, giving one ordered run through the start. An
        /// invalid or unlocatable start gives an empty named path.
        /// </summary>
        private ISelectedPath GeneratePath(DoublePoint pathStartPx, DoublePoint pathDirectionPx, string pathName)
        {
            if (!pathStartPx.IsValid)
            {
                return new SelectedPath(new ISelectedPoint[0], pathName);
            }

            var selectedStartPoint = LocatePoint(pathStartPx);
            if (selectedStartPoint == null)
            {
                return new SelectedPath(new ISelectedPoint[0], pathName);
            }

            var pathPoints = new List<ISelectedPoint> { selectedStartPoint };
            pathPoints.AddRange(GeneratePathPoints(pathStartPx, pathDirectionPx));
            pathPoints.Reverse();
            pathPoints.AddRange(GeneratePathPoints(pathStartPx, -pathDirectionPx));
            
            return new SelectedPath(pathPoints, pathName);
        }

        /// <summary>
        /// Steps by whole multiples of _strainDataStepPx, excluding the start. The walk stops at
        /// the first position in no triangle, so a hole ends the walk even if the mesh resumes
        /// beyond it.
        /// </summary>
        private List<ISelectedPoint> GeneratePathPoints(DoublePoint pathStartPx, DoublePoint pathDirectionPx)
        {
            var result = new List<ISelectedPoint>();

            int step = 1;
            while (true)
            {
                DoublePoint currentPointPx = pathStartPx + pathDirectionPx * _strainDataStepPx * step;
                var point = LocatePoint(currentPointPx);
                if (point == null)
                {
                    break;
                }

                result.Add(point);
                step++;
            }

            return result;
        }

        /// <summary>
        /// Searches for the pixel distance whose reconstructed point lies targetDistanceMm from the
        /// centre. It ends when the millimetre error or the last pixel change is under
        /// PreferredPrecision, and returns Invalid if a probe cannot be reconstructed. It doubles
        /// while still short and growing, halves while overshooting and shrinking, and otherwise
        /// takes the midpoint of the last two distances. Example: with 10 px giving 2 mm and a 10
        /// mm target, it tries 20, 40 and 80 px; overshooting at 80 px after growing, it tries 60
        /// px.
        /// </summary>
        private DoublePoint RecursiveFindPathStartOnLineSegment(DoublePoint lineVector, double targetDistanceMm, double currentDistancePx, double previousDistancePx)
        {
            DoublePoint currentPointPx = _centerPathStartPx + lineVector * currentDistancePx;
            DoublePoint currentPointMm = ConvertPxPointToMm(currentPointPx);
            if (!currentPointMm.IsValid)
            {
                return DoublePoint.Invalid;
            }

            double currentDistanceMm = currentPointMm.DistanceTo(_centerPathStartMm);
            if (Math.Abs(currentDistanceMm - targetDistanceMm) < PreferredPrecision ||
                Math.Abs(currentDistancePx - previousDistancePx) < PreferredPrecision)
            {
                return currentPointPx;
            }

            if (targetDistanceMm > currentDistanceMm && currentDistancePx > previousDistancePx)
            {
                return RecursiveFindPathStartOnLineSegment(lineVector, targetDistanceMm, currentDistancePx * 2, currentDistancePx);
            }
            if (currentDistanceMm > targetDistanceMm && previousDistancePx > currentDistancePx)
            {
                return RecursiveFindPathStartOnLineSegment(lineVector, targetDistanceMm, currentDistancePx / 2, currentDistancePx);
            }

            var newCurrentPointPx = (currentDistancePx + previousDistancePx) / 2;
            return RecursiveFindPathStartOnLineSegment(lineVector, targetDistanceMm, newCurrentPointPx, currentDistancePx);
        }

        /// <summary>
        /// Locates the pixel in the first camera's grid and reuses that triangle and those weights
        /// to find the matching position in each other grid. The point mapper gets all these
        /// positions with the first camera's first, and distances are measured on its result.
        /// </summary>
        private DoublePoint ConvertPxPointToMm(DoublePoint pointPx)
        {
            var pointOnGrid = LocatePoint(pointPx);
            var locatedProjectedPoints = _otherCameraGridPoints.Select(item => item.GetSelectedPoint(pointOnGrid));

            var points = new[] { pointPx }.Concat(locatedProjectedPoints).ToArrayOfNullablePoint2F();
            var point3D = _pointMapper.ReconstructPoint(points);

            return new DoublePoint(point3D);
        }

        /// <summary>
        /// Returns original grid indices with barycentric weights, or null when the pixel lies in
        /// no triangle.
        /// </summary>
        private ISelectedPoint LocatePoint(DoublePoint pointPx)
        {
            Sobriety.Geometry.Vector3<int> triangle;
            Sobriety.Geometry.Vector3<float> trianglePosition;
            if (_pointLocator.LocatePoint(pointPx, out triangle, out trianglePosition))
            {
                return new SelectedPoint(new[] { triangle.X, triangle.Y, triangle.Z }, new[] { trianglePosition.X, trianglePosition.Y, trianglePosition.Z });
            }

            return null;
        }
    }
}
