namespace EvraRen.Domain.DataTypes
{
    public class SceneFilePaths : ISceneFilePaths
    {
        private readonly ProjectFilePaths _filePaths;
        private readonly int _sceneId;

        public SceneFilePaths(int sceneId, ProjectFilePaths filePaths)
        {
            _sceneId = sceneId;
            _filePaths = filePaths;
        }

        #region Coordinate System Test

        public string GetCoordinateSystemFrameFilePath(int coordSystemFileId)
        {
            return _filePaths.GetCoordinateSystemFrameFilePath(_sceneId, coordSystemFileId);
        }

        public string GetCoordinateDataCsvFilePath(int coordinateDataFileId)
        {
            return _filePaths.GetCoordinateDataCsvFilePath(_sceneId, coordinateDataFileId);
        }

        #endregion

        #region Calibration

        public string GetCameraCalibrationXmlFilePath(int calibrationId)
        {
            return _filePaths.GetCameraCalibrationXmlFilePath(_sceneId, calibrationId);
        }

        public string GetCameraCalibrationXmlFilePath(int cameraId, int calibrationId)
        {
            return _filePaths.GetCameraCalibrationXmlFilePath(_sceneId, cameraId, calibrationId);
        }

        public string GetExtensometerCalibrationXmlFilePath()
        {
            return _filePaths.GetExtensometerCalibrationXmlFilePath(_sceneId);
        }

        public string GetMonoCalibrationFrameFilePath(int frameId)
        {
            return _filePaths.GetMonoCalibrationFrameFilePath(_sceneId, frameId);
        }

        public string GetMonoCalibrationFrameFilePath(int cameraId, int frameId)
        {
            return _filePaths.GetMonoCalibrationFrameFilePath(_sceneId, cameraId, frameId);
        }

        public string GetStereoCalibrationFrameFilePath(int framePairId, char cameraSymbol)
        {
            return _filePaths.GetStereoCalibrationFrameFilePath(_sceneId, framePairId, cameraSymbol);
        }

        public string GetStitchedStereoCalibrationFrameFilePath(int cameraId, int frameId)
        {
            return _filePaths.GetStereoStitchedCalibrationFrameFilePath(cameraId, frameId);
        }

        public string GetStereoCalibraionPointsFilePath()
        {
            return _filePaths.ProjectDataCalibrationDirPath + $"\\calibPoints_{_sceneId:0}.xml";
        }

        #endregion

        #region Data

        public string GetSceneDataDirPath()
        {
            return _filePaths.GetSceneDataDirPath(_sceneId);
        }

        public string GetComputedDataSingleFilePath()
        {
            return _filePaths.GetComputedDataSingleFilePath(_sceneId);
        }

        public string GetComputedAreaSingleFilePath(string areaName)
        {
            return _filePaths.GetComputedAreaSingleFilePath(areaName);
        }

        public string GetComputedDataSplitFilePath(int frameId)
        {
            return _filePaths.GetComputedDataSplitFilePath(_sceneId, frameId);
        }

        public string GetComputedAreaSplitFilePath(int frameId, string areaName)
        {
            return _filePaths.GetComputedAreaSplitFilePath(_sceneId, frameId, areaName);
        }

        #endregion
    }
}
