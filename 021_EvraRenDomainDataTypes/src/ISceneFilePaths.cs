/*
 * Resolves file and directory paths for a scene. These cover coordinate-system frames and
 * coordinate data, camera and extensometer calibration files and frames, and computed results.
 * Computed results are stored either in a single file or split per frame, and optionally per named
 * area. Overloads differ by whether they take a camera id along with the calibration or frame id.
 */
namespace EvraRen.Domain.DataTypes
{
    public interface ISceneFilePaths
    {
        string GetCoordinateSystemFrameFilePath(int coordSystemFileId);
        string GetCoordinateDataCsvFilePath(int coordinateDataFileId);
        string GetCameraCalibrationXmlFilePath(int calibrationId);
        string GetCameraCalibrationXmlFilePath(int cameraId, int calibrationId);
        string GetExtensometerCalibrationXmlFilePath();
        string GetMonoCalibrationFrameFilePath(int frameId);
        string GetMonoCalibrationFrameFilePath(int cameraId, int frameId);
        string GetStereoCalibrationFrameFilePath(int framePairId, char cameraSymbol);
        string GetStitchedStereoCalibrationFrameFilePath(int cameraId, int frameId);
        string GetStereoCalibraionPointsFilePath();
        string GetSceneDataDirPath();
        string GetComputedDataSingleFilePath();
        string GetComputedAreaSingleFilePath(string areaName);
        string GetComputedDataSplitFilePath(int frameId);
        string GetComputedAreaSplitFilePath(int frameId, string areaName);
    }
}
