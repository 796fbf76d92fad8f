using System;
using System.Globalization;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices.LaserPointer;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows
{
    /// <summary>
    /// Logic for the Camera calibration view.
    /// </summary>
    public class CameraCalibrationPresenter : SingleViewSceneProjectPresenter<ICameraCalibrationView>
    {
        #region Private variables and Constructors

        /// <summary>
        /// Logger for log4net
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly SystemSettings _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

        private bool _captureRequested;
        private CalibrationStructureInfo _info;

        // request one calibration image per second
        private Timer _automaticCalibrationImageTimer;

        protected CameraCalibrationPresenter(EvraRenApplicationUiServices appServices, ICameraCalibrationView view)
            : base(appServices, view)
        {
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Order matters: the info built from the scene type must exist before the view is sized,
        /// groups are created, or the stored calibration is restored. Empty placeholder groups
        /// (with no calibrator) are created only if the view has none yet.
        /// </summary>
        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            _automaticCalibrationImageTimer = new Timer
            {
                Interval = 1000,
                Enabled = false
            };
            _automaticCalibrationImageTimer.Tick += AutomaticImageCaptureTimer_Tick;

            ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;

            _info = CalibrationStructureInfo.Create(View.Id.SceneType, View.Id.CameraCount);

            View.ReinitializeForNewSceneType(_info.CalibrationCount);

            TestManager.StartAllCameras();

            ResetView();

            if (View.MultiCalibrationGroup.Items.Count == 0)
            {
                RecreateInactiveMultiCalibrationGroup(0);
            }

            RestoreCalibration();
            SetCurrentCalibrationIndex(0);
        }

        /// <summary>
        /// The timer is stopped, detached and disposed here.
        /// </summary>
        protected override void OnWindowClose()
        {
            if (_automaticCalibrationImageTimer != null)
            {
                _automaticCalibrationImageTimer.Enabled = false;
                _automaticCalibrationImageTimer.Tick -= AutomaticImageCaptureTimer_Tick;
                _automaticCalibrationImageTimer.Dispose();
                _automaticCalibrationImageTimer = null;
            }
            ResetView();
            _info = null;
            ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;
            base.OnWindowClose();
        }

        #endregion Override methods

        #region Public properties

        public int CameraCountPerCalibration
        {
            get { return _info.CameraCountPerCalibration; }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Rebuilds the list and errors for the chosen calibration; errors are shown only when the
        /// calibrator holds a computed result.
        /// </summary>
        public void SetCurrentCalibrationIndex(int calibrationIndex)
        {
            MultiCalibrationGroup.Index = calibrationIndex;

            View.ClearAllCalibrationData();
            foreach (var frameDescription in ActiveGroup.FrameDescriptions)
            {
                View.AppendCalibrationInfo(frameDescription);
            }

            if (ActiveCalibrator != null && ActiveCalibrator.IsCalibrated)
            {
                if (ActiveGroup.Calibration.ReprojectionError.HasValue)
                {
                    View.UpdateReprojectionErrors(ActiveGroup.Calibration.ReprojectionError.Value, ActiveCalibrator.ComputedErrors);
                }
            }

            SetUiStates();
        }

        /// <summary>
        /// Capture is refused while any camera has a moved area of interest, since calibration
        /// images must cover the full sensor. The image itself is taken later when the cameras
        /// report arrived frames.
        /// </summary>
        public void RequestCameraCalibrationImage()
        {
            if (SceneCameraOrNull != null && SceneCameraOrNull.Cameras.Any(item => !item.Aoi.Location.IsEmpty))
            {
                MessageReporter.ReportWarning(string.Format(PresenterStrings.aoiModifiedWarning, PresenterStrings.cameraCalibrationStr), null);
                return;
            }
            var laserPointer = AppUiServices.DeviceManager.FindDeviceOfType<ILaserPointer>();
            if (laserPointer.EnsureConnected())
            {
                laserPointer.TurnOff();
            }
            _captureRequested = true;
            TestManager.StartAllCameras();
        }

        /// <summary>
        /// Toggles the once-a-second capture; returns whether it is now running. With a moved area
        /// of interest the timer is always stopped and false is returned.
        /// </summary>
        public bool AutomaticRequestCameraCalibrationImage()
        {
            if (SceneCameraOrNull != null && SceneCameraOrNull.Cameras.Any(item => !item.Aoi.Location.IsEmpty))
            {
                _automaticCalibrationImageTimer.Enabled = false;
                MessageReporter.ReportWarning(string.Format(PresenterStrings.aoiModifiedWarning, PresenterStrings.cameraCalibrationStr), null);
                return false;
            }
            _automaticCalibrationImageTimer.Enabled = !_automaticCalibrationImageTimer.Enabled;
            return _automaticCalibrationImageTimer.Enabled;
        }

        /// <summary>
        /// Files are grouped per calibration (one file per camera of the active calibration) by
        /// their names; a name that does not fit the expected format rejects the whole selection
        /// before anything is loaded.
        /// </summary>
        public void AddCameraCalibrationImagesFromDisk(string[] filenames, bool imageNameAsFilename = true)
        {
            View.SetGridImageFound(true);
            try
            {
                _info.CheckFilenamesForGrouping(filenames);
            }
            catch (Exception)
            {
                var advice = PresenterStrings.ResourceManager.GetString("namesOfCalibrationImageFilesHaveIncorrectFormat", CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.namesOfCalibrationImageFilesHaveIncorrectFormat, advice);
                return;
            }

            var someErrorOccured = false;
            MessageReporter.RunBlockingWithReporting(() =>
                {
                    // Sorting puts files of the same capture next to each other, which the
                    // grouping that follows relies on.
                    Array.Sort(filenames);
                    foreach (var fileGroup in _info.GetGroupedFilenames(filenames))
                    {
                        var dataArray = new CameraFrameData[fileGroup.Length];
                        try
                        {
                            for (var i = 0; i < fileGroup.Length; ++i)
                            {
                                dataArray[i] = CameraFrameData.Load(fileGroup[i], null, false);
                            }
                            // A group is kept only if at least one of its images shows the grid;
                            // otherwise, or if loading throws, the group is skipped and one
                            // warning is shown after all groups are done.
                            var isGridDetected = ActiveCalibrator.AddImages(dataArray);
                            // A new id is taken for each loaded group, including groups that are
                            // then skipped because no grid was found.
                            var uniqueId = UniqueIdService.Instance.ProjectIdProvider.GetId(ProjectUniqueIdType.CameraCalibrationImageIndex);
                            if (isGridDetected.Any(x => x))
                            {
                                for (var cfdIndex = 0; cfdIndex < fileGroup.Length; ++cfdIndex)
                                {
                                    var calibrationInfo = _info.GetFrameDescription(uniqueId, cfdIndex, SceneStorage.FilePaths);
                                    calibrationInfo.SpacingMm = ActiveCalibrator.GridSpacingMm;
                                    calibrationInfo.FilePath = fileGroup[cfdIndex];
                                    // When reloading after a grid-parameter change the
                                    // descriptions built from the id are kept instead of the file
                                    // paths.
                                    if (imageNameAsFilename)
                                    {
                                        calibrationInfo.Description = fileGroup[cfdIndex] ?? "";
                                    }
                                    calibrationInfo.Description += isGridDetected[cfdIndex] ? "" : " NO Grid";
                                    View.AppendCalibrationInfo(calibrationInfo);
                                    ActiveGroup.FrameDescriptions.Add(calibrationInfo);
                                }
                            }
                            else
                            {
                                someErrorOccured = true;
                            }
                        }

                        catch (Exception)
                        {
                            someErrorOccured = true;
                        }
                        // Frames are disposed after each group whether it was kept or not; entries
                        // left null by a failed load are skipped.
                        foreach (var data in dataArray)
                        {
                            data?.Dispose();
                        }
                    }
                }, PresenterStrings.loadingCameraCalibrationImagesInfo);
            if (someErrorOccured)
            {
                var advice = PresenterStrings.ResourceManager.GetString("failedToDetectCalibrationGrid", CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.failedToDetectCalibrationGrid, advice);
            }
        }

        /// <summary>
        /// The mask is filtered to the frames that belong to the active calibration before it is
        /// checked and computed.
        /// </summary>
        public void CalibrateSelected(bool[] mask)
        {
            View.SetGridImageFound(true);
            MessageReporter.RunBlockingWithReporting(() =>
            {
                var computedIndices = _info.GetFilteredFrameMask(mask);
                if (ActiveCalibrator.CanCompute(computedIndices))
                {
                    try
                    {
                        ActiveGroup.Calibration = ActiveCalibrator.Compute(computedIndices);
                        if (ActiveCalibrator.IsCalibrated)
                        {
                            if (ActiveGroup.Calibration.ReprojectionError.HasValue)
                            {
                                var advice = PresenterStrings.ResourceManager.GetString("cameraCalibrationComputed", CultureInfo.InvariantCulture);
                                MessageReporter.ReportInfoSilent(PresenterStrings.cameraCalibrationComputed, advice);
                                View.UpdateReprojectionErrors(ActiveGroup.Calibration.ReprojectionError.Value, ActiveCalibrator.ComputedErrors);
                                return;
                            }
                        }

                        // Reaching this line means Compute returned but left no usable result or
                        // error value; it is thrown so the catch below reports it like any other
                        // computation failure.
                        throw new InvalidOperationException("Calibration is being reported as not calibrated despite calling Compute().");
                    }
                    catch (Exception exception)
                    {
                        var advice = PresenterStrings.ResourceManager.GetString("failedToComputeCalibrationError", CultureInfo.InvariantCulture);
                        MessageReporter.ReportError(PresenterStrings.failedToComputeCalibrationError, advice, exception);
                    }
                }
                else
                {
                    var advice = PresenterStrings.ResourceManager.GetString("cannotComputeCalibration", CultureInfo.InvariantCulture);
                    MessageReporter.ReportWarning(PresenterStrings.cannotComputeCalibration, advice);
                }
            }, PresenterStrings.cameraCalibrationComputing);

            SetUiStates();
        }

        /// <summary>
        /// Loaded calibration replaces the active one only if loading returned one; the frame list
        /// is cleared because those images did not produce it.
        /// </summary>
        public void LoadCameraCalibrationFromFile(string calibrationFilePath)
        {
            View.SetGridImageFound(true);
            // The calibration index is passed only when the scene has more than one calibration.
            var calibIndex = _info.CalibrationCount > 1 ? MultiCalibrationGroup.Index : null;
            var calibration = ProjectManager.LoadCameraCalibration(calibrationFilePath, _info.GetCalibrationType, SceneIndex, calibIndex, false);
            if (calibration != null)
            {
                ActiveGroup.Calibration = calibration;
                View.ClearAllCalibrationData();
            }
            SetUiStates();
        }

        public void SaveCameraCalibrationToFile(string calibrationFilePath)
        {
            View.SetGridImageFound(true);
            try
            {
                ActiveGroup.Calibration.Save(calibrationFilePath);
            }
            catch (Exception exception)
            {
                var advice = PresenterStrings.ResourceManager.GetString("saveCameraCalibrationFailed", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.saveCameraCalibrationFailed, advice, exception);
                return;
            }
            var success = PresenterStrings.ResourceManager.GetString("cameraCalibrationSavedTo", CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(PresenterStrings.cameraCalibrationSavedTo + " " + calibrationFilePath, success + " " + calibrationFilePath);
        }

        public void SaveCalibrationInfoToFile(string infoFilePath)
        {
            try
            {
                var calibration = ActiveGroup.Calibration.ToString();
                File.WriteAllText(infoFilePath, calibration);
            }
            catch (Exception exception)
            {
                var advice = PresenterStrings.ResourceManager.GetString("calibrationInfoSaveFailed", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.calibrationInfoSaveFailed, advice, exception);
                return;
            }
            var success = PresenterStrings.ResourceManager.GetString("calibrationInfoSavedTo", CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(PresenterStrings.calibrationInfoSavedTo + " " + infoFilePath, success + " " + infoFilePath);
        }

        public void ImageRetrievalButtonPossiblyClicked(PresenterKeyCode code)
        {
            if (_systemSettings.RemotePresenterParameters.IsActivationKeyPressed(code))
            {
                RequestCameraCalibrationImage();
            }
        }

        /// <summary>
        /// Grid parameters apply to every captured image, so after a change all groups are rebuilt
        /// and their image files read again with the new parameters, one calibration index at a
        /// time.
        /// </summary>
        public void ChangeParametersCalibration()
        {
            if (!ProjectManager.AskForCalibrationGridParameters(View.Id))
            {
                return;
            }
            // File paths are copied out before the reset, since the reset discards the frame
            // descriptions that hold them.
            var calibrationCalibrationFileNames = MultiCalibrationGroup.Items.Select(calibrationGroup => calibrationGroup.FrameDescriptions.Select(x => x.FilePath).ToList()).ToList();
            ResetCalibrationObjectsAndStartNew();
            View.SetGridImageFound(true);
            for (int i = 0; i < calibrationCalibrationFileNames.Count(); i++)
            {
                MultiCalibrationGroup.Index = i;
                AddCameraCalibrationImagesFromDisk(calibrationCalibrationFileNames[i].ToArray(), false);
            }
            SetCurrentCalibrationIndex(0);
        }

        public void StartNewCalibration()
        {
            if (!ProjectManager.AskForCalibrationGridParameters(View.Id))
            {
                return;
            }
            ResetCalibrationObjectsAndStartNew();
        }

        /// <summary>
        /// Order matters: the old groups are disposed, the image id counter restarts, and new
        /// groups are built with the current grid parameters before index 0 is selected and the
        /// view refreshed.
        /// </summary>
        private void ResetCalibrationObjectsAndStartNew()
        {
            ResetView();
            MultiCalibrationGroup.Reset(null);
            UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter(ProjectUniqueIdType.CameraCalibrationImageIndex);
            RecreateMultiCalibrationGroup(0);
            SetCurrentCalibrationIndex(0);
            var success = PresenterStrings.ResourceManager.GetString("cameraCalibrationStarted", CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(PresenterStrings.cameraCalibrationStarted, success);
        }

        public bool ApplyCalibration()
        {
            View.SetGridImageFound(true);
            var calibrationType = _info.GetCalibrationType;
            switch (calibrationType)
            {
                case CalibrationType.Mono:
                    return ApplyCalibrationOfMonoType();
                case CalibrationType.Stereo:
                case CalibrationType.StereoStitched:
                    return ApplyCalibrationOfStereoType();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void RestoreCalibration()
        {
            var calibrationType = _info.GetCalibrationType;
            switch (calibrationType)
            {
                case CalibrationType.Mono:
                    RestoreCalibrationOfMonoType();
                    return;
                case CalibrationType.Stereo:
                case CalibrationType.StereoStitched:
                    RestoreCalibrationOfStereoType();
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// For a stereo pair only a description of "RightFrame" picks the second camera; everything
        /// else uses the first. Returns an empty string when there is no active calibration or the
        /// file is missing.
        /// </summary>
        public string GetCalibrationFramePath(int id, string description)
        {
            if (MultiCalibrationGroup.Index.HasValue)
            {
                var indices = _info.GetCameraFrameIndices(MultiCalibrationGroup.Index.Value);
                var realIndex = indices.Length > 1 && description == "RightFrame" ? indices[1] : indices[0];
                var framePath = _info.GetFrameDescription(id, realIndex, SceneStorage.FilePaths).FilePath;
                if (!File.Exists(framePath))
                {
                    return string.Empty;
                }
                return framePath;
            }

            return string.Empty;
        }

        #endregion Public methods

        #region Private methods

        private DisposableArrayAdapter<LogicalCameraCalibrationGroup> MultiCalibrationGroup
        {
            get { return View.MultiCalibrationGroup; }
        }

        private LogicalCameraCalibrationGroup ActiveGroup
        {
            get { return MultiCalibrationGroup.Item; }
        }

        private GenericCameraCalibrator ActiveCalibrator
        {
            get { return MultiCalibrationGroup.Item.Calibrator; }
        }

        private void RecreateMultiCalibrationGroup(int initialCameraIndex)
        {
            var gridPars = SettingsLocator.Instance.GetSettings<ComputationSettings>().CalibrationParameters;
            var calibrationGroup = Enumerable.Range(0, _info.CalibrationCount).Select(i => new LogicalCameraCalibrationGroup(_info.GetCalibrationType, gridPars)).ToArray();
            MultiCalibrationGroup.Reset(initialCameraIndex, calibrationGroup);
        }

        private void RecreateInactiveMultiCalibrationGroup(int initialCameraIndex)
        {
            var calibrationGroup = Enumerable.Range(0, _info.CalibrationCount).Select(i => new LogicalCameraCalibrationGroup()).ToArray();
            MultiCalibrationGroup.Reset(initialCameraIndex, calibrationGroup);
        }

        /// <summary>
        /// Apply is enabled only when every calibration group has a result, and starting anew,
        /// applying or cancelling are blocked while a capture is pending.
        /// </summary>
        private void SetUiStates()
        {
            if (ActiveGroup?.Calibration == null)
            {
                View.Text = _info.GetWindowTitle(SceneIndex);
            }
            else
            {
                // With several calibrations the file name also carries the calibration index, so
                // the title names the file for the active one.
                var calibrationFileName = _info.CalibrationCount > 1 && MultiCalibrationGroup.Index != null
                    ? SceneStorage.FilePaths.GetCameraCalibrationXmlFilePath(MultiCalibrationGroup.Index.Value, ActiveGroup.Calibration.Id)
                    : SceneStorage.FilePaths.GetCameraCalibrationXmlFilePath(ActiveGroup.Calibration.Id);
                View.Text = _info.GetWindowTitle(SceneIndex, Path.GetFileName(calibrationFileName));
            }

            var isCalibrationReady = MultiCalibrationGroup.Items.Count > 0 && MultiCalibrationGroup.Items.All(cal => cal.Calibration != null);

            var canUseCalibrator = ActiveGroup != null && ActiveCalibrator != null;

            View.SetUiState(new CameraCalibrationViewState
            {
                CanStartNewCalibration = !_captureRequested,
                CanCaptureCameraImage = canUseCalibrator && (SceneCameraOrNull != null),
                CanLoadDiskImages = canUseCalibrator,
                CanComputeCalibration = canUseCalibrator,
                CanLoadCalibrationFile = ActiveGroup != null,
                CanSaveCalibrationFile = ActiveGroup?.Calibration != null,
                CanSwitchActiveCalibration = MultiCalibrationGroup.Items.Count > 0,
                CanApplyCalibration = isCalibrationReady && !_captureRequested,
                CanCancelCalibration = !_captureRequested
            });

            var isCalibratedNotNull = MultiCalibrationGroup.Items.Select(item => item.Calibration != null).ToArray();
            View.UpdateCalibratedStates(MultiCalibrationGroup.Index, isCalibratedNotNull);
            View.SetCameraCalibrationLabel(ActiveGroup?.Calibration);
        }

        private void ResetView()
        {
            SetUiStates();
            View.SetGridImageFound(true);
            View.ClearAllCalibrationData();
        }

        private void AutomaticImageCaptureTimer_Tick(object sender, EventArgs e)
        {
            var laserPointer = AppUiServices.DeviceManager.FindDeviceOfType<ILaserPointer>();
            if (laserPointer.EnsureConnected())
            {
                laserPointer.TurnOff();
            }
            _captureRequested = true;
            TestManager.StartAllCameras();
        }

        /// <summary>
        /// Runs for every shown-frames event, but only acts on arrived camera frames while a capture is
        /// pending and a calibration is active; the flag is cleared first so later frames
        /// from the same camera run cannot add the same frames twice.
        /// </summary>
        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            if (MultiCalibrationGroup.Index == null) return;
            if (e.EventType != ShownFramesEventType.CameraFramesArrived) return;
            if (!_captureRequested) return;
            _captureRequested = false;

            // The laser pointer was turned off before the capture so its spot does not appear on
            // the grid images; it is turned back on once the frames have arrived.
            var laserPointer = AppUiServices.DeviceManager.FindDeviceOfType<ILaserPointer>();
            if (laserPointer.EnsureConnected())
            {
                laserPointer.TurnOn();
            }

            // The shown frames are disposed when this block ends, so everything needed from them
            // (saved image files, calibrator input) must happen inside it.
            using (var allFrames = ShownFramesManager.GetShownFrames(SceneIndex))
            {
                // Picks only the frames of the cameras that belong to the active calibration; if
                // any of them has no frame, nothing is saved or added and the view shows that no
                // grid was found.
                var frameIndices = _info.GetCameraFrameIndices((int)MultiCalibrationGroup.Index);
                var frames = frameIndices.Select(i => allFrames[i].GetValueOrNull()).ToArray();
                if (frames.Any(item => item == null))
                {
                    View.SetGridImageFound(false);
                    return;
                }

                var frameDescriptions = new CalibrationFrameDescriptionInfo[frameIndices.Length];
                // One unique id is shared by all frames of this capture, so the images from each
                // camera of one calibration get matching descriptions and file paths.
                var uniqueId = UniqueIdService.Instance.ProjectIdProvider.GetId(ProjectUniqueIdType.CameraCalibrationImageIndex);
                for (var cfdIndex = 0; cfdIndex < frameIndices.Length; ++cfdIndex)
                {
                    CalibrationFrameDescriptionInfo calibrationInfo = _info.GetFrameDescription(uniqueId, frameIndices[cfdIndex], SceneStorage.FilePaths);
                    calibrationInfo.SpacingMm = ActiveCalibrator.GridSpacingMm;
                    try
                    {
                        // A failed save is reported but the frame is still passed to the
                        // calibrator and its description kept, so the description can point to a
                        // file that does not exist.
                        frames[cfdIndex].SaveImageData(calibrationInfo.FilePath);
                        Log.Info("Calibration image saved to " + calibrationInfo.FilePath);
                    }
                    catch (Exception exception)
                    {
                        var advice = PresenterStrings.ResourceManager.GetString("saveCalibrationImageFailed", CultureInfo.InvariantCulture);
                        MessageReporter.ReportError(PresenterStrings.saveCalibrationImageFailed, advice, exception);
                    }
                    frameDescriptions[cfdIndex] = calibrationInfo;
                }

                // AddImages returns one flag per frame, in the same order as the frames array, so
                // isGridDetected[i] matches frameDescriptions[i].
                var isGridDetected = ActiveCalibrator.AddImages(frames);
                

                // When no camera found the grid, the saved images are moved to the
                // failed-calibration folder instead of being listed; the folder is created first
                // because File.Move does not create it. A move failure is only logged.
                if (!isGridDetected.Any(x => x))
                {
                    // move the calibration image into failed directory
                    FileManager.CreateFolderIfNotExists(ProjectStorage.FilePaths.ProjectDataFailedCalibrationDirPath);
                    foreach (var frame in frameDescriptions)
                    {
                        var destinationFileName = Path.GetFileName(frame.FilePath);
                        if (destinationFileName != null && File.Exists(frame.FilePath))
                        {
                            var destinationFilePath = Path.Combine(ProjectStorage.FilePaths.ProjectDataFailedCalibrationDirPath, destinationFileName);
                            try
                            {
                                File.Move(frame.FilePath, destinationFilePath);
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Move calibration image failed.", ex);
                            }
                        }
                    }
                    Log.Warn("Calibration failed on the captured images!");
                    View.SetGridImageFound(false);
                    return;
                }

                // If at least one camera found the grid, every frame of the group is kept, and the
                // ones without a grid are marked with " NO Grid".
                for (int i = 0; i < frameDescriptions.Length; i++)
                {
                    var frameDescription = frameDescriptions[i];
                    if (!isGridDetected[i])
                        frameDescription.Description += " NO Grid";
                    View.AppendCalibrationInfo(frameDescription);
                    ActiveGroup.FrameDescriptions.Add(frameDescription);
                }      
                
                View.SetGridImageFound(true);
            }
        }

        /// <summary>
        /// Applies all mono calibrations to the scene; returns false if the user declines.
        /// Reference data is cleared only with user-defined coordinate systems, several of them, a
        /// standard project and non-empty reference data.
        /// </summary>
        private bool ApplyCalibrationOfMonoType()
        {
            var coordinateSystems = ((IMonoStorage)SceneStorage).CoordinateSystemPlanes[0].CoordinateSystems;

            var referenceData = SceneStorage.CameraStorages[0].ReferenceData;
            var hasAnyCscWithUserData = coordinateSystems.Any(item => item.UserDefined);
            var needToClearRefData = coordinateSystems.Length > 1 && ProjectStorage.ProjectType == ProjectType.Measurement && !referenceData.IsEmpty;

            if (hasAnyCscWithUserData)
            {
                if (!MessageReporter.ShowYesNoDialogIfNecessary(needToClearRefData ? PresenterStrings.modifyDistortionsAltQuestion : PresenterStrings.modifyDistortionsQuestion,
                                                      _systemSettings.DebuggingParameters, pars => pars.DoNotShowApplyCameraCalibrationDialog))
                {
                    return false;
                }
            }

            if (hasAnyCscWithUserData && needToClearRefData)
            {
                referenceData.RemoveEverything();
            }

            // Clones are stored in the scene so later edits in this window do not change the
            // applied calibration. Every group must have a calibration here, which the Apply state
            // ensures.
            var calibrations = MultiCalibrationGroup.Items.Select(o => o.Calibration.Clone()).Cast<CameraCalibration>().ToArray();
            SceneStorage.SetCalibration(calibrations);

            string calibrationFileName = string.Empty;
            // Each coordinate system is saved in turn; only the last file name is shown, which is
            // used only when there is just one.
            for (int i = 0; i < coordinateSystems.Length; i++)
            {
                calibrationFileName = TrySaveCameraCalibrationIfAny(i);
            }
            if (coordinateSystems.Length == 1)
            {
                var success = PresenterStrings.ResourceManager.GetString("cameraCalibrationFileSaved", CultureInfo.InvariantCulture) ?? string.Empty;
                MessageReporter.ReportInfoSilent(string.Format(PresenterStrings.cameraCalibrationFileSaved, calibrationFileName), string.Format(success, calibrationFileName));
            }
            else
            {
                var success = PresenterStrings.ResourceManager.GetString("cameraCalibrationFilesSaved", CultureInfo.InvariantCulture);
                MessageReporter.ReportInfoSilent(PresenterStrings.cameraCalibrationFilesSaved, success);
            }
            return true;
        }

        private bool ApplyCalibrationOfStereoType()
        {
            // A stereo scene holds a single calibration covering both cameras.
            if (_info.CalibrationCount != 1)
            {
                throw new NotSupportedException("Calibrations of stereo type only support exactly one calibration at a time.");
            }

            var calibration = (CameraCalibration)MultiCalibrationGroup.Items[0].Calibration.Clone();

            SceneStorage.SetCalibration(new[] { calibration });

            string calibrationFileName = TrySaveCameraCalibrationIfAny(0);
            var success = PresenterStrings.ResourceManager.GetString("stereoCameraCalibrationFileSaved", CultureInfo.InvariantCulture) ?? string.Empty;
            MessageReporter.ReportInfoSilent(string.Format(PresenterStrings.stereoCameraCalibrationFileSaved, calibrationFileName), string.Format(success, calibrationFileName));

            return true;
        }

        private string TrySaveCameraCalibrationIfAny(int cameraIndex)
        {
            string calibrationFileName = string.Empty;
            try
            {
                calibrationFileName = SceneStorage.SaveCameraCalibrationIfAny(cameraIndex);
            }
            catch (Exception exception)
            {
                var advice = PresenterStrings.ResourceManager.GetString("saveCameraCalibrationFailed", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.saveCameraCalibrationFailed, advice, exception);
            }
            return calibrationFileName;
        }

        /// <summary>
        /// Copies the scene's existing calibrations into the groups by index so the window opens
        /// showing them; no per-image errors exist for a restored calibration, so an empty array is
        /// passed.
        /// </summary>
        private void RestoreCalibrationOfMonoType()
        {
            var coordinateSystems = ((IMonoStorage)SceneStorage).CoordinateSystemsForSelectedPlane;
            for (int i = 0; i < coordinateSystems.Length; i++)
            {
                var calib = coordinateSystems[i].CameraCalibration;
                if (calib != null)
                {
                    MultiCalibrationGroup.Items[i].Calibration = (CameraCalibration)calib.Clone();
                }
            }
            if (ActiveGroup.Calibration?.ReprojectionError != null)
            {
                View.UpdateReprojectionErrors(ActiveGroup.Calibration.ReprojectionError.Value, new double[] { });
            }
        }

        private void RestoreCalibrationOfStereoType()
        {
            var calibration = ((IStereoStorage)SceneStorage).CameraCalibration;
            if (calibration != null)
            {
                MultiCalibrationGroup.Items[0].Calibration = (CameraCalibration)calibration.Clone();
            }
            if (ActiveGroup.Calibration?.ReprojectionError != null)
            {
                View.UpdateReprojectionErrors(ActiveGroup.Calibration.ReprojectionError.Value, new double[] { });
            }
        }

        #endregion
    }
}
