/*
 * Runs the project management panel: it shows the open project's name and the projects in its
 * directory, and can copy, rename, delete, switch and close projects and report how many frames
 * and batches are stored. The panel's UI is disabled until a project opens. It is also disabled
 * while a test, a recompute, the player or a video save is running, and enabled again when the
 * matching stop arrives. While a project is open the presenter listens to the storage's
 * DataCleared and DataReduced events and refreshes the active project name. Rename and delete run
 * through MessageReporter.RunBlockingWithReporting, and any IOException is reported as a warning
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.ProjectInfo;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels {
    public class ProjectManagementPresenter :
        MasterViewProjectLifetimeAwarePresenter<IProjectManagementPanelView> {
        /// <summary>
        /// Taken from the application services once; only used to build the copy-project dialog.
        /// </summary>
        private readonly IViewFactory _viewFactory;

        protected ProjectManagementPresenter(EvraRenApplicationUiServices appServices,
                                             [NotNull] IProjectManagementPanelView view) : base(appServices, view) {
            _viewFactory = appServices.ViewFactory;
        }

        /// <summary>
        /// Null whenever no project is open, so callers must check before using it.
        /// </summary>
        [CanBeNull]
        public ProjectFilePaths FilePaths => IsProjectOpen ? ProjectStorageOrNull.FilePaths : null;

        /// <summary>
        /// Clearing and reducing data both only refresh the displayed active project name.
        /// </summary>
        private void ProjectStorage_DataCleared(object sender, EventArgs e) {
            UpdateActiveProject();
        }

        private void ProjectStorage_DataReduced(object sender, EventArgs e) {
            UpdateActiveProject();
        }

        public void CopyProject() {
            // The dialog is disposed when the block ends, and a copy happens only on Ok, using the
            // dialog's ModalData.
            using (var dialogView = _viewFactory.CreateWindow<ICopyProjectDialogView>(MasterView.Id)) {
                if (dialogView.ShowModal() == EnhancedDialogResult.Ok) {
                    ProjectManager.CopyProject(dialogView.ModalData);
                }
            }
        }

        protected override void OnWindowOpen() {
            base.OnWindowOpen();
            // The panel starts disabled; OnProjectOpened is what first enables it.
            MasterView.EnableUi(false);
        }

        protected override void OnProjectOpened() {
            // The list and the active name are filled before the UI is enabled, and the storage
            // handlers are attached last.
            UpdateProjectList();
            UpdateActiveProject();
            MasterView.EnableUi(true);

            ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;
            ProjectStorageOrNull.DataReduced += ProjectStorage_DataReduced;
        }

        protected override void OnProjectClosing() {
            // Handlers are detached while ProjectStorageOrNull is still set, before the panel is
            // disabled and emptied.
            ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;
            ProjectStorageOrNull.DataReduced -= ProjectStorage_DataReduced;
            MasterView.EnableUi(false);
            MasterView.ClearProjectList();
        }

        /// <summary>
        /// Starting a test or recomputation locks the panel until the matching stopped state
        /// arrives in OnTestStateChanged.
        /// </summary>
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e) {
            base.OnTestStateChanging(sender, e);
            // Any other test state leaves the panel unchanged.
            switch (e.TestState) {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting: {
                        MasterView.EnableUi(false);
                        UpdateActiveProject();
                        break;
                    }
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e) {
            base.OnTestStateChanged(sender, e);
            switch (e.TestState) {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped: {
                        MasterView.EnableUi(true);
                        UpdateActiveProject();
                        break;
                    }
            }
        }

        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state) {
            base.OnApplicationStateChanging(state);

            // Player and video-save states toggle the UI in start/stop pairs; a completed
            // high-speed download also refreshes the active name, and other states are ignored.
            switch (state) {
                case UiTestManager.WorkflowState.PlayerStarting:
                case UiTestManager.WorkflowState.SaveVideoStarting:
                    MasterView.EnableUi(false);
                    break;
                case UiTestManager.WorkflowState.PlayerStopped:
                case UiTestManager.WorkflowState.SaveVideoStopped:
                    MasterView.EnableUi(true);
                    break;
                case UiTestManager.WorkflowState.HighSpeedDownloadCompleted:
                    MasterView.EnableUi(true);
                    UpdateActiveProject();
                    break;
            }
        }


        /// <summary>
        /// Throws when no project is open; returns true only if the rename and the reference update
        /// finished without an IOException.
        /// </summary>
        public bool RenameActiveProject([NotNull] string newName) {
            if (!IsProjectOpen) {
                throw new InvalidOperationException("Project is not open!");
            }

            // The old data directory name is captured before the rename so other projects can be
            // redirected from it to the new one.
            var oldProjectDataDirName = ProjectStorageOrNull.FilePaths.ProjectDataDirName;
            bool success = false;

            MessageReporter.RunBlockingWithReporting(() => {
                try {
                    ProjectStorageOrNull.FilePaths.RenameProjectIncludingData(newName);

                    IList<string> allProjects = ProjectStorageOrNull.FilePaths.GetAllProjectsInProjectDir();
                    // The renamed project's own file is removed from the list, so only the other
                    // projects in the directory get their references updated.
                    allProjects.Remove(ProjectStorageOrNull.FilePaths.ProjectFilePath);

                    var newProjectDataDirName = ProjectStorageOrNull.FilePaths.ProjectDataDirName;

                    ProjectReferenceUpdaterService.UpdateProjectReferences(allProjects, oldProjectDataDirName, newProjectDataDirName);

                    // The localized text and the invariant-culture version of the same resource
                    // are both handed to the reporter.
                    string successInfoTranslation = PresenterStrings.ResourceManager.GetString("renameProjectSuccessInfo", CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterStrings.renameProjectSuccessInfo, successInfoTranslation);
                    success = true;
                } catch (IOException ex) {
                    string errorTranslation = PresenterStrings.ResourceManager.GetString("renameProjectError", CultureInfo.InvariantCulture);
                    // For example, renaming to "B" from data directory "A" adds " (A to B)" and
                    // then the exception message on a new line.
                    MessageReporter.ReportWarning(
                        PresenterStrings.renameProjectError, errorTranslation + " (" + oldProjectDataDirName + " to " + newName + ")" + Environment.NewLine + ex.Message);
                }
            }, PresenterStrings.renamingProjectInfo);

            return success;
        }

        public void DeleteCurrentProject() {
            if (!IsProjectOpen) {
                throw new InvalidOperationException("Project is not open!");
            }

            MessageReporter.RunBlockingWithReporting(() => {
                try {
                    // The paths are read before deletion; the data folder goes first and the
                    // project file second, so an IOException on the folder leaves the project file
                    // in place.
                    ProjectFilePaths filePaths = ProjectStorageOrNull.FilePaths;

                    string dataDirPath = filePaths.ProjectDataDirPath;
                    string projectFilePath = filePaths.ProjectFilePath;

                    FileManager.DeleteFolderIfExists(dataDirPath);
                    FileManager.DeleteFile(projectFilePath);

                    string successInfoTranslation = PresenterStrings.ResourceManager.GetString("deleteProjectInfo", CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterStrings.deleteProjectInfo, successInfoTranslation);
                } catch (IOException ex) {
                    string errorTranslation = PresenterStrings.ResourceManager.GetString("deleteProjectError", CultureInfo.InvariantCulture);
                    // The localized warning carries only the exception message, while the
                    // invariant text gets the full exception string.
                    MessageReporter.ReportWarning(
                        PresenterStrings.deleteProjectError + " " + ex.Message, errorTranslation + " " + ex);
                }
            }, PresenterStrings.deletingProjectInfo);
        }



        /// <summary>
        /// The UI is disabled here and nothing in this method enables it again; OnProjectOpened
        /// does that once a project is open.
        /// </summary>
        public void ChangeActiveProject([NotNull] string filePath, bool saveCurrent) {
            MasterView.EnableUi(false);

            var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // Even when saveCurrent is true, the DoNotAutoSaveProjects debugging flag skips saving
            // the current test.
            if (saveCurrent && !settings.DebuggingParameters.DoNotAutoSaveProjects) {
                ProjectManager.SaveCurrentTestIfOpen();
            }

            ProjectManager.LoadExistingProject(filePath, false);
        }

        public void CloseCurrentProject() {
            if (!IsProjectOpen) {
                throw new InvalidOperationException("Project is not open!");
            }

            ProjectManager.AbsoluteCloseProjectIfAny();
        }

        /// <summary>
        /// Returns null with no open project; otherwise the batch count is derived from the last
        /// stored frame.
        /// </summary>
        public FrameStorageDataInfo? GetProjectDataInfo() {
            if (!IsProjectOpen) {
                return null;
            }
            var toReturn = new FrameStorageDataInfo {
                FrameCount = ProjectStorageOrNull.FrameStorage.Count
            };

            if (toReturn.FrameCount == 0) {
                toReturn.BatchCount = 0;
            } else {
                var lastMeasuredData = ProjectStorageOrNull.FrameStorage.GetMeasuredData(toReturn.FrameCount - 1);
                // For example, 120 frames whose last frame has BatchId 4 give FrameCount 120 and
                // BatchCount 5; no frames give 0 batches.
                toReturn.BatchCount = lastMeasuredData.BatchId + 1;
            }
            return toReturn;
        }

        /// <summary>
        /// Throws on a closed project, so it may only be called while a project is open.
        /// </summary>
        void UpdateActiveProject() {
            if (!IsProjectOpen) {
                throw new InvalidOperationException("UpdateActiveProject() cannot be called on closed project.");
            }

            MasterView.SetActiveProject(ProjectStorageOrNull.FilePaths.ProjectFileName);
        }

        void UpdateProjectList() {
            if (!IsProjectOpen) {
                throw new InvalidOperationException("UpdateProjectList() cannot be called on closed project.");
            }

            // The view receives the full list of project files in the project directory, copied
            // into a new list.
            var allProjects = ProjectStorageOrNull.FilePaths.GetAllProjectsInProjectDir();
            MasterView.AddProjectNames(allProjects.ToList());
        }
    }

    /// <summary>
    /// The setters are internal, so code in other assemblies can read these counts but not change
    /// them.
    /// </summary>
    public struct FrameStorageDataInfo {
        public int FrameCount { get; internal set; }
        public int BatchCount { get; internal set; }
    }
}
