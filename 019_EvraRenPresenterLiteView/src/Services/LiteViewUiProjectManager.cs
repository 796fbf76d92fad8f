/*
 * Loads projects into the LiteView window set and rejects projects it can't show.
 * LoadExistingProject works through the UI thread: it closes any open project, then runs the load
 * as a blocking operation with reporting. The load releases the main window's presenters, opens
 * the file, checks that it suits LiteView and re-creates the main window with an id built from the
 * scene storage type. On failure it closes the project, restores the default main window and
 * reports the error. On success it unlocks and clears a locked project, hides mono coordinate
 * systems, starts all cameras and seeks the shown frames to the reference.
 */
using System;
using System.Linq;
using EvraRen.Utilities;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using LiteView = EvraRen.Presenter.LiteView;
using Field = EvraRen.Domain.Repository.Scenes.MonoSceneStorage;
using SplitField = EvraRen.Domain.Repository.Scenes.StitchedMonoSceneStorage;
using Dimension = EvraRen.Domain.Repository.Scenes.StereoSceneStorage;
using SplitDimension = EvraRen.Domain.Repository.Scenes.StitchedStereoSceneStorage;
using EvraRen.Presenter.LiteView.Windows.Views;
using EvraRen.Domain.DataTypes;
using EvraRen.Presenter.LiteView.Properties;

namespace EvraRen.Presenter.LiteView.Services
{
    /// <summary>
    /// Class managing project registration of presenters.
    /// </summary>
    public sealed class LiteViewUiProjectManager : LiveUiProjectManagerBase
    {
        internal LiteViewUiProjectManager(IMessageReporter msgReporter, IViewFactory viewFactory, IReadOnlyDomainProjectManager domainProjectManager, UiStateManager uiStateManager, ProjectUiServices.Factory projectServicesFactory)
            : base(msgReporter, viewFactory, domainProjectManager, uiStateManager, projectServicesFactory)
        {
        }

        /// <summary>
        /// Close any open project without checking for unsaved project changes. Blocks until the project is closed.
        /// </summary>
        public override void AbsoluteCloseProjectIfAny()
        {
            // Goes straight to the read-only manager, with no check for unsaved changes.
            ReadOnlyProjectManager.CloseProjectIfAny();
        }

        /// <summary>
        /// Loads an existing project from project file. 
        /// Shows error and maintains current project if the supplied project is not valid for LiteView.
        /// </summary>
        /// <param name="projectPath">Path to project file.</param>
        /// <param name="handledRemotely">If true, no warning/error message is displayed by the UI.</param>
        public override bool LoadExistingProject(string projectPath, bool handledRemotely = false)
        {
            // Captured by the lambdas below; it becomes false only in the catch block.
            bool success = true;

            ViewFactory.RunOnUiThread(() =>
            {
                // Let's be safe 
                ReadOnlyProjectManager.CloseProjectIfAny();

                // The load runs inside a blocking operation labelled projectLoadingInfo. Whether
                // it succeeded is decided inside that operation.
                MessageReporter.RunBlockingWithReporting(
                    () =>
                    {
                        try
                        {
                            LoadProjectAndReinitializePresenters(() => ReadOnlyProjectManager.OpenProject(projectPath));
                            // The invariant-culture text serves as extra detail. A null lookup
                            // becomes an empty string, because string.Format throws on a null
                            // format.
                            string extraMsg = Presenter.Base.Properties.PresenterBaseStrings.ResourceManager.GetString("projectLoadedInfo", System.Globalization.CultureInfo.InvariantCulture) ??
                                              string.Empty;
                            MessageReporter.ReportInfoSilent(string.Format(Presenter.Base.Properties.PresenterBaseStrings.projectLoadedInfo, projectPath), 
                                                             string.Format(extraMsg, projectPath));
                        }
                        catch (Exception ex)
                        {
                            // Any exception from opening, validation or window creation ends up
                            // here. Closing the project leaves nothing half-loaded.
                            AbsoluteCloseProjectIfAny();

                            // ReleaseAllPresenters already released the main window, so a default
                            // one is created again here.
                            SetPresentersToDefault();
                            // When handledRemotely is true, the UI shows no message.
                            ReportNonFatalProjectLoadError(projectPath, ex, Resources.projectFileInvalidStr, handledRemotely);
                            success = false;
                        }
                        return;
                    }, Presenter.Base.Properties.PresenterBaseStrings.projectLoadingInfo);
                    
                // Post-load setup runs outside the blocking operation and only after a successful
                // load.
                if (success)
                {
                    InitializeLoadedProject();
                    if (ShownFramesManager == null)
                    {
                        throw new NullReferenceException("ShownFramesManager cannot be null");
                    }

                    ShownFramesManager.SeekToReference(handledRemotely);
                }
            });

            return success;
        }

        /** Must be called in the UI thread. */
        private void LoadProjectAndReinitializePresenters(Action loadAction)
        {
            
            // The current main window is released before the new project opens. Windows are
            // initialized again only after validation passes.
            ReleaseAllPresenters();
            
            loadAction.Invoke();

            // A project that fails the check throws here, and LoadExistingProject's catch then
            // closes it.
            if (!IsValidLiteViewProject())
            {
                throw new NotSupportedException("The loaded project is not supported for LiteView.");
            }

            if (ProjectStorage == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            var sceneStorages = ProjectStorage.SceneStorages;

            //========== Create the main presenter ==========
            int targetCameraCount = sceneStorages[0].CameraStorages.Count;
            // The window id depends on the scene storage type. Example: a MonoSceneStorage gives
            // camera index 0 and 1 camera. A StitchedMonoSceneStorage with 3 cameras gives index
            // -1 and 3. A stereo storage gives 2. Any other type throws.
            WindowId windowId = sceneStorages[0] switch
            {
                Field => new WindowId(typeof(IApplicationMainWindowView), camStorageIndex: 0, cameraCount: 1, false,
                                      ProjectStorage.ProjectType, SceneGroupConfigType.Field, 0),
                SplitField => new WindowId(typeof(IApplicationMainWindowView), camStorageIndex: -1, cameraCount: targetCameraCount, false,
                                           ProjectStorage.ProjectType, SceneGroupConfigType.StitchedField, 0),
                Dimension => new WindowId(typeof(IApplicationMainWindowView), camStorageIndex: 0, cameraCount: 2, false,
                                          ProjectStorage.ProjectType, SceneGroupConfigType.Stereo, 0),
                SplitDimension => new WindowId(typeof(IApplicationMainWindowView), camStorageIndex: 0, cameraCount: targetCameraCount, false,
                                               ProjectStorage.ProjectType, SceneGroupConfigType.StitchedStereo, 0),
                _ => throw new NotSupportedException("The type of scene storage is not supported!")
            };
            // The main window gets the new id first and is then initialized with it.
            ViewFactory.ChangeWindowId<IApplicationMainWindowView>(windowId);
            ViewFactory.InitializeWindows(windowId);
        }
        
        /** Must be called in the UI thread. */
        private void ReleaseAllPresenters()
        {
            // Exactly one main window is expected; zero or several throw.
            WindowId[] mainWindowId = ViewFactory.GetWindowsOfType<IApplicationMainWindowView>()
                                                 .Select(win => win.Id)
                                                 .ToArray();
            
            if (mainWindowId.Length != 1)
            {
                throw new NotSupportedException("Only one Main window is supported.");
            }

            ViewFactory.ReleaseWindows(mainWindowId);
        }

        private void SetPresentersToDefault()
        {
            var defaultWindowId = WindowId.CreateDefaultByType<IApplicationMainWindowView>();
            
            ViewFactory.ChangeWindowId<IApplicationMainWindowView>(defaultWindowId);
            ViewFactory.InitializeWindows(defaultWindowId);
        }
        
        private bool IsValidLiteViewProject()
        {
            if (ProjectStorage == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            // A project is accepted only if it is a measurement project with exactly one scene
            // storage and a camera set with at least one property camera. Its first property
            // camera must also have no infra camera; the other property cameras aren't checked.
            return ProjectStorage.ProjectType == ProjectType.Measurement
                && ProjectStorage.SceneStorages.Count == 1
                && ProjectStorage.CameraSet != null
                && ProjectStorage.CameraSet.PropertyCameras.Any()
                && ProjectStorage.CameraSet.PropertyCameras[0].InfraCamera == null;
        }

        private void InitializeLoadedProject()
        {
            if (ProjectStorage == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            if (TestManager == null)
            {
                throw new NullReferenceException("TestManager cannot be null");
            }

            // A locked project is unlocked and all of its data is cleared before use.
            if (ProjectStorage.ProjectLocked)
            {
                ProjectStorage.UnlockProjectAndClearAllData();
            }

            // Only scene storages that implement IMonoStorage get their coordinate systems hidden;
            // other storages are left as they are.
            ProjectStorage.SceneStorages
                          .OfType<IMonoStorage>()
                          .SelectMany(storage => storage.CoordinateSystemPlanes)
                          .ForEach(coordSystemPlane => coordSystemPlane.CoordinateSystems
                                                                       .ForEach(coordSys => coordSys.Shown=false));
            // Cameras start only after the storage has been prepared.
            TestManager.StartAllCameras();
        }
    }
}
