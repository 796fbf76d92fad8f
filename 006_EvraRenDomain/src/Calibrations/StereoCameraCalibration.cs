/*
 * Two-camera calibration that can be loaded like the others or assembled from two mono
 * calibrations and one set of matching points. In the assembled case the library keeps each mono
 * camera's intrinsics and solves only the cameras' relative placement from a single target pose.
 * Every constructor requires exactly two cameras in the result.
 */
using System;
using DigitalImageCorrelation.Calibrations;
using Sobriety.Geometry;
using EvraRen.Utilities.Contracts;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using DicCalibrations = DigitalImageCorrelation.Calibrations.Calibrations;

namespace EvraRen.Domain.Calibrations {
public class StereoCameraCalibration : CameraCalibration {
    /// <summary>
    /// Clone constructor: keeps the Id and stores both infos as given.
    /// </summary>
    private StereoCameraCalibration(int id, CalibrationInfo cameraInfo, CalibrationInfo baseCameraInfo)
            : base(id, cameraInfo, baseCameraInfo) { 
        if (CameraCount != 2)
            throw new ArgumentException($"Camera count mismatch. Expected: 2 Was: {CameraCount}");
    }

    /// <summary>
    /// Wraps a freshly computed calibration and draws a new id.
    /// </summary>
    internal StereoCameraCalibration(CalibrationInfo cameraInfo)
            : base(cameraInfo) { 
        if (CameraCount != 2)
            throw new ArgumentException($"Camera count mismatch. Expected: 2 Was: {CameraCount}");
    }
    
    /// <summary>
    /// Loads from the scene file named by this calibration's own id.
    /// </summary>
    internal StereoCameraCalibration(int id, ISceneFilePaths paths)
            : base(id, paths.GetCameraCalibrationXmlFilePath(id)) {
                if (CameraCount != 2)
                    throw new ArgumentException($"Camera count mismatch. Expected: 2 Was: {CameraCount}");
            }

    public StereoCameraCalibration(int id, string xmlFilePath)
            : base(id, xmlFilePath) {
        if (CameraCount != 2)
            throw new ArgumentException($"Camera count mismatch. Expected: 2 Was: {CameraCount}");
    }

    public StereoCameraCalibration(string xmlFilePath)
            : base(xmlFilePath)
    {
        if (CameraCount != 2)
            throw new ArgumentException($"Camera count mismatch. Expected: 2 Was: {CameraCount}");
    }
    
    /// <summary>
    /// Solves the camera positions before the base constructor runs and then draws a new id; left
    /// and right order is kept in the result.
    /// </summary>
    public StereoCameraCalibration(MonoCameraCalibration leftCalib,
                                   MonoCameraCalibration rightCalib,
                                   Point2<float>[] leftPoints,
                                   Point2<float>[] rightPoints,
                                   Point3<float>[] objectPoints) 
            : base(CalibrateCameraPositions(leftCalib, rightCalib, objectPoints, leftPoints, rightPoints)) { 
        if (CameraCount != 2)
            throw new ArgumentException($"Camera count mismatch. Expected: 2 Was: {CameraCount}");
    }

    public override ProjectUniqueIdType UniqueIdType => ProjectUniqueIdType.StereoCameraCalibration;

    public override object Clone() {
        return new StereoCameraCalibration(Id, Calibration.Clone(), BaseCalibration.Clone());
    }

    /// <summary>
    /// Requires at least four points and the same count in all three arrays, with point i of each
    /// array describing the same target point. Both grids share the one objectPoints array.
    /// </summary>
    private static CalibrationInfo CalibrateCameraPositions(MonoCameraCalibration leftCalib,
                                                            MonoCameraCalibration rightCalib,
                                                            Point3<float>[] objectPoints,
                                                            Point2<float>[] leftImagePoints,
                                                            Point2<float>[] rightImagePoints) {
        if (leftCalib == null) throw new ArgumentNullException(nameof(leftCalib));
        if (rightCalib == null) throw new ArgumentNullException(nameof(rightCalib));
        if (objectPoints == null) throw new ArgumentNullException(nameof(objectPoints));
        if (leftImagePoints == null) throw new ArgumentNullException(nameof(leftImagePoints));
        if (rightImagePoints == null) throw new ArgumentNullException(nameof(rightImagePoints));

        LegacyContract.Requires<ArgumentException>(objectPoints.Length >= 4);
        LegacyContract.Requires<ArgumentException>(objectPoints.Length == leftImagePoints.Length);
        LegacyContract.Requires<ArgumentException>(objectPoints.Length == rightImagePoints.Length);

        var leftGrid = new Grid { ImagePoints = leftImagePoints, ObjectPoints = objectPoints };
        var rightGrid = new Grid { ImagePoints = rightImagePoints, ObjectPoints = objectPoints };

        // Takes camera 0 from each mono calibration's working copy, so any AOI set on the inputs
        // carries into the result.
        var cmtxs = new[] { leftCalib.Calibration.Cameras[0], rightCalib.Calibration.Cameras[0] };

        var targetViews = new DicCalibrations.TargetViews();
        // The left and right grids form a single target pose.
        targetViews.AddTargetPose(new[] { leftGrid, rightGrid });

        return DicCalibrations.CalibrateCameras(cmtxs, targetViews);
    }
}
}
