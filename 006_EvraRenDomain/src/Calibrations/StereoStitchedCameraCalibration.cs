/*
 * Calibration for a caller-given number of stitched cameras. Every constructor loads or accepts
 * the data first and then throws unless the camera count equals the expected count passed in.
 */
using System;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Calibrations {
public class StereoStitchedCameraCalibration : CameraCalibration {
    /// <summary>
    /// Clone constructor: keeps the Id and checks against the count passed by Clone.
    /// </summary>
    private StereoStitchedCameraCalibration(int id, CalibrationInfo cameraInfo, CalibrationInfo baseCameraInfo, int cameraCount)
            : base(id, cameraInfo, baseCameraInfo) { 
        if (CameraCount != cameraCount)
            throw new ArgumentException($"Camera count mismatch. Expected: {cameraCount} Was: {Calibration.Cameras.Length}");
    }
    
    /// <summary>
    /// Wraps a freshly computed calibration and draws a new id.
    /// </summary>
    internal StereoStitchedCameraCalibration(CalibrationInfo cameraInfo, int cameraCount)
            : base(cameraInfo) {
                if (CameraCount != cameraCount)
                    throw new ArgumentException($"Camera count mismatch. Expected: {cameraCount} Was: {Calibration.Cameras.Length}");
            }

    /// <summary>
    /// Loads from the scene file named by this calibration's own id.
    /// </summary>
    internal StereoStitchedCameraCalibration(int id, ISceneFilePaths paths, int cameraCount)
            : base(id, paths.GetCameraCalibrationXmlFilePath(id)) {
                if (CameraCount != cameraCount)
                    throw new ArgumentException($"Camera count mismatch. Expected: {cameraCount} Was: {Calibration.Cameras.Length}");
            }

    /// <summary>
    /// Keeps the caller's id and loads from the given file.
    /// </summary>
    public StereoStitchedCameraCalibration(int id, string xmlFilePath, int cameraCount)
            : base(id, xmlFilePath) {
        if (CameraCount != cameraCount)
            throw new ArgumentException($"Camera count mismatch. Expected: {cameraCount} Was: {Calibration.Cameras.Length}");
    }

    public StereoStitchedCameraCalibration(string xmlFilePath, int cameraCount)
            : base(xmlFilePath)
    {
        if (CameraCount != cameraCount)
            throw new ArgumentException($"Camera count mismatch. Expected: {cameraCount} Was: {Calibration.Cameras.Length}");
    }

    public override ProjectUniqueIdType UniqueIdType => ProjectUniqueIdType.StereoStitchedCameraCalibration;

    public override object Clone() {
        // Passes the current camera count as the expected one, so a faithful copy always passes
        // the check; the Id is kept.
        return new StereoStitchedCameraCalibration(Id, Calibration.Clone(), BaseCalibration.Clone(), CameraCount);
    }
}
}
