/*
 * Front end that picks a mono, stereo or stitched calibrator from the calibration type and
 * forwards frames, readiness checks and the final computation to it. Callers add one set of camera
 * frames per capture, ask CanCompute with selection flags, then call Compute. It owns the
 * calibrator and disposes it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Settings;

namespace EvraRen.Domain.Calibrations {
public class GenericCameraCalibrator : IDisposable {
    private readonly ICameraCalibrator _calibrator;

    public GenericCameraCalibrator(CalibrationType calibrationType, CalibrationParameters pars) {
        if (pars == null)
            throw new ArgumentNullException(nameof(pars));

        // Checked here as well so that GridSpacingMm can be exposed; the calibrators would
        // otherwise fail later in CreateGridFinder.
        if (!pars.GridNullableUnitDistanceMm.HasValue)
            throw new ArgumentException("grid unit distance must be present");

        GridSpacingMm = pars.GridNullableUnitDistanceMm.Value;

        _calibrator = CreateCalibrator(calibrationType, pars);
    }

    private ICameraCalibrator CreateCalibrator(CalibrationType calibrationType, CalibrationParameters pars) {
        switch(calibrationType) {
            case CalibrationType.Mono:
                return new MonoCalibrator(pars);

            case CalibrationType.Stereo:
                return new StereoCalibrator(pars);

            case CalibrationType.StereoStitched:
                return new StereoStitchedCalibrator(pars);

            default:
                // Any calibration type outside the three handled ones throws.
                throw new InvalidEnumArgumentException();
        }
    }

    public double GridSpacingMm { get; }

    public bool IsCalibrated => _calibrator.IsCalibrated;

    public double[] ComputedErrors => _calibrator.ImageErrors;

    public void Dispose() {
        _calibrator.Dispose();
    }

    /// <summary>
    /// One frame per camera, converted to byte matrices. The flags returned say, per camera,
    /// whether a grid was found.
    /// </summary>
    public bool[] AddImages(CameraFrameData[] frames) {
        var mats = frames.Select(a => a.AsMatrix()).ToArray();

        return _calibrator.AddImages(mats);
    }

    public bool CanCompute(bool[] flags) {
        return _calibrator.CanCalibrate(flags);
    }

    /// <summary>
    /// The flags select among the views the calibrator stored, in the order they were added; null
    /// comes back when none is selected.
    /// </summary>
    public CameraCalibration Compute(bool[] flags) {
        return _calibrator.Compute(flags);
    }
}
}
