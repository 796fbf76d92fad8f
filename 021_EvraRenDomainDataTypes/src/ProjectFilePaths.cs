using System.Linq;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using EvraRen.Domain.Cameras;

namespace EvraRen.Domain.DataTypes
{
    public class ProjectFilePaths
    {
        private const string SavedImageExtension = "bmp";
        private const string BinaryDataExtension = "mbd";
        public const string ProjectFileExtension = "mpr";
        public const string NotesRtfFileName = "notes.rtf";
        private const string FlcXmlFileName = "flc.xml";

        public ProjectFilePaths(string projectFilePath)
        {
            ChangeProjectFilePath(projectFilePath);
        }

        public string ProjectFilePath { get; private set; }
        public string ProjectFileName => Path.GetFileNameWithoutExtension(ProjectFilePath);
        public string ProjectDirPath => Path.GetDirectoryName(ProjectFilePath);
        public string ProjectDataDirName => GetProjectDataDirName(ProjectFileName);

        #region STATIC PROJECT PATHS

        public static string GetProjectDataDirName(string projectFileName)
        {
            return "Data_" + projectFileName;
        }

        public string ProjectDataDirPath => Path.Combine(ProjectDirPath, ProjectDataDirName);
        public string ProjectDataCalibrationDirPath => $"{ProjectDataDirPath}\\calibration";
        public string ProjectDataFailedCalibrationDirPath => $"{ProjectDataCalibrationDirPath}\\failed";

        public string NotesRtfFilePath => Path.Combine(ProjectDataDirPath, NotesRtfFileName);
        public string FlcXmlFilePath => Path.Combine(ProjectDataDirPath, FlcXmlFileName);

        private static string CalibrationGridInfo
        {
            get
            {
                CalibrationParameters calibrationParameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().CalibrationParameters;
                return calibrationParameters.GridType != CalibrationGridType.EnhancedCircleGrid
                    ? $"({calibrationParameters.GridWidth}x{calibrationParameters.GridHeight};{calibrationParameters.GridNullableUnitDistanceMm}mm)"
                    : $"({calibrationParameters.GridNullableUnitDistanceMm}mm)";
            }
        }

        internal string GetCoordinateSystemFrameFilePath(int sceneId, int coordSystemFileId)
        {
            return string.Format(ProjectDataDirPath + "\\CoordinateSystem_{0:0}_{1:000}{2}." + SavedImageExtension, sceneId, coordSystemFileId,
                CalibrationGridInfo);
        }

        internal string GetCoordinateDataCsvFilePath(int sceneId, int coordSystemFileId)
        {
            return string.Format(ProjectDataDirPath + "\\CoordinateData_{0:0}_{1:000}.csv", sceneId, coordSystemFileId);
        }

        public string GetCameraCalibrationXmlFilePath(int sceneId, int calibrationId)
        {
            return string.Format(ProjectDataDirPath + "\\CameraCalibration_{0:0}_{1:000}.xml", sceneId, calibrationId);
        }

        public string GetCameraCalibrationXmlFilePath(int sceneId, int cameraId, int calibrationId)
        {
            return string.Format(ProjectDataDirPath + "\\CameraCalibration_{0:0}_{1:0}_{2:000}.xml", sceneId, cameraId, calibrationId);
        }

        internal string GetExtensometerCalibrationXmlFilePath(int sceneId)
        {
            return string.Format(ProjectDataDirPath + "\\ExtensometerCalibration_{0:0}.xml", sceneId);
        }

        internal string GetMonoCalibrationFrameFilePath(int sceneId, int frameId)
        {
            return string.Format(ProjectDataCalibrationDirPath + "\\CalibrationGrid_{0:0}-{1:000000}{2}." + SavedImageExtension,
                sceneId, frameId, CalibrationGridInfo);
        }

        internal string GetMonoCalibrationFrameFilePath(int sceneId, int cameraId, int frameId)
        {
            return string.Format(ProjectDataCalibrationDirPath + "\\CalibrationGrid_{0:0}-{1:0}-{2:000000}{3}." + SavedImageExtension,
                sceneId, cameraId, frameId, CalibrationGridInfo);
        }

        internal string GetStereoCalibrationFrameFilePath(int sceneId, int framePairId, char cameraSymbol)
        {
            return string.Format(ProjectDataCalibrationDirPath + "\\CalibrationGrid_{0:0}-{1:000000}-{2}{3}." + SavedImageExtension,
                sceneId, framePairId, cameraSymbol, CalibrationGridInfo);
        }

        internal string GetStereoStitchedCalibrationFrameFilePath(int cameraId, int frameId)
        {
            return string.Format(ProjectDataCalibrationDirPath + "\\CalibrationGrid-{0:000000}-{1}-C{2}." + SavedImageExtension,
                frameId, CalibrationGridInfo, cameraId);
        }

        public string GetCameraDataDirPath(int cameraId)
        {
            return string.Format(ProjectDataDirPath + "\\cam{0:0}", cameraId);
        }

        public string GetSceneDataDirPath(int sceneId)
        {
            return string.Format(ProjectDataDirPath + "\\scene{0:0}", sceneId);
        }

        public string GetFrameFilePath(int cameraId, int frameId)
        {
            return string.Format(GetCameraDataDirPath(cameraId) + "\\Frame_{0:000000}.bmp", frameId);
        }

        public string GetComputedDataSingleFilePath(int sceneId)
        {
            return string.Format(ProjectDataDirPath + "\\ComputedData_{0:0}." + BinaryDataExtension, sceneId);
        }

        public string GetComputedAreaSingleFilePath(string areaName)
        {
            return string.Format(ProjectDataDirPath + "\\ComputedArea_{0}." + BinaryDataExtension, areaName);
        }

        public string GetComputedDataSplitFilePath(int sceneId, int frameId)
        {
            return string.Format(GetSceneDataDirPath(sceneId) + "\\ComputedData_{0:000000}." + BinaryDataExtension, frameId);
        }

        public string GetComputedAreaSplitFilePath(int sceneId, int frameId, string areaName)
        {
            return string.Format(GetSceneDataDirPath(sceneId) + "\\ComputedArea_{0:000000}-{1}." + BinaryDataExtension, frameId, areaName);
        }

        #endregion STATIC PROJECT PATHS

        #region MUTABLE PROJECT PATH

        private void ChangeProjectFilePath(string projectFilePath)
        {
            ProjectFilePath = projectFilePath;
        }

        private string GetNewProjectFilePath(string newProjectName)
        {
            return ProjectDirPath + "\\" + newProjectName + "." + ProjectFileExtension;
        }

        public void RenameProjectIncludingData(string newProjectName)
        {
            string oldFileName = ProjectFileName;
            string oldProjectFile = ProjectFilePath;
            string oldProjectDataDir = ProjectDataDirPath;

            ProjectFilePath = GetNewProjectFilePath(newProjectName);

            FileManager.MoveFile(oldProjectFile, ProjectFilePath);
            FileManager.MoveDirectory(oldProjectDataDir, ProjectDataDirPath);

            ProjectRenamed?.Invoke(this, new ProjectRenamedEventArgs(oldFileName));
        }

        public void RecreateDirectoryStructure(int cameraCount)
        {
            RecreateDirectoryStructure(cameraCount, Array.Empty<string>());
        }


        public void RecreateDirectoryStructure(int cameraCount, string[] protectedFolders)
        {
            if (protectedFolders.All(path => !path.StartsWith(ProjectDataDirPath)))
            {
                FileManager.DeleteFolderIfExists(ProjectDataDirPath);
            }
            FileManager.CreateFolderIfNotExists(ProjectDataDirPath);
            FileManager.CreateFolderIfNotExists(ProjectDataCalibrationDirPath);

            for (int camId = 0; camId < cameraCount; camId++)
            {
                FileManager.CreateFolderIfNotExists(GetCameraDataDirPath(camId));
            }
        }

        public string[][] GetAllImageFilePaths()
        {
            var camDir = Directory.GetDirectories(ProjectDataDirPath)
                .Where(folder => new DirectoryInfo(folder).Name.Contains("cam")).OrderBy(path => path).ToArray();

            if (camDir.Length == 0) return null;

            var paths = new string[camDir.Length][];

            for (int camId = 0; camId < camDir.Length; camId++)
            {
                var filePaths = Directory.GetFiles(camDir[camId])
                    .Where(item => CameraFrameData.SupportedImageExtensions.Any(item.Contains)).ToArray();
                paths[camId] = filePaths;
            }

            return paths;
        }

        public IList<string> GetAllProjectsInProjectDir()
        {
            List<string> projectFiles =
                FileManager.GetFilesInDirectoryByExtension(ProjectDirPath, ProjectFileExtension).ToList();
            if (!projectFiles.Contains(ProjectFilePath))
            {
                projectFiles.Add(ProjectFilePath);
                projectFiles.Sort();
            }

            return projectFiles;
        }

        #endregion

        public event EventHandler<ProjectRenamedEventArgs> ProjectRenamed;

        public static string[][] GetAllImageFilePathsRc1(string projectRc1FilePath)
        {
            var camDirs = Directory.GetDirectories(Path.GetDirectoryName(projectRc1FilePath) + "\\Data\\");
            List<List<string>> projectAllPictures = new List<List<string>>();
            int currentDirCamCounter = 0;

            foreach (var camDir in camDirs)
            {
                var filePaths = Directory.GetFiles(camDir)
                    .Where(item => CameraFrameData.SupportedImageExtensions.Any(item.Contains)).ToArray();
                if (filePaths.Length == 0)
                {
                    continue;
                }
                foreach (var path in filePaths)
                {
                    var frameMatch = Regex.Match(path, @"Frame_(?<camId>[\d{1}])");
                    if (frameMatch.Success)
                    {
                        int camId = frameMatch.Groups["camId"].Value.ConvertTo<int>();
                        while (camId + currentDirCamCounter >= projectAllPictures.Count)
                        {
                            projectAllPictures.Add(new List<string>());
                        }
                        projectAllPictures[camId + currentDirCamCounter].Add(path);
                    }
                }

                currentDirCamCounter = projectAllPictures.Count;
            }

            return projectAllPictures.Select(item => item.ToArray()).ToArray();
        }
    }
}
