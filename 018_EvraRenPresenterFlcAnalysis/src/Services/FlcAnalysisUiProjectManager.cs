using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.Computation.Geometry;
using EvraRen.Domain.FlcAnalysis.ProjectAggregation;
using EvraRen.Domain.FlcAnalysis.Regression;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;

namespace EvraRen.Presenter.FlcAnalysis.Services
{
    /// <summary>
    /// Opens the projects of the analysed folder for the FLC presenters: the analysis reads every project of the
    /// folder into one aggregator, the selected project stays open with its FLC storage (flc.xml in the project data
    /// folder), and each edit of the storage is saved and committed to the aggregator.
    /// </summary>
    public sealed class FlcAnalysisUiProjectManager : UiProjectLifetimeManagerBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly DomainProjectManager _domainProjectManager;
        private string _directoryPath;

        public FlcAnalysisUiProjectManager(IMessageReporter messageReporter, DomainProjectManager domainProjectManager,
            UiStateManager uiStateManager, ProjectUiServices.Factory projectServicesFactory)
            : base(messageReporter, uiStateManager, projectServicesFactory)
        {
            _domainProjectManager = domainProjectManager ?? throw new ArgumentNullException(nameof(domainProjectManager));
        }

        public event EventHandler DirectoryOpened;
        public event EventHandler FlcStorageOpened;
        public event EventHandler FlcStorageClosing;
        public event EventHandler GeometryCommitted;
        public event EventHandler PathsCommitted;

        /// <summary>
        /// Null until a folder has been analysed.
        /// </summary>
        public ProjectFlcDataAggregator ProjectAggregator { get; private set; }

        /// <summary>
        /// The FLC storage of the open project; null while none is open.
        /// </summary>
        public FlcStorage FlcStorage { get; private set; }

        private ProjectStorage ProjectStorage => ProjectUiServices?.ProjectStorage;

        /// <summary>
        /// Reads the FLC data of every project file in the folder; a folder without projects and each project that
        /// cannot be analysed are reported.
        /// </summary>
        public void AnalyseProjectData(string directoryPath)
        {
            AbsoluteCloseProjectIfAny();

            string[] projectPaths = FileManager.GetFilesInDirectoryByExtension(directoryPath, ProjectFilePaths.ProjectFileExtension);
            var aggregator = new ProjectFlcDataAggregator();
            MessageReporter.RunBlockingWithReporting(() =>
            {
                foreach (string projectPath in projectPaths.OrderBy(path => path))
                {
                    try
                    {
                        _domainProjectManager.OpenProject(projectPath);
                        CommitToAggregator(aggregator, LoadFlcStorage());
                    }
                    catch (Exception ex)
                    {
                        ReportNonFatalProjectLoadError(projectPath, ex, Resources.invalidProject, false);
                    }
                    finally
                    {
                        _domainProjectManager.CloseProjectIfAny();
                    }
                }
            }, PresenterBaseStrings.projectLoadingInfo);

            if (projectPaths.Length == 0)
            {
                MessageReporter.ReportWarning(Resources.directoryMustBeOpenForAnalysis, directoryPath);
            }

            _directoryPath = directoryPath;
            ProjectAggregator = aggregator;
            DirectoryOpened?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the project of the analysed folder with the given name; false when it cannot be opened.
        /// </summary>
        public bool ChangeSelectedProject(string projectName)
        {
            if (ProjectAggregator == null)
                throw new InvalidOperationException(Resources.directoryMustBeOpenForAnalysis);

            return LoadExistingProject(Path.Combine(_directoryPath, projectName + "." + ProjectFilePaths.ProjectFileExtension));
        }

        public override bool LoadExistingProject(string path, bool reportSilent = false)
        {
            AbsoluteCloseProjectIfAny();
            try
            {
                _domainProjectManager.OpenProject(path);
                if (ProjectStorage.TimeSliceMark == null)
                    throw new NotSupportedException(Resources.invalidProject);
                FlcStorage = LoadFlcStorage();
            }
            catch (Exception ex)
            {
                _domainProjectManager.CloseProjectIfAny();
                ReportNonFatalProjectLoadError(path, ex, Resources.invalidProject, reportSilent);
                return false;
            }

            FlcStorage.GeometryChanged += FlcStorage_GeometryChanged;
            FlcStorage.CrackLineChanged += FlcStorage_PathsDefinitionChanged;
            FlcStorage.SectionParameters.ParameterChanged += FlcStorage_PathsDefinitionChanged;
            FlcStorageOpened?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public override void AbsoluteCloseProjectIfAny()
        {
            if (FlcStorage != null)
            {
                FlcStorageClosing?.Invoke(this, EventArgs.Empty);
                FlcStorage.GeometryChanged -= FlcStorage_GeometryChanged;
                FlcStorage.CrackLineChanged -= FlcStorage_PathsDefinitionChanged;
                FlcStorage.SectionParameters.ParameterChanged -= FlcStorage_PathsDefinitionChanged;
                FlcStorage = null;
            }

            _domainProjectManager.CloseProjectIfAny();
        }

        /// <summary>
        /// A project without a stored FLC storage gets an empty one.
        /// </summary>
        private FlcStorage LoadFlcStorage()
        {
            string path = ProjectStorage.FilePaths.FlcXmlFilePath;
            return File.Exists(path) ? ObjectSerializer<FlcStorage>.DeserializeFromFile(path) : new FlcStorage();
        }

        /// <summary>
        /// A project without sections is listed with its geometry and no strains, so that it can be selected and edited.
        /// </summary>
        private void CommitToAggregator(ProjectFlcDataAggregator aggregator, FlcStorage flcStorage)
        {
            string projectName = ProjectStorage.FilePaths.ProjectFileName;
            if (flcStorage.SelectedPaths == null || flcStorage.SelectedPaths.Count == 0)
            {
                aggregator.ClearProjectDataIfAny(projectName);
                aggregator.AddNotComputedFlcData(projectName, flcStorage.GeometryMm);
                return;
            }

            FlcResult result = aggregator.AddOrUpdateProjectStorage(ProjectStorage, flcStorage);
            if (result.Result != FlcAnalysisResult.Ok)
                Log.Warn($"FLC data of project {projectName}, section {result.NameOfFaultingCrossSection}: {result.Result}");
        }

        /// <summary>
        /// Saves the FLC storage beside the project and commits it to the aggregator.
        /// </summary>
        private void SaveAndCommitFlcStorage()
        {
            Directory.CreateDirectory(ProjectStorage.FilePaths.ProjectDataDirPath);
            ObjectSerializer<FlcStorage>.Serialize(ProjectStorage.FilePaths.FlcXmlFilePath, FlcStorage);
            CommitToAggregator(ProjectAggregator, FlcStorage);
        }

        /// <summary>
        /// The sections run across the crack line of the scene with the grid area, at the time slice mark; a scene
        /// without a stereo calibration cannot measure their spacing in millimetres and keeps its sections.
        /// </summary>
        private void GenerateSections()
        {
            int markedIndex = ProjectStorage.TimeSliceMark.Value;
            ISceneStorage sceneStorage = ProjectStorage.SceneStorages.FirstOrDefault(item => item.ReferenceComputedData.GetGridArea() != null);
            var calibration = (sceneStorage as IStereoStorage)?.CameraCalibration;
            var gridData = sceneStorage?.ComputedData[markedIndex]?.GetGridArea();
            if (calibration == null || gridData == null)
                return;

            ReferenceGridArea referenceArea = sceneStorage.CameraStorages[0].ReferenceData.GetGridArea();
            var generator = new ComplexSectionGenerator(
                sceneStorage.CameraStorages.Select(item => item.ComputedImageData[markedIndex].GetGridArea().GridPoints).ToArray(),
                referenceArea.Triangles, gridData.GetValues(GraphDataValueType.StrainE1), calibration,
                referenceArea.IncludedPolygons[0].GridDensity);
            FlcStorage.SelectedPaths = generator.GenerateSections(FlcStorage.CrackLine, FlcStorage.SectionParameters.Count,
                FlcStorage.SectionParameters.SpacingMm);
        }

        private void FlcStorage_GeometryChanged(object sender, EventArgs e)
        {
            SaveAndCommitFlcStorage();
            GeometryCommitted?.Invoke(this, EventArgs.Empty);
        }

        private void FlcStorage_PathsDefinitionChanged(object sender, EventArgs e)
        {
            GenerateSections();
            SaveAndCommitFlcStorage();
            PathsCommitted?.Invoke(this, EventArgs.Empty);
        }

        protected override void DisposeManagedResources()
        {
            AbsoluteCloseProjectIfAny();
            base.DisposeManagedResources();
        }
    }
}
