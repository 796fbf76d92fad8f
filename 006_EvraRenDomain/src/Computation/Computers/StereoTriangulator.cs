using System;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Computers
{
    public class StereoTriangulator
    {
        private readonly PointMapper _triangulator;

        public StereoTriangulator(CalibrationInfo calibration)
        {
            // The accepted error limit is read once from the settings here, so later changes to
            // the settings do not reach an existing instance.
            var maxAcceptedTriangulationError = SettingsLocator.Instance
                .GetSettings<ComputationSettings>()
                .CorrelationParameters.StereoCorrelationParameters.MaximumAcceptedTriangulationError;
            _triangulator = PointMapper.Create3D(calibration.Cameras, maxAcceptedTriangulationError);
        }

        /// <summary>
        /// Triangulates the input points.
        /// </summary>
        /// <param name="manyPointsPx">
        /// An array of different views of the same points. The first index refers to the camera and the second to the point itself.
        /// If some point was not detected by some camera, the corresponding value shall be null.
        /// </param>
        /// <returns>3D coordinates representing these points.</returns>
        /// <exception cref="ArgumentException">The input arrays are not of the same length.</exception>
        public DoublePoint[] Triangulate(params DoublePoint[][] manyPointsPx)
        {
            // With no views there is no first array to size the result from, so empty input is
            // rejected before manyPointsPx[0] is read.
            if (manyPointsPx.Length == 0) throw new ArgumentException("The input array must not be empty!", nameof(manyPointsPx));
            if (manyPointsPx.Any(item => item.Length != manyPointsPx[0].Length)) throw new ArgumentException("The input arrays must be of the same length!", nameof(manyPointsPx));
            var result = new DoublePoint[manyPointsPx[0].Length];
            for (var i = 0; i < result.Length; ++i)
            {
                // The lambda captures the loop variable i, and ToArray runs it at once, so each
                // row holds exactly one point index across all cameras, in camera order.
                var pointsPx = manyPointsPx.Select(item => item[i]).ToArray();
                result[i] = Triangulate(pointsPx);
            }
            return result;
        }

        private DoublePoint Triangulate(DoublePoint[] pointsPx)
        {
            // Null entries for points a camera did not detect are passed on as nullable points,
            // not dropped, so camera positions stay aligned with the calibration.
            var input = pointsPx.Select(item => item.ToNullablePoint2F()).ToArray();
            var result = _triangulator.ReconstructPoint(input);
            return new DoublePoint(result);
        }
    }
}
