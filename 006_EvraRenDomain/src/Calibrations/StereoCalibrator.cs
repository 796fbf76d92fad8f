/*
 * Two-camera counterpart of the mono calibrator. A capture counts only when both images show the
 * grid, and the two grids are then stored together as one view pair. Compute calibrates from the
 * selected pairs and maps each pair's error onto both of its cameras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using Sobriety.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using DicCalibrations = DigitalImageCorrelation.Calibrations.Calibrations;

namespace EvraRen.Domain.Calibrations {
    internal sealed class StereoCalibrator : ICameraCalibrator {
        private readonly CalibrationParameters _pars;
        private readonly GridFinder _gridFinder;
        private readonly List<IList<Grid>> _targetViewPairs = new List<IList<Grid>>();

        public StereoCalibrator(CalibrationParameters pars) {
            _pars = pars;
            _gridFinder = pars.CreateGridFinder();
        }

        public void Dispose() {
            _gridFinder.Dispose();
        }

        public bool IsCalibrated { get; private set; }

        public double[] ImageErrors { get; private set; }

        /// <summary>
        /// Both-or-neither: if either grid is missing, nothing is stored and both flags are false.
        /// Images 0 and 1 are taken as left and right.
        /// </summary>
        public bool[] AddImages(Matrix<byte>[] images) {
            var gridL = _gridFinder.Find(images[0], true);
            var gridR = _gridFinder.Find(images[1], true);
            if ((gridL == null) || (gridR == null))
                return new[] { false, false };

            _targetViewPairs.Add(new[] { gridL, gridR });
            return new[] { true, true };
        }

        public bool CanCalibrate(bool[] flags) {
            // Needs more than one selected pair, that is at least two.
            var capturedAtLeastOneView = flags.Count(a => a) > 1;
            return capturedAtLeastOneView;
        }

        public CameraCalibration Compute(bool[] flags) {
            var targetViews = new DicCalibrations.TargetViews();

            for (var i = 0; i < flags.Length; i++) {
                if (!flags[i])
                    continue;

                // flags[i] selects stored pair i.
                targetViews.AddTargetPose(_targetViewPairs[i]);
            }

            if (targetViews.TargetPoses == 0)
                return null;

            var calibrationParams = _pars.ToDicCalibrationParams();

            var calibration = DicCalibrations.CalibrateCameras(targetViews,
                                                               calibrationParams,
                                                               out var imageErrors);

            IsCalibrated = true;

            // Two slots per stored pair, left then right. Each selected pair's single error is
            // written to both slots, and unselected pairs stay 0: flags [T,F] with errors [e0]
            // give [e0,e0,0,0]. The loop runs over every stored pair, so flags must be at least
            // that long.
            ImageErrors = new double[2 * _targetViewPairs.Count];
            for (int i = 0, ii = 0; i < _targetViewPairs.Count; i++) {
                if (!flags[i])
                    continue;

                ImageErrors[2*i] = imageErrors[ii];
                ImageErrors[2*i + 1] = imageErrors[ii];
                ii++;
            }

            return new StereoCameraCalibration(calibration);
        }
    }
}
