/*
 * Runs project lifecycle operations for the UI: closing, saving, loading, creating, copying,
 * importing and exporting projects through a DomainProjectManager, while keeping the scene windows
 * in step with whatever project is loaded. Most operations run inside
 * MessageReporter.RunBlockingWithReporting, catch their own exceptions and report both a localized
 * string and its invariant-culture variant. Loading and copying first release the open scene
 * windows and run the domain action. If the new project's computed window layout matches those
 * windows exactly, they are reinitialized; otherwise they are closed and rebuilt. Each scene's
 * layout comes from its storage type and per-camera thermal flags, and long operations forward
 * LongOperationProgressed events only while they run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.ProjectInfo;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Utilities;
using Res = EvraRen.Presenter.Base.Properties.PresenterBaseStrings;

namespace EvraRen.Presenter.Services
{
    using EvraRen.Presenter.Base.Services;

    /// <summary>
    /// The root class of our application logic.
    /// </summary>
	public sealed class EvraRenUiProjectManager : LiveUiProjectManagerBase
	{
		/// <summary>
		/// Holds the same instance that is passed to the base constructor, so this class can call
		/// domain operations such as OpenProject and CopyProject directly.
		/// </summary>
		private readonly DomainProjectManager _domainProjectManager;

		public EvraRenUiProjectManager(
			IMessageReporter msgReporter,
			IViewFactory viewFactory,
			DomainProjectManager domainProjectManager,
			UiStateManager uiStateManager,
            ProjectUiServices.Factory projectServicesFactory
            ) : base(msgReporter, viewFactory, domainProjectManager, uiStateManager, projectServicesFactory)
		{
			_domainProjectManager = domainProjectManager;
		}

		/// <summary>
		/// Closes all dockable and main scene windows on the UI thread, then closes the domain
		/// project. Used after a failed load and before creating a new project.
		/// </summary>
		public override void AbsoluteCloseProjectIfAny()
		{
			CloseAllSceneWindows();
            _domainProjectManager.CloseProjectIfAny();
		}

		/// <summary>
		/// Asks the user whether he wants to save the current project, if yes, saves it.
		/// </summary>
		public void AskSaveProjectQuestion()
		{
			var sysSetts = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<SystemSettings>();
			// Returns without asking when no project storage exists or when the debugging setting
			// disables the save prompt.
			if (ProjectStorage == null || sysSetts.DebuggingParameters.DoNotAutoSaveProjects)
			{
				return;
			}

			var result = MessageReporter.AskYesNoQuestion(Res.saveProjectQuestion);
			// Any answer other than Yes skips saving.
			if (result.Result == EnhancedDialogResult.Yes)
			{
				SaveCurrentTestIfOpen();
			}
		}

        /// <summary>
        /// Saves current project, if any is opened.
        /// </summary>
	    public void SaveCurrentTestIfOpen()
		{
		    // Check license
		    if (RegistrationManager.Instance.CurrentLicense.LicenseDesignation == LicenseDesignation.Solid || !RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.ExportData))
		    {
		        // Saving is skipped without any message for the Solid license designation, or when
		        // the current mapper does not grant the ExportData feature.
		        return;
		    }

            // The null-conditional covers both a missing ProjectUiServices and a missing storage.
            if (ProjectUiServices?.ProjectStorage == null)
			{
				return;
			}

			MessageReporter.RunBlockingWithReporting(
				() =>
					{
						try
						{
							// SaveProjectIfAny returns the save directory, which is formatted into
							// both the localized message and the invariant-culture message.
							var saveDirPath = _domainProjectManager.SaveProjectIfAny();

							// The invariant lookup falls back to an empty string because
							// string.Format throws on a null format string.
							var infoString = Res.ResourceManager.GetString("projectSavedInfo", CultureInfo.InvariantCulture) ?? string.Empty;
							MessageReporter.ReportInfoSilent(
								string.Format(Res.projectSavedInfo, saveDirPath),
								string.Format(infoString, saveDirPath));
						}
						catch (Exception ex)
						{
							// Save exceptions are reported with the exception attached and not
							// rethrown, so the caller gets no indication of failure.
							var errorTitle = Res.ResourceManager.GetString("failedToSaveProjectError", CultureInfo.InvariantCulture);
							MessageReporter.ReportError(
								Res.failedToSaveProjectError,
								errorTitle,
								ex);
						}
					},
				Res.projectSavingInfo);
		}

		/// <summary>
		/// Loads an existing project from the specified path.
		/// </summary>
		public override bool LoadExistingProject(string projectPath, bool handledRemotely = false)
		{
			// Written inside the UI-thread delegate and returned after RunOnUiThread.
			bool success = true;
			ViewFactory.RunOnUiThread(
				() =>
				{
					// Close the project if any and release all windows for the case another project is loaded.
					_domainProjectManager.CloseProjectIfAny();

					// The helper releases the open scene windows and runs the load. It returns
					// false, without reopening anything, when the load reports failure.
					success = ReopenCameraWindowsWithAction(
						() =>
						{
							bool loadSuccess = true;
							MessageReporter.RunBlockingWithReporting(
								() =>
								{
									try
									{
										_domainProjectManager.OpenProject(projectPath);

										// A null storage after OpenProject is thrown here and
										// caught by the generic handler below, so it is reported
										// as an invalid project file.
										if (ProjectStorage == null)
										{
											throw new NullReferenceException("ProjectStorage cannot be null.");
										}

										// Remote requests skip the older-version prompt.
										// ShowYesNoDialogIfNecessary is tied to the
										// DoNotShowProjectFromOlderVersionDialog debugging flag,
										// and a false result aborts the load.
										if (!handledRemotely && ProjectStorage.CheckProjectFromOlderVersion())
										{
											var systemSettings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<SystemSettings>();
											if (!MessageReporter.ShowYesNoDialogIfNecessary(
												PresenterStrings.projectVersionWarning,
												systemSettings.DebuggingParameters,
												x => x.DoNotShowProjectFromOlderVersionDialog))
											{
												// Abort.
												loadSuccess = false;
												// Leaving the lambda with loadSuccess false skips
												// window reopening, and the project is closed
												// further down.
												return;
											}
										}

										// Same empty-string fallback as in saving, so the format
										// call cannot receive a null format.
										string infoString = Res.ResourceManager.GetString("projectLoadedInfo", CultureInfo.InvariantCulture) ?? string.Empty;
										MessageReporter.ReportInfoSilent(
											string.Format(Res.projectLoadedInfo, projectPath),
											string.Format(infoString, projectPath));
									}
									catch (MultiCameraException ex)
									{
										// A missing camera gets its own message, and every other
										// exception is reported as an invalid project file. Both
										// cases mark the load as failed instead of propagating the
										// exception.
										ReportNonFatalProjectLoadError(projectPath, ex, PresenterStrings.onlineProjectCameraNotFoundStr, handledRemotely);
										loadSuccess = false;
									}
									catch (Exception ex)
									{
										ReportNonFatalProjectLoadError(projectPath, ex, PresenterStrings.projectFileInvalidStr, handledRemotely);
										loadSuccess = false;
									}
								},
								Res.projectLoadingInfo);

							return loadSuccess;
						});

					// On success the shown frames jump to the reference. On failure the released
					// windows and any partly opened project are closed.
					if (success)
					{
						if (ShownFramesManager == null)
						{
							throw new NullReferenceException("ShownFramesManager cannot be null");
						}

						ShownFramesManager.SeekToReference(false);
					}
					else
					{
						// Close the project if any and release all windows for the case another project is loaded.
						AbsoluteCloseProjectIfAny();
					}
				});

			return success;
		}

		/// <summary>
		/// Creates a new project with specified settings.
		/// </summary>
		public void CreateNewProject(string projectFilePath, PresentationSettings presentationSettings, ComputationSettings computationSettings, SceneSetup selectedCameras, ProjectType projectType)
		{
			// A setup without group configs is rejected with a warning before anything is closed,
			// so the current project stays open.
			if (selectedCameras.GroupConfigs.Length == 0)
			{
				var infoString = Res.ResourceManager.GetString("createNewProjectWarning", CultureInfo.InvariantCulture);
				MessageReporter.ReportWarning(
					Res.createNewProjectWarning,
					infoString);
				return;
			}

			// Close the project if any and release all windows for the case another project is loaded.
			AbsoluteCloseProjectIfAny();

			// Cleared by the catch block; scene views are opened only after a successful creation.
			bool success = true;

			MessageReporter.RunBlockingWithReporting(
				() =>
				{
					try
					{
						_domainProjectManager.CreateNewProject(
							projectFilePath,
							presentationSettings,
							computationSettings,
							selectedCameras,
							projectType);
						// Here the path is appended after a space instead of being formatted in. A
						// null invariant lookup concatenates as empty text.
						var infoString = Res.ResourceManager.GetString("newProjectCreatedInfo", CultureInfo.InvariantCulture);
						MessageReporter.ReportInfoSilent(
							Res.newProjectCreatedInfo + " " + projectFilePath,
							infoString + " " + projectFilePath);
					}
					catch (Exception ex)
					{
						var errorTitle = Res.ResourceManager.GetString("failedToCreateProjectError", CultureInfo.InvariantCulture);
						MessageReporter.ReportError(
							Res.failedToCreateProjectError + " " + projectFilePath,
							errorTitle + " " + projectFilePath,
							ex);
						// Keeps OpenSceneViews from running, because it throws when no project
						// storage exists.
						success = false;
					}
				},
				Res.newProjectCreatingInfo);

			if (success)
			{
				// Builds the windows from the newly created ProjectStorage.
				OpenSceneViews();
			}
		}

		/// <summary>
		/// Creates a copy of current project to the directory specified.
		/// </summary>
		public void CopyProject(ICopyProjectInfo projectInfo)
		{
			ViewFactory.RunOnUiThread(
				() =>
				{
					// Progress events reach the reporter only while the copy runs and are detached
					// after the reopen helper returns.
					_domainProjectManager.LongOperationProgressed += UpdatePercentageProgress;

					var success = ReopenCameraWindowsWithAction(
						() =>
						{
							bool copySuccess = true;
							MessageReporter.RunBlockingWithReporting(
								() =>
								{
									try
									{
										// Errors are caught here, so the reopen helper sees
										// copySuccess as false and leaves the windows released.
										_domainProjectManager.CopyProject(projectInfo);
										var infoString = Res.ResourceManager.GetString("projectCopiedInfo", CultureInfo.InvariantCulture);
										MessageReporter.ReportInfoSilent(
											Res.projectCopiedInfo + " " + projectInfo.ProjectFilePath,
											infoString + " " + projectInfo.ProjectFilePath);
									}
									catch (Exception ex)
									{
										var errorTitle = Res.ResourceManager.GetString("failedToCopyProjectError", CultureInfo.InvariantCulture);
										MessageReporter.ReportError(
											Res.failedToCopyProjectError + " " + projectInfo.ProjectFilePath,
											errorTitle + " " + projectInfo.ProjectFilePath,
											ex);
										copySuccess = false;
									}
								},
								Res.projectCopyingInfo);

							return copySuccess;
						});

					_domainProjectManager.LongOperationProgressed -= UpdatePercentageProgress;

					// Unlike LoadExistingProject, a failed copy does not close the current
					// project.
					if (success)
					{
						if (ShownFramesManager == null)
						{
							throw new NullReferenceException("ShownFramesManager cannot be null");
						}

						ShownFramesManager.SeekToReference(false);
					}
				});
		}

        /// <summary>
        /// Builds a calibration from a file whose extension is in the supported list. It returns
        /// null when the extension is unsupported or creation throws, after reporting a warning
        /// that uses the silent variant for remote requests. A file in the project data directory
        /// keeps its numeric name suffix as the calibration id, but only if that id regenerates
        /// exactly the same project path.
        /// </summary>
        public CameraCalibration LoadCameraCalibration(string calibrationFilePath, Domain.Calibrations.CalibrationType calibrationType, int sceneId, int? cameraId, bool handledRemotely = false)
        {
            if (ProjectStorage == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            CameraCalibration calibration = null;
			try
            {
				// Path.GetExtension includes the leading dot, matching the WithDot list. The
				// comparison with that list is case-sensitive, and an empty path yields an empty
				// extension that goes to the warning branch.
				var filePathExtWithDot = Path.GetExtension(calibrationFilePath);
                var appFilePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
                var projectFilePaths = ProjectStorage.FilePaths;
                if (appFilePaths.SupportedCameraCalibrationExtensionsWithDot.Any(extWithDot => extWithDot == filePathExtWithDot))
				{
                    int? xmlId = null;

                    // Check if the opened xml loads from the project.
                    if (string.Equals(Path.GetDirectoryName(calibrationFilePath), projectFilePaths.ProjectDataDirPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // Example: a name ending in _3 gives a last split of "3", which parses as
                        // candidate id 3. A non-numeric last part leaves xmlId null.
                        var splitsOfName = Path.GetFileNameWithoutExtension(calibrationFilePath)?.Split('_');
                        if (splitsOfName != null && int.TryParse(splitsOfName.Last(), out var xmlIdCandidate))
                        {
                            // The filename format and directory follows the format of project (but id can differ).
                            // Check the path - only if it is identical, we link following ids.
                            var candidatePath = cameraId.HasValue 
                                ? projectFilePaths.GetCameraCalibrationXmlFilePath(sceneId, cameraId.Value, xmlIdCandidate) 
                                : projectFilePaths.GetCameraCalibrationXmlFilePath(sceneId, xmlIdCandidate);
                            // The candidate is accepted only if rebuilding the project path with
                            // that id gives the same path, ignoring case. Otherwise the
                            // calibration is created without an id.
                            if (string.Equals(calibrationFilePath, candidatePath, StringComparison.OrdinalIgnoreCase))
                            {
                                xmlId = xmlIdCandidate;
                            }
                        }
                    }

                    calibration = CreateCalibration(calibrationFilePath, calibrationType, xmlId, sceneId);

                    var infoString = Presenter.Properties.PresenterStrings.ResourceManager.GetString("cameraCalibrationLoaded", CultureInfo.InvariantCulture);
					MessageReporter.ReportInfoSilent(
						PresenterStrings.cameraCalibrationLoaded + " " + calibrationFilePath,
                        infoString + " " + calibrationFilePath);
				}
				else
				{
					// Possibly (probably) the path is Empty.
					var caption = PresenterStrings.cannotLoadCameraCalibration;
					var text = Presenter.Properties.PresenterStrings.ResourceManager.GetString("cannotLoadCameraCalibration", CultureInfo.InvariantCulture);

					// Remote requests use the silent reporting variant.
					if (!handledRemotely)
					{
						MessageReporter.ReportWarning(caption, text);
					}
					else
					{
						MessageReporter.ReportWarningSilent(caption, text);
					}
				}
            }
            catch (Exception)
            {
                // Any exception from path handling or construction is reported here as a warning
                // with the path formatted in. The calibration stays null.
                var caption = string.Format(PresenterStrings.failedToLoadCameraCalibrationError, calibrationFilePath);
                var text = string.Format(Presenter.Properties.PresenterStrings.ResourceManager.GetString("failedToLoadCameraCalibrationError", CultureInfo.InvariantCulture), calibrationFilePath);

                if (!handledRemotely)
                {
                    MessageReporter.ReportWarning(caption, text);
                }
                else
                {
                    MessageReporter.ReportWarningSilent(caption, text);
                }
			}

            return calibration;
        }

        /// <summary>
        /// Maps the calibration type to a concrete calibration, passing the matched xml id when
        /// there is one. The stitched stereo kind also needs the scene's camera count, which is
        /// read from project storage by sceneId. Any other type value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private CameraCalibration CreateCalibration(string calibrationFilePath, CalibrationType calibrationType, int? xmlId, int sceneId)
        {
            if (ProjectStorage == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }
            switch (calibrationType)
            {
                case Domain.Calibrations.CalibrationType.Mono:
                    {
                        return xmlId.HasValue 
                            ? new MonoCameraCalibration(xmlId.Value, calibrationFilePath)
                            : new MonoCameraCalibration(calibrationFilePath);
                    }
                case Domain.Calibrations.CalibrationType.Stereo:
                    {
                        return xmlId.HasValue
                            ? new StereoCameraCalibration(xmlId.Value, calibrationFilePath)
                            : new StereoCameraCalibration(calibrationFilePath);
                    }
                case Domain.Calibrations.CalibrationType.StereoStitched:
                    {
                        // Number of cameras in the captured scene.
                        var cameraCount = ProjectStorage.SceneStorages[sceneId].CameraStorages.Count;
                        return xmlId.HasValue
                            ? new StereoStitchedCameraCalibration(xmlId.Value, calibrationFilePath, cameraCount)
                            : new StereoStitchedCameraCalibration(calibrationFilePath, cameraCount);
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(calibrationType), calibrationType, null);
            }
        }

        /// <summary>
        /// Creates a copy of current project data to the directory specified.
        /// </summary>
        /// <param name="exportedProjectPath">Export directory path.</param>
        /// <param name="copyImages">Whether images should be copied to the export directory.</param>
        /// <param name="conversionExtension">Required image format.</param>
        public void ExportProjectData(string exportedProjectPath, bool copyImages, string conversionExtension)
        {
            // The reopen helper's result is not used here; a failed export is only reported
            // through its error message.
            _domainProjectManager.LongOperationProgressed += UpdatePercentageProgress;

            ReopenCameraWindowsWithAction(
                () =>
                {
                    bool success = true;
                    MessageReporter.RunBlockingWithReporting(
                        () =>
                        {
                            try
                            {
                                _domainProjectManager.CopyProjectInExamplesFormat(exportedProjectPath, copyImages,
                                    conversionExtension);
                                var infoString = Res.ResourceManager.GetString("dataExportedInfo", CultureInfo.InvariantCulture);
                                // Success is reported with ReportInfo rather than the silent
                                // variant used by the other operations.
                                MessageReporter.ReportInfo(
                                    Res.dataExportedInfo,
                                    infoString);
                            }
                            catch (Exception ex)
                            {
                                var errorTitle = Res.ResourceManager.GetString("failedToExportError", CultureInfo.InvariantCulture);
                                MessageReporter.ReportError(
                                    Res.failedToExportError,
                                    errorTitle,
                                    ex);
                                success = false;
                            }
                        });

                    return success;
                });

            _domainProjectManager.LongOperationProgressed -= UpdatePercentageProgress;
        }

		/// <summary>
		/// Creates a new project with imported data.
		/// </summary>
		/// <param name="copyImageFiles">If true, image files are copied into the project.</param>
        /// <param name="importSensorDataIfAvailable">If true, sensor data are imported in the project.</param>
        public void ImportFilesOrVideo(string projectFilePath, PresentationSettings presentationSettings, ComputationSettings computationSettings, SceneSetup selectedCameras, ITimestampProvider timestampSource, bool copyImageFiles, bool importSensorDataIfAvailable, bool handledRemotely = false)
		{
			bool success = true;

			// Windows are closed outright rather than released for reuse; on success
			// OpenSceneViews rebuilds them below.
			CloseAllSceneWindows();

			_domainProjectManager.LongOperationProgressed += UpdatePercentageProgress;

			MessageReporter.RunBlockingWithReporting(
				() =>
				{
					try
					{
						// Closing runs inside the blocking operation, so an exception while
						// closing is reported like an import failure.
						_domainProjectManager.CloseProjectIfAny();

						_domainProjectManager.CreateImportedProject(
							projectFilePath,
							presentationSettings,
							computationSettings,
							selectedCameras,
							timestampSource,
							copyImageFiles,
                            importSensorDataIfAvailable);

						var infoString = Presenter.Properties.PresenterStrings.ResourceManager.GetString("importedImageDataInfo", CultureInfo.InvariantCulture);
						MessageReporter.ReportInfoSilent(
							PresenterStrings.importedImageDataInfo,
							infoString);
					}
					catch (Exception ex)
					{
						var errorTitle = Presenter.Properties.PresenterStrings.ResourceManager.GetString("unableToImport", CultureInfo.InvariantCulture);

						// Remote requests report the error through the silent variant.
						if (!handledRemotely)
						{
							MessageReporter.ReportError(
								PresenterStrings.unableToImport,
								errorTitle,
								ex);
						}
						else
						{
							MessageReporter.ReportErrorSilent(
								PresenterStrings.unableToImport,
								errorTitle,
								ex);
						}

						success = false;
					}
				},
				Presenter.Properties.PresenterStrings.importingImageDataInfo);

			// Detached before the early return, so a failed import does not leave the handler
			// subscribed.
			_domainProjectManager.LongOperationProgressed -= UpdatePercentageProgress;

			if (!success)
			{
				return;
			}

			OpenSceneViews();

			if (ShownFramesManager == null)
			{
				throw new NullReferenceException("ShownFramesManager cannot be null");
			}

			// Runs only after OpenSceneViews has created the windows for the imported project.
			ShownFramesManager.SeekToReference(false);
		}

		/// <summary>
		/// Releases every dockable and main scene window by id and runs loadAction. On success it
		/// reinitializes the same ids when the new project's layout matches them exactly, or else
		/// closes all scene windows and opens fresh views. It returns loadAction's result; on false
		/// the windows stay released and the caller decides what to close.
		/// </summary>
		private bool ReopenCameraWindowsWithAction(Func<bool> loadAction)
		{
			// Ids are captured before release, dockable ones first and then main ones, so they can
			// be passed back to InitializeWindows after the load.
			var allTypes = ViewFactory.GetWindowsOfType<IDockableSceneView>().Select(win => win.Id).Concat(ViewFactory.GetWindowsOfType<IMainSceneView>().Select(win => win.Id));
			var windowTypesToRelease = allTypes.ToArray();

			// Close current cameras, so they don't mess up with the new project being loaded.
			ViewFactory.ReleaseWindows(windowTypesToRelease);

			if (!loadAction())
			{
				return false;
			}

			// Once the project has been loaded, we create / release / reuse windows to match the project setup.
			if (IsProjectCompatibleWithOpenedWindows(ProjectStorage, ViewFactory))
			{
				// If windows can be reused, reinitialize them if possible.
				ViewFactory.InitializeWindows(windowTypesToRelease);
			}
			else
			{
				// Closing before opening keeps windows built for the old layout from staying next
				// to the new ones.
				CloseAllSceneWindows();
				OpenSceneViews();
			}

			return true;
		}

		/// <summary>
		/// Compares, scene by scene, the window ids the project needs with the windows open in the
		/// same group, in order and using EqualsTotally. It then checks that the total number of
		/// main and dockable windows equals the sum over groups. Example: a stereo scene needs four
		/// ids, so a group 0 holding three windows gives false.
		/// </summary>
		private static bool IsProjectCompatibleWithOpenedWindows(ProjectStorage projectStorage, IViewFactory viewLocator)
		{
            if (projectStorage == null)
            {
                throw new ApplicationException("Project must be opened to test for window compatibility.");
            }

			// Summed over the project's scene indices only, so scene windows in any other group
			// make the final count check fail.
			int windowCount = 0;			// Scene windows and other windows.
			var sceneStorages = projectStorage.SceneStorages;
			for (int sceneIndex = 0; sceneIndex < sceneStorages.Count; sceneIndex++)
			{
				var thermalCameraFlags = GetThermalCameraFlagsForScene(projectStorage, sceneIndex);
				var currWindows = GetWindowConfigForScene(sceneIndex, thermalCameraFlags, projectStorage.ProjectType, sceneStorages[sceneIndex]);
				var curWnds = viewLocator.GetWindowsByGroupId(sceneIndex);
				windowCount += curWnds.Length;

				if (currWindows.Length != curWnds.Length)
				{
					return false;
				}

				for (int i = 0; i < currWindows.Length; i++)
				{
					// Order matters: the expected id at each position must equal the id of the
					// open window at that position.
					if (!currWindows[i].EqualsTotally(curWnds[i].Id))
					{
						return false;
					}
				}
			}

			if (viewLocator.GetWindowsOfType<IMainSceneView>().Length +
				viewLocator.GetWindowsOfType<IDockableSceneView>().Length != windowCount)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns one flag per camera in the scene. A flag is true when the camera set lists the
		/// camera as an IInfraCamera, or when the frame storage's camera info carries thermal info.
		/// A missing camera set or missing camera info counts as not thermal.
		/// </summary>
		private static bool[] GetThermalCameraFlagsForScene(ProjectStorage projectStorage, int sceneIndex)
		{
			var cameraCount = projectStorage.SceneStorages[sceneIndex].CameraStorages.Count;
			var result = new bool[cameraCount];
			for (int camIndex = 0; camIndex < cameraCount; camIndex++)
			{
				bool isEir1 = projectStorage.CameraSet?.PropertyCameras[sceneIndex]?.Cameras[camIndex] is IInfraCamera;
				bool isEir2 = (projectStorage.FrameStorage.GetCameraInfo(sceneIndex, camIndex)?.ThermalCameraInfo) != null;
				result[camIndex] = isEir1 || isEir2;
			}

			return result;
		}

		/// <summary>
		/// Specifies which windows are to be created for the specified scene.
		/// </summary>
		/// <param name="groupId">Group of windows</param>
		/// <param name="thermalCameraFlags">Flags indicating whether camera is thermal (undefined helps for some windows).</param>
		/// <param name="projectType">Project type.</param>
		/// <param name="scene">The scene.</param>
		private static WindowId[] GetWindowConfigForScene(int groupId, bool[] thermalCameraFlags, ProjectType projectType, ISceneStorage scene)
		{
			if (thermalCameraFlags == null)
			{
				throw new ArgumentNullException(nameof(thermalCameraFlags));
			}

			int cameraCount = scene.CameraStorages.Count;
			// The flag array may be longer than the camera count but not shorter.
			if (thermalCameraFlags.Length < cameraCount)
			{
				throw new ArgumentOutOfRangeException(nameof(thermalCameraFlags));
			}

			var result = new List<WindowId>();
			// Scene-level and aggregate windows are marked thermal if any camera in the scene is
			// thermal.
			var anyThermal = thermalCameraFlags.Any(item => item);

			// Ids are added in the order that the compatibility check compares. Example: a
			// stitched mono scene with three cameras yields five ids: the scene view, camera views
			// 0 to 2, then the merged view with index -1. A scene type not matched here yields an
			// empty array.
			if (scene is MonoSceneStorage)
			{
				result.Add(new WindowId(typeof(IMonoSceneView), 0, cameraCount, anyThermal, projectType, SceneGroupConfigType.Mono, groupId));
				result.Add(new WindowId(typeof(ICameraView), 0, cameraCount, thermalCameraFlags[0], projectType, SceneGroupConfigType.Mono, groupId));
			}
			else if (scene is StereoSceneStorage)
			{
				result.Add(new WindowId(typeof(IStereoSceneView), 0, cameraCount, anyThermal, projectType, SceneGroupConfigType.Stereo, groupId));
				result.Add(new WindowId(typeof(ICameraView), 0, cameraCount, thermalCameraFlags[0], projectType, SceneGroupConfigType.Stereo, groupId));
				result.Add(new WindowId(typeof(ICameraView), 1, cameraCount, thermalCameraFlags[1], projectType, SceneGroupConfigType.Stereo, groupId));
				result.Add(new WindowId(typeof(IStereo3DGraphView), -1, cameraCount, anyThermal, projectType, SceneGroupConfigType.Stereo, groupId));
			}
			else if (scene is StitchedMonoSceneStorage)
			{
				result.Add(new WindowId(typeof(IStitchedMonoSceneView), 0, cameraCount, anyThermal, projectType, SceneGroupConfigType.StitchedMono, groupId));
				for (int camIndex = 0; camIndex < cameraCount; camIndex++)
				{
					result.Add(new WindowId(typeof(ICameraView), camIndex, cameraCount, thermalCameraFlags[camIndex], projectType, SceneGroupConfigType.StitchedMono, groupId));
				}
				result.Add(new WindowId(typeof(IMergedStitchingSceneView), -1, cameraCount, anyThermal, projectType, SceneGroupConfigType.StitchedMono, groupId));
			}
			else if (scene is StitchedStereoSceneStorage)
			{
				result.Add(new WindowId(typeof(IStitchedStereoSceneView), 0, cameraCount, anyThermal, projectType, SceneGroupConfigType.StitchedStereo, groupId));
				for (int camIndex = 0; camIndex < cameraCount; camIndex++)
				{
					result.Add(new WindowId(typeof(ICameraView), camIndex, cameraCount, thermalCameraFlags[camIndex], projectType, SceneGroupConfigType.StitchedStereo, groupId));
				}
				result.Add(new WindowId(typeof(IStereo3DGraphView), -1, cameraCount, anyThermal, projectType, SceneGroupConfigType.StitchedStereo, groupId));
			}

			return result.ToArray();
		}

		/// <summary>
		/// On the UI thread, creates the grouped windows for each scene and requires exactly one
		/// IMainSceneView per group. It docks every dockable scene window into that main window and
		/// then shows it. Throws when no project storage is loaded.
		/// </summary>
		private void OpenSceneViews()
		{
            if (ProjectStorage == null)
            {
                throw new NullReferenceException("ProjectStorage cannot be null.");
            }

            ViewFactory.RunOnUiThread(
                () =>
                {
                    var sceneStorages = ProjectStorage.SceneStorages;

                    for (int sceneIndex = 0; sceneIndex < sceneStorages.Count; sceneIndex++)
                    {
                        var thermalCameraFlags = GetThermalCameraFlagsForScene(ProjectStorage, sceneIndex);
                        var windows = GetWindowConfigForScene(sceneIndex, thermalCameraFlags, ProjectStorage.ProjectType, sceneStorages[sceneIndex]);
                        ViewFactory.CreateGrouppedWindows(windows.ToArray());

                        var sceneWindows = ViewFactory.GetWindowsByGroupId(sceneIndex);
                        var mainSceneWindow = sceneWindows.OfType<IMainSceneView>().ToArray();
                        // Docking needs a single host window, so zero or several main views abort
                        // the loop with an exception.
                        if (mainSceneWindow.Length != 1)
                        {
                            throw new InvalidOperationException("Exactly one IMainSceneView must be created for each scene.");
                        }

                        // Each dockable window is cast to IDockableWindowView to be docked into
                        // the main scene window of its own group.
                        sceneWindows
                            .OfType<IDockableSceneView>()
                            .ForEach(
                                win => ((IDockableWindowView)win).ShowDocked(mainSceneWindow[0]));

                        mainSceneWindow[0].Show();
                    }
                });
		}

		/// <summary>
		/// Closes dockable windows before main windows, on the UI thread.
		/// </summary>
		private void CloseAllSceneWindows()
		{
			ViewFactory.RunOnUiThread(
				() =>
				{
					ViewFactory.GetWindowsOfType<IDockableSceneView>().ForEach(win => win.Close());
					ViewFactory.GetWindowsOfType<IMainSceneView>().ForEach(win => win.Close());
				});
		}

		/// <summary>
		/// Shows a modal editor preloaded with the calibration parameters from the computation
		/// settings. On Ok it writes the edited data back, commits the settings and returns true;
		/// any other result returns false. The window is disposed in both cases.
		/// </summary>
		public bool AskForCalibrationGridParameters(WindowId windowId)
		{
			using (var win = ViewFactory.CreateWindow<ICalibrationParametersView>(windowId))
			{
				var compSettings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
				win.ModalData = compSettings.CalibrationParameters;
				if (win.ShowModal() == EnhancedDialogResult.Ok)
				{
					compSettings.CalibrationParameters = win.ModalData;
					EvraRen.Utilities.DomainTools.SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Forwards the percentage to the reporter. While time remains, it also sends a silent info
        /// message whose minute part is the remaining seconds divided by 60 and whose second part
        /// is the remainder by 60.
        /// </summary>
        private void UpdatePercentageProgress(object sender, IdentifiedProgressEventArgs e)
        {
            MessageReporter.ReportOperationProgress(e.PercentageCompleted);
            if (e.RemainingTimeSeconds > 0)
            {
                var infoString = Res.remainingTimeInfo + " ";
                infoString += string.Format(Res.minSecFormat, e.RemainingTimeSeconds / 60, e.RemainingTimeSeconds % 60);
                MessageReporter.ReportInfoSilent(infoString, null);
            }
        }
  }
}
