/*
 * Lets the user define pixel-to-millimetre coordinate systems for every camera of a mono scene,
 * across one or more grid planes that are told apart by their offset. Opening the window copies
 * the scene's planes into a working list and builds a parallel list of frame snapshots with one
 * slot per plane; both lists are indexed by the current-plane index that most methods read.
 * Keypoints reach the view flagged as reference, ApplyPlaneOffset clears that flag, and saving,
 * editing and applying all require unflagged points. ApplyCoordinateSystems writes the working
 * planes back to the scene only when no camera failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Drawing;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.HwDevices.LaserPointer;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Windows
{

    /// <summary>
    /// Presenter for the <see cref="ICoordinateSystemView"/>.
    /// </summary>
    public class CoordinateSystemPresenter : SingleViewSceneProjectPresenter<ICoordinateSystemView>
    {
        /// <summary>
        /// Coordinate systems of all calibration grid planes.
        /// </summary>
        private List<CoordinateSystem2DPlane> _coordinateSystemPlanes;

        /// <summary>
        /// The index of current <see cref="CoordinateSystem2DPlane"/> for point keeping.
        /// </summary>
        private int _currentCoordinateSystemPlaneIndex;

        /// <summary>
        /// Stores detection frames
        /// of all recorded cameras on all grid plane offsets.
        /// </summary>
        private List<CountedRef<CameraFrameData>[]> _plane2detectionFrames;

        /// <summary>
        /// Access to the settings.
        /// </summary>
        private readonly SystemSettings _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();


        #region ctor
        /// <summary>
        /// Initializes an instance of <see cref="CoordinateSystemPresenter"/>.
        /// </summary>
        protected CoordinateSystemPresenter(EvraRenApplicationUiServices appServices,
            ICoordinateSystemView view)
            : base(appServices, view)
        {
        }
        #endregion


        #region overrides
        /// <summary>
        /// Called when the window is about to be shown.
        /// </summary>
        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The planes are read from IMonoStorage, so any other scene storage stops the window
            // from opening here.
            var monoStorage = SceneStorage as IMonoStorage;
            if (monoStorage == null)
            {
                throw new InvalidOperationException(
                    "Coordinate system window can only be assigned to a mono scene!");
            }

            // The planes go into a new list, so AddPlane and RemovePlane change only this list
            // until ApplyCoordinateSystems assigns it back to the storage.
            _coordinateSystemPlanes = new List<CoordinateSystem2DPlane>(monoStorage.CoordinateSystemPlanes);
            _currentCoordinateSystemPlaneIndex = 0;

            // The frame list gets one null slot per plane before the refresh, because
            // RefreshFrameForDetectionByPlaneIndex writes into an existing index rather than
            // appending.
            _plane2detectionFrames = new List<CountedRef<CameraFrameData>[]>();
            for (var i = 0; i < _coordinateSystemPlanes.Count; i++)
            {
                _plane2detectionFrames.Add(null);
                RefreshFrameForDetectionByPlaneIndex(i);
            }
            // Plane 0 is snapshotted a second time here, and its camera 0 frame is shown because
            // plane 0 is the current plane.
            RefreshFramesForDetection(0);


            UpdatePlanesView();


            //
            // Load the data to visualize the loaded coordinate system settings
            //

            var nCameras = SceneStorage.CameraStorages.Count;

            // Every plane and camera is visited in turn. The camera count comes from the scene's
            // camera storages, so each plane must hold at least that many coordinate systems.
            for (var planeInd = 0; planeInd < _coordinateSystemPlanes.Count; planeInd++)
            {
                var coordSystems = this._coordinateSystemPlanes[planeInd].CoordinateSystems;
                for (var camInd = 0; camInd < nCameras; camInd++)
                {
                    var fileId = SceneStorage.FilePaths.GetCoordinateDataCsvFilePath(
                        coordSystems[camInd].CsvCoordinateFileId);

                    // Both loaders below read _currentCoordinateSystemPlaneIndex to pick the
                    // plane, so it is moved to the plane being loaded and set back to 0 after the
                    // loop.
                    _currentCoordinateSystemPlaneIndex = planeInd;

                    // A saved CSV file takes precedence over the stored system. When the file is
                    // missing or cannot be parsed, the four corner points of the stored system are
                    // shown instead. ignoreErrors keeps a failed parse silent.
                    if (!File.Exists(fileId)
                        || !LoadCoordinateDataFromFile(camInd, fileId, true))
                    {
                        LoadCoordinateDataFromCurrentCoordinateSystem(camInd);
                    }
                }
            }
            _currentCoordinateSystemPlaneIndex = 0;

            // With one camera, -1 selects the mono-camera title. With several cameras, the
            // stitching title is shown for camera 0.
            UpdateWindowTitle((nCameras > 1) ? 0 : -1);

            //allow plane offset ui only when the calib results are available for the current scene
            var ncam = this._coordinateSystemPlanes[0].CoordinateSystems.Any(item => item.CameraCalibration == null);
            View.SetPlaneOffsetDisabled(ncam);
        }


        /// <summary>
        /// Called when the window is about to get closed.
        /// </summary>
        protected override void OnWindowClose()
        {
            // Frame snapshots of every plane are disposed before the base class closes the window.
            for (var ind = 0; ind < this._coordinateSystemPlanes.Count; ind++)
            {
                RemoveDetectionFramesIfAny(ind);
            }

            base.OnWindowClose();
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            var ts = e.TestState;
            // Only the start of a recompute or a test hides the UI; other states get just the base
            // handling.
            if (ts == DomainTestState.RecomputeStarting
                || ts == DomainTestState.TestStarting)
            {
                View.HideUi();
            }
        }
        #endregion


        #region methods
        /// <summary>
        /// Loads coordinate data from the current coordinate system for the sake
        /// ofthe camera index.
        /// </summary>
        /// <param name="cameraIndex">The camera index</param>
        private void LoadCoordinateDataFromCurrentCoordinateSystem(int cameraIndex)
        {
            // The stored system's origin, X, Y and XY corner points are read in pixels and turned
            // into millimetres by the system itself.
            var coordinateSystem = _coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].CoordinateSystems[cameraIndex];
            var pointCoordinatesPx = new[]
            {
                coordinateSystem.Point0Px,
                coordinateSystem.PointXPx,
                coordinateSystem.PointYPx,
                coordinateSystem.PointXyPx
            };
            var pointCoordinatesMm = coordinateSystem.ConvertPxToMm(pointCoordinatesPx);


            //the data may contain the former aoi - we need to discover if the px data
            //belongs to the current frame, or up-shift is required

            var referenceFrame = _plane2detectionFrames[_currentCoordinateSystemPlaneIndex][cameraIndex];
            // Stored pixel points are relative to the system's AOI. They are moved into full-frame
            // coordinates when there is no frame, or when the frame is not AOI-sized. Example: AOI
            // at (100,50) sized 640x480 with a 1280x960 frame turns (10,20) into (110,70).
            if (referenceFrame?.Value == null || referenceFrame.Value.Size != coordinateSystem.CurrentAoi.Size)
            {
                pointCoordinatesPx = pointCoordinatesPx
                    .Select(item => item + coordinateSystem.CurrentAoi.Location)
                    .ToArray();
            }

            // With a valid origin, the millimetre points are made relative to it. The tags name
            // the four points in the order of the array above.
            var keypoints = new CoordinateSystemKeypoints()
            {
                PointCoordinatesPx = pointCoordinatesPx,
                PointCoordinatesMm = coordinateSystem.OriginPositionMm.IsValid 
                ? pointCoordinatesMm.Select(item => item - coordinateSystem.OriginPositionMm).ToArray() 
                : pointCoordinatesMm,
                PointTags = new[] { "0", "X", "Y", "XY" },
                OriginPosition = coordinateSystem.OriginPositionMm,
                AreReference = true
            };

            View.SetKeypoints(_coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset, cameraIndex, keypoints);
        }


        /// <summary>
        /// Updates the title text of the window according to the current camera index.
        /// </summary>
        /// <param name="currentCameraIndex"></param>
        private void UpdateWindowTitle(int currentCameraIndex)
        {
            // A negative index gives the mono-camera title; zero or more gives the stitching title
            // with the camera number.
            View.Text = ((currentCameraIndex < 0)
                ? $"{PresenterStrings.coordSystemTitle}: {PresenterStrings.monoCameraStr} {SceneIndex}"
                : $"{PresenterStrings.coordSystemTitle}: {PresenterStrings.monoStitchingStr} {SceneIndex}, {PresenterStrings.cameraStr} {currentCameraIndex}");
        }


        /// <summary>
        /// Removes detection frames of all views
        /// in a disposing way.
        /// </summary>
        private void RemoveDetectionFramesIfAny(int planeIndex)
        {
            // A plane's slot can still be null, and single entries can be null when a camera has
            // no frame. The slot is not cleared here; callers either overwrite it or remove it.
            if (_plane2detectionFrames[planeIndex] != null)
            {
                foreach (var frame in _plane2detectionFrames[planeIndex])
                {
                    frame?.Dispose();
                }
            }
        }

        private void UpdatePlanesView()
        {
            // Offsets are passed in list order, so the view's plane list mirrors the working list.
            View.SetPlanes(_coordinateSystemPlanes.Select((i) => i.PlaneOffset).ToList());
        }


        /// <summary>
        /// Shows a dialog that asks whether to clear the previously gained marks on all cameras.
        /// </summary>
        /// <returns>True if clear was approved or no-clear-dialog mode is on, false otherwise.</returns>
        public bool ShowClearAllDialogIfNecessary()
        {
            //the user opted for no more questions
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // The helper is given a selector for the debugging flag that lets the question be
            // skipped. This method just forwards the helper's answer.
            if (!MessageReporter.ShowYesNoDialogIfNecessary(
                PresenterStrings.clearAllQuestion,
                systemSettings.DebuggingParameters,
                x => x.DoNotShowClearAllDialog))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows a dialog that asks whether to:
        /// - refresh the camera image for the coordinate system detection
        /// - detect the coordinate system
        /// </summary>
        /// <returns>True if the user approved or don't-ask-again is on, false otherwise.</returns>
        public bool ShowRefreshAndDetectDialogIfNecessary()
        {
            //the user opted for no more questions
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // Same pattern as the clear-all question, keyed on its own do-not-show flag.
            if (!MessageReporter.ShowYesNoDialogIfNecessary(
                PresenterStrings.refreshAndDetectCoordinateSystemQuestion,
                systemSettings.DebuggingParameters,
                x => x.DoNotShowRefreshAndDetectCoordinateSystemDialog))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the image for the calib detection
        /// and disposes the previously stored frames in a disposing way.
        /// </summary>
        private void RefreshFrameForDetectionByPlaneIndex(int planeIndex)
        {
            // The laser pointer is switched off for the snapshot and back on afterwards, each time
            // only if EnsureConnected succeeds.
            var laser = AppUiServices.DeviceManager.FindDeviceOfType<ILaserPointer>();
            if (laser.EnsureConnected())
            {
                laser.TurnOff();
            }

            // The shown-frames set is disposed when the using block ends. The plane keeps its own
            // copy from CopyOrNull, and the previous copy is disposed before it is replaced.
            using (var shownRefs = ShownFramesManager.GetShownFrames(SceneIndex))
            {
                // get a new snapshot and replace the older one
                RemoveDetectionFramesIfAny(planeIndex);
                _plane2detectionFrames[planeIndex] = shownRefs.CopyOrNull();
            }

            if (laser.EnsureConnected())
            {
                laser.TurnOn();
            }
        }
        /// <summary>
        /// The parameter is a camera index. Only the current plane is re-snapshotted, and then that
        /// camera's new frame is displayed.
        /// </summary>
        public void RefreshFramesForDetection(int currentCameraIndex)
        {
            RefreshFrameForDetectionByPlaneIndex(this._currentCoordinateSystemPlaneIndex);

            View.DisplayImage(_plane2detectionFrames[_currentCoordinateSystemPlaneIndex][currentCameraIndex]);
        }


        /// <summary>
        /// Switches the displayed camera frame that serves for the calib detection.
        /// </summary>
        /// <param name="cameraIndex">The camera index.</param>
        public void SwitchDisplayedFrame(int cameraIndex)
        {
            // The frame comes from the current plane's snapshot. Any index of zero or more gives
            // the stitching form of the title.
            View.DisplayImage(_plane2detectionFrames[_currentCoordinateSystemPlaneIndex][cameraIndex]);
            UpdateWindowTitle(cameraIndex);
        }

        /// <summary>
        /// Saves the image of the calibration grid to a file.
        /// </summary>
        /// <param name="cameraIndex">The index of the camera the data belongs to.</param>
        public void SaveDisplayedFrameToFile(double planeOffset, int cameraIndex)
        {
            // The plane is found by exact equality of its double offset, so the value must match a
            // stored offset bit for bit.
            var planeIndex = _coordinateSystemPlanes.FindIndex(i => i.PlaneOffset == planeOffset);

            // An empty slot yields null, and then nothing is saved and nothing is reported.
            var cameraFrame = _plane2detectionFrames[planeIndex][cameraIndex].GetValueOrNull();
            if (cameraFrame != null)
            {
                // Each save takes a fresh FileIndex id, so earlier frame images keep their own
                // file names.
                var fileId = UniqueIdService.Instance.ProjectIdProvider.GetId(
                    ProjectUniqueIdType.FileIndex);

                string coorsystemFrameFilepath = SceneStorage.FilePaths.GetCoordinateSystemFrameFilePath(fileId);
                try
                {
                    cameraFrame.SaveImageData(coorsystemFrameFilepath);
                }
                catch (Exception ex)
                {
                    // The short text is read from resources with the invariant culture, while the
                    // property gives the localized text. The reporter receives both. The same
                    // pattern is used for every message below.
                    var errorShort = PresenterStrings.ResourceManager.GetString("saveCoordinateSystemImageFailed",
                        CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(
                        PresenterStrings.saveCoordinateSystemImageFailed,
                        errorShort,
                        ex);
                    return;
                }


                var infoShort = PresenterStrings.ResourceManager.GetString("coordSystemFrameSavedTo",
                    CultureInfo.InvariantCulture);
                MessageReporter.ReportInfoSilent(
                    PresenterStrings.coordSystemFrameSavedTo + " " + coorsystemFrameFilepath,
                    infoShort + " " + coorsystemFrameFilepath);
            }
        }

        /// <summary>
        /// Loads an image that serves for calibration grid detection
        /// from a file.
        /// </summary>
        /// <param name="cameraIndex">The camera index of the image.</param>
        /// <param name="imageFilename">The image file name.</param>
        public void LoadImageFromFile(int cameraIndex, string imageFilename)
        {
            // frameReassociated decides after the try block whether keypoints are rebuilt. A
            // return inside the try skips that rebuild, but a thrown exception does not.
            var frameReassociated = false;
            try
            {
                // The loaded frame's own reference is disposed at the end of the using block. What
                // survives is the copy stored at the end of the block.
                using (var assignedRef = new CountedRef<CameraFrameData>(
                    CameraFrameData.Load(imageFilename, null, false)))
                {
                    var currentCoordinateSystem =
                        this._coordinateSystemPlanes[this._currentCoordinateSystemPlaneIndex].CoordinateSystems[cameraIndex];

                    var detectionFrame = _plane2detectionFrames[_currentCoordinateSystemPlaneIndex][cameraIndex];
                    if (detectionFrame != null)
                    {
                        // The flag is set when the new image differs in size from the old frame.
                        // Example: 1280x960 replaced by 640x480 gives true. If no frame was held,
                        // the flag stays false.
                        frameReassociated = detectionFrame.Value.Size != assignedRef.Value.Size;

                        // Size checks run only when the AOI has a non-zero location and the new
                        // image is not AOI-sized. Otherwise the old frame is replaced without
                        // asking.
                        if (!currentCoordinateSystem.CurrentAoi.Location.IsEmpty)
                        {
                            //the assigned frame has another size than the data aoi
                            if (currentCoordinateSystem.CurrentAoi.Size != assignedRef.Value.Size)
                            {
                                //we cannot crop the assigned one
                                if (detectionFrame.Value.Width > assignedRef.Value.Width
                                    || detectionFrame.Value.Height > assignedRef.Value.Height)
                                {
                                    // The old frame is wider or taller than the new image in at
                                    // least one dimension. The user is warned and the old frame is
                                    // kept.
                                    MessageReporter.ReportWarning(
                                        PresenterStrings.coordSystemImageSmaller, null);
                                    return;
                                }

                                //the assigned one is larger
                                else if (detectionFrame.Value.Width < assignedRef.Value.Width
                                         || detectionFrame.Value.Height < assignedRef.Value.Height)
                                {
                                    //ok; asssigned can be cropped to fit the same aoi size
                                    var answer = MessageReporter.AskYesNoQuestion(
                                        PresenterStrings.coordSystemImageBigger);
                                    // The new image is larger and not smaller in either dimension.
                                    // Answering No keeps the old frame.
                                    if (answer.Result == EnhancedDialogResult.No)
                                    {
                                        return;
                                    }
                                }
                            }
                        }

                        //we can safely redefine the detection frame with the assigned one
                        detectionFrame.Dispose();
                    }
                    // The slot takes its own copy of the loaded frame, which outlives the using
                    // block.
                    _plane2detectionFrames[_currentCoordinateSystemPlaneIndex][cameraIndex] = assignedRef.CopyOrNull();


                    //redraw the view anyway
                    View.DisplayImage(_plane2detectionFrames[_currentCoordinateSystemPlaneIndex][cameraIndex]);
                }
            }
            catch (Exception ex)
            {
                var infoShort = PresenterStrings.ResourceManager.GetString("loadImageError",
                    CultureInfo.InvariantCulture);
                MessageReporter.ReportError(
                    PresenterStrings.loadImageError,
                    infoShort,
                    ex);
            }
            // Whether pixel points need the AOI shift depends on frame size, so a size change
            // reloads the points from the stored system.
            if (frameReassociated)
            {
                //reload keyvalues according to the reassociated frame
                LoadCoordinateDataFromCurrentCoordinateSystem(cameraIndex);
            }
        }

        /// <summary>
        /// Loads calibration points from a CSV file.
        /// When error occur, the blank points are shown for the sake of the camera.
        /// </summary>
        /// <param name="cameraIndex">The camera index to be associated with the coordinate data.</param>
        /// <param name="dataFilename">The name of the data file in CSV format.</param>
        /// <param name="ignoreErrors">True if the errors should be ignored and no messages reported.</param>
        /// <returns>True if all went well, false otherwise.</returns>
        public bool LoadCoordinateDataFromFile(int cameraIndex, string dataFilename, bool ignoreErrors = false)
        {
            // CSV pixel points are full-frame coordinates. They are turned into the view's
            // coordinates below.
            var loader = new CoordinatePointsLoader2D();

            var currentCoordinateSystem =
                this._coordinateSystemPlanes[this._currentCoordinateSystemPlaneIndex].CoordinateSystems[cameraIndex];
            
            try
            {
                loader.LoadCsvFile(dataFilename);
            }
            catch (Exception ex)
            {
                // ignoreErrors only silences the message; a parse failure still returns false.
                // Only failures of LoadCsvFile are caught here.
                if (!ignoreErrors)
                {
                    var infoShort = PresenterStrings.ResourceManager.GetString("loadCoordinateDataError", CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(PresenterStrings.loadCoordinateDataError, infoShort, ex);
                }
                return false;
            }

            var currentDetectionFrame = _plane2detectionFrames[_currentCoordinateSystemPlaneIndex][cameraIndex];
            // Points stay full-frame when the frame is not AOI-sized. Otherwise the AOI location
            // is subtracted. Example: AOI at (100,50) and an AOI-sized frame turn (110,70) into
            // (10,20).
            var pointCoordinatesPx = currentDetectionFrame.Value != null
                && currentDetectionFrame.Value.Size != currentCoordinateSystem.CurrentAoi.Size
                ? loader.PointCoordinatesPx
                : loader.PointCoordinatesPx
                    .Select(item => item - currentCoordinateSystem.CurrentAoi.Location)
                    .ToArray();

            // Loaded points are flagged as reference, so a plane offset must be applied before
            // they can be saved or applied.
            var keypoints = new CoordinateSystemKeypoints()
            {
                PointCoordinatesPx = pointCoordinatesPx,
                PointCoordinatesMm = loader.PointCoordinatesMm,
                PointTags = loader.PointTags,
                OriginPosition = loader.OriginPosition,
                AreReference = true
            };

            View.SetKeypoints(_coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset, cameraIndex, keypoints);

            var shortInfo = PresenterStrings.ResourceManager.GetString("coordSystemDataLoadedFrom", CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(
                PresenterStrings.coordSystemDataLoadedFrom + " " + dataFilename,
                shortInfo + " " + dataFilename);
            return true;
        }


        /// <summary>
        /// Saves calibration points associated with a camera to a file.
        /// The file name is automatically generated.
        /// </summary>
        /// <param name="cameraIndex">The camera index of the data.</param>
        /// <param name="keypoints">Coordinate data.</param>
        public void SaveCoordinateDataToFile(double planeOffset, int cameraIndex, CoordinateSystemKeypoints keypoints)
        {
            // Only points with the plane offset already applied may be written.
            if (keypoints.AreReference)
                throw new InvalidOperationException(
                    "Only points with applied plane offset are saved into a file!");

            // The plane is found by exact equality of its double offset, and the camera's system
            // then receives the new id.
            var planeIndex = _coordinateSystemPlanes.FindIndex(i => i.PlaneOffset == planeOffset);
            var coordinateSystem = _coordinateSystemPlanes[planeIndex].CoordinateSystems[cameraIndex];


            // The user is not asked for file name, we still generate the next unique name
            var coordSystemFileId = UniqueIdService.Instance.ProjectIdProvider.GetId(
                ProjectUniqueIdType.EditIndex);
            // Storing the fresh EditIndex id on the system is what lets OnWindowOpen resolve this
            // CSV file later for planes that carry it.
            coordinateSystem.CsvCoordinateFileId = coordSystemFileId;

            var csvFilename = SceneStorage.FilePaths.GetCoordinateDataCsvFilePath(coordSystemFileId);

            SaveCoordinateDataToFile(planeOffset, cameraIndex, keypoints, csvFilename);
        }


        /// <summary>
        /// Saves calibration points associated with a camera to a file.
        /// </summary>
        /// <param name="cameraIndex">The camera index of the data.</param>
        /// <param name="keypoints">Coordinate data.</param>
        /// <param name="dataFilename">The file name to save to.</param>
        public void SaveCoordinateDataToFile(double planeOffset, int cameraIndex,
            CoordinateSystemKeypoints keypoints, string dataFilename)
        {
            // Calling this overload directly checks the reference flag again.
            if (keypoints.AreReference)
                throw new InvalidOperationException(
                    "Only points with applied plane offset are saved into a file!");


            var planeIndex = _coordinateSystemPlanes.FindIndex(i => i.PlaneOffset == planeOffset);

            var referenceFrame = _plane2detectionFrames[planeIndex][cameraIndex];
            var coordinateSystem = _coordinateSystemPlanes[planeIndex].CoordinateSystems[cameraIndex];
            // This is the inverse of the load: the AOI location is added back when the frame is
            // missing or AOI-sized, giving full-frame points in the file. Example: (10,20) with
            // the AOI at (100,50) is saved as (110,70).
            var pointCoordinatesPx = referenceFrame.Value != null 
                && referenceFrame.Value.Size != coordinateSystem.CurrentAoi.Size
                ? keypoints.PointCoordinatesPx
                : keypoints.PointCoordinatesPx
                    .Select(item => item + coordinateSystem.CurrentAoi.Location)
                    .ToArray();

            // The loader is used only as a CSV writer, filled from the keypoints. Tags and origin
            // are written unchanged.
            var loader = new CoordinatePointsLoader2D()
            {
                PointCoordinatesPx = pointCoordinatesPx,
                PointCoordinatesMm = keypoints.PointCoordinatesMm,
                PointTags = keypoints.PointTags,
                OriginPosition = keypoints.OriginPosition
            };

            try
            {
                // The success message is reported only when SaveCsvFile did not throw. Any
                // exception becomes an error report instead of propagating.
                loader.SaveCsvFile(dataFilename);

                var infoShort = PresenterStrings.ResourceManager.GetString("coordSystemDataSavedTo",
                    CultureInfo.InvariantCulture);
                MessageReporter.ReportInfoSilent(
                    PresenterStrings.coordSystemDataSavedTo + " " + dataFilename, 
                    infoShort + " " + dataFilename);
            }
            catch (Exception ex)
            {
                var errorShort = PresenterStrings.ResourceManager.GetString("saveCoordinateDataError", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.saveCoordinateDataError, errorShort, ex);
            }
        }


        /// <summary>
        /// Edits the data manually throug a dedicated widget.
        /// </summary>
        /// <param name="cameraIndex">The camera index.</param>
        /// <param name="keypoints">The keypoints to edit, must not be reference!</param>
        public void EditCoordinateData(int cameraIndex, CoordinateSystemKeypoints keypoints)
        {
            // Editing requires points that already have the plane offset applied.
            if (keypoints.AreReference)
                throw new InvalidOperationException(
                    "It is preferable to edit only points with applied plane offset!");

            // The widget is created as a window owned by this view and disposed after the modal
            // dialog closes.
            using (var widgetView = AppUiServices.ViewFactory.CreateWindow<IEditCoordinatesView>(View.Id))
            {
                widgetView.PopulateCoordinateData(keypoints);
                
                // Cancelling leaves the view's keypoints as they were.
                if (widgetView.ShowModal() == EnhancedDialogResult.Ok)
                {
                    var modifiedData = widgetView.GetCoordinateData();
                    // Edited data is flagged as reference, the same state as points from files,
                    // stored systems or detection. It is set on the current plane.
                    modifiedData.AreReference = true;

                    View.SetKeypoints(_coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset, cameraIndex, modifiedData);
                }
            }
        }

        public void ApplyPlaneOffset(int cameraIndex, CoordinateSystemKeypoints keypoints, double offsetMm)
        {
            // The offset must start from reference points, so it cannot be applied twice to the
            // same data.
            if (!keypoints.AreReference)
                throw new InvalidOperationException(
                    "Reference px points are needed for the plane offset to be applied!");
            // Only a zero offset is below Double.Epsilon. In that case the keypoints are returned
            // unchanged and stay flagged as reference.
            if (Math.Abs(offsetMm) < Double.Epsilon)
                return;
            
            var transformer = new PerspectiveAdjuster()
            {
                PointCoordinatesPx = keypoints.PointCoordinatesPx,
                PointCoordinatesMm = keypoints.PointCoordinatesMm
            };
            // Pixel points are moved by the offset through the current plane's camera calibration.
            // Millimetre points are passed in but not written back.
            transformer.OffsetPointsPx(_coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].CoordinateSystems[cameraIndex].CameraCalibration, offsetMm);
            // The keypoints object is changed in place: its pixel points are replaced and the
            // reference flag is cleared.
            keypoints.PointCoordinatesPx = transformer.PointCoordinatesPx;
            keypoints.AreReference = false;
        }

        /// <summary>
        /// Detects the calibration grid on all camera frames.
        /// </summary>
        public void DetectCalibrationGrid()
        {
            // One slot per camera frame of the current plane. Keypoints are collected first and
            // only handed to the view when every camera succeeded.
            var allKeypoints = new CoordinateSystemKeypoints[_plane2detectionFrames[_currentCoordinateSystemPlaneIndex].Length];

            //find the grid params
            for (var i = 0;
                i < _plane2detectionFrames[_currentCoordinateSystemPlaneIndex].Length;
                i++)
            {
                var currentDetectionFrame = _plane2detectionFrames[_currentCoordinateSystemPlaneIndex][i];

                var transformer = new PerspectiveAdjuster();

                // A missing frame marks that camera as not found and ends detection. Keypoints
                // from earlier cameras are dropped.
                if (currentDetectionFrame == null)
                {
                    View.SetGridImagesFound(
                        _coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset,
                        false,
                        i);
                    var infoShort = PresenterStrings.ResourceManager.GetString("coordSystemFrameNotAvail",
                        CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterStrings.coordSystemFrameNotAvail, infoShort);
                    return;
                }
                
                // FromImage reports success as a bool. On success, pixel and millimetre points
                // come from the adjuster, with one null tag per point.
                if (transformer.FromImage(currentDetectionFrame.Value))
                {
                    allKeypoints[i] = new CoordinateSystemKeypoints()
                    {
                        PointCoordinatesPx = transformer.PointCoordinatesPx,
                        PointCoordinatesMm = transformer.PointCoordinatesMm,
                        PointTags = new string[transformer.PointCoordinatesPx.Length],
                        AreReference = true
                    };
                }
                else
                {
                    // A failed detection marks that camera as not found and ends detection, so the
                    // view receives no keypoints at all.
                    View.SetGridImagesFound(
                        _coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset,
                        false,
                        i);
                    var shortInfo = PresenterStrings.ResourceManager.GetString("calibrationGridDetectionFailureInfo",
                        CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterStrings.calibrationGridDetectionFailureInfo, shortInfo);
                    return;
                }
            }

            //all the grids could be set => set them to the view
            allKeypoints.ForEach((item, id) =>
                View.SetKeypoints(
                    _coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset,
                    id, item));
            // Success is reported with -1 in place of a camera index.
            View.SetGridImagesFound(
                _coordinateSystemPlanes[_currentCoordinateSystemPlaneIndex].PlaneOffset, 
                true, -1);

            var infoShortSuccess = PresenterStrings.ResourceManager.GetString("calibrationGridDetectionSuccessInfo",
                CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(PresenterStrings.calibrationGridDetectionSuccessInfo, infoShortSuccess);
        }


        public bool IsActivationKeyPressed(PresenterKeyCode code)
        {
            // The key check is handed to the remote presenter settings.
            return _systemSettings.RemotePresenterParameters.IsActivationKeyPressed(code);
        }


        public bool ApplyCoordinateSystems(Dictionary<double, List<CoordinateSystemKeypoints>> allKeypointsForAllPlanes)
        {
            // Every list of every plane is checked before anything changes, so a single reference
            // keypoint aborts the call without side effects.
            allKeypointsForAllPlanes.ForEach((allKeypointsPair) =>
            {
                if (allKeypointsPair.Value.Any(item => item.AreReference))
                    throw new InvalidOperationException(
                        "Only points with applied plane offset can make a coordinate system!");
            });

            //apply the new systems
            ReferenceTrackedData refData = SceneStorage.CameraStorages[0].ReferenceData;
            // Existing reference data of camera 0 is cleared only after the user agrees. Declining
            // returns false before any system is touched.
            var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            //shown only for more than 1 camera, for measurement projects, and for reference data which is not empty
            if (this._coordinateSystemPlanes[0].CoordinateSystems.Length > 1
                && ProjectStorage.ProjectType == ProjectType.Measurement && !refData.IsEmpty)
            {
                var clearQuestionResult = MessageReporter.ShowYesNoDialogIfNecessary(
                    PresenterStrings.clearExistingProbesQuestion,
                    systemSettings.DebuggingParameters,
                    pars => pars.DoNotShowApplyCoordinateSystemDialog);
                if (clearQuestionResult)
                    refData.RemoveEverything();
                else
                    return false;
            }
            var errorOccurred = false;
            foreach (var allKeypointsPair in allKeypointsForAllPlanes)
            {
                // The key is matched to a working plane by exact equality of its double offset.
                var planeIndex = this._coordinateSystemPlanes.FindIndex(c => c.PlaneOffset == allKeypointsPair.Key);

                // List position ci is taken as the camera index, for both the frame and the
                // coordinate system.
                for (var ci = 0; ci < allKeypointsPair.Value.Count; ci++)
                {
                    var keyPoints = allKeypointsPair.Value[ci];

                    if (keyPoints.AreAnyMmCoordinatesDefined)
                    {
                        var referenceFrame = _plane2detectionFrames[planeIndex][ci];
                        var coordinateSystem = _coordinateSystemPlanes[planeIndex].CoordinateSystems[ci];
                        // The view holds AOI-relative points when the frame is AOI-sized, and
                        // full-frame points otherwise; the latter have the AOI location
                        // subtracted. A missing frame is treated like a full-size one. Example:
                        // AOI at (100,50) turns (110,70) into (10,20).
                        var pxPoints = referenceFrame.Value != null
                            && referenceFrame.Value.Size == coordinateSystem.CurrentAoi.Size
                            ? keyPoints.PointCoordinatesPx
                            : keyPoints.PointCoordinatesPx
                                .Select(item => item - coordinateSystem.CurrentAoi.Location)
                                .ToArray();

                        var areOk = false;
                        try
                        {
                            // An exception from SetFromPointPairs counts as failure, the same as a
                            // false result.
                            areOk = coordinateSystem.SetFromPointPairs(
                                pxPoints,
                                keyPoints.PointCoordinatesMm,
                                keyPoints.OriginPosition);
                        }
                        catch (Exception)
                        {
                        }
                        if (!areOk)
                        {
                            MessageReporter.ReportWarning(PresenterStrings.failedToSetCoordSysFromPoints, null);
                            errorOccurred = true;
                        }
                    }
                    else
                    {
                        // Keypoints without any millimetre coordinates cannot define a system, so
                        // this is counted as an error.
                        MessageReporter.ReportWarning(PresenterStrings.coordSystemDefinitionFailedWarning, null);
                        errorOccurred = true;
                    }
                }
            }
            // Any failed camera keeps the storage's plane array as it was. Systems that did
            // succeed remain changed in the working list.
            if (errorOccurred)
            {
                var shortInfo = PresenterStrings.ResourceManager.GetString("coordSystemDefinitionFailedInfo", CultureInfo.InvariantCulture);
                MessageReporter.ReportInfoSilent(PresenterStrings.coordSystemDefinitionFailedInfo, shortInfo);
            }
            else
            {
                var monoStorage = SceneStorage as IMonoStorage;
                if (monoStorage == null)
                {
                    throw new InvalidOperationException(
                        "Coordinate system window can only be assigned to a mono scene!");
                }
                // The working list becomes the storage's plane array, including planes added or
                // removed in this window.
                monoStorage.CoordinateSystemPlanes = this._coordinateSystemPlanes.ToArray();

                // The smallest offset becomes the selected plane. Example: offsets 5, 0 and -2
                // select -2.
                monoStorage.CoordinateSystemSelectedPlane = monoStorage.CoordinateSystemPlanes.Min(i => i.PlaneOffset);

                var shortInfo = PresenterStrings.ResourceManager.GetString("coordSystemDefinedInfo",
                    CultureInfo.InvariantCulture);
                MessageReporter.ReportInfoSilent(PresenterStrings.coordSystemDefinedInfo, shortInfo);
            }

            // True only when every keypoint list produced a system.
            return !errorOccurred;
        }


        /// <summary>
        /// Resets the coordinate systems to default (1 px = 1 mm)
        /// and loads the data from them.
        /// </summary>
        public bool ResetCoordinateSystems()
        {
            //apply the new systems
            ReferenceTrackedData refData = SceneStorage.CameraStorages[0].ReferenceData;
            //shown only for more than 1 camera, for measurement projects, and for reference data which is not empty
            if (this._coordinateSystemPlanes.Count > 0
                && this._coordinateSystemPlanes[0].CoordinateSystems.Length > 1
                && ProjectStorage.ProjectType == ProjectType.Measurement
                && !refData.IsEmpty)
            {
                // Unlike ApplyCoordinateSystems, this question is always asked and has no
                // do-not-show flag. Declining returns false with nothing reset.
                var answer = MessageReporter.AskYesNoQuestion(PresenterStrings.clearExistingProbesQuestion);
                if (answer.Result == EnhancedDialogResult.Yes)
                    refData.RemoveEverything();
                else
                    return false;
            }

            // Every system of every working plane is reset. The storage is not assigned here.
            foreach (var plane in this._coordinateSystemPlanes)
            {
                for (var ci = 0; ci < plane.CoordinateSystems.Length; ci++)
                {
                    plane.CoordinateSystems[ci].ResetToDefaultOneToOneMapping();
                }
            }

            //reload the presenter data
            var nCam = SceneStorage.CameraStorages.Count;
            // Keypoints are reloaded only for the current plane, once per camera storage. The
            // other planes' view data stays as it was.
            for (int ci = 0; ci < nCam; ci++)
            {
                LoadCoordinateDataFromCurrentCoordinateSystem(ci);
            }
            return true;
        }

        public void AddPlane()
        {
            using (var view = AppUiServices.ViewFactory.CreateWindow<ICalibrationAddPlaneView>(View.Id))
            {
                // The dialog opens with an offset of 0.
                view.ModalData = 0;
                if (view.ShowModal() == EnhancedDialogResult.Ok)
                {
                    var newPlaneOffset = view.ModalData;
                    var planeAlreadyExists = false;
                    foreach (var plane in this._coordinateSystemPlanes)
                    {
                        // An offset already present is detected by exact equality, and then the
                        // dialog result is ignored silently.
                        if (plane.PlaneOffset == newPlaneOffset)
                        {
                            planeAlreadyExists = true;
                            break;
                        }
                    }
                    if (!planeAlreadyExists)
                    {
                        var camCount = this._coordinateSystemPlanes[0].CoordinateSystems.Length;
                        var newPlane = new CoordinateSystem2DPlane(newPlaneOffset, camCount);
                        for (var ci = 0; ci < camCount; ci++)
                        {
                            // New systems copy only the first plane's camera calibration, so
                            // ApplyPlaneOffset can still work on the new plane.
                            newPlane.CoordinateSystems[ci] = this._coordinateSystemPlanes[0].CoordinateSystems[ci].CloneOnlyCameraCalibration();
                        }

                        this._coordinateSystemPlanes.Add(newPlane);
                        // A frame slot is appended first, so the refresh can write to the new last
                        // index and the two lists stay parallel.
                        this._plane2detectionFrames.Add(null);
                        RefreshFrameForDetectionByPlaneIndex(_plane2detectionFrames.Count - 1);

                        UpdatePlanesView();
                        // The presenter's current index and the view's selection are both moved to
                        // the new plane.
                        SelectPlane(newPlaneOffset);
                        View.SelectPlane(newPlaneOffset);
                    }
                }
            }
        }

        public void RemovePlane(double planeOffset)
        {
            // At least one plane always remains. Requests that would remove the last one are
            // ignored.
            if (this._coordinateSystemPlanes.Count <= 1)
                //must be greater than 1
                return;

            var isCurrent = false;
            var planeIndex = -1;
            for (var i = 0; i < this._coordinateSystemPlanes.Count; i++)
            {
                if (this._coordinateSystemPlanes[i].PlaneOffset == planeOffset)
                {
                    planeIndex = i;
                    break;
                }
            }
            if (planeIndex == -1)
                //the plane is not in the list
                return;

            // The current index is kept pointing at the same plane. Example: planes a, b, c with c
            // current; removing b moves the index from 2 to 1. Removing the current plane falls
            // back to index 0.
            if (this._currentCoordinateSystemPlaneIndex == planeIndex)
            {
                this._currentCoordinateSystemPlaneIndex = 0;
                isCurrent = true;
            }
            else if (this._currentCoordinateSystemPlaneIndex > planeIndex)
            {
                this._currentCoordinateSystemPlaneIndex--;
            }

            this._coordinateSystemPlanes.RemoveAt(planeIndex);

            // Frames are disposed before the slot is removed, so the two lists shrink together at
            // the same index.
            RemoveDetectionFramesIfAny(planeIndex);
            this._plane2detectionFrames.RemoveAt(planeIndex);

            UpdatePlanesView();
            // The view is re-selected only when the removed plane was the current one.
            if (isCurrent)
                View.SelectPlane(this._coordinateSystemPlanes[this._currentCoordinateSystemPlaneIndex].PlaneOffset);
        }

        public void SelectPlane(double planeOffset)
        {
            // The first plane whose offset equals the argument exactly becomes current. An unknown
            // offset leaves the index unchanged, and the view and displayed frame are not updated
            // here.
            for (var i =0; i < this._coordinateSystemPlanes.Count; i++)
            {
                var p = this._coordinateSystemPlanes[i];
                if (p.PlaneOffset == planeOffset)
                {
                    this._currentCoordinateSystemPlaneIndex = i;
                    return;
                }
            }
        }
        #endregion
    }
}
