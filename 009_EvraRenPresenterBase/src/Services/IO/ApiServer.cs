using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using InputOutputHelper;
using log4net;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRenApiSdk;

namespace EvraRen.Presenter.Base.Services.IO
{
    public class ApiServer : EvraRenApiServerBase, IUiProjectLifetimeEventListener
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly Dictionary<string, LicensedFeature> CommandToLicensedFeature = new Dictionary<string, LicensedFeature>
        {
            { "START", LicensedFeature.Measurement },
            { "RECOMPUTE", LicensedFeature.Recomputation },
            { "DETECT", LicensedFeature.SensorCaptureModule },
            { "CLEAR", LicensedFeature.SensorCaptureModule },
            { "SETIMAGEPARAMETERS", LicensedFeature.MultipleCameraViews },
            { "SETCAMERAPARAMETERS", LicensedFeature.MultipleCameraViews },
            { "GETMOBILEINFO", LicensedFeature.MultipleCameraViews }
        };

        /// <summary>
        /// Sleep interval between checks in ms.
        /// </summary>
        private const int SleepIntervalMs = 100;

        private readonly int _serviceId;
        private readonly ApiServiceParameters _apiServiceParameters;
        private readonly ApiMobileServiceParameters _apiMobileServiceParameters;
        private readonly IMessageReporter _messageReporter;
        private readonly UiProjectLifetimeManagerBase _projectManager;
        private readonly UiStateManager _uiStateManager;
        private readonly ProjectRegistrationDisposableHelper _projectHelper;
        private readonly RemoteAdjustmentHelper _remoteAdjustmentHelper;

        protected ProjectUiServices ProjectServicesOrNull { get; private set; }

        protected ProjectStorage ProjectStorageOrNull => ProjectServicesOrNull?.ProjectStorage;

        private UiTestManager TestManagerOrNull => ProjectServicesOrNull?.TestManager;

        protected override OutputFormatParameters OutputFormat => _apiServiceParameters.OutputFormat;

        protected virtual bool IsProgramWithLimitedFunctionality => true;


        private GraphFrameData _lastComputedData;
        private GraphFrameData _lastKnownData;
        private bool _automaticFeedbackEnabled;
        private bool _registeredFeedbackEnabled;
        private bool _notifyStop;
        private bool _playbackRunning;
        private bool _testOrRecomputeStopping;
        private bool _logInfo;
        private string _lastMessage;
        private readonly object _lock = new object();


        public ApiServer(bool comNotTcp, int serviceId, ApiServiceParameters apiServiceParameters, IMessageReporter messageReporter,
            UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager)
            : base(comNotTcp)
        {
            _serviceId = serviceId;
            _apiServiceParameters = apiServiceParameters ?? throw new ArgumentNullException(nameof(apiServiceParameters));
            _messageReporter = messageReporter ?? throw new ArgumentNullException(nameof(messageReporter));
            _projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
            _uiStateManager = uiStateManager ?? throw new ArgumentNullException(nameof(uiStateManager));
            _projectHelper = new ProjectRegistrationDisposableHelper(projectManager, this);
            _remoteAdjustmentHelper = new RemoteAdjustmentHelper(projectManager);
        }

        public ApiServer(bool comNotTcp, int serviceId, ApiMobileServiceParameters apiMobileServiceParameters, IMessageReporter messageReporter,
            UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager)
            : base(comNotTcp)
        {
            _serviceId = serviceId;
            _apiMobileServiceParameters = apiMobileServiceParameters ?? throw new ArgumentNullException(nameof(apiMobileServiceParameters));
            _apiServiceParameters = apiMobileServiceParameters.ToApiServiceParameters();
            _messageReporter = messageReporter ?? throw new ArgumentNullException(nameof(messageReporter));
            _projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
            _uiStateManager = uiStateManager ?? throw new ArgumentNullException(nameof(uiStateManager));
            _projectHelper = new ProjectRegistrationDisposableHelper(projectManager, this);
            _remoteAdjustmentHelper = new RemoteAdjustmentHelper(projectManager);
        }

        void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services)
        {
            ProjectServicesOrNull = services;
            ProjectStorageOrNull.ComputedDataSet += OnProjectStorageComputedDataSet;
            TestManagerOrNull.TestStateChanged += OnTestStateChanged;
            TestManagerOrNull.WorkflowStateChanging += OnWorkflowStateChanging;
        }


        void IUiProjectLifetimeEventListener.OnProjectClosing()
        {
            TestManagerOrNull.WorkflowStateChanging -= OnWorkflowStateChanging;
            TestManagerOrNull.TestStateChanged -= OnTestStateChanged;
            ProjectStorageOrNull.ComputedDataSet -= OnProjectStorageComputedDataSet;
            ProjectServicesOrNull = null;
        }

        protected string AppendProjectFileExtensionIfNeeded(string path)
        {
            if (Path.GetExtension(path) != ".mpr")
            {
                return path + ".mpr";
            }
            return path;
        }

        protected override void OnMessageReceived(object sender, MsgReceivedEventArgs<string> e)
        {
            if (!IsRunning)
            {
                return;
            }

            while (_testOrRecomputeStopping)
            {
                Thread.Sleep(SleepIntervalMs);
            }

            lock (_lock)
            {
                if (e.Message != _lastMessage)
                {
                    _lastMessage = e.Message;
                    _logInfo = true;   //Information, that message can't be proceed by receiver, is showed only in console.
                    string messageDisplayed = PresenterBaseStrings.ResourceManager.GetString("apiCommandReceived", System.Globalization.CultureInfo.InvariantCulture);
                    _messageReporter.ReportInfoSilent(PresenterBaseStrings.apiCommandReceived + " - " + e.Message,
                                                      messageDisplayed + " - " + e.Message);

                }

                base.OnMessageReceived(sender, e);
                _logInfo = false;
            }
        }

        protected override bool CheckCommandValidity(string command, ApiCommandInvalidityConditions conditions)
        {
            string message = null;
            var mapper = RegistrationManager.Instance.CurrentMapper;

            if (conditions.HasFlag(ApiCommandInvalidityConditions.ProjectClosed) && ProjectServicesOrNull == null)
            {
                message = "project is closed.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.ProjectEmpty) &&
                     ProjectStorageOrNull != null && ProjectStorageOrNull.IsEmpty)
            {
                message = "project is empty.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.ProjectWithoutCameras) &&
                     ProjectStorageOrNull != null && ProjectStorageOrNull.CameraSet == null)
            {
                message = "project does not contain any open cameras.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.ProjectNotMeasurement) &&
                     ProjectStorageOrNull != null && ProjectStorageOrNull.ProjectType != ProjectType.Measurement)
            {
                message = "a calibration project is open.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.NoScenesInProject) &&
                     ProjectStorageOrNull != null &&
                     ProjectStorageOrNull.SceneStorages.Count == 0)
            {
                message = "project does not contain any camera display.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.TestActuallyRunning) &&
                     TestManagerOrNull != null && (TestManagerOrNull.LiveTestRunning || TestManagerOrNull.RecomputationRunning))
            {
                message = "a test is running.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.TestNotRunning) &&
                     TestManagerOrNull != null && !TestManagerOrNull.LiveTestRunning && !TestManagerOrNull.RecomputationRunning)
            {
                message = "a test is not running.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.AutomaticFeedbackEnabled) &&
                     _automaticFeedbackEnabled)
            {
                message = "the values are being sent automatically.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.AutomaticFeedbackEnabled) &&
                     _registeredFeedbackEnabled)
            {
                message = "the values are not allowed to be sent automatically.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.PlaybackRunning) &&
                     _playbackRunning)
            {
                message = "the recorded data playback is running.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.RunTestEnabled) &&
                     _uiStateManager.CurrentState.IsRunTestExecutingEnabled != null)
            {
                message = "the conditions for running a live test are not met.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.RecomputeEnabled) &&
                     _uiStateManager.CurrentState.IsRecomputeExecutingEnabled != null)
            {
                message = "the conditions for running a recomputation are not met.";
            }
            else if (conditions.HasFlag(ApiCommandInvalidityConditions.FunctionalityDisabled) &&
                     !mapper.GetFeatureBool(CommandToLicensedFeature[command]))
            {
                message = "the functionality is disabled due to licensing limitations.";
            }
            else if(conditions.HasFlag(ApiCommandInvalidityConditions.FunctionalityLimited) &&
                    IsProgramWithLimitedFunctionality)
                    { 
                message = "the functionality is disabled due to program type limitations.";
            }
            else if (!_messageReporter.Responsive)
            {
                message = "application is unresponsive.";
            }

            if (string.IsNullOrEmpty(message))
            {
                return true;
            }
            else
            {
                LogInfo(FormatCommandIgnored(command, message));
                return false;
            }
        }

        protected override string[] OnListProjectsCommand(string path)
        {
            if (!Path.IsPathRooted(path) && ProjectStorageOrNull != null)
            {
                //Path is already relative, so it has to be relative to the project directory.
                path = Path.Combine(ProjectStorageOrNull.FilePaths.ProjectDirPath, path);
            }

            if (Directory.Exists(path))
            {
                return FileManager.GetFilesInDirectoryByExtension(path, "mpr");
            }
            else
            {
                LogInfo(FormatCommandIgnored("LISTPROJECTS", "the path to a directory is invalid."));
                return null;
            }
        }

        protected override bool OnCreateProjectCommand(double fps, string imageDirPath, string projectPath)
        {
            throw new NotSupportedException("Create project is not supported in base implementation of API server");
        }

        protected override bool OnLoadCommand(string path)
        {
            bool isPathFull = Path.IsPathRooted(path);
            string fullPath = path;

            // Relative path is relative to the project directory.
            if (!isPathFull && ProjectServicesOrNull != null)
            {
                //Path is already relative, so it has to be relative to the project directory.
                fullPath = Path.Combine(ProjectStorageOrNull.FilePaths.ProjectDirPath, fullPath);
            }

            //Check whether the path have supported extension (.mpr) because default app behaviour is to add .mpr extension when no extension is present.
            fullPath = AppendProjectFileExtensionIfNeeded(fullPath);

            //Load command is sent, but same project is open.
            if (ProjectServicesOrNull != null && fullPath == ProjectStorageOrNull.FilePaths.ProjectFilePath)
            {
                return true;
            }

            if (!File.Exists(fullPath)) //Path to project is not provided or is wrong.
            {
                LogInfo(FormatCommandIgnored("LOAD", "the path to a file was not provided or invalid."));
                return false;
            }

            return _projectManager.LoadExistingProject(fullPath, true);
        }

        protected override bool OnLoadCoords(string path)
        {
            throw new NotSupportedException("Load coordinate system is not supported in base implementation of API server.");
        }

        protected override bool OnSetOffsetCommand(double? offsetMm)
        {
            throw new NotSupportedException("Offset Plane Change is not supported in base implementation of API server.");
        }

        protected override bool OnLoadCalibrationCommand(int? sceneId, params string[] paths)
        {
            throw new NotSupportedException("Load calibration is not supported in base implementation of API server.");
        }

        protected override bool OnLoadThermalCalCommand(int? sceneId, string path)
        {
            throw new NotSupportedException("Load thermal calibration is not supported in base implementation of API server.");
        }

        protected override bool OnStartCommand(string mode)
        {
            if (mode != "AUTO" && mode != "MANUAL")
            {
                LogInfo(FormatCommandIgnored("START", "mode specifier was not provided or invalid."));
                return false;
            }

            _automaticFeedbackEnabled = mode == "AUTO";
            _notifyStop = true;
            return TestManagerOrNull.StartLiveTest(true, true);
        }

        protected override bool OnRecomputeCommand()
        {
            _notifyStop = true;
            return TestManagerOrNull.StartRecomputation(true);
        }

        protected override bool OnStopCommand()
        {
            _notifyStop = true;
            bool success = false;

            if (TestManagerOrNull.LiveTestRunning)
            {
                success = TestManagerOrNull.StopLiveTest(true, true);
            }
            else if (TestManagerOrNull.RecomputationRunning)
            {
                success = TestManagerOrNull.StopRecomputation(true);
            }

            return success;
        }

        protected override double?[] OnGetValsCommand()
        {
            return GetData(_lastComputedData);
        }

        protected override double?[] OnGetLastCommand()
        {
            return GetData(_lastKnownData);
        }

        private double?[] GetData(GraphFrameData data)
        {
            var values = (GenericServiceValues)SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.GetOutputValues(_serviceId);

            GraphFrameData graphData = data ?? ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None);

            bool invalidateData = _apiServiceParameters.GetReferenceDataAsInvalid && _lastComputedData == null;

            if (values.SendAll)
            {
                return graphData.GetAllEnabledGraphDataUnits().Select(item => invalidateData ? null : item.DataValue).ToArray();
            }
            else
            {
                var ret = new List<double?>();

                foreach (var value in values.GetAllValues())
                {
                    string id = value.ToString();
                    if (string.IsNullOrEmpty(id))
                    {
                        continue;
                    }

                    var item = graphData.GetEnabledGraphDataUnit(id);
                    if (item != null)
                    {
                        ret.Add(invalidateData ? null : item.DataValue);
                    }
                }

                return ret.ToArray();
            }
        }

        protected override bool OnGetImageCommand(int? sceneOrCameraId, int? cameraId, string path)
        {
            if (!ProcessAndCheckParsedParametersOfGetCommands(
                    "GETIMAGE", sceneOrCameraId, cameraId, path,
                    out int actualSceneId, out int actualCameraId))
            {
                return false;
            }

            TestManagerOrNull.RequestCameraViewCapture(actualSceneId, actualCameraId, path);
            return true;
        }

        protected override bool OnGetVideoCommand(int? sceneOrCameraId, int? cameraId, string path)
        {
            if (!ProcessAndCheckParsedParametersOfGetCommands(
                    "GETVIDEO", sceneOrCameraId, cameraId, path,
                    out int actualSceneId, out int actualCameraId))
            {
                return false;
            }

            TestManagerOrNull.RequestVideoSequenceCapture(actualSceneId, actualCameraId, path);
            return true;
        }

        protected override bool OnExportCommand(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                LogInfo(FormatCommandIgnored("EXPORT", "the path to a file was not provided or invalid."));
                return false;
            }

            string[] dataIdsToExport = ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None)
                                                           .GetAllEnabledGraphDataUnits()
                                                           .Select(item => item.ToString())
                                                           .ToArray();
            HiddenSettings settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            return TestManagerOrNull.ExportGraphDataToCsv(path, dataIdsToExport, settings.GraphDataCsvExportParameters, true);
        }

        protected override bool OnDetectCommand()
        {
            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            if (!DisplayReferenceFramesInUi("DETECT", sceneId: null))
            {
                return false;
            }

            ProjectStorageOrNull.SceneStorages.ForEach(item => item.CameraStorages[0].ReferenceData.GroupingModifier.DetectMarkers());
            return true;
        }

        protected override bool OnClearCommand()
        {
            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            ProjectStorageOrNull.SceneStorages.ForEach(sceneStorage => sceneStorage.CameraStorages[0].ReferenceData.RemoveEverything());
            return true;
        }

        protected override bool OnResetProbesCommand()
        {
            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            if (!DisplayReferenceFramesInUi("RESETPROBES", sceneId: null))
            {
                return false;
            }

            ProjectStorageOrNull.SceneStorages.ForEach(sceneStorage => sceneStorage.CameraStorages[0].ReferenceData.NeckGaugeModifier.ReinitAllGauges());
            return true;
        }

        protected override bool OnSetLengthCommand(int? sceneId, double? value, string probeId = "")
        {
            if (!value.HasValue)
            {
                LogInfo(FormatCommandIgnored("SETLENGTH", "the length value was not provided or invalid."));
                return false;
            }

            if (!DisplayReferenceFramesInUi("SETLENGTH", sceneId: null))
            {
                return false;
            }

            if (!_remoteAdjustmentHelper.CheckProbeExists(sceneId, probeId))
            {
                return false;
            }

            _remoteAdjustmentHelper.SetInitialLength(sceneId, value.Value, probeId);

            return true;
        }

        protected override bool OnSetTotalLengthCommand(int? sceneId, double? value, string probeId = "")
        {
            if (!value.HasValue)
            {
                LogInfo(FormatCommandIgnored("SETTOTALLENGTH", "the total length value was not provided or invalid."));
                return false;
            }

            if (!DisplayReferenceFramesInUi("SETTOTALLENGTH", sceneId: null))
            {
                return false;
            }

            if (!_remoteAdjustmentHelper.CheckProbeExists(sceneId, probeId))
            {
                return false;
            }

            return _remoteAdjustmentHelper.SetTotalLength(sceneId, value.Value, probeId);
        }

        protected override bool OnSetWidthCommand(int? sceneId, double? value, string probeId = "")
        {
            if (!value.HasValue)
            {
                LogInfo(FormatCommandIgnored("SETWIDTH", "the width value was not provided or invalid."));
                return false;
            }

            if (!DisplayReferenceFramesInUi("SETWIDTH", sceneId: null))
            {
                return false;
            }

            if (!_remoteAdjustmentHelper.CheckProbeExists(sceneId, probeId))
            {
                return false;
            }
            
            _remoteAdjustmentHelper.SetInitialWidth(sceneId, value.Value, probeId);

            return true;
        }

        protected override bool OnSetShadingCommand()
        {
            var hsCameras = ProjectStorageOrNull.CameraSet.GetHighSpeedCameras();
            if (hsCameras == null || !hsCameras.ShadingSupported)
            {
                LogInfo(FormatCommandIgnored("SETSHADING", "no applicable high-speed camera found."));
                return false;
            }

            hsCameras.SetShading();
            return true;
        }

        protected override bool OnImportProbesCommand(string path)
        {
            throw new NotSupportedException("Import probes is not supported in base implementation of API server");
        }

        protected override bool OnSetImageParametersCommand(int? sceneOrCameraId, int? cameraId, string command, int? set)
        {
            int actualSceneId = sceneOrCameraId ?? 0, actualCameraId = cameraId ?? 0;
            bool isSceneIdSet = sceneOrCameraId != null, isCameraIdSet = cameraId != null;
            int setParameter = set ?? 0;

            if (isSceneIdSet && !isCameraIdSet) // There should always be camera ID set.
            {
                actualCameraId = actualSceneId;
                actualSceneId = 0;
            }

            if (!DisplayReferenceFramesInUi("SETIMAGEPARAMETERS", sceneId: null))
            {
                return false;
            }

            if (!(new string[] { "FOCUS", "CLIPPINGS", "INVERTCOLORS", "PSEUDOCOLORS", "RESET" }).Contains(command))
            {
                LogInfo(FormatCommandIgnored("SETIMAGEPARAMETERS", $" the command was not provided or is invalid ({command})."));
                return false;
            }

            _projectManager.ProjectUiServices.TestManager.RequestImageParametersChange(actualSceneId, actualCameraId, command, setParameter);
            return true;
        }

        protected override bool OnSetCameraParametersCommand(int? sceneOrCameraId, int? cameraId, string command, decimal? set)
        {
            int actualSceneId = sceneOrCameraId ?? 0, actualCameraId = cameraId ?? 0;
            bool isSceneIdSet = sceneOrCameraId != null, isCameraIdSet = cameraId != null;
            decimal setParameter = set ?? 0;

            if (isSceneIdSet && !isCameraIdSet) // There should always be camera ID set.
            {
                actualCameraId = actualSceneId;
                actualSceneId = 0;
            }

            if (!DisplayReferenceFramesInUi("SETCAMERAPARAMETERS", sceneId: null))
            {
                return false;
            }

            if (!(new string[] { "SHUTTERMS", "AUTOSHUTTER", "LIVECAMERA" }).Contains(command))
            {
                LogInfo(FormatCommandIgnored("SETCAMERAPARAMETERS", $" the command was not provided or is invalid ({command})."));
                return false;
            }

            _projectManager.ProjectUiServices.TestManager.RequestCameraParametersChange(actualSceneId, actualCameraId, command, setParameter);
            return true;
        }

        protected override string[] OnGetInfoCommand()
        {
            var info = new List<string>
            {
                $"APIVERSION={ApiServiceVersion()}"
            };
            return info.ToArray();
        }

        protected override string[] OnGetMobileInfoCommand()
        {
            var info = new List<string>();
            info.Add($"APIVERSION={ApiServiceVersion()}");

            int? sceneCount = ProjectStorageOrNull?.SceneStorages?.Count();
            int? propertyCameraCount = ProjectStorageOrNull?.CameraSet?.PropertyCameras?.Count();
            var line1 = new List<string>();
            var line2 = new List<string>();
            var line3 = new List<string>();
            var line4 = new List<string>();

            string autoShutterLine = "";

            string liveCameraLine = "";
            
            if (sceneCount > 0)
            {
                for(int i = 0; i < sceneCount; i++)
                {
                    int? cameraCount = ProjectStorageOrNull?.SceneStorages.ElementAt(i).CameraStorages.Count();
                    line1.Add($"SCENE_{i}={cameraCount}");

                    line2.Add($"SCENE_{i}=[");
                    autoShutterLine += $"SCENE_{i}=[";
                    liveCameraLine += $"SCENE_{i}=[";
                    for (int j = 0; j < cameraCount; j++)
                    {
                        //shutter
                        decimal? value = ProjectStorageOrNull.CameraSet?.PropertyCameras.ElementAt(i).Cameras.ElementAt(j).ShutterMs.Value;
                        line2.Add($"{value}");

                        //liveCamera
                        liveCameraLine += ProjectStorageOrNull.CameraSet?.PropertyCameras.ElementAt(i).Cameras.ElementAt(j).IsRunning == true ? "1" : "0";

                        //autoShutter
                        autoShutterLine += ProjectStorageOrNull.CameraSet?.PropertyCameras.ElementAt(i).Cameras.ElementAt(j).AutoShutterEnabled == true ? "1" : "0";

                        //json attributes
                        if (j < (cameraCount - 1))
                        {
                            line2.Add(",");
                            autoShutterLine += ",";
                            liveCameraLine += ",";
                        }

                        if (j == (cameraCount - 1))
                        {
                            line2.Add("]");
                        }

                        line3.Add(string.Join("", line2));
                        line2.Clear();
                    }
                    line4.Add(string.Join("", line3));
                    line3.Clear();

                    autoShutterLine += "]";
                    liveCameraLine += "]";

                    //json attributes
                    if (i < (sceneCount - 1))
                    {
                        autoShutterLine += ",";
                        liveCameraLine += ",";
                    }
                }

                info.Add("CAMERA_COUNT:" + string.Join(",", line1));
                info.Add("SHUTTER_SPEED:" + string.Join(",", line4));
                info.Add("AUTOSHUTTER:" + autoShutterLine);
                info.Add("LIVECAMERA:" + liveCameraLine);
            }
            else
            {
                info.Add("CAMERA_COUNT:0");
            }
            return info.ToArray();
        }

        protected override bool OnSubscribeCommand(int? register)
        {
            _registeredFeedbackEnabled = register != null && register.Value == 1;
            return true;
        }

        protected override void OnUnknownCommand(string command)
        {
            LogInfo($"API: Command {command} is not recognized.");
        }

        private void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e)
        {
            if (!IsRunning)
            {
                return;
            }

            if (_apiServiceParameters.GetReferenceDataAsInvalid && e.Index == ProjectStorageOrNull.ReferenceFrameIndexOrNegative)
            {
                return;
            }

            _lastComputedData = ProjectStorageOrNull.GetGraphData(e.Index, ExternalDataBackstopType.None);
            if (_lastKnownData == null)
            {
                _lastKnownData = _lastComputedData;
            }
            else
            {
                _lastKnownData.Update(_lastComputedData);
            }

            if (_automaticFeedbackEnabled)
            {
                var data = GetData(_lastComputedData);
                SendValues(data);
            }

            if (!_automaticFeedbackEnabled && _registeredFeedbackEnabled)
            {
                var data = GetData(_lastComputedData);
                SendValues(data);
            }
        }

        private void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            _testOrRecomputeStopping = false;

            if (!IsRunning)
            {
                return;
            }

            switch (e.TestState)
            {
            case DomainTestState.TestStopping:
            case DomainTestState.RecomputeStopping:
                _testOrRecomputeStopping = true;
                break;

            case DomainTestState.TestStopped:
            case DomainTestState.RecomputeStopped:
                _lastComputedData = null;
                _lastKnownData = null;
                _automaticFeedbackEnabled = false;
                if (_notifyStop)
                {
                    SendMessage("STOPPED");
                    _notifyStop = false;
                }
                break;

            default:
                // Ignore
                break;
            }
        }

        private void OnWorkflowStateChanging(UiTestManager.WorkflowState state)
        {
            if (!IsRunning)
            {
                return;
            }

            switch (state)
            {
            case UiTestManager.WorkflowState.PlayerStarting:
            case UiTestManager.WorkflowState.SaveVideoStarting:
                _playbackRunning = true;
                break;

            case UiTestManager.WorkflowState.PlayerStopped:
            case UiTestManager.WorkflowState.SaveVideoStopped:
                _playbackRunning = false;
                break;

            default:
                // Ignore
                break;
            }
        }

        private bool DisplayReferenceFramesInUi(string command, int? sceneId)
        {
            if (ProjectServicesOrNull.ShownFramesManager.FrameIndexOrNegative != -1)
            {
                if (ProjectServicesOrNull.ShownFramesManager.FrameIndexOrNegative != ProjectStorageOrNull.ReferenceFrameIndexOrNegative)
                {
                    ProjectServicesOrNull.ShownFramesManager.SeekToReference(true);
                }
            }

            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                if (sceneId != null && i != sceneId)
                {
                    continue;
                }

                if (!WaitForFramesIfNeeded(i))
                {
                    LogInfo(FormatCommandIgnored(command, "the reference frame(s) cannot be displayed in a scene, where they are needed."));
                    return false;
                }
            }

            return true;
        }

        private bool WaitForFramesIfNeeded(int sceneId)
        {
            for (int i = 0; i < 50; i++)
            {
                using (var frames = ProjectServicesOrNull.ShownFramesManager.GetShownFrames(sceneId))
                {
                    if (frames.All(item => item != null))
                    {
                        return true;
                    }
                }

                if (!ProjectStorageOrNull.CameraSet.IsRunning)
                {
                    return false;
                }

                Thread.Sleep(SleepIntervalMs);
            }

            return false;
        }

        private bool ProcessAndCheckParsedParametersOfGetCommands(string command, int? parsedSceneOrCameraId, int? parsedCameraId,
                                                      string path, out int actualSceneId, out int actualCameraId)
        {
            // The actual scene Id and camera Id are obtained as follows.
            // When the parsing of these parameters was successful, they are used.
            // Otherwise:
            //  - When the scene Id was only parsed, it is interpreted as camera Id.
            //  - When nothing was parsed, both Ids are set to zero assuming there is exactly one scene storage available (Otherwise error).
            actualSceneId = parsedSceneOrCameraId ?? 0;
            actualCameraId = parsedCameraId ?? 0;
            bool sceneIdExists = parsedSceneOrCameraId != null, cameraIdExists = parsedCameraId != null;
            if (sceneIdExists && !cameraIdExists && ProjectStorageOrNull.SceneStorages.Count == 1)
            {
                actualCameraId = actualSceneId;
                actualSceneId = 0;
                sceneIdExists = false;
                cameraIdExists = true;
            }

            // Check validity of the obtained scene Id and camera Id.
            if (sceneIdExists ? (actualSceneId < 0 || actualSceneId >= ProjectStorageOrNull.SceneStorages.Count) : ProjectStorageOrNull.SceneStorages.Count > 1)
            {
                LogInfo(FormatCommandIgnored(command, "scene ID was not provided or invalid."));
                return false;
            }

            var sceneStorage = ProjectStorageOrNull.SceneStorages[actualSceneId];
            int availableIds = sceneStorage is IStereoStorage
                                   ? sceneStorage.CameraStorages.Count + 1
                                   : sceneStorage.CameraStorages.Count;
            if (cameraIdExists ? (actualCameraId < 0 || actualCameraId >= availableIds) : sceneStorage.CameraStorages.Count > 1)
            {
                LogInfo(FormatCommandIgnored(command, "camera ID was not provided or invalid."));
                return false;
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                LogInfo(FormatCommandIgnored(command, "the path to a file was not provided or invalid."));
                return false;
            }

            return true;
        }

        protected static string FormatCommandIgnored(string command, string reason)
        {
            return "API: Command " + command + " ignored - " + reason;
        }

        protected void LogInfo(string msg)
        {
            if (!_logInfo)
            {
                return;
            }

            Log.Info(msg);
        }

        public override void Dispose()
        {
            _projectHelper.Dispose();
            _remoteAdjustmentHelper.Dispose();
            base.Dispose();
        }
        public string ApiServiceVersion()
        {
            return Assembly.GetAssembly(typeof(ApiCommandIdentifiers)).GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
        }
    }
}
