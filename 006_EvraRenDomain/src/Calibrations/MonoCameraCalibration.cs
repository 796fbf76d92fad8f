/*
 * Single-camera calibration. Every constructor lets the base load or accept the data first, then
 * throws if it does not hold exactly one camera.
 */
using System;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Calibrations {
public class MonoCameraCalibration : CameraCalibration {
    /// <summary>
    /// Clone constructor: keeps the Id and stores both infos as given.
    /// </summary>
    private MonoCameraCalibration(int id, CalibrationInfo cameraInfo, CalibrationInfo baseCameraInfo) 
            : base(id, cameraInfo, baseCameraInfo) { 
        if (CameraCount != 1)
            throw new ArgumentException($"Camera count mismatch. Expected: 1 Was: {CameraCount}");
    }
   
    /// <summary>
    /// Wraps a freshly computed calibration and draws a new id.
    /// </summary>
    internal MonoCameraCalibration(CalibrationInfo cameraInfo)
            : base(cameraInfo) { 
        if (CameraCount != 1)
            throw new ArgumentException($"Camera count mismatch. Expected: 1 Was: {CameraCount}");
    }

    /// <summary>
    /// Loads from the scene file named by this calibration's own id.
    /// </summary>
    internal MonoCameraCalibration(int id, ISceneFilePaths paths)
            : base(id, paths.GetCameraCalibrationXmlFilePath(id)) {
                if (CameraCount != 1)
                    throw new ArgumentException($"Camera count mismatch. Expected: 1 Was: {CameraCount}");
            }

    /// <summary>
    /// Loads from the file named by camera id and own id, the same path Save(paths, cameraOrPairId)
    /// writes.
    /// </summary>
    internal MonoCameraCalibration(int id, ISceneFilePaths paths, int cameraId)
            : base(id, paths.GetCameraCalibrationXmlFilePath(cameraId, id)) {
                if (CameraCount != 1)
                    throw new ArgumentException($"Camera count mismatch. Expected: 1 Was: {CameraCount}");
            }

    public MonoCameraCalibration(int id, string xmlFilePath)
            : base(id, xmlFilePath) {
        if (CameraCount != 1)
            throw new ArgumentException($"Camera count mismatch. Expected: 1 Was: {CameraCount}");
    }

    public MonoCameraCalibration(string xmlFilePath)
            : base(xmlFilePath)
    {
        if (CameraCount != 1)
            throw new ArgumentException($"Camera count mismatch. Expected: 1 Was: {CameraCount}");
    }

    public override ProjectUniqueIdType UniqueIdType => ProjectUniqueIdType.MonoCameraCalibration;

    public override object Clone() {
        // Deep-copies both infos so the clone's AOI changes stay separate from the original, and
        // keeps the same Id.
        return new MonoCameraCalibration(Id, Calibration.Clone(), BaseCalibration.Clone());
    }
}
}
