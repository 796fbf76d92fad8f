/*
 * Turns calibration settings into a configured grid finder by mapping the settings enums onto the
 * library's grid type and finding method, and it needs the grid unit distance. It also formats one
 * camera's intrinsics, each with its deviation, as text for CameraCalibration.ToString.
 */
using System;
using System.Text;
using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;
using Sobriety.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Calibrations {
static class DataTypesExtensions {
    public static GridFinder CreateGridFinder(this CalibrationParameters pars) {
        if (pars == null)
            throw new ArgumentNullException(nameof(pars));

        // The unit distance is the grid spacing passed to the finder, so it is needed before any
        // calibrator can be built.
        if (!pars.GridNullableUnitDistanceMm.HasValue)
            throw new ArgumentException("GridUnitDistanceMm must be specified before using it for any type of calibrators."); 
        
        double unitSpacing = pars.GridNullableUnitDistanceMm.Value;

        var type = pars.GridType;

        GridFinderType gft;

        // Each of the four supported grid types maps one-to-one; any other value throws.
        switch (type) {
            case CalibrationGridType.CheckerboardInverse:
                gft = GridFinderType.CheckerboardInverse;
                break;

            case CalibrationGridType.CircleGrid:
                gft = GridFinderType.UnconnectedPointsGrid;
                break;

            case CalibrationGridType.Chessboard:
                gft = GridFinderType.Checkerboard;
                break;

            case CalibrationGridType.SymmetricCirclesGridInverse:
                gft = GridFinderType.SymmetricCirclesGridInverse;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        var method = pars.DetectionMethod;

        GridFindingMethod gfm;

        // The Complex and Simple variants collapse onto the same finding method, so only Accurate
        // versus Fast reaches the finder.
        switch(method) {
            case CalibrationGridDetectionMethod.AccurateComplex:
            case CalibrationGridDetectionMethod.AccurateSimple:
                gfm = GridFindingMethod.SmartCorrect;
                break;

            case CalibrationGridDetectionMethod.FastComplex:
            case CalibrationGridDetectionMethod.FastSimple:
                gfm = GridFindingMethod.Fast;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        var size = new Size2<int>(pars.GridWidth, pars.GridHeight);

        // Spacing is narrowed to float for the finder; the grid size is built from the settings'
        // width and height.
        return GridFinder.Create(gft, gfm, (float)unitSpacing, size, pars.TryHarder);
    }

    /// <summary>
    /// Camera matrix values are printed with two decimals and radial coefficients k1 to k3 with
    /// three, each followed by its deviation where one is non-zero.
    /// </summary>
    public static void AppendCamera(this StringBuilder sb, CameraInfo camera, IntrinsicsDeviations deviations) {
        var cameraMatrix = camera.GetCameraMatrix();
        var cameraMatrixDeviations = deviations.CameraMatrixDeviations;
        var radialDC = camera.GetRadialDistortionCoefficients();
        var radialDCDeviations = deviations.RadialDistortionCoefficientDeviations;

        sb.AppendLine($"Focal length X [px]: {ValueToString(cameraMatrix.FocalLengthX, cameraMatrixDeviations.FocalLengthX, "N2")}");
        sb.AppendLine($"Focal length Y [px]: {ValueToString(cameraMatrix.FocalLengthY, cameraMatrixDeviations.FocalLengthY, "N2")}");
        sb.AppendLine($"Center X [px]: {ValueToString(cameraMatrix.CenterX, cameraMatrixDeviations.CenterX, "N2")}");
        sb.AppendLine($"Center Y [px]: {ValueToString(cameraMatrix.CenterY, cameraMatrixDeviations.CenterY, "N2")}");
        sb.AppendLine();
        sb.AppendLine($"Radial distortion k1: {ValueToString(radialDC.K1, radialDCDeviations.K1, "N3")}");
        sb.AppendLine($"Radial distortion k2: {ValueToString(radialDC.K2, radialDCDeviations.K2, "N3")}");
        sb.AppendLine($"Radial distortion k3: {ValueToString(radialDC.K3, radialDCDeviations.K3, "N3")}");
    }

    /// <summary>
    /// The deviation is dropped when its formatted form trims to "."; for example "0.00" becomes
    /// "." and only the value is printed. A deviation of "0.05" is kept, giving "1.23 ± 0.05". The
    /// check compares against a period, so with a comma decimal separator the zero form "0,00"
    /// trims to "," and the deviation is still printed.
    /// </summary>
    private static String ValueToString(double value, double deviation, String format) {
        var v = value.ToString(format);
        var d = deviation.ToString(format);

        return d.Trim('0') == "." ? v : $"{v} ± {d}";
    }
}
}
