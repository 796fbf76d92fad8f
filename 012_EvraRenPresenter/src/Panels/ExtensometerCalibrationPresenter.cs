/*
 * Keeps, for each camera scene, a list of user-entered reference displacements lined up with the
 * test batches, and turns it into that scene's extensometer calibration. When a project opens, the
 * presenter subscribes to shown-frame and storage events, resets the selected scene to 0 and fills
 * the view. Test pauses, test stops and the ends of batches during recomputation each add a
 * measured-displacement row to the view and a reference slot to every scene's list. Edits of a
 * reference value or of the axis rebuild the scene calibration through
 * UpdateExtensometerCalibration. The save methods serialize calibrations either to a chosen file
 * or into sibling project data directories. Almost every method reads scene storage through
 * _selectedSceneIndex.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Shows, per camera scene, the measured displacement of each test batch next to the reference
    /// displacement the user enters, and builds the scene's extensometer calibration from those
    /// pairs. Only extensometer calibration projects carry calibration data; other project types get a cleared list.
    /// </summary>
    public class ExtensometerCalibrationPresenter : MasterViewProjectLifetimeAwarePresenter<IExtensometerCalibrationView>
    {
        #region Fields

        #region state

        /// <summary>
        /// Index into ProjectStorageOrNull.SceneStorages of the scene the view shows. It is reset
        /// to 0 when a project opens and is never range-checked here, so the view must pass only
        /// indexes below SceneStorages.Count.
        /// </summary>
        private int _selectedSceneIndex;

        #endregion

        #endregion

        #region Constructor and initialization

        protected ExtensometerCalibrationPresenter(EvraRenApplicationUiServices appServices, IExtensometerCalibrationView view)
            : base(appServices, view)
        {

        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs before the new state takes effect. It adds the measured displacement of the batch
        /// that just ended, so the batch is in the list before OnTestStateChanged enables saving.
        /// </summary>
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            // Calibration displacements exist only for extensometer calibration projects, so other project types
            // skip everything below.
            if (ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration)
                return;

            switch (e.TestState)
            {
                case DomainTestState.TestPaused:
                    // Waits for live data before reading the newest batch, whose index is
                    // BatchCount - 1 (for example, 3 batches give batch 2).
                    TestManagerOrNull.WaitForLiveData();
                    AddCalibrationDataIfAny(ProjectStorageOrNull.FrameStorage.BatchCount - 1);
                    break;

                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                {
                    // Only the selected scene's list is checked, but AddCalibrationDataIfAny
                    // appends a slot to every scene's list.
                    List<double?> calibrationDisplacements = ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].CalibrationDisplacements;
                    if (calibrationDisplacements != null)
                    {
                        int batchCount = ProjectStorageOrNull.FrameStorage.BatchCount;
                        // Adds at most one batch, the one at index Count. With 4 batches and 3
                        // stored entries, batch 3 is added. With 5 batches and 3 entries, only
                        // batch 3 is added.
                        if (calibrationDisplacements.Count < batchCount)
                            AddCalibrationDataIfAny(calibrationDisplacements.Count);
                    }

                    break;
                }
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            if (ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration)
                return;

            // A null list marks a scene that carries no calibration data, so saving stays disabled
            // for it.
            if (ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].CalibrationDisplacements == null)
                return;

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    MasterView.EnableCalibrationSaving();
                    break;
            }
        }

        /// <summary>
        /// ComputedDataSet and PostProcessedDataSet share one handler. The scene index is reset
        /// before the two refresh calls because both of them index SceneStorages with it.
        /// </summary>
        protected override void OnProjectOpened()
        {
            ShownFramesManagerOrNull.ShownFrames += ShownFramesManager_ShownFrames;
            ProjectStorageOrNull.ComputedDataSet += ProjectStorage_DataSet;
            ProjectStorageOrNull.PostProcessedDataSet += ProjectStorage_DataSet;
            ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;

            MasterView.EnableUi(true);

            _selectedSceneIndex = 0;
            MasterView.ReinitSceneComboBox(ProjectStorageOrNull.SceneStorages.Count);
            RefreshAxisSelectionInUi();
            RefreshCalibrationDataInUi();
        }

        /// <summary>
        /// Disables the UI and then detaches every handler attached in OnProjectOpened, so no
        /// storage or seek events reach this presenter after the project closes.
        /// </summary>
        protected override void OnProjectClosing()
        {
            MasterView.EnableUi(false);
            ProjectStorageOrNull.ComputedDataSet -= ProjectStorage_DataSet;
            ProjectStorageOrNull.PostProcessedDataSet -= ProjectStorage_DataSet;
            ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;

            ShownFramesManagerOrNull.ShownFrames -= ShownFramesManager_ShownFrames;
        }

        #endregion

        #region MV presenter

        /// <summary>
        /// The selected scene's calibration XML path with its directory and extension removed.
        /// </summary>
        public string SuggestedCalibrationFileName => Path.GetFileNameWithoutExtension(ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].FilePaths.GetExtensometerCalibrationXmlFilePath());

        public void SetSelectedSceneIndex(int value)
        {
            // Reselecting the current scene does nothing, which avoids rereading every batch in
            // RefreshCalibrationDataInUi.
            if (_selectedSceneIndex == value)
                return;

            _selectedSceneIndex = value;

            RefreshAxisSelectionInUi();
            RefreshCalibrationDataInUi();
        }

        public void SetSelectedAxisIndex(int value)
        {
            ISceneStorage sceneStorage = ProjectStorageOrNull.SceneStorages[_selectedSceneIndex];

            // The int is cast straight to MeasurementCalibrationAxis, so the view's axis combo
            // order must match the enum values. The calibration is rebuilt from the displacements
            // the view currently holds, and the refresh below then rereads them for the axis in
            // MasterView.CalibrationAxis.
            if (sceneStorage.CalibrationDisplacements != null)
            {
                // NOTE It might be better to track the "dirty" flag based on the change of this property.
                sceneStorage.UpdateExtensometerCalibration(MasterView.MeasuredDisplacements, (MeasurementCalibrationAxis)value);
            }

            RefreshCalibrationDataInUi();
        }

        public void UpdateCalibrationDisplacement(int index, double? value)
        {
            ISceneStorage sceneStorage = ProjectStorageOrNull.SceneStorages[_selectedSceneIndex];

            // Requires a non-null CalibrationDisplacements list and an index below its Count. A
            // null value clears that entry before the calibration is rebuilt from the view's
            // measured displacements and axis.
            sceneStorage.CalibrationDisplacements[index] = value;
            sceneStorage.UpdateExtensometerCalibration(MasterView.MeasuredDisplacements, MasterView.CalibrationAxis);
        }

        /// <summary>
        /// Seeks to a batch if no test is currently running.
        /// </summary>
        /// <param name="batchIndex">The batch ID.</param>
        public void SeekIfPossible(int batchIndex)
        {
            // Seeking is refused while frames are being acquired or recomputed.
            if (TestManagerOrNull.LiveTestRunning || TestManagerOrNull.RecomputationRunning)
                return;

            TestManagerOrNull.StopAllCameras();

            // Find the first frame index for a batch.
            IFrameStorage frameStorage = ProjectStorageOrNull.FrameStorage;
            // If no frame belongs to the batch, frameIndex stays 0 and the seek goes to the first
            // frame.
            int frameIndex = 0;
            for (int i = 0; i < frameStorage.Count; ++i)
            {
                if (frameStorage.GetMeasuredData(i).BatchId == batchIndex)
                {
                    frameIndex = i;
                    break;
                }
            }

            ShownFramesManagerOrNull.SeekToFrame(frameIndex, bypassHeartbeat: false);
        }

        public void SaveCalibrationToFile(string filePath)
        {
            // No null check is made here. CheckCurrentCalibrationValidity is the method that
            // reports when this is null.
            MeasurementCalibration calibration = ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].ExtensometerCalibration;

            try
            {
                ObjectSerializer<MeasurementCalibration>.Serialize(filePath, calibration, isCompressed: false);
            }
            catch (Exception e)
            {
                // The log text uses the invariant-culture resource and the UI text uses the
                // current culture, both with the same file path argument. A missing invariant
                // resource becomes an empty format string.
                string logMessage = PresenterStrings.ResourceManager.GetString("failedToSaveCalibrationError", CultureInfo.InvariantCulture) ?? string.Empty;
                MessageReporter.ReportError(errorMessageForUi: string.Format(PresenterStrings.failedToSaveCalibrationError, filePath), errorMessageForLog: string.Format(logMessage, filePath), ex: e);
                return;
            }

            string message = PresenterStrings.ResourceManager.GetString("extensometerCalibrationSavedTo", CultureInfo.InvariantCulture) ?? string.Empty;
            // The scene is reported by its zero-based index.
            MessageReporter.ReportInfoSilent(infoMessageForUi: string.Format(PresenterStrings.extensometerCalibrationSavedTo, _selectedSceneIndex, filePath), infoMessageForLog: string.Format(message, _selectedSceneIndex, filePath));
        }

        public bool CheckCurrentCalibrationValidity()
        {
            // A stored calibration object is the only validity test. Without one, the user gets a
            // warning and false is returned.
            if (ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].ExtensometerCalibration != null)
                return true;

            string message = PresenterStrings.ResourceManager.GetString("extensometerCalibrationInvalidWarning", CultureInfo.InvariantCulture);
            MessageReporter.ReportWarning(warningMessageForUi: PresenterStrings.extensometerCalibrationInvalidWarning, warningMessageForLog: message);
            return false;
        }

        public bool CheckPermissionToSaveCalibrationToAllProjects()
        {
            string projectDirPath = ProjectStorageOrNull.FilePaths.ProjectDirPath;
            // EnumerateDirectories yields paths that start with projectDirPath. When that path is
            // rooted, the Path.Combine calls below return each entry unchanged.
            string[] projectDataDirs = Directory.EnumerateDirectories(projectDirPath).ToArray();
            // With at most one directory there is no project besides the current one to save into.
            if (projectDataDirs.Length <= 1)
            {
                string message = PresenterStrings.ResourceManager.GetString("noOtherProjectsWarning", CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(warningMessageForUi: PresenterStrings.noOtherProjectsWarning, warningMessageForLog: message);
                return false;
            }

            // Check whether any of the other projects already contains a calibration file.
            foreach (ISceneStorage sceneStorage in ProjectStorageOrNull.SceneStorages)
            {
                // Only the file name is taken, so each scene looks for its own calibration file
                // name inside the other projects' directories.
                string fileName = Path.GetFileName(sceneStorage.FilePaths.GetExtensometerCalibrationXmlFilePath());

                foreach (string projectDataDirName in projectDataDirs)
                {
                    string projectDataDirPath = Path.Combine(projectDirPath, projectDataDirName);
                    // A plain string comparison, so the current project is skipped only when both
                    // paths are written the same way.
                    if (projectDataDirPath == ProjectStorageOrNull.FilePaths.ProjectDataDirPath)
                    {
                        // Excluding the current project from search.
                        continue;
                    }

                    // The first file found ends the search with a single yes/no question. Result
                    // blocks until the user answers, and the remaining scenes and directories are
                    // not checked.
                    if (File.Exists(Path.Combine(projectDataDirPath, fileName)))
                    {
                        // There is at least one calibration file. Ask if we should overwrite.
                        return MessageReporter.AskYesNoQuestion(localizedQuestion: PresenterStrings.overwriteCalibrationQuestion).Result == EnhancedDialogResult.Yes;
                    }
                }
            }

            // Reached when no other project holds a calibration file, so saving may go ahead
            // without asking.
            return true;
        }

        public void SaveCalibrationToAllProjects()
        {
            // Each scene's calibration is written under that scene's file name; scenes without a
            // calibration are not written.

            string projectDirPath = ProjectStorageOrNull.FilePaths.ProjectDirPath;
            // Set after any failed write. Later writes still run, but the final success message is
            // suppressed.
            bool logMessageSilent = false;
            foreach (ISceneStorage sceneStorage in ProjectStorageOrNull.SceneStorages)
            {
                string filename = Path.GetFileName(sceneStorage.FilePaths.GetExtensometerCalibrationXmlFilePath());
                MeasurementCalibration calibration = sceneStorage.ExtensometerCalibration;
                if (calibration == null)
                    continue;

                // Directories are enumerated again for every scene, so a directory created between
                // scenes is also written to.
                foreach (string projectDataDirName in Directory.EnumerateDirectories(projectDirPath))
                {
                    // Are we about to save the calibration file to the project that is already open? We don't do that.
                    string projectDataDirPath = Path.Combine(projectDirPath, projectDataDirName);
                    if (projectDataDirPath == ProjectStorageOrNull.FilePaths.ProjectDataDirPath)
                        continue;

                    string calibrationFilePath = Path.Combine(projectDataDirPath, filename);
                    try
                    {
                        ObjectSerializer<MeasurementCalibration>.Serialize(calibrationFilePath, calibration, isCompressed: false);
                    }
                    catch (Exception e)
                    {
                        string logMessage = PresenterStrings.ResourceManager.GetString("failedToSaveCalibrationError", CultureInfo.InvariantCulture) ?? string.Empty;
                        MessageReporter.ReportError(errorMessageForUi: string.Format(PresenterStrings.failedToSaveCalibrationError, calibrationFilePath), errorMessageForLog: string.Format(logMessage, calibrationFilePath), ex: e);
                        logMessageSilent = true;
                    }
                }
            }

            if (logMessageSilent)
                return;

            string message = PresenterStrings.ResourceManager.GetString("extensometerCalibrationSavedAll", CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(infoMessageForUi: PresenterStrings.extensometerCalibrationSavedAll, infoMessageForLog: message);
        }

        #endregion

        #region MV view callbacks

        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            // Only seek events are handled. The matching batch row is selected only for
            // calibration projects whose selected scene has a displacement list.
            if (e.EventType == ShownFramesEventType.SeekPerformed)
            {
                if (ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration)
                    return;

                if (ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].CalibrationDisplacements == null)
                    return;

                // Only seek events reach here, and their FrameIndexOrNegative is used
                // directly as a frame index.
                EvraRen.Domain.DataTypes.MeasuredData md = ProjectStorageOrNull.FrameStorage.GetMeasuredData(e.FrameIndexOrNegative);

                MasterView.SelectCalibrationDataIfAble(md.BatchId);
            }
        }

        /// <summary>
        /// Fires per frame. It acts only during recomputation and only on the last frame of a
        /// batch, so each batch adds one row.
        /// </summary>
        private void ProjectStorage_DataSet(object sender, FramesEventArgs e)
        {
            // We accept computed data by batch - we want to know about the whole batch finished.
            if (ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration)
                return;

            if (!TestManagerOrNull.RecomputationRunning)
                return;

            IFrameStorage frameStorage = ProjectStorageOrNull.FrameStorage;
            EvraRen.Domain.DataTypes.MeasuredData mdThis = frameStorage.GetMeasuredData(e.Index);
            // The next frame is read to detect a batch boundary. For batch ids 0,0,1, the frame at
            // index 1 is followed by batch 1, so batch 0 is complete. The last frame has no next
            // frame and always ends its batch.
            EvraRen.Domain.DataTypes.MeasuredData mdNext = e.Index + 1 < frameStorage.Count ? ProjectStorageOrNull.FrameStorage.GetMeasuredData(e.Index + 1) : null;
            if (mdNext != null && mdThis.BatchId == mdNext.BatchId)
                return; // Batch not finished yet.

            // The BatchId is passed as the batch index, so ids and indexes must coincide.
            AddCalibrationDataIfAny(mdThis.BatchId);
        }

        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            MasterView.ClearCalibrationData();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Restores the axis selection combo box from stored value.
        /// </summary>
        private void RefreshAxisSelectionInUi()
        {
            // For other project types the axis combo is left unchanged.
            if (ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration)
                return;

            ISceneStorage sceneStorage = ProjectStorageOrNull.SceneStorages[_selectedSceneIndex];
            // Restores the stored calibration's axis as its int value, or index 0 when the scene
            // has no calibration. Whether Z can be offered comes from the scene storage.
            MasterView.ResetAxisComboBox(sceneStorage.IsExtensometerCalibrationZAxisAllowed, selectedAxisIndex: (sceneStorage.ExtensometerCalibration != null) ? (int)sceneStorage.ExtensometerCalibration.CalibratedAxis : 0);
        }

        /// <summary>
        /// Refreshes the list box with data stored for current data. Sets calibration data if any were already computed for the current data file.
        /// </summary>
        private void RefreshCalibrationDataInUi()
        {
            if (ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration)
            {
                MasterView.ClearCalibrationData();
                return;
            }

            List<double?> calibrationDisplacements = ProjectStorageOrNull.SceneStorages[_selectedSceneIndex].CalibrationDisplacements;
            if (calibrationDisplacements != null)
            {
                // Batches that are not computed are left out, so this array can be shorter than
                // the list of reference displacements passed alongside it.
                MeasuredDisplacementInfo[] computedDataLists = GetAllMeasuredDisplacementInfos(_selectedSceneIndex);

                MasterView.EnableCalibrationSaving();
                MasterView.SetCalibrationData(computedDataLists, calibrationDisplacements.ToArray());
            }
            else
            {
                MasterView.ClearCalibrationData();
            }
        }

        /// <summary>
        /// Adds calibration data to current project if the data are available, otherwise add <see langword="null"/>
        /// </summary>
        /// <param name="batchId">the batch id</param>
        private void AddCalibrationDataIfAny(int batchId)
        {
            // Measured only for the selected scene, yet a slot is added to every scene's list,
            // which keeps all lists the same length. Nothing is added when the batch is not
            // computed.
            MeasuredDisplacementInfo computedDataList = GetMeasuredDisplacementInfo(_selectedSceneIndex, batchId);
            if (computedDataList != null)
            {
                ProjectStorageOrNull.SceneStorages.ForEach(item =>
                {
                    // Each list's first entry is 0.0 and later entries are null until the user
                    // types a value. An empty list becomes [0.0], then [0.0, null], and so on.
                    // Every scene's list must be non-null here.
                    item.CalibrationDisplacements.Add((item.CalibrationDisplacements.Count == 0) ? 0.0 : default(double?));
                });

                MasterView.AddCalibrationData(computedDataList);
            }
        }

        /// <summary>
        /// Gets an array of displacement measurements for all batches (test sequences) of a selected scene. This can take a long time (due to reading from files).
        /// </summary>
        /// <param name="sceneIndex">The scene index.</param>
        /// <returns>An array of all calibration data available.</returns>
        private MeasuredDisplacementInfo[] GetAllMeasuredDisplacementInfos(int sceneIndex)
        {
            int batchesCount = ProjectStorageOrNull.FrameStorage.BatchCount;

            List<MeasuredDisplacementInfo> sceneComputedData = new List<MeasuredDisplacementInfo>();
            for (int i = 0; i < batchesCount; i++)
            {
                MeasuredDisplacementInfo c = GetMeasuredDisplacementInfo(sceneIndex, i);
                if (c != null)
                {
                    sceneComputedData.Add(c);
                }
            }

            return sceneComputedData.ToArray();
        }

        /// <summary>
        /// Gets the calibration data of a batch. Do not call this in UI thread - it's extremely slow (reading from files).
        /// </summary>
        /// <param name="sceneIndex">The scene index.</param>
        /// <param name="batchIndex">Index of the batch.</param>
        /// <returns>The average measured displacement and its standard deviation, or <see langword="null"/> if the batch has not been computed.</returns>
        private MeasuredDisplacementInfo GetMeasuredDisplacementInfo(int sceneIndex, int batchIndex)
        {
            IFrameStorage frameStorage = ProjectStorageOrNull.FrameStorage;
            ISceneStorage sceneStorage = ProjectStorageOrNull.SceneStorages[sceneIndex];
            List<double> computedDataList = new List<double>();

            bool batchComputed = false;
            GraphDataValueType calibrationDataValueType = GraphDataValueType.XDisplacementInMm;

            // X is the default, and any axis other than Y or Z also reads X displacement.
            if (MasterView.CalibrationAxis == MeasurementCalibrationAxis.Y)
            {
                calibrationDataValueType = GraphDataValueType.YDisplacementInMm;
            }
            else if (MasterView.CalibrationAxis == MeasurementCalibrationAxis.Z)
            {
                calibrationDataValueType = GraphDataValueType.ZDisplacementInMm;
            }

            // Scans every frame for each call, so GetAllMeasuredDisplacementInfos reads all frames
            // once per batch.
            for (int i = 0; i < frameStorage.Count; ++i)
            {
                if (frameStorage.GetMeasuredData(i).BatchId == batchIndex)
                {
                    // The batch counts as computed if any of its frames has computed data for this
                    // scene.
                    batchComputed |= sceneStorage.ComputedData[i] != null;

                    // SingleOrDefault gives null when the frame has no unit of this type and
                    // throws when it has more than one.
                    GraphDataUnitBase graphData = sceneStorage.GetGraphData(i).GetPrimitiveGraphDataUnits(string.Empty, calibrationDataValueType).SingleOrDefault();
                    double? dataValue = graphData?.DataValue;
                    if (dataValue.HasValue)
                    {
                        computedDataList.Add(dataValue.Value);
                    }
                }
            }

            if (!batchComputed)
                return null;
            // Computed frames without a displacement value give an info with both values null,
            // which differs from the null returned for an uncomputed batch.
            if (computedDataList.Count == 0)
                return new MeasuredDisplacementInfo(null, null);
            // A single value has no spread, so the standard deviation stays null.
            if (computedDataList.Count == 1)
                return new MeasuredDisplacementInfo(computedDataList.Single(), null);

            double averageDisplacementMm = computedDataList.Average();
            // Population standard deviation, dividing by the count. For 1.0, 2.0 and 3.0 the
            // average is 2.0, the squared deviations 1, 0 and 1 average to 2/3, and the result is
            // about 0.816.
            double standardDeviation = Math.Sqrt(computedDataList.Average(value => Math.Pow(value - averageDisplacementMm, 2)));

            return new MeasuredDisplacementInfo(averageDisplacementMm, standardDeviation);
        }

        #endregion
    }
}
