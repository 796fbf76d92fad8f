/*
 * Keeps two calibrations per object: BaseCalibration, which is what gets loaded, computed or
 * saved, and Calibration, a working copy derived from it for the current per-camera areas of
 * interest (AOIs). Every constructor fills both, and the loading ones clone the base into the
 * working copy. SetAoi rebuilds the working copy from the base. DetectAndRepairAoiCalibration can
 * replace the base itself. Save writes only the base, while CameraCount, ReprojectionError,
 * GetOpticalCenterPx and ToString read the working copy, so their results change after SetAoi.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Calibrations {
public abstract class CameraCalibration : IUnique, ICloneable {
    /// <summary>
    /// Scales rotation vectors from radians to degrees for ToString; for example π/2 becomes 90.
    /// </summary>
    private const double Rad2Deg = 180 / Math.PI;

    public abstract ProjectUniqueIdType  UniqueIdType { get; }

    public int Id { get; }

    /// <summary>
    /// Working copy derived from BaseCalibration for the current AOIs; all read-only queries on
    /// this class go through it.
    /// </summary>
    protected internal CalibrationInfo Calibration { get; private set; }

    /// <summary>
    /// Source calibration that SetAoi derives from and Save persists; only the constructors and
    /// DetectAndRepairAoiCalibration replace it.
    /// </summary>
    protected CalibrationInfo BaseCalibration { get; private set; }

    public double? ReprojectionError => Calibration.Properties?.ReprojectionError;

    public int CameraCount => Calibration.Cameras.Length;

    /// <summary>
    /// Used by the Clone overrides: both infos are stored as given with no copy, so callers pass
    /// fresh clones, and the existing Id is kept rather than a new one being drawn.
    /// </summary>
    protected CameraCalibration(int id, CalibrationInfo cameraInfo, CalibrationInfo baseCameraInfo) {
        Id               = id;
        BaseCalibration = baseCameraInfo ?? throw new ArgumentNullException(nameof(baseCameraInfo));
        // can't leave the Calibration property unset
        Calibration = cameraInfo ?? throw new ArgumentNullException(nameof(cameraInfo));
    }

    /// <summary>
    /// Keeps the caller's id, for example when reloading a calibration stored under that id.
    /// </summary>
    protected CameraCalibration(int id, string xmlFilePath) {
        Id = id;
        InitCameraInfo(LoadDic(xmlFilePath));
    }

    protected CameraCalibration(CalibrationInfo cameraInfo) {
        // Draws a fresh id of the kind given by the derived class's UniqueIdType override.
        Id = UniqueIdService.Instance.ProjectIdProvider.GetId(UniqueIdType);
        InitCameraInfo(cameraInfo);
    }

    protected CameraCalibration(string xmlFilePath) {
        Id = UniqueIdService.Instance.ProjectIdProvider.GetId(UniqueIdType);
        InitCameraInfo(LoadDic(xmlFilePath));
    }

    /// <summary>
    /// A missing file, a failed load and an exception thrown by Load all surface as the same
    /// FileNotFoundException, and the inner exception is discarded; the method returns only after a
    /// successful load.
    /// </summary>
    private CalibrationInfo LoadDic(string xmlFilePath) {
        try {
            if (File.Exists(xmlFilePath))
                return CalibrationInfo.Load(xmlFilePath);
        } catch { }

        throw new FileNotFoundException("Specified camera calibration file failed to load.");
    }

    private void InitCameraInfo(CalibrationInfo cameraInfo) {
        BaseCalibration = cameraInfo ?? throw new ArgumentNullException(nameof(cameraInfo));
        // can't leave the Calibration property unset
        Calibration = BaseCalibration.Clone();
    }

    /// <summary>
    /// File name is derived from Id alone; the path written is returned so the caller can record
    /// it.
    /// </summary>
    internal string Save(ISceneFilePaths paths) {
        var filePath = paths.GetCameraCalibrationXmlFilePath(Id);
        Save(filePath);
        return filePath;
    }

    /// <summary>
    /// Variant whose file name also includes the camera or pair id, matching the path the Mono
    /// constructor taking a cameraId loads from.
    /// </summary>
    internal string Save(ISceneFilePaths paths, int cameraOrPairId) {
        var filePath = paths.GetCameraCalibrationXmlFilePath(cameraOrPairId, Id);
        Save(filePath);
        return filePath;
    }

    /// <summary>
    /// Principal point comes from the working copy, so after SetAoi it is relative to the AOI
    /// rather than to the full sensor.
    /// </summary>
    public DataTypes.Geometry.DoublePoint GetOpticalCenterPx(int cameraIndex) {
        if ((cameraIndex < 0) || (cameraIndex >= Calibration.Cameras.Length))
            throw new ArgumentOutOfRangeException(nameof(cameraIndex));

        var cameraInfo = Calibration.Cameras[cameraIndex];
        var cameraMatrix = cameraInfo.GetCameraMatrix();

        return new DataTypes.Geometry.DoublePoint(cameraMatrix.CenterX, cameraMatrix.CenterY);
    }

    /// <summary>
    /// Returns false and leaves everything unchanged when every AOI passes CanFitAoi against the
    /// base camera at the same index. Otherwise it replaces BaseCalibration with an AOI calibration
    /// built from negated offsets (for example, AOI X=100 becomes -100), the opposite sign to
    /// SetAoi, and returns true.
    /// </summary>
    internal bool DetectAndRepairAoiCalibration(Rectangle[] aois) {
        if (aois == null) throw new ArgumentNullException(nameof(aois));

        if (aois.Length != CameraCount)
            throw new InvalidOperationException("Calibration object instantiated with different number of cameras.");

        int id = 0;
        // The id counter pairs each AOI with its camera by position; All stops at the first AOI
        // that does not fit.
        var withoutOutsideBoundaries = aois.All(item => CanFitAoi(item, BaseCalibration.Cameras[id++]));

        if (withoutOutsideBoundaries) return false;

        var innerAois = aois.Select(item => new Rect2<int>(-item.X, -item.Y, item.Width, item.Height)).ToArray();

        BaseCalibration = BaseCalibration.CreateAoiCalibration(innerAois);
        return true;
    }

    /// <summary>
    /// An axis fits when the AOI starts at 0 or its far edge stays below twice the principal point.
    /// Example: with CenterX 640 the limit is 1280, so X=100 and Width=1200 give 1300, which fails,
    /// while X=0 passes for any width.
    /// </summary>
    private static bool CanFitAoi(Rectangle aoi, CameraInfo calibration) {
        var cameraMatrix = calibration.GetCameraMatrix();

        return ((aoi.X == 0) || (aoi.X + aoi.Width < (2 * cameraMatrix.CenterX)))
               && ((aoi.Y == 0) || (aoi.Y + aoi.Height < (2 * cameraMatrix.CenterY)));
    }

    /// <summary>
    /// Always rebuilds from BaseCalibration, so repeated calls replace each other instead of adding
    /// up. If any AOI is empty, the working copy falls back to a plain clone of the base for all
    /// cameras.
    /// </summary>
    internal void SetAoi(Rectangle[] aois) {
        if (aois == null) throw new ArgumentNullException(nameof(aois));

        if (aois.Length != CameraCount)
            throw new InvalidOperationException("Calibration object instantiated with different number of cameras.");

        Calibration = aois.All(item => !item.IsEmpty)
                          ? BaseCalibration.CreateAoiCalibration(aois
                                                                    .Select(aoi => new Rect2<int>(aoi.X,
                                                                                                  aoi.Y,
                                                                                                  aoi.Width,
                                                                                                  aoi.Height))
                                                                     .ToArray())
                          : BaseCalibration.Clone();
    }

    /// <summary>
    /// Persists the base calibration, not the AOI-adjusted working copy.
    /// </summary>
    public void Save(string xmlFilePath) {
        BaseCalibration.Save(xmlFilePath);
    }

    /// <summary>
    /// For each camera, writes its intrinsics with deviations, then translation in mm and rotation
    /// in degrees. The reprojection summary is added only when Properties is present.
    /// </summary>
    public override string ToString() {
        var sb = new StringBuilder();

        for (int i = 0; i < CameraCount; i++) {
            sb.AppendLine($"##### Camera {i} #####");
            sb.AppendCamera(Calibration.Cameras[i], Calibration.Deviations[i]);
            sb.AppendLine();

            var translationVector = Calibration.Cameras[i].GetExtrinsics().GetTranslationVector();

            sb.AppendLine($"Translation [mm]: ({translationVector.X:N5}, {translationVector.Y:N5}, {translationVector.Z:N5})");

            var rotationVector = Rad2Deg * Calibration.Cameras[i].GetExtrinsics().GetRotationVector();

            sb.AppendLine($"Rotation [deg]: ({rotationVector.X:N5}, {rotationVector.Y:N5}, {rotationVector.Z:N5})");

            sb.AppendLine();
        }

        if (Calibration.Properties != null) {
            sb.AppendLine("##### Other #####");
            sb.AppendLine($"Number of grid positions: {Calibration.Properties.NumberOfTargetPositions}");
            sb.AppendLine($"Reprojection error [px]: {Calibration.Properties.ReprojectionError:N1}");
        }

        return sb.ToString();
    }

    public abstract object Clone();
}
}
