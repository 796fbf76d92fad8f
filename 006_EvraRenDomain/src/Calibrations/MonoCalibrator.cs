/*
 * Collects grid detections from single-camera images one capture at a time and later calibrates
 * the camera from the views the caller selects. A view is stored only when a grid is found, so the
 * selection flags given to CanCalibrate and Compute refer to stored views. Compute also fills
 * ImageErrors aligned with those flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation.Calibrations;
using Sobriety.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using DicCalibrations = DigitalImageCorrelation.Calibrations.Calibrations;

namespace EvraRen.Domain.Calibrations {
    internal sealed class MonoCalibrator : ICameraCalibrator {
        private readonly CalibrationParameters _pars;
        private readonly GridFinder _gridFinder;
        private readonly IList<IList<Grid>> _targetViews = new List<IList<Grid>>();

        public MonoCalibrator(CalibrationParameters pars) {
            _pars = pars;
            _gridFinder = pars.CreateGridFinder();
        }

        public void Dispose() {
            _gridFinder.Dispose();
        }

        public bool IsCalibrated { get; private set; }

        public double[] ImageErrors { get; private set; }

        /// <summary>
        /// Only the first image is searched. A capture with no grid is not stored, so stored-view
        /// indices can lag behind the number of AddImages calls.
        /// </summary>
        public bool[] AddImages(Matrix<byte>[] images) {
            var img = images[0];
            var grid = _gridFinder.Find(img, true);

            if (grid != null) {
                _targetViews.Add(new[] { grid });
            }

            return new[] { grid != null };
        }

        public bool CanCalibrate(bool[] flags) {
            // More than one flag must be set, so at least two views are needed.
            var capturedAtLeastOneView = flags.Count(a => a) > 1;
            return capturedAtLeastOneView;
        }

        public CameraCalibration Compute(bool[] flags) {
            var targetViews = new DicCalibrations.TargetViews();

            // flags[i] selects stored view i; a flags array longer than the stored views throws.
            for (var i = 0; i < flags.Length; i++) {
                if (!flags[i])
                    continue;

                targetViews.AddTargetPose(_targetViews[i]);
            }

            // Returns null, leaving IsCalibrated unchanged, when no view is selected.
            if (targetViews.TargetPoses == 0)
                return null;

            var calibrationParams = _pars.ToDicCalibrationParams();

            var calibration = DicCalibrations.CalibrateCameras(targetViews,
                                                               calibrationParams,
                                                               out var imageErrors);

            IsCalibrated = true;

            uint ii = 0;
            // The library returns one error per selected view. Those errors are spread back over
            // the flag positions, with 0 for unselected views: flags [T,F,T] with errors [e0,e1]
            // give [e0,0,e1].
            ImageErrors = flags.Select(a => a ? imageErrors[ii++] : 0).ToArray();
            
            return new MonoCameraCalibration(calibration);
        }
    }
}
