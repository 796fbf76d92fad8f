/*
 * Implements the ApiServer command hooks against the open project: creating a project from an
 * image folder, loading a coordinate system from CSV, setting the plane offset, loading camera or
 * thermal calibrations and importing probes from another project. Each handler validates its input
 * first; on rejection it logs a FormatCommandIgnored message and returns false, while true means
 * the change was applied or requested. Handlers that need the open project throw when
 * ProjectStorageOrNull is null. The coordinate, offset and camera calibration handlers unlock a
 * locked project, which clears its data, just before applying their change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Services.IO
{
    public class EvraRenApiServer : ApiServer
    {
        /// <summary>
        /// Holds the same manager the base receives, kept as the concrete type for file import and
        /// calibration loading; the constructor cast fails for any other manager type.
        /// </summary>
        readonly EvraRenUiProjectManager _projectManager;

        public EvraRenApiServer(bool comNotTcp, int serviceId, ApiServiceParameters apiServiceParameters, IMessageReporter messageReporter,
            UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager) : base(comNotTcp, serviceId, apiServiceParameters, messageReporter, projectManager,
            uiStateManager)
        {
            _projectManager = (EvraRenUiProjectManager)projectManager;
        }

        protected override bool IsProgramWithLimitedFunctionality => false;

        protected override bool OnCreateProjectCommand(double fps, string imageDirPath, string projectPath)
        {
            // The checks run from cheapest to costliest and stop at the first failure, so a zero
            // or negative FPS is rejected before any disk access.
            if (fps <= 0)
            {
                LogInfo(FormatCommandIgnored(CommandNameCreateProject, "the provided FPS value is invalid."));
                return false;
            }

            if (!Path.IsPathRooted(imageDirPath) || !Path.IsPathRooted(projectPath))
            {
                LogInfo(FormatCommandIgnored(CommandNameCreateProject, "the provided paths are not both rooted."));
                return false;
            }

            if (!Directory.Exists(imageDirPath))
            {
                LogInfo(FormatCommandIgnored(CommandNameCreateProject, "the provided image directory does not exist."));
                return false;
            }

            // Null here means the folder holds no supported image; otherwise the result feeds a
            // single imported mono camera group.
            var files = new AppFilePaths(LicenseManager.RegistrationManager.Instance.CurrentMapper).GetImageFilesFromDirectory(imageDirPath);

            if (files == null)
            {
                LogInfo(FormatCommandIgnored(CommandNameCreateProject, "no supported image found in the provided directory."));
                return false;
            }

            var fullProjectFile = AppendProjectFileExtensionIfNeeded(projectPath);

            var presentationSettings = new PresentationSettings();
            var computationSettings = new ComputationSettings();

            var cameraGroups = new SceneGroupConfig(SceneGroupConfigType.Mono, false);
            cameraGroups.AddImportedCamera(files);

            // The new project has exactly one scene built from that one group, with default
            // presentation and computation settings and timestamps derived from the given frame
            // rate.
            var setup = new SceneSetup(new[] { cameraGroups });

            var timing = new FpsTimestampProvider(fps);

            // True means the command passed validation and the import was requested from the
            // project manager.
            _projectManager.ImportFilesOrVideo(fullProjectFile,
                presentationSettings, computationSettings, setup, timing, false, false, true);
            
            return true;
        }

        protected override bool OnLoadCoords(string path)
        {
            if (ProjectStorageOrNull == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            // Accepts only a project whose single scene is a MonoSceneStorage, because the
            // coordinate system is taken from that scene below.
            if (ProjectStorageOrNull.SceneStorages.Count != 1 || !(ProjectStorageOrNull.SceneStorages[0] is MonoSceneStorage))
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCoords, "only single Mono Scene is supported"));
                return false;
            }

            var loader = new CoordinatePointsLoader2D();

            // The CSV is parsed before the project is touched, so an unreadable file leaves the
            // current data and lock state unchanged.
            try
            {
                loader.LoadCsvFile(path);
            }
            catch (Exception)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCoords, "failed to load coordinate system form given file."));
                return false;
            }


            // Takes the first coordinate system of the selected plane, which is then set from the
            // loaded pixel and millimetre point pairs and the origin.
            var coordinateSystem = ((MonoSceneStorage)ProjectStorageOrNull.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0];

            // Unlocking happens after the file has loaded but before SetFromPointPairs, so a
            // failure in that call still leaves the project unlocked and its data cleared.
            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            bool result;

            // A false return and an exception are treated alike; both end in the same
            // ignored-command log.
            try
            {
                result = coordinateSystem.SetFromPointPairs(loader.PointCoordinatesPx, loader.PointCoordinatesMm, loader.OriginPosition);
            }
            catch (Exception)
            {
                result = false;
            }

            if (!result)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCoords, "failed to set coordinate system from points."));
                return false;
            }

            return true;
        }

        protected override bool OnSetOffsetCommand(double? offsetMm)
        {
            // The offset always targets the first scene, which the check below requires to be the
            // only one.
            const int sceneId = 0;

            if (ProjectStorageOrNull == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            if (ProjectStorageOrNull.SceneStorages.Count != 1 || !(ProjectStorageOrNull.SceneStorages[0] is IMonoStorage))
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCoords, "only single Mono Scene is supported"));
                return false;
            }

            var scene = (IMonoStorage)ProjectStorageOrNull.SceneStorages[sceneId];

            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            var result = true;

            try
            {
                // A null offset throws InvalidOperationException at Value. It is caught like any
                // setter failure and reported as a failed command, after the project has already
                // been unlocked.
                scene.CoordinateSystemSelectedPlane = offsetMm.Value;
            }
            catch
            {
                result = false;
            }

            if (!result)
            {
                LogInfo(FormatCommandIgnored(CommandNameSetOffset, "failed to set coordinate system from points."));
                return false;
            }

            return true;
        }

        protected override bool OnLoadCalibrationCommand(int? sceneId, params string[] paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            if (ProjectStorageOrNull == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            // With an explicit ID the index must lie in [0, scene count); without one the project
            // may have at most one scene and index 0 is used. For example, no ID with two scenes
            // is rejected, while ID 1 with two scenes selects the second scene.
            var sceneIdx = sceneId.GetValueOrDefault();
            if (sceneId.HasValue
                    ? sceneIdx < 0 || sceneIdx >= ProjectStorageOrNull.SceneStorages.Count
                    : ProjectStorageOrNull.SceneStorages.Count > 1)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCalibration, "scene ID was not provided or invalid."));
                return false;
            }

            var sceneStorage = ProjectStorageOrNull.SceneStorages[sceneIdx];

            // Calibration files are loaded with the scene's own calibration type before any
            // unlock, so a bad file leaves the project unchanged. One failing path makes the whole
            // set null.
            var calibrations = GetCalibrationsFromPaths(paths, sceneStorage.CalibrationType, sceneIdx)?.ToArray();

            if (calibrations == null)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCalibration, "failed to load calibrations."));
                return false;
            }

            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            // An exception from SetCalibration or from any of the per-camera saves is logged and
            // turns into false.
            try
            {
                sceneStorage.SetCalibration(calibrations);
    
                SaveCalibrations(sceneStorage, calibrations.Length);

                return true;
            }
            catch (Exception)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadCalibration, "failed to apply calibration."));
                return false;
            }
        }

        protected override bool OnLoadThermalCalCommand(int? sceneId, string path)
        {
            if (ProjectStorageOrNull == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            // Thermal groups are the camera set's property cameras that have an InfraCamera. A
            // group's position in PropertyCameras also serves as the index into SceneStorages.
            var thermalGroups = ProjectStorageOrNull.CameraSet.PropertyCameras.Where(item => item.InfraCamera != null).ToArray();

            if (thermalGroups.Length == 0)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadThermalCal, "there is no available thermal camera."));
                return false;
            }

            // Without an explicit ID, the position of the first thermal group is used, but only
            // when it is the only thermal group. With an ID, the index must be within the scene
            // count. For example, two thermal groups and no ID are rejected.
            var idx = sceneId ?? ProjectStorageOrNull.CameraSet.PropertyCameras.IndexOfFirst(item => item == thermalGroups[0]);
            if (sceneId.HasValue
                    ? idx < 0 || idx >= ProjectStorageOrNull.SceneStorages.Count
                    : thermalGroups.Length > 1)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadThermalCal, "scene ID was not provided or invalid."));
                return false;
            }

            // An explicit ID may point at a group with no thermal camera, so that case is checked
            // separately.
            if (ProjectStorageOrNull.CameraSet.PropertyCameras[idx].InfraCamera == null)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadThermalCal, "the specified scene does not contain a thermal camera."));
                return false;
            }

            var monoStorageBase = (MonoSceneStorageBase)ProjectStorageOrNull.SceneStorages[idx];

            var realPath = Path.IsPathRooted(path) ? path : Path.Combine(ProjectStorageOrNull.FilePaths.ProjectDirPath, path);

            // Unlike the other handlers, this one neither unlocks nor clears the project before
            // assigning the deserialised calibration. Any read or assignment exception yields
            // false.
            try
            {
                monoStorageBase.ThermalCalibration = ObjectSerializer<ThermalCalibration>.DeserializeFromFile(realPath, false);
            }
            catch (Exception)
            {
                LogInfo(FormatCommandIgnored(CommandNameLoadThermalCal, "failed to load / apply thermal calibration."));
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Loads one calibration per path through the project manager, all or nothing: the first
        /// path that yields null makes the method return null and drops those already loaded. An
        /// empty array gives an empty list, not null.
        /// </summary>
        private IEnumerable<CameraCalibration>? GetCalibrationsFromPaths(string[] paths, CalibrationType calibType, int sceneId)
        {
            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            var list = new List<CameraCalibration>();

            foreach (var path in paths)
            {
                var calibration = _projectManager.LoadCameraCalibration(path, calibType, sceneId, null, true);
                if (calibration == null)
                {
                    return null;
                }

                list.Add(calibration);
            }

            return list;
        }

        private void SaveCalibrations(ISceneStorage sceneStorage, int calibrationFileCount)
        {
            // Camera index i is paired with the i-th loaded calibration file, so the loop runs
            // once per file, starting at camera 0.
            for (var cameraIdx = 0; cameraIdx < calibrationFileCount; cameraIdx++)
            {
                sceneStorage.SaveCameraCalibrationIfAny(cameraIdx);
            }
        }

        protected override bool OnImportProbesCommand(string path)
        {
            // ProbeImporterService needs both the storage and the ShownFramesManager, so their
            // absence throws rather than being logged.
            if (ProjectStorageOrNull == null || ProjectServicesOrNull?.ShownFramesManager == null)
            {
                throw new NullReferenceException("ProjectStorage and ShownFramesManager cannot be null.");
            }

            // Checking existence here keeps ProbeImporterService from throwing
            // FileNotFoundException for a bad path; a bad path becomes a logged rejection instead.
            if (!File.Exists(path))
            {
                LogInfo(FormatCommandIgnored(CommandNameImportProbes, "the path to a file was not provided or invalid."));
                return false;
            }

            var result = ProbeImporterService.ImportProbes(ProjectStorageOrNull, ProjectServicesOrNull.ShownFramesManager, path);

            switch (result)
            {
                case ImportProbesResult.LoadProjectFailed:
                    LogInfo(FormatCommandIgnored(CommandNameImportProbes, "Failed to load project at given path."));
                    return false;
                case ImportProbesResult.BadProjectType:
                    LogInfo(FormatCommandIgnored(CommandNameImportProbes, "Bad project type."));
                    return false;
                case ImportProbesResult.FramesMissing:
                    LogInfo(FormatCommandIgnored(CommandNameImportProbes, "The reference frames not found."));
                    return false;
                case ImportProbesResult.ConfigurationDoesNotMatch:
                    LogInfo(FormatCommandIgnored(CommandNameImportProbes, "The scene configuration of imported project does not match the current scene configuration."));
                    return false;
                default:
                    return true;
            }
        }
    }
}
