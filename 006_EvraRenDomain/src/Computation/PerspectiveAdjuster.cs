using System;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation
{
    /// <summary>
    /// Object used to adjust the origin of a GridFinder determined point set to a particular offset
    /// based on the origin of the points in mm.  In this way, the grid lines in pixels will align
    /// with the correct locations in mm and not be perspective distorted.  This is meant to be run in
    /// an initialization step prior to the points being used in a real computation.
    /// </summary>
    public class PerspectiveAdjuster
    {
        /// <summary>
        /// The grid spacing in mm.  This is the gap between grid points.
        /// </summary>
        private double _gridSpacing;

        /// <summary>
        /// An array of points representing the coordinates of the points on the grid in pixels, as determined
        /// by a GridFinder.  Points are sorted such that the first in the array corresponds with the first in the
        /// PointCoordinatesMm property.
        /// </summary>
        public DoublePoint[] PointCoordinatesPx { get; set; }

        /// <summary>
        /// An array of points representing the coordinates of the points on the grid in mm (referred to as the
        /// "object space" of the GridFinder.  Points are sorted such that the first in the array corresponds with
        /// the first in the PointCoordinatesPx property.
        /// </summary>
        public DoublePoint[] PointCoordinatesMm { get; set; }

        /// <summary>
        /// Initializes the PointCoordinatesPx and PointCoordinatesMm properties using the GridFinder availble via the
        /// SettingsLocator.  These points are the corresponding points in image space (pixels) (PointCoordinatesPx) 
        /// and object space (mm) (PointCoordinatesMm).  These two lists will be identically sorted, i.e., the zeroth
        /// element of one corresponds directly to the zeroth element of the other.
        /// </summary>
        /// <param name="frame">Frame of the grid to use for initialization.</param>
        /// <returns>False if the grid finder could not find the grid, true if successful.</returns>
        /// <exception cref="ArgumentException">If the GridUnitDistanceMm property in The calibration parameters is
        /// not set.</exception>
        public bool FromImage(CameraFrameData frame)
        {
            // The grid spacing must be read before the axis lookups, which are built from it.
            var cp = SettingsLocator.Instance.GetSettings<ComputationSettings>().CalibrationParameters;
            if (cp.GridNullableUnitDistanceMm.HasValue)
            {
                _gridSpacing = cp.GridNullableUnitDistanceMm.Value;
            }
            else
            {
                throw new ArgumentException(@"GridUnitDistanceMm must be specified before using it.");
            }

            // The grid finder is disposed when this block ends, on both the success and the
            // failure path.
            using (var gf = cp.CreateGridFinder())
            {
                var grid = gf.Find(frame.AsMatrix(), true);
                if (grid is null)
                {
                    return (false);
                }

                // Both arrays come from the same grid result, which keeps their order matched
                // index by index.
                PointCoordinatesPx = grid.ImagePoints.Select(point => new DoublePoint(point)).ToArray();
                PointCoordinatesMm = grid.ObjectPoints.Select(point => new DoublePoint(point)).ToArray();
            }

            return (true);
        }

        /// <summary>
        /// Adjusts the points stored in the PointCoordinatesPx property based on the given Camera and plane offset.
        /// Points will be adjusted to account for any perspective distortion that may have occurred at the offset
        /// given.
        /// </summary>
        /// <param name="cameraInfo">Camera for which to adjust points.</param>
        /// <param name="planeOffsetMm">Plane offset to use to compute the camera model.</param>
        public void OffsetPointsPx(MonoCameraCalibration cameraInfo, double planeOffsetMm)
        {
            if (cameraInfo is null)
            {
                throw new ArgumentNullException(@"cameraInfo", "Cannot apply offset when camera has not been calibrated.");
            }

            // Only the first camera's intrinsics are used.
            var intrinsics = cameraInfo.Calibration.Cameras[0].GetIntrinsics();
            // Pixel points whose mm partner is invalid are made invalid too, so both lists prune
            // to the same entries and stay paired by index.
            var validPointsPx = PointCoordinatesPx.Select((DoublePoint point, int id) =>
                (PointCoordinatesMm[id].IsValid ? point : DoublePoint.Invalid)).ToArray();
            var invalidPruned2DPoints = validPointsPx.PruneToPoint2().ToArray();

            // With fewer than four usable pairs, the points are left unchanged and no offset is
            // attempted.
            if (invalidPruned2DPoints.Length < 4)
            {
                return;
            }

            var realPruned3DPoints = PointCoordinatesMm.Select((DoublePoint point, int id) =>
                (validPointsPx[id].IsValid ? point : DoublePoint.Invalid)).PruneToPoint3().ToArray();

            // The offset is passed negated, so a plane at +planeOffsetMm is handed over as
            // -planeOffsetMm.
            var offsetPoints = Tools.OffsetPoints(invalidPruned2DPoints, realPruned3DPoints, intrinsics, -planeOffsetMm);

            // Expanding back to full length keeps each index lined up with PointCoordinatesMm. Any
            // slot that comes out invalid keeps its earlier pixel value instead of being lost.
            PointCoordinatesPx = validPointsPx
                .ExpandFromPrunedPoint2(offsetPoints)
                .Select((point, id) => point.IsValid ? point : PointCoordinatesPx[id])
                .ToArray();
        }

        /// <summary>
        /// Gets the origin (zero mm in both X and Y) index.  If not a grid with an origin, returns -1.
        /// </summary>
        public int GetOriginIndex()
        {
            if (PointCoordinatesMm is null)
            {
                return (-1);
            }

            var originMm = new DoublePoint(0, 0);
            // Uses exact equality, so the origin is found only if a point is exactly (0, 0).
            // Returns -1 if no point matches.
            return (PointCoordinatesMm.IndexOfFirst(point => point == originMm));
        }

        /// <summary>
        /// Gets the index of the X axis (5 * grid spacing in X, zero in Y).  If not a grid with an origin, returns -1.
        /// </summary>
        public int GetXAxisIndex()
        {
            if (PointCoordinatesMm is null)
            {
                return (-1);
            }

            // With a 10 mm spacing this looks for the point at (50, 0). _gridSpacing is only set
            // by FromImage, so call that first.
            var xAxisMm = new DoublePoint(5 * _gridSpacing, 0);
            return (PointCoordinatesMm.IndexOfFirst(point => point == xAxisMm));
        }

        /// <summary>
        /// Gets the index of the Y axis (4 * grid spacing in Y, zero in X).  If not a grid with an origin, returns -1.
        /// </summary>
        public int GetYAxisIndex()
        {
            if (PointCoordinatesMm is null)
            {
                return (-1);
            }

            // With a 10 mm spacing this looks for the point at (0, 40).
            var yAxisMm = new DoublePoint(0, 4 * _gridSpacing);
            return (PointCoordinatesMm.IndexOfFirst(point => point == yAxisMm));
        }
    }
}
