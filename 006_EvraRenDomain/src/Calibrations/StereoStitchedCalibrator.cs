/*
 * Calibrates cameras from a grid target seen in several views. Each AddImages call finds the grid
 * in one image per camera and stores the result as a view if any grid was found. CanCalibrate and
 * Compute take one flag per stored view to choose the views. Compute spreads the per-view
 * calibration errors over every image of that view. The grid finder is created in the constructor
 * and released by Dispose.
 */
namespace EvraRen.Domain.Calibrations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvraRen.Domain.DataTypes.Settings;
    using DigitalImageCorrelation.Calibrations;
    using Sobriety.Geometry;

    internal sealed class StereoStitchedCalibrator : ICameraCalibrator
    {
        private readonly CalibrationParameters _pars;
        private readonly GridFinder _gridFinder;
        /// <summary>
        /// One list per stored view, holding one grid per image of that AddImages call and null
        /// where none was found.
        /// </summary>
        private readonly List<IList<Grid>> _targetViews = new List<IList<Grid>>();

        public StereoStitchedCalibrator(CalibrationParameters pars)
        {
            _pars = pars;
            _gridFinder = pars.CreateGridFinder();
        }

        public void Dispose()
        {
            _gridFinder.Dispose();
        }

        public bool IsCalibrated { get; private set; }

        public double[] ImageErrors { get; private set; }

        public bool[] AddImages(Matrix<byte>[] images)
        {
            var flags = new bool[images.Length];
            var grids = new List<Grid>();
            for (var i = 0; i < images.Length; ++i)
            {
                var grid = _gridFinder.Find(images[i], true);
                if (grid == null)
                {
                    grids.Add(null);
                    flags[i] = false;
                    continue;
                }

                grids.Add(grid);
                flags[i] = true;
            }

            // A call with no grid stores nothing, so view indices count only the calls that found
            // a grid.
            if (flags.All(x => !x))
            {
                return flags;
            }

            _targetViews.Add(grids);

            return flags;
        }

        public bool CanCalibrate(bool[] flags)
        {
            // flags needs an entry for every stored view.
            var targetViews = _targetViews.Where((x, i) => flags[i]).ToList();
            if (targetViews.Count < 2)
            {
                return false;
            }

            var imagesPerScene = targetViews.First().Count;
            for (var i = 0; i < imagesPerScene; ++i)
            {
                // Each image position needs grids in at least two selected views: views [g, null],
                // [g, g] and [null, g] pass, while the first two alone fail at position 1.
                if (targetViews.Count(x => x[i] != null) < 2)
                {
                    return false;
                }
            }

            return true;
        }

        public CameraCalibration Compute(bool[] flags)
        {
            if (_targetViews.Count == 0)
            {
                return null;
            }

            var imagesPerScene = _targetViews.First().Count; // _targetViews is a square matrix - we know it here

            var targetViews = new Calibrations.TargetViews();
            // flags must not be longer than the list of stored views.
            for (var i = 0; i < flags.Length; ++i)
            {
                if (flags[i])
                {
                    targetViews.AddTargetPose(_targetViews[i]);
                }
            }

            if (targetViews.TargetPoses == 0)
            {
                return null;
            }

            var calibrationParams = _pars.ToDicCalibrationParams();

            double[] imageErrorsShort;
            var calibration = Calibrations.CalibrateCameras(targetViews, calibrationParams, out imageErrorsShort);
            if (calibration == null)
            {
                IsCalibrated = false;
                return null;
            }

            IsCalibrated = true;
            ImageErrors = new double[imagesPerScene * _targetViews.Count];

            // k counts the selected views. With 2 images per scene, flags [true, false, true] and
            // errors [e0, e1], this gives [e0, e0, 0, 0, e1, e1].
            for (int i = 0, k = 0; i < _targetViews.Count; ++i)
            {
                if (flags[i])
                {
                    for (var j = 0; j < imagesPerScene; ++j)
                    {
                        ImageErrors[imagesPerScene * i + j] = imageErrorsShort[k];
                    }

                    k += 1;
                }
            }

            return new StereoStitchedCameraCalibration(calibration, imagesPerScene);
        }
    }
}
