/*
 * Calibrates cameras from grids of a plane target seen at several positions and places every
 * camera in the first camera's frame. For a full calibration, CalibrateCamera starts from one
 * homography per view. It then refines the intrinsics and every view's target pose together on the
 * pixel reprojection error. The overload for known intrinsics solves only each view's pose.
 * PlaceCameras then chains each camera to the first through target positions they share, refining
 * its pose with intrinsics held. Rotations here are 9-element row-major matrices, and every
 * per-view dictionary is keyed by the position's index in TargetViews.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// Camera calibration from views of a plane grid target: each camera's pinhole model (focal lengths, principal
    /// point, radial distortion) by Zhang's method refined on the reprojection error, and the cameras' poses
    /// relative to the first camera from the target positions that they share.
    /// </summary>
    public static class Calibrations
    {
        /// <summary>
        /// Positions of the target, each with the grid that every camera found in its image (null where a camera did
        /// not find it).
        /// </summary>
        public class TargetViews
        {
            /// <summary>
            /// One array per target position, indexed by camera; a null entry or a too-short array
            /// means that camera did not see the target there.
            /// </summary>
            private readonly List<Grid[]> _poses = new List<Grid[]>();

            public void AddTargetPose(IList<Grid> grids)
            {
                if (grids == null) throw new ArgumentNullException(nameof(grids));
                // Copied, so later changes to the caller's list do not alter a stored position.
                _poses.Add(grids.ToArray());
            }

            public int TargetPoses => _poses.Count;

            internal IReadOnlyList<Grid[]> Poses => _poses;

            /// <summary>
            /// The longest array sets the camera count, so a camera present in any single position
            /// counts; with no positions this is 0.
            /// </summary>
            internal int Cameras => _poses.Count == 0 ? 0 : _poses.Max(p => p.Length);

            /// <summary>The grids of one camera by target position.</summary>
            internal Dictionary<int, Grid> Of(int camera)
            {
                var result = new Dictionary<int, Grid>();
                for (int k = 0; k < _poses.Count; k++)
                {
                    // Skips positions this camera lacks, left null or gave no image points; keys
                    // stay position indices and can have gaps, e.g. {0, 2} when position 1 was
                    // missed.
                    if (camera < _poses[k].Length && _poses[k][camera] != null && _poses[k][camera].ImagePoints != null)
                        result[k] = _poses[k][camera];
                }
                return result;
            }
        }

        /// <summary>
        /// Calibrates every camera of the views; imageErrors gets the reprojection error (root mean square, pixels)
        /// of each target position. Null when a camera's grids do not determine its model (fewer than two
        /// positions, or positions that do not tilt the target).
        /// </summary>
        public static CalibrationInfo CalibrateCameras(TargetViews targetViews, CalibrationParams calibrationParams, out double[] imageErrors)
        {
            if (targetViews == null) throw new ArgumentNullException(nameof(targetViews));
            if (calibrationParams == null) throw new ArgumentNullException(nameof(calibrationParams));
            // Set first, so every early null return leaves the caller with null errors rather than
            // a partial array.
            imageErrors = null;
            int cameras = targetViews.Cameras;
            if (cameras == 0)
                return null;
            var fits = new CameraFit[cameras];
            for (int c = 0; c < cameras; c++)
            {
                // Clamped to 3 because the results carry only k1 to k3; a single camera that
                // cannot be calibrated fails the whole call.
                fits[c] = CalibrateCamera(targetViews.Of(c), (int)Math.Min(calibrationParams.NumberOfCalibratedDistortions, 3), calibrationParams.FixPrincipalPoint);
                if (fits[c] == null)
                    return null;
            }
            if (!PlaceCameras(fits))
                return null;

            // Per position, the RMS over every point of every camera that used it, so a position
            // seen by two cameras pools both; a position no camera used gives 0.
            imageErrors = Enumerable.Range(0, targetViews.TargetPoses)
                .Select(k => Rms(fits.Where(f => f.Residuals.ContainsKey(k)).SelectMany(f => f.Residuals[k])))
                .ToArray();
            // Pools all points equally, so positions and cameras with more points weigh more.
            double error = Rms(fits.SelectMany(f => f.Residuals.Values.SelectMany(e => e)));
            return new CalibrationInfo(
                fits.Select(f => CameraInfo.FromEngine(f.Camera)).ToArray(),
                fits.Select(f => f.Deviations).ToArray(),
                new CalibrationProperties(targetViews.TargetPoses, error));
        }

        /// <summary>
        /// The poses of cameras whose intrinsics are known, relative to the first one, from target positions that
        /// they see together.
        /// </summary>
        public static CalibrationInfo CalibrateCameras(CameraInfo[] cameras, TargetViews targetViews)
        {
            if (cameras == null) throw new ArgumentNullException(nameof(cameras));
            if (targetViews == null) throw new ArgumentNullException(nameof(targetViews));
            var fits = new CameraFit[cameras.Length];
            for (int c = 0; c < cameras.Length; c++)
            {
                // Intrinsics come from the given camera and stay as they are; only the target
                // poses are solved.
                dic.Camera camera = cameras[c].GetIntrinsics().ToEngine();
                // Nothing intrinsic is estimated, so all deviations keep their zero defaults.
                var fit = new CameraFit { Camera = camera, Deviations = new IntrinsicsDeviations() };
                foreach (var view in targetViews.Of(c))
                {
                    // One view whose pose cannot be solved fails the whole call; unlike
                    // CalibrateCamera, views are not filtered by point count here.
                    if (!Tools.SolvePose(camera, view.Value.ObjectPoints, view.Value.ImagePoints, out double[] r, out double[] t, out double[] errors))
                        return null;
                    fit.PoseR[view.Key] = r;
                    fit.PoseT[view.Key] = t;
                    // Stored like CalibrateCamera's per-point errors, so the RMS below pools them
                    // the same way.
                    fit.Residuals[view.Key] = errors;
                    fit.Objects[view.Key] = view.Value;
                }
                fits[c] = fit;
            }
            if (!PlaceCameras(fits))
                return null;
            return new CalibrationInfo(
                fits.Select(f => CameraInfo.FromEngine(f.Camera)).ToArray(),
                fits.Select(f => f.Deviations).ToArray(),
                new CalibrationProperties(targetViews.TargetPoses, Rms(fits.SelectMany(f => f.Residuals.Values.SelectMany(e => e)))));
        }

        /// <summary>
        /// Root mean square; e.g. {3, 4} gives √((9 + 16) / 2) ≈ 3.54. Empty input gives 0 instead
        /// of dividing by zero.
        /// </summary>
        private static double Rms(IEnumerable<double> errors)
        {
            double[] e = errors.ToArray();
            return e.Length == 0 ? 0 : Math.Sqrt(e.Sum(x => x * x) / e.Length);
        }

        /// <summary>One camera's model, the target's pose in each of its views and each point's reprojection error.</summary>
        private sealed class CameraFit
        {
            /// <summary>
            /// Its R and T mean something only after PlaceCameras has set them.
            /// </summary>
            public dic.Camera Camera;
            public IntrinsicsDeviations Deviations;
            /// <summary>
            /// Per position key, target to camera: a target point X is at PoseR·X + PoseT in this
            /// camera.
            /// </summary>
            public readonly Dictionary<int, double[]> PoseR = new Dictionary<int, double[]>();
            public readonly Dictionary<int, double[]> PoseT = new Dictionary<int, double[]>();
            /// <summary>
            /// Per-point reprojection distances in pixels, in the grid's point order.
            /// </summary>
            public readonly Dictionary<int, double[]> Residuals = new Dictionary<int, double[]>();
            public readonly Dictionary<int, Grid> Objects = new Dictionary<int, Grid>();
            /// <summary>
            /// Set by PlaceCameras once Camera.R and T are expressed in the first camera's frame.
            /// </summary>
            public bool Placed;
        }

        private static CameraFit CalibrateCamera(Dictionary<int, Grid> views, int distortions, bool fixPrincipalPoint)
        {
            // A homography needs four point pairs, so views with fewer are dropped; at least two
            // views must remain.
            int[] keys = views.Keys.Where(k => views[k].ImagePoints.Length >= 4).ToArray();
            if (keys.Length < 2)
                return null;
            var homographies = new double[keys.Length][];
            for (int i = 0; i < keys.Length; i++)
            {
                Grid g = views[keys[i]];
                // Only X and Y of the object points enter, the target being taken to lie at z = 0.
                homographies[i] = Solver.Homography(
                    g.ObjectPoints.Select(p => (double)p.X).ToArray(), g.ObjectPoints.Select(p => (double)p.Y).ToArray(),
                    g.ImagePoints.Select(p => (double)p.X).ToArray(), g.ImagePoints.Select(p => (double)p.Y).ToArray());
                if (homographies[i] == null)
                    return null;
            }
            if (!Solver.IntrinsicsFromHomographies(homographies, out double fx, out double fy, out double cx, out double cy))
                return null;

            // Parameters: fx, fy, [cx, cy], k1..kn, then the rotation vector and translation of each view.
            var start = new List<double> { fx, fy };
            // A fixed principal point keeps the cx, cy estimated from the homographies and stays
            // out of the parameters.
            if (!fixPrincipalPoint)
                start.AddRange(new[] { cx, cy });
            // Distortion starts at zero, e.g. k1 = k2 = 0 for two coefficients.
            start.AddRange(new double[distortions]);
            // Where the per-view poses begin: 4 + distortions, or 2 + distortions with a fixed
            // principal point, e.g. 6 for two coefficients.
            int intrinsicCount = start.Count;
            for (int i = 0; i < keys.Length; i++)
            {
                double[] h = homographies[i];
                // K⁻¹·H: the homography onto the normalised image plane.
                double[] hn =
                {
                    (h[0] - cx * h[6]) / fx, (h[1] - cx * h[7]) / fx, (h[2] - cx * h[8]) / fx,
                    (h[3] - cy * h[6]) / fy, (h[4] - cy * h[7]) / fy, (h[5] - cy * h[8]) / fy,
                    h[6], h[7], h[8],
                };
                Solver.PoseFromNormalisedHomography(hn, out double[] r, out double[] t);
                start.AddRange(dic.Camera.RotationVector(r));
                start.AddRange(t);
            }

            // Reads the same layout as start; the pose is set per view by the residual function.
            Func<double[], dic.Camera> cameraOf = p =>
            {
                int i = 2;
                var camera = new dic.Camera { Fx = p[0], Fy = p[1], Cx = cx, Cy = cy };
                if (!fixPrincipalPoint)
                {
                    camera.Cx = p[i++];
                    camera.Cy = p[i++];
                }
                for (int d = 0; d < distortions; d++)
                    camera.K[d] = p[i++];
                return camera;
            };
            Func<double[], double[]> residuals = p =>
            {
                dic.Camera camera = cameraOf(p);
                var result = new List<double>();
                for (int i = 0; i < keys.Length; i++)
                {
                    // Each view owns six parameters after the intrinsics: rotation vector, then
                    // translation.
                    int o = intrinsicCount + 6 * i;
                    camera.R = dic.Camera.Rodrigues(p[o], p[o + 1], p[o + 2]);
                    camera.T = new[] { p[o + 3], p[o + 4], p[o + 5] };
                    Grid g = views[keys[i]];
                    for (int j = 0; j < g.ImagePoints.Length; j++)
                    {
                        Point2<double> q = camera.Project(g.ObjectPoints[j].X, g.ObjectPoints[j].Y, g.ObjectPoints[j].Z);
                        // Two residuals per point, x then y, in keys order and point order; the
                        // per-point distances below walk final in exactly this order.
                        result.Add(q.X - g.ImagePoints[j].X);
                        result.Add(q.Y - g.ImagePoints[j].Y);
                    }
                }
                return result.ToArray();
            };

            // final holds the residuals at the solution, and deviations holds one standard
            // deviation per parameter in the same layout.
            double[] solution = Solver.Minimise(residuals, start.ToArray(), out double[] final, out double[] deviations);
            var fit = new CameraFit { Camera = cameraOf(solution) };
            // Four camera-matrix slots always; with a fixed principal point slots 2 and 3 stay 0.
            var dev = new double[4 + distortions];
            dev[0] = deviations[0];
            dev[1] = deviations[1];
            if (!fixPrincipalPoint)
            {
                dev[2] = deviations[2];
                dev[3] = deviations[3];
            }
            for (int d = 0; d < distortions; d++)
                dev[4 + d] = deviations[intrinsicCount - distortions + d];
            fit.Deviations = new IntrinsicsDeviations
            {
                CameraMatrixDeviations = new CameraMatrix(dev[0], dev[1], dev[2], dev[3]),
                RadialDistortionCoefficientDeviations = new RadialDistortionCoefficients(
                    distortions > 0 ? dev[4] : 0, distortions > 1 ? dev[5] : 0, distortions > 2 ? dev[6] : 0),
            };
            int offset = 0;
            for (int i = 0; i < keys.Length; i++)
            {
                int o = intrinsicCount + 6 * i;
                fit.PoseR[keys[i]] = dic.Camera.Rodrigues(solution[o], solution[o + 1], solution[o + 2]);
                fit.PoseT[keys[i]] = new[] { solution[o + 3], solution[o + 4], solution[o + 5] };
                int points = views[keys[i]].ImagePoints.Length;
                // Pixel distance from each point's x, y residual pair; offset advances two per
                // point, so each view reads its own block.
                fit.Residuals[keys[i]] = Enumerable.Range(0, points).Select(j => Math.Sqrt(final[offset + 2 * j] * final[offset + 2 * j] + final[offset + 2 * j + 1] * final[offset + 2 * j + 1])).ToArray();
                fit.Objects[keys[i]] = views[keys[i]];
                offset += 2 * points;
            }
            return fit;
        }

        /// <summary>
        /// Gives each camera its pose in the first camera's coordinates: from a target position that it shares with
        /// a camera already placed, refined on the reprojection error of all such positions. False when a camera
        /// shares no position with the others.
        /// </summary>
        private static bool PlaceCameras(CameraFit[] fits)
        {
            // The first camera defines the world: identity rotation and zero translation.
            fits[0].Camera.R = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            fits[0].Camera.T = new double[3];
            fits[0].Placed = true;
            bool progress = true;
            // Passes repeat until one places nothing, so a camera linked only through a
            // later-placed camera still gets placed; Where is lazy, so a camera placed earlier in
            // a pass can already serve.
            while (progress)
            {
                progress = false;
                foreach (CameraFit fit in fits.Where(f => !f.Placed))
                {
                    // Each shared position with the first placed camera that sees it.
                    var shared = fit.PoseR.Keys
                        .Select(k => new { k, by = fits.FirstOrDefault(f => f.Placed && f.PoseR.ContainsKey(k)) })
                        .Where(s => s.by != null)
                        .ToArray();
                    if (shared.Length == 0)
                        continue;

                    // World points of the target's grid points at each shared position.
                    var world = shared.Select(s =>
                    {
                        // Target pose in the placing camera: target to that camera, then by the
                        // inverse of its pose to world.
                        double[] r = s.by.PoseR[s.k], t = s.by.PoseT[s.k];
                        return fit.Objects[s.k].ObjectPoints.Select(p =>
                        {
                            double[] inCamera = Apply(r, t, p.X, p.Y, p.Z);
                            return ApplyInverse(s.by.Camera.R, s.by.Camera.T, inCamera[0], inCamera[1], inCamera[2]);
                        }).ToArray();
                    }).ToArray();

                    // Start: target to this camera after world to target.
                    var first = shared[0];
                    // Only the first shared position seeds the start; all shared positions enter
                    // the refinement.
                    double[] rw = first.by.Camera.R, tw = first.by.Camera.T, rp = first.by.PoseR[first.k], tp = first.by.PoseT[first.k];
                    double[] rc = fit.PoseR[first.k], tc = fit.PoseT[first.k];
                    // E_c = T_c ∘ T_p⁻¹ ∘ E_p: rotation Rc·Rpᵀ·Rw, translation Rc·Rpᵀ·(tw - tp) + tc.
                    double[] rel = Multiply(rc, Transpose(rp));
                    double[] rotation = Multiply(rel, rw);
                    double[] dt = { tw[0] - tp[0], tw[1] - tp[1], tw[2] - tp[2] };
                    // rel·(tw − tp) + tc, the translation of the composed transform.
                    double[] translation = Apply(rel, tc, dt[0], dt[1], dt[2]);

                    dic.Camera camera = fit.Camera;
                    // Each trial pose is written into fit.Camera itself, and the assignment after
                    // solving overwrites the last trial; the intrinsics are not varied.
                    Func<double[], double[]> residuals = p =>
                    {
                        camera.R = dic.Camera.Rodrigues(p[0], p[1], p[2]);
                        camera.T = new[] { p[3], p[4], p[5] };
                        var result = new List<double>();
                        for (int i = 0; i < shared.Length; i++)
                        {
                            // Image and object points pair by index, so a grid's two arrays must
                            // have equal length.
                            Point2<float>[] image = fit.Objects[shared[i].k].ImagePoints;
                            for (int j = 0; j < image.Length; j++)
                            {
                                Point2<double> q = camera.Project(world[i][j][0], world[i][j][1], world[i][j][2]);
                                result.Add(q.X - image[j].X);
                                result.Add(q.Y - image[j].Y);
                            }
                        }
                        return result.ToArray();
                    };
                    double[] start = dic.Camera.RotationVector(rotation).Concat(translation).ToArray();
                    double[] solution = Solver.Minimise(residuals, start, out _, out _);
                    camera.R = dic.Camera.Rodrigues(solution[0], solution[1], solution[2]);
                    camera.T = new[] { solution[3], solution[4], solution[5] };
                    fit.Placed = true;
                    progress = true;
                }
            }
            // False when some camera never shared a position with a placed one, e.g. one seeing
            // only positions no other camera saw.
            return fits.All(f => f.Placed);
        }

        /// <summary>
        /// Row-major R·(x, y, z) + t.
        /// </summary>
        internal static double[] Apply(double[] r, double[] t, double x, double y, double z)
        {
            return new[]
            {
                r[0] * x + r[1] * y + r[2] * z + t[0],
                r[3] * x + r[4] * y + r[5] * z + t[1],
                r[6] * x + r[7] * y + r[8] * z + t[2],
            };
        }

        internal static double[] ApplyInverse(double[] r, double[] t, double x, double y, double z)
        {
            // Rᵀ·(p − t), the inverse of Apply, since a rotation's inverse is its transpose.
            double a = x - t[0], b = y - t[1], c = z - t[2];
            return new[]
            {
                r[0] * a + r[3] * b + r[6] * c,
                r[1] * a + r[4] * b + r[7] * c,
                r[2] * a + r[5] * b + r[8] * c,
            };
        }

        /// <summary>
        /// Row-major 3×3 product a·b.
        /// </summary>
        internal static double[] Multiply(double[] a, double[] b)
        {
            var m = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++)
                        m[i * 3 + j] += a[i * 3 + k] * b[k * 3 + j];
            return m;
        }

        internal static double[] Transpose(double[] a)
        {
            return new[] { a[0], a[3], a[6], a[1], a[4], a[7], a[2], a[5], a[8] };
        }
    }
}
