using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DigitalImageCorrelation;
using DigitalImageCorrelation.IO;
using log4net;
using EvraRen.LicenseManager;
using EvraRen.Domain;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Export;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.ReportGenerator;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Presenter.Base.Services
{
    /// <summary>
    /// Provides access to test management functionality.
    /// </summary>
    /// <remarks> Implementation note: Methods are not asynchronous, so they can be easily used within a blocking dialog scope.
    /// Generally, do not add a parameter chechking to those methods - they are called from InputOutputHelper classes that performs checking itself.
    /// This checking cannot be performed by tests if user cancels the dialog.</remarks>
    public sealed class UiTestManager : SingleDisposeThreadInstanceObject, IUiTestManager
    {
        #region presenter - specific event supporting types

        public delegate void WorkflowStateEventHandler(WorkflowState state);
        public enum WorkflowState
        {
            PlayerStarting,
            PlayerStopped,
            SaveVideoStarting,
            SaveVideoStopped,
            HighSpeedDownloadCompleted,
            DataImported
        }

        #endregion presenter - specific event supporting types

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IMessageReporter _messageReporter;
        private readonly ProjectDomainServices _projectDomainServices;
        private readonly ShownFramesManager _shownFramesManager;
        private readonly UiStateManager _uiStateManager;

        private readonly List<IDisplayedCanvasImageProvider> _canvasImageProviders = new List<IDisplayedCanvasImageProvider>();

        private MeasurementRecordingTimerService _timerServiceOrNull;
        private bool _videoStopRequested;

        #region Constructors

        /// <exception cref="ArgumentNullException">Any argument is a null reference.</exception>
        internal UiTestManager(IMessageReporter msgReporter, ProjectDomainServices projectDomainServices,
            UiStateManager uiStateManager, ShownFramesManager shownFramesManager)
            : base(ThreadAccessCheckerMode.CheckAndEnforce)
        {
            _messageReporter = msgReporter != null ? msgReporter : throw new ArgumentNullException(nameof(msgReporter));
            _projectDomainServices = projectDomainServices != null ? projectDomainServices : throw new ArgumentNullException(nameof(projectDomainServices));
            _uiStateManager = uiStateManager != null ? uiStateManager : throw new ArgumentNullException(nameof(uiStateManager));
            _shownFramesManager = shownFramesManager != null ? shownFramesManager : throw new ArgumentNullException(nameof(shownFramesManager));

            // Subscribed for the lifetime of the domain manager. DisposeManagedResources does not
            // unsubscribe, so the domain manager keeps this instance alive.
            TestManager.StopLiveTestHandler += StopLiveTest;
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Test manager shared across the presenter.
        /// </summary>
        private DomainTestManager TestManager => _projectDomainServices.TestManager;

        /// <summary>
        /// Project storage shared across the presenter.
        /// </summary>
        private ProjectStorage ProjectStorage => _projectDomainServices.ProjectStorage;

        /// <summary>
        /// Gets the opened cameras currently used in the test.
        /// </summary>
        private IOpenedCameraSet CameraSetOrNull => ProjectStorage.CameraSet;

        /// <summary>
        /// Gets an indication if the test is currently running.
        /// </summary>
        public bool LiveTestRunning => TestManager.LiveTestRunning;

        /// <summary>
        /// Gets an indication if the recomputation is currently running.
        /// </summary>
        public bool RecomputationRunning => TestManager.RecomputationRunning;

        /// <summary>
        /// Gets an indication if processing has been done (data computed or loaded from binary file).
        /// </summary>
        public bool ProcessingReady => TestManager.ProcessingReady;

        #endregion Public Properties

        /// <summary>
        /// Registers cameras image providers so they can be used for graph and video save operations.
        /// </summary>
        /// <param name="canvasImageProviders">The image providers for all presenter main cameras.</param>
        /// <exception cref="ArgumentNullException">
        /// A value of <paramref name="canvasImageProviders" /> is a null reference.
        /// </exception>
        public void RegisterCanvasImageProviders(IReadOnlyCollection<IDisplayedCanvasImageProvider> canvasImageProviders)
        {
            if (canvasImageProviders == null)
            {
                throw new ArgumentNullException(nameof(canvasImageProviders));
            }

            // Providers are appended without checking for duplicates; Remove in the unregister
            // method deletes only one occurrence per call.
            _canvasImageProviders.AddRange(canvasImageProviders);
        }

        /// <summary>
        /// Unregisters cameras image providers so the associated image providers won't be used in saving operations anymore.
        /// </summary>
        /// <param name="canvasImageProviders">The image providers for all presenter cameras which are being unregistered..</param>
        /// <exception cref="ArgumentNullException">
        /// A value of <paramref name="canvasImageProviders" /> is a null reference.
        /// </exception>
        public void UnRegisterCanvasImageProviders(IReadOnlyCollection<IDisplayedCanvasImageProvider> canvasImageProviders)
        {
            if (canvasImageProviders == null)
            {
                throw new ArgumentNullException(nameof(canvasImageProviders));
            }

            foreach (var provider in canvasImageProviders)
            {
                _canvasImageProviders.Remove(provider);
            }
        }

        #region Modifiers and stuff

        /// <summary>
        /// Uncheck reference data modifiers for all scenes, tests.
        /// </summary>
        public void UncheckRefDataModifiersForAllScenes()
        {
            foreach (var sceneStorage in ProjectStorage.SceneStorages)
            {
                // Only the first camera storage of each scene is changed; this assumes every scene
                // has at least one camera.
                var refData = sceneStorage.CameraStorages[0].ReferenceData;
                refData.IsProbePairingActive = false;
                refData.SetActivePrimitiveType(PrimitiveType.None, false);
                sceneStorage.CameraStorages[0].ImageMeasuringData.SetActivePrimitiveType(PrimitiveType.None, false);
            }
        }

        #endregion Modifiers and stuff

        #region Export/Report

        /// <summary>
        /// Exports CSV file of the graph seleted series using given parameters.
        /// </summary>
        /// <param name="csvFilePath">The path to output csv file.</param>
        /// <param name="selectedSeries">The selected series for export.</param>
        /// <param name="parameters">The export parameters..</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="csvFilePath" /> is a null reference.</exception>
        public bool ExportGraphDataToCsv(string csvFilePath, IReadOnlyList<string> selectedSeries, GraphDataCsvExportParameters parameters, bool handledRemotely)
        {
            // The flag is assigned inside the blocking delegate, so the returned value is valid
            // only because RunBlockingWithReporting is awaited synchronously before the return.
            var success = false;

            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new CsvDataExporter(ProjectStorage);
                    exporter.ExportGraphDataToCsv(selectedSeries, csvFilePath, parameters);

                    ReportExportSucceeded(handledRemotely);
                    success = true;
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, handledRemotely);
                    success = false;
                }
            }, null);

            return success;
        }

        /// <summary>
        /// Exports HDF5 file of the graph seleted series using given parameters.
        /// </summary>
        /// <param name="hdf5FilePath">The path to output hdf5 file.</param>
        /// <param name="selectedSeries">The selected series for export.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="hdf5FilePath" /> is a null reference.</exception>
        public void ExportGraphDataToHdf5(string hdf5FilePath, IReadOnlyList<string> selectedSeries, Hdf5ExportParameters parameters)
        {
            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new Hdf5DataExporter(ProjectStorage);
                    exporter.ExportGraphDataToHdf5(selectedSeries, hdf5FilePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        /// <summary>
        /// Exports CSV file of the selected area sections using given parameters.
        /// </summary>
        /// <param name="csvFilePath">The path to output csv file.</param>
        /// <param name="selectedSectionNames">The selected area section names for export.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="csvFilePath" /> is a null reference.</exception>
        public void ExportAreaSectionsDataToCsv(string csvFilePath, IReadOnlyList<string> selectedSectionNames, AreaSectionsCsvExportParameters parameters)
        {
            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new CsvDataExporter(ProjectStorage);
                    exporter.ExportAreaSectionsDataToCsv(selectedSectionNames, csvFilePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        /// <summary>
        /// Exports HDF5 file of the selected area sections using given parameters.
        /// </summary>
        /// <param name="hdf5FilePath">The path to output hdf5 file.</param>
        /// <param name="selectedSectionNames">The selected area section names for export.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="hdf5FilePath" /> is a null reference.</exception>
        public void ExportAreaSectionsDataToHdf5(string hdf5FilePath, IReadOnlyList<string> selectedSectionNames, AreaSectionsHdf5ExportParameters parameters)
        {
            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new Hdf5DataExporter(ProjectStorage);
                    exporter.ExportAreaSectionsDataToHdf5(selectedSectionNames, hdf5FilePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        /// <summary>
        /// Exports CSV file of the area data using given parameters.
        /// </summary>
        /// <param name="csvFilePath">The path to output csv file.</param>
        /// <param name="selectedAreaName">The selected area name.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="csvFilePath" /> is a null reference.</exception>
        public void ExportAreaToCsv(string csvFilePath, string selectedAreaName, AreaDataCsvExportParameters parameters)
        {
            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new CsvDataExporter(ProjectStorage);
                    exporter.ExportAreaToCsv(selectedAreaName, csvFilePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        /// <summary>
        /// Exports HDF5 file of the area data using given parameters.
        /// </summary>
        /// <param name="hdf5FilePath">The path to output hdf5 file.</param>
        /// <param name="selectedAreaName">The selected area name.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="hdf5FilePath" /> is a null reference.</exception>
        public void ExportAreaToHdf5(string hdf5FilePath, string selectedAreaName, Hdf5ExportParameters parameters)
        {
            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new Hdf5DataExporter(ProjectStorage);
                    exporter.ExportAreaToHdf5(selectedAreaName, hdf5FilePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        /// <summary>
        /// Exports STL file of the area mesh data using given parameters.
        /// </summary>
        /// <param name="stlFilePath">The path to output stl file.</param>
        /// <param name="selectedAreaName">The selected area name for export.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="stlFilePath" /> is a null reference.</exception>
        public void ExportAreaToStl(string stlFilePath, string selectedAreaName, AreaDataStlExportParameters parameters)
        {
            // This check runs before the blocking scope, so a missing time slice mark throws to
            // the caller instead of being reported as a failed export.
            if (!ProjectStorage.TimeSliceMark.HasValue)
            {
                throw new InvalidOperationException("Time slice mark is not specified!");
            }

            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new MeshDataExporter(ProjectStorage);
                    exporter.ExportAreaToStl(selectedAreaName, ProjectStorage.TimeSliceMark.Value, stlFilePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        /// <summary>
        /// Exports VTK file of the area mesh data using given parameters.
        /// </summary>
        /// <param name="filePath">The path to output file.</param>
        /// <param name="selectedAreaName">The selected area name for export.</param>
        /// <param name="parameters">The export parameters.</param>
        /// <exception cref="ArgumentNullException">
        /// A value of <paramref name="filePath" /> or <paramref name="parameters" /> is a null reference.
        /// </exception>
        public void ExportAreaToVtk(string filePath, string selectedAreaName, AreaDataVtkExportParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    var exporter = new MeshDataExporter(ProjectStorage);
                    exporter.ExportAreaToVtk(selectedAreaName, filePath, parameters);

                    ReportExportSucceeded(false);
                }
                catch (Exception ex)
                {
                    ReportExportFailed(ex, false);
                }
            }, null);
        }

        private void ReportExportSucceeded(bool silentReport)
        {
            // The log text is always taken from the invariant culture, so logs read the same
            // whatever the UI language; the UI text uses the current culture.
            var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("dataExportedInfo", CultureInfo.InvariantCulture);

            ReportInfo(silentReport, PresenterBaseStrings.dataExportedInfo, infoMsgForLog);
        }

        private void ReportExportFailed(Exception ex, bool silentReport)
        {
            var errMsgForLog = PresenterBaseStrings.ResourceManager.GetString("failedToExportError", CultureInfo.InvariantCulture);

            ReportError(silentReport, PresenterBaseStrings.failedToExportError, errMsgForLog, ex);
        }

        /// <summary>
        /// Generates report: header + graph images
        /// </summary>
        /// <param name="graphImageProviders">The image providers for all requested graphs.</param>
        /// <param name="pdfFilePath">Output pdf file path.</param>
        /// <param name="headerImagePath">The header image path.</param>
        /// <param name="projectNotes">The audit trail data record notes.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="graphImageProviders" /> is a null reference.</exception>
        public void GenerateReport(IReadOnlyCollection<IDisplayedChartImageProvider> graphImageProviders, string pdfFilePath, string headerImagePath,
            string projectNotes)
        {
            if (graphImageProviders == null)
            {
                throw new ArgumentNullException(nameof(graphImageProviders));
            }

            _messageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    ReportGeneratorPdf.GenerateReport(pdfFilePath, headerImagePath, projectNotes, graphImageProviders, _canvasImageProviders);
                    // Process.Start opens the PDF with the shell's associated viewer. If it
                    // throws, the report file has already been written, but the generation-failed
                    // error is still reported.
                    Process.Start(pdfFilePath);

                    var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("reportGeneratedInfo", CultureInfo.InvariantCulture);
                    _messageReporter.ReportInfo(PresenterBaseStrings.reportGeneratedInfo, infoMsgForLog);
                }
                catch (Exception ex)
                {
                    var errMsgForLog = PresenterBaseStrings.ResourceManager.GetString("failedToGenerateReportError", CultureInfo.InvariantCulture);
                    _messageReporter.ReportError(PresenterBaseStrings.failedToGenerateReportError, errMsgForLog, ex);
                }
            }, null);
        }


        #endregion Export/Report

        /// <summary>
        /// Saves the buffered frames to the disk if any.
        /// </summary>
        public void SaveBufferedFramesIfAny()
        {
            // An empty buffer returns at once, and no progress dialog is shown.
            if (ProjectStorage.FrameStorage.IsBufferEmpty)
            {
                return;
            }

            // The handler is attached only for the duration of this blocking save and removed
            // afterwards, so progress from other long operations does not reach the percentage
            // display through this path. If the save throws, the removal on the last line is
            // skipped.
            TestManager.LongOperationProgressed += UpdatePercentageProgress;
            _messageReporter.RunBlockingWithReporting(() =>
            {
                TestManager.SaveCurrentlyBufferedFrames();
                var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("bufferedImagesSavedInfo", CultureInfo.InvariantCulture);

                _messageReporter.ReportInfoSilent(PresenterBaseStrings.bufferedImagesSavedInfo, infoMsgForLog);
            }, PresenterBaseStrings.savingBufferedImagesInfo);
            TestManager.LongOperationProgressed -= UpdatePercentageProgress;
        }

        /// <summary>
        /// Waits until live data are retrieved from all cameras.
        /// </summary>
        public void WaitForLiveData()
        {
            TestManager.WaitForLiveData();
        }

        public void StartAllCameras()
        {
            TestManager.StartAllCameras();
        }

        public void StopAllCameras()
        {
            TestManager.StopAllCameras();
        }


        /// <summary>
        /// Exports the currently shown video frames as video sequence with given parameters.
        /// Video sequence is saved in temporary folder and then moved to final destination.
        /// That prevents the file to exist after video export fails.
        /// </summary>
        /// <param name="saveVideoInfo">The save video parameters.</param>
        /// <param name="imageProvider">The displayed image provider to be used for image saving.</param>
        /// <exception cref="ArgumentException">
        /// A value of <see cref="SaveVideoInfo.VideoFilePath"/> is a null reference, an empty string,
        /// or solely contains white - space characters.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// A value of <see cref="SaveVideoInfo.FrameStep"/> is non-positive.
        /// </exception>
        /// <exception cref="ArgumentNullException">A value of <paramref name="imageProvider" /> is a null reference.</exception>
        public void SaveVideoSequence(SaveVideoInfo saveVideoInfo, IDisplayedCanvasImageProvider imageProvider)
        {
            // These checks run on the calling thread, so invalid input throws to the caller and
            // not from inside the background task.
            if (string.IsNullOrWhiteSpace(saveVideoInfo.VideoFilePath))
            {
                throw new ArgumentException("Valid video file path must be specified.", nameof(saveVideoInfo));
            }

            if (saveVideoInfo.FrameStep <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(saveVideoInfo), "Valid frame step must be specified.");
            }

            if (imageProvider == null)
            {
                throw new ArgumentNullException(nameof(imageProvider));
            }

            // An empty project or a range whose start equals its end returns without raising any
            // workflow notification or creating a file.
            if (ProjectStorage.IsEmpty || saveVideoInfo.RangeStart == saveVideoInfo.RangeEnd)
            {
                // Nothing to do.
                return;
            }

            _videoStopRequested = false;
            // The export runs on a thread-pool task, so this method returns before the file is
            // written; completion and failure are reported through the message reporter only. The
            // stop flag is reset before the task starts, so a StopVideoSequence call made before
            // this point has no effect on the new export.
            Task.Run(() =>
            {
                string temporaryVideoFile = null;

                try
                {
                _messageReporter.ReportInfoSilent(PresenterBaseStrings.videoSequenceExporting, null);
                PrepareForVideoSaving();

                var hasComputedFrames = ProjectStorage.CheckRangeForComputedData(saveVideoInfo.RangeStart, saveVideoInfo.RangeEnd);
                var hasSavedFrames = ProjectStorage.CheckRangeForSavedFrames(saveVideoInfo.RangeStart, saveVideoInfo.RangeEnd);

                var imageSize = imageProvider.GetDisplayedImageSize;
                var videoFormat = saveVideoInfo.GetVideoFormat();

                var ext = Path.GetExtension(saveVideoInfo.VideoFilePath);
                // The temporary name keeps the target extension, so the video format chosen from
                // the target path applies unchanged to the temporary file. A new Guid per call
                // keeps parallel or repeated exports from sharing a temporary file.
                temporaryVideoFile = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}{ext}");

                    using (var writer = new VideoWriter(temporaryVideoFile, videoFormat, saveVideoInfo.Fps,
                        new Size2<int>(imageSize.Width, imageSize.Height)))
                    {
                        // One matrix is reused for every frame, so each bitmap must match the size
                        // read before the loop; the writer was opened with that same size.
                        var frame = new Matrix<Sobriety.Geometry.Color>(imageSize.Height, imageSize.Width);
                        // The range is inclusive at both ends and walks in FrameStep increments.
                        // For example, RangeStart 0, RangeEnd 10 and FrameStep 4 visit frames 0, 4
                        // and 8, so frame 10 is not written unless the step lands on it.
                        for (var i = saveVideoInfo.RangeStart; i <= saveVideoInfo.RangeEnd; i += saveVideoInfo.FrameStep)
                        {
                            // The flag is read once per frame without a lock, so a stop request
                            // ends the export at the next frame boundary. The frames already
                            // written are still moved to the destination as a finished video.
                            if (_videoStopRequested)
                            {
                                // Stop requested.
                                break;
                            }

                            // The computed-frame filter applies only when the range holds at least
                            // one computed frame. If it holds none, every frame is written even
                            // when OnlyComputedFrames is set.
                            if (saveVideoInfo.OnlyComputedFrames && hasComputedFrames && !ProjectStorage.CheckMomentForComputedData(i))
                            {
                                // Should save only computed frames and current frame is not computed.
                                continue;
                            }

                            // The same rule applies to saved frames: frames are skipped only when
                            // the range holds some saved frames, so a range with no saved frames
                            // is exported in full.
                            if (hasSavedFrames && !ProjectStorage.CheckMomentForSavedFrames(i))
                            {
                                // Video may be exported only if there are saved frames in the given range...
                                // ... and current frame is not saved.
                                continue;
                            }

                            // The displayed image follows the seek, so the provider must be read
                            // after it. Reading before the seek would capture the frame that was
                            // shown before.
                            _shownFramesManager.SeekToFrame(i, true);

                            using (var bitmap = imageProvider.AcquireDisplayedImage(false))
                            {
                                if (bitmap == null)
                                {
                                    // Skip frame
                                    continue;
                                }

                                BitmapUtils.CopyBitmapToMatrix(bitmap, frame);
                                writer.WriteNextFrame(frame);
                            }
                        }
                    }

                    // The move happens only after the writer is disposed, so the file is closed
                    // and complete when it appears at the destination. An existing destination
                    // file is replaced, as its overwrite has already been confirmed; if the move
                    // fails, the catch block deletes the temporary file and reports a warning.
                    if (File.Exists(saveVideoInfo.VideoFilePath))
                    {
                        File.Delete(saveVideoInfo.VideoFilePath);
                    }

                    File.Move(temporaryVideoFile, saveVideoInfo.VideoFilePath);

                    var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("videoSequenceExportedto", CultureInfo.InvariantCulture);
                    _messageReporter.ReportInfoSilent(PresenterBaseStrings.videoSequenceExportedto + saveVideoInfo.VideoFilePath,
                        infoMsgForLog + saveVideoInfo.VideoFilePath);
                }
                catch (Exception ex)
                {
                    if (File.Exists(temporaryVideoFile))
                    {
                        File.Delete(temporaryVideoFile);
                    }

                    var errMsgForLog = PresenterBaseStrings.ResourceManager.GetString("videoSequenceExportFailed", CultureInfo.InvariantCulture);
                    _messageReporter.ReportWarning(PresenterBaseStrings.videoSequenceExportFailed,
                        errMsgForLog + Environment.NewLine + ex);
                }
                finally
                {
                    // The display returns to the reference frame and the SaveVideoStopped
                    // notification is raised on success, failure and stop alike. This pairs with
                    // the SaveVideoStarting notification raised at the start of the task.
                    _shownFramesManager.SeekToReference(false);
                    FinalizeVideoSaving();
                }
            });
        }


        /// <summary>
        /// Stops execution of <see cref="SaveVideoSequence"/>.
        /// </summary>
        public void StopVideoSequence()
        {
            _videoStopRequested = true;
        }


        /// <summary>
        /// Event raised when camera view capture is requested.
        /// </summary>
        public event EventHandler<CaptureRequestedEventArgs> CaptureRequested;

        /// <summary>
        /// Request image view capture
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="cameraId"></param>
        /// <param name="imageFilePath"></param>
        public void RequestCameraViewCapture(int sceneId, int cameraId, string imageFilePath)
        {
            //Raise the event
            CaptureRequested?.Invoke(this, new CaptureRequestedEventArgs(true, sceneId, cameraId, imageFilePath));
        }

        /// <summary>
        /// Request video sequence capture
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="cameraId"></param>
        /// <param name="videoFilePath"></param>
        public void RequestVideoSequenceCapture(int sceneId, int cameraId, string videoFilePath)
        {
            //Raise the event
            CaptureRequested?.Invoke(this, new CaptureRequestedEventArgs(false, sceneId, cameraId, videoFilePath));
        }

        public event EventHandler<ImageParametersRequestedEventArgs> ImageParametersRequested;

        public void RequestImageParametersChange(int sceneId, int cameraId, string command, int set)
        {
            //Raise the event
            ImageParametersRequested?.Invoke(this, new ImageParametersRequestedEventArgs(sceneId, cameraId, command, set));
        }

        public event EventHandler<CameraParametersRequestedEventArgs> CameraParametersRequested;

        public void RequestCameraParametersChange(int sceneId, int cameraId, string command, decimal set)
        {

            //Raise the event
            CameraParametersRequested?.Invoke(this, new CameraParametersRequestedEventArgs(sceneId, cameraId, command, set));
        }


        /// <summary>
        /// Gets the total data flow, assuming that data were not saved.
        /// </summary>
        /// <returns>The total data flow, or <code>null</code> (cannot be determined).</returns>
        public double? GetTotalEstimatedDataFlowRateMBperS()
        {
            // Without an opened camera set the rate cannot be determined, and null means unknown,
            // as in continuous mode.
            if (CameraSetOrNull == null)
            {
                return null;
            }

            // The FramesSaved check comes before the switch, so when frames are not saved the
            // result is 0.0 for every run mode, including continuous and unknown modes.
            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            var testParams = hiddenSettings.LiveTestParameters;
            if (!testParams.FramesSaved)
            {
                // There is no data flow when frames are not saved.
                return 0.0;
            }

            var dataFlowInfos = CameraSetOrNull.GetTotalEstimatedDataFlowInfos();

            switch (testParams.RunMode)
            {
                case LiveTestRunMode.Opportunistic:
                    {
                        // In opportunistic mode, one frame in every SavingIntervalFrames is saved.
                        // For example, a camera flow of 120 MB/s with an interval of 4 gives 30
                        // MB/s.
                        var eachSecondFlow = dataFlowInfos.Sum(info => info.GetDataFlowMBperS());
                        // A SavingIntervalFrames of zero makes this a division by zero on double,
                        // which returns infinity or NaN rather than throwing.
                        return eachSecondFlow / testParams.SavingIntervalFrames;
                    }
                case LiveTestRunMode.Periodical:
                    {
                        return dataFlowInfos.Sum(info =>
                            info.GetDataFlowMBperSForBatches(testParams.TimerIntervalMinutes, testParams.BatchSizeFrames));
                    }
                case LiveTestRunMode.Continuous:
                    {
                        return null; // In continuous mode we do not know for sure.
                    }
                case LiveTestRunMode.Streaming:
                    {
                        // Data is being thrown away all the time, no data flow exists.
                        return 0.0;
                    }
                default:
                    {
                        throw new InvalidOperationException("Specified LiveTestRunMode not supported.");
                    }
            }
        }

        /// <summary>
        /// Enables or disables the camera synchronization.
        /// </summary>
        /// <param name="enableSync">Indicates if synchronization should be enabled.</param>
        /// <param name="syncParameters">External synchronization parameters.</param>
        /// <returns>True if camera synchronization was successfully set or False otherwise.</returns>
        public bool SetCameraSynchronization(bool enableSync, CameraSyncParameters syncParameters)
        {
            try
            {
                TestManager.SetCameraSynchronization(enableSync, syncParameters);

                // A missing invariant log format falls back to an empty string so that
                // string.Format does not throw on null.
                var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("enableDisableCameraSync", CultureInfo.InvariantCulture) ?? string.Empty;
                var enabledStr = PresenterBaseStrings.ResourceManager.GetString("enabledStr", CultureInfo.InvariantCulture);
                var disabledStr = PresenterBaseStrings.ResourceManager.GetString("disabledStr", CultureInfo.InvariantCulture);
                _messageReporter.ReportInfo(
                    string.Format(PresenterBaseStrings.enableDisableCameraSync, enableSync ? PresenterBaseStrings.enabledStr : PresenterBaseStrings.disabledStr),
                    string.Format(infoMsgForLog, enableSync ? enabledStr : disabledStr));
                return true;
            }
            catch (InvalidOperationException e)
            {
                _messageReporter.ReportWarning(e.Message, e.ToString());
            }
            catch (Exception ex)
            {
                var errMsgForLog = PresenterBaseStrings.ResourceManager.GetString("enableDisableCameraSyncError", CultureInfo.InvariantCulture);
                _messageReporter.ReportError(PresenterBaseStrings.enableDisableCameraSyncError, errMsgForLog, ex);
            }

            return false;
        }


        #region AuxMethods

        private void UpdatePercentageProgress(object sender, IdentifiedProgressEventArgs e)
        {
            _messageReporter.ReportOperationProgress(e.PercentageCompleted);

            // A remaining time of zero or less is treated as unknown, so only the percentage is
            // reported.
            if (e.RemainingTimeSeconds > 0)
            {
                var text = PresenterBaseStrings.remainingTimeInfo + " ";
                // The remaining time is split into whole minutes and seconds. For example, 135
                // seconds gives 2 and 15, assuming the property is an integer type.
                text += string.Format(PresenterBaseStrings.minSecFormat,
                    e.RemainingTimeSeconds / 60, e.RemainingTimeSeconds % 60);

                _messageReporter.ReportInfoSilent(text, null);
            }
        }

        #endregion AuxMethods


        #region ITestManager implementation

        /// <summary>
        /// Occurs when the test state is changing by a client request (e.g. via UI) or computation result.
        /// </summary>
        public event EventHandler<TestStateEventArgs> TestStateChanging
        {
            add => TestManager.TestStateChanging += value;
            remove => TestManager.TestStateChanging -= value;
        }


        /// <summary>
        /// Occurs when the test state is changed either by a client request (e.g. via UI) or computation result.
        /// </summary>
        public event EventHandler<TestStateEventArgs> TestStateChanged
        {
            add => TestManager.TestStateChanged += value;
            remove => TestManager.TestStateChanged -= value;
        }

        /// <summary>
        /// Occurs when the computation is failed during test or recomputation.
        /// </summary>
        public event EventHandler<FailedEventArgs> ComputationFailedAsync
        {
            add => TestManager.ComputationFailedAsync += value;
            remove => TestManager.ComputationFailedAsync -= value;
        }

        /// <summary>
        /// Occurs when some long operation is progressed.
        /// </summary>
        public event EventHandler<IdentifiedProgressEventArgs> LongOperationProgressed
        {
            add => TestManager.LongOperationProgressed += value;
            remove => TestManager.LongOperationProgressed -= value;
        }
        #endregion ITestManager implementation

        /// <summary>
        /// Occurs when the test is commanded to stop
        /// </summary>
        public event EventHandler StopLiveTestHandler;

        private void StopLiveTest(object sender, EventArgs e)
        {
            // The forwarded event is raised with null sender and args, so handlers must not rely
            // on either.
            StopLiveTestHandler?.Invoke(null, null);
        }

        #region UiTestManager implementation

        /// <summary>
        /// Called when managed resources should be disposed.
        /// </summary>
        protected override void DisposeManagedResources()
        {
        }


        /// <summary>
        /// Starts the live test during which all cameras are opened and synchronized and then individual measurements are computed.
        /// </summary>
        /// <param name="startTestingMachine">A value indicating whether to start associated testing machine.</param>
        /// <param name="handledRemotely">A value indicating whether this command is handled remotely.</param>
        /// <returns> Indicates if action was successful.</returns>
        public bool StartLiveTest(bool startTestingMachine, bool handledRemotely)
        {
            if (!_messageReporter.Responsive)
            {
                // The message dialog currently processed - cannot execute another event...
                return false;
            }

            
            // if enforcement, cannot proceed

            string warnMsg = null;

            string enforcementMessage = _uiStateManager.CurrentState.IsRunTestExecutingEnabled;           

            // A UI-state enforcement message takes precedence over the licence check, so the user
            // sees the state reason first. The licence is queried only when the state allows the
            // run.
            if (!string.IsNullOrEmpty(enforcementMessage))
            {
                warnMsg = enforcementMessage;
            }
            else if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.RunTest))
            {
                warnMsg = PresenterBaseStrings.runTestIsNotSupportedWarning;
            }

            if (!string.IsNullOrEmpty(warnMsg))
            {
                ReportInfo(handledRemotely, warnMsg, null);
                return false;
            }


            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            var testParams = hiddenSettings.LiveTestParameters;

            // Only periodical mode defers the start to a timer service, which calls
            // StartInitializedLiveTest on each tick. Every other mode starts immediately.
            if (testParams.RunMode != LiveTestRunMode.Periodical)
            {
                // For continuous modes, start the test directly.
                TestManager.StartLiveTest(startTestingMachine, handledRemotely);
            }
            else
            {
                // For periodical mode, create timer that will periodically call the StartInitializedLiveTest method.
                if (_timerServiceOrNull != null)
                {
                    // Only one timer may exist at a time. StopLiveTest in periodical mode disposes
                    // it and sets the field back to null, and that is the only place it is
                    // cleared.
                    throw new InvalidOperationException("Timer already started.");
                }

                _timerServiceOrNull = new MeasurementRecordingTimerService(_messageReporter, TestManager, startTestingMachine);
            }
            var savedMode = testParams.FramesSaved ? "frames saved" : "frames not saved";
            var recordingMode = testParams.RunMode == LiveTestRunMode.Streaming
                ? "without recording data"
                : savedMode;
            recordingMode = testParams.InitializeOnly ? recordingMode + ", initialize only" : recordingMode;
            _messageReporter.StartProgressAutoReporting();

            var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("testStartedInfo", CultureInfo.InvariantCulture);
            _messageReporter.ReportInfoSilent(PresenterBaseStrings.testStartedInfo, infoMsgForLog + " (" + recordingMode + ")");

            LogComputationParameters();

            return true;
        }


        /// <summary>
        /// Starts the initialized live test resulting in initializing measurement recording.
        /// </summary>
        /// <param name="startTestingMachine"></param>
        /// <remarks> Used by <see cref="MeasurementRecordingTimerService" />.</remarks>
        public void StartInitializedLiveTest(bool startTestingMachine)
        {
            TestManager.StartInitializedLiveTest(startTestingMachine);

            var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("initializedLiveTestStarted", CultureInfo.InvariantCulture);
            _messageReporter.ReportInfoSilent(PresenterBaseStrings.initializedLiveTestStarted, infoMsgForLog);
        }


        /// <summary>
        /// Stops the live test.
        /// </summary>
        /// <param name="stopTestingMachine">A value indicating whether to stop associated testing machine.</param>
        /// <param name="handledRemotely">A value indicating whether this command is handled remotely.</param>
        /// <returns> Indicates if action was successful.</returns>
        public bool StopLiveTest(bool stopTestingMachine, bool handledRemotely)
        {
            if (!_messageReporter.Responsive)
            {
                // The message dialog currently processed - cannot execute another event...
                return false;
            }

            // Running state is checked before the mode branch, so in periodical mode a timer that
            // is waiting between runs counts as stopped whenever TestManager reports no live test.
            if (!TestManager.LiveTestRunning)
            {
                ReportInfo(handledRemotely, PresenterBaseStrings.testIsNotRunningWarning, null);
                return false;
            }

            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            var testParams = hiddenSettings.LiveTestParameters;

            // The run mode is read again at stop time. If the settings changed mode while a test
            // was running, this branch can differ from the one taken at start, and the timer may
            // then be missing or left running.
            if (testParams.RunMode != LiveTestRunMode.Periodical)
            {
                // For continuous modes, just stop the test directly.
                var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("stoppingTestInfo", CultureInfo.InvariantCulture);
                _messageReporter.ReportInfoSilent(PresenterBaseStrings.stoppingTestInfo, infoMsgForLog);
                TestManager.StopLiveTest(stopTestingMachine, handledRemotely);
            }
            else
            {
                // For periodical modes, dispose the timer object effectively stopping the timer.
                if (_timerServiceOrNull == null)
                {
                    throw new InvalidOperationException("Timer not started.");
                }

                // Disposing the timer is the whole stop in periodical mode;
                // TestManager.StopLiveTest is not called from this branch.
                _timerServiceOrNull.Dispose();
                _timerServiceOrNull = null;
            }

            return true;
        }

        /// <summary>
        /// Resumes a paused live test.
        /// </summary>
        public void ResumePausedLiveTest()
        {
            TestManager.ResumePausedLiveTest();            
        }

        private void ReportInfo(bool silentReport, string infoMsgForUi, string infoMsgForLog)
        {
            if (silentReport)
            {
                _messageReporter.ReportInfoSilent(infoMsgForUi, infoMsgForLog);
            }
            else
            {
                _messageReporter.ReportInfo(infoMsgForUi, infoMsgForLog);
            }
        }

        private void ReportError(bool silentReport, string errMsgForUi, string errMsgForLog, Exception ex)
        {
            if (silentReport)
            {
                _messageReporter.ReportErrorSilent(errMsgForUi, errMsgForLog, ex);
            }
            else
            {
                _messageReporter.ReportError(errMsgForUi, errMsgForLog, ex);
            }
        }

        /// <summary>
        /// Starts the recomputation of the test, i.e. re-computes individual measurements for all saved and gathered camera frames.
        /// </summary>
        /// <param name="handledRemotely">A value indicating whether this command is handled remotely.</param>
        /// <returns>Recomputation was successfully started.</returns>
        public bool StartRecomputation(bool handledRemotely)
        {
            if (!_messageReporter.Responsive)
            {
                return false; // The message dialog currently processed - cannot execute another event...
            }

            //if enforcement, cannot proceed

            string warnMsg = null;

            string enforcementMessage = _uiStateManager.CurrentState.IsRecomputeExecutingEnabled;

            // The same ordering applies as for starting a live test: the state message first, then
            // the licensed-feature check.
            if (!string.IsNullOrEmpty(enforcementMessage))
            {
                warnMsg = enforcementMessage;
            }
            else if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.Recompute))
            {
                warnMsg = PresenterBaseStrings.recomputeIsNotSupportedWarning;
            }

            if (!string.IsNullOrEmpty(warnMsg))
            {
                ReportInfo(handledRemotely, warnMsg, null);
                return false;
            }

            // The argument false selects full recomputation; post-processing passes true to the
            // same call.
            TestManager.StartRecomputation(false, handledRemotely);

            var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("recomputationStartedInfo", CultureInfo.InvariantCulture);
            _messageReporter.ReportInfoSilent(PresenterBaseStrings.recomputationStartedInfo, infoMsgForLog);

            LogComputationParameters();

            return true;
        }

        /// <summary>
        /// Starts the post-processing of the test.
        /// </summary>
        /// <param name="handledRemotely">A value indicating whether this command is handled remotely.</param>
        /// <returns>Post-processing was successfully started.</returns>
        public bool StartPostProcessing(bool handledRemotely)
        {
            //if enforcement, cannot proceed - or need a confirmation
            string enforcementMessage = _uiStateManager.CurrentState.IsPostProcessingExecutingEnabled;

            if (!string.IsNullOrEmpty(enforcementMessage))
            {
                ReportInfo(handledRemotely, enforcementMessage, null);
                return false;
            }

            string confirmMsg = _uiStateManager.CurrentState.DoesPostProcessingNeedConfirmation;

            // Post-processing proceeds only on an explicit Yes. Any other answer, including
            // closing the dialog, cancels it.
            if (!string.IsNullOrEmpty(confirmMsg) &&
                _messageReporter.ReportWarningYesNo(confirmMsg, null) != EnhancedDialogResult.Yes)
            {
                return false;
            }

            TestManager.StartRecomputation(true, handledRemotely);

            var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("recomputationStartedInfo", CultureInfo.InvariantCulture);
            var postprocessingmsg = PresenterBaseStrings.ResourceManager.GetString("postProcessingOnlyInfo", CultureInfo.InvariantCulture);
            _messageReporter.ReportInfoSilent(PresenterBaseStrings.recomputationStartedInfo + " (" + PresenterBaseStrings.postProcessingOnlyInfo + ")",
                infoMsgForLog + " (" + postprocessingmsg + ")");

            LogComputationParameters(postprocessing: true);

            return true;
        }

        /// <summary>
        /// Stops the recomputation of the test.
        /// </summary>
        /// <param name="handledRemotely">A value indicating whether this command is handled remotely.</param>
        /// <returns> Indicates if action was successful.</returns>
        public bool StopRecomputation(bool handledRemotely)
        {
            if (!_messageReporter.Responsive)
            {
                return false; // The message dialog currently processed - cannot execute another event...
            }

            if (!TestManager.RecomputationRunning)
            {
                ReportInfo(handledRemotely, PresenterBaseStrings.recomputeIsNotRunningWarming, null);
                return false;
            }

            var infoMsgForLog = PresenterBaseStrings.ResourceManager.GetString("recomputationStoppingInfo", CultureInfo.InvariantCulture);
            _messageReporter.ReportInfoSilent(PresenterBaseStrings.recomputationStoppingInfo, infoMsgForLog);
            TestManager.StopRecomputation(handledRemotely);

            return true;
        }

        /// <summary>
        /// The post-processing log lists only the incremental step and vector settings, while a
        /// full computation also logs polygon input and the correlation options. Every value is
        /// read even when only the shorter set is written.
        /// </summary>
        private void LogComputationParameters(bool postprocessing = false)
        {
            var computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            var postprocessingParameters = SettingsLocator.Instance.GetSettings<PresentationSettings>().PostProcessingParameters;

            var polygonInputMode = computationSettings.FullFieldMeasurementParameters.PolygonInputMethod.ToString();
            var polygonInputNumVertices = computationSettings.FullFieldMeasurementParameters.DiscreteCircleVertices.ToString();
            var incrementalStep = computationSettings.CorrelationParameters.IncrementalCorrelationParameters.ImagesBetweenReferenceImageResets.ToString();
            var vectorDensity = postprocessingParameters.VectorDensity.ToString();
            var vectorDensityMultiplier = postprocessingParameters.VectorMultiplier.ToString();

            var inTimeDicCorrelationOptions = computationSettings.CorrelationParameters.GetInTimeDicCorrelationOptions();
            var betweenCamerasDicCorrelationOptions = computationSettings.CorrelationParameters.GetBetweenCamerasDicCorrelationOptions();
            var templateSizeInTime = inTimeDicCorrelationOptions.TemplateSize;
            var templateSizeStereo = betweenCamerasDicCorrelationOptions.TemplateSize;
            // Template sizes are logged as height by width. For example, a template 21 high and 31
            // wide is written as 21x31.
            var templateSizeInTimeString = templateSizeInTime.Height.ToString() + "x" + templateSizeInTime.Width.ToString();
            var templateSizeStereoString = templateSizeStereo.Height.ToString() + "x" + templateSizeStereo.Width.ToString();
            var correlationSpeedInTime = inTimeDicCorrelationOptions.Speed.ToString();
            var correlationSpeedStereo = betweenCamerasDicCorrelationOptions.Speed.ToString();
            var transformationTypeInTime = inTimeDicCorrelationOptions.Parameters.ToString();
            var transformationTypeStereo = betweenCamerasDicCorrelationOptions.Parameters.ToString();

            var parameters = "Parameters:" +
                             "\n\tpolygon_input_mode = " + polygonInputMode +
                             "\n\tpolygon_input_number_of_vertices = " + polygonInputNumVertices +
                             "\n\tincremental_step = " + incrementalStep +
                             "\n\tvector_density = " + vectorDensity +
                             "\n\tvector_multiplier = " + vectorDensityMultiplier +
                             "\n\ttemplate_size_in_time = " + templateSizeInTimeString +
                             "\n\ttemplate_size_stereo = " + templateSizeStereoString +
                             "\n\tcorrelation_speed_in_time = " + correlationSpeedInTime +
                             "\n\tcorrelation_speed_stereo = " + correlationSpeedStereo +
                             "\n\ttransformation_type_in_time = " + transformationTypeInTime +
                             "\n\ttransformation_type_stereo = " + transformationTypeStereo;

            var postProcessingParams = "Parameters:" +
                                       "\n\tincremental_step = " + incrementalStep +
                                       "\n\tvector_density = " + vectorDensity +
                                       "\n\tvector_multiplier = " + vectorDensityMultiplier;

            if (postprocessing)
            {
                Log.Info(postProcessingParams);
            }
            else
            {
                Log.Info(parameters);
            }
        }

        #endregion UiTestManager implementation

        #region UiTest Specific


        /// <summary>
        /// Locks this object for further commands
        /// </summary>
        private readonly object _thisLock = new object();

        /// <summary>
        /// Prepare test manager for video operations, locking it and notifying testers.
        /// </summary>
        public void PrepareForSeekerPlaying()
        {
            // Every notification is raised under the same lock, so handlers never run concurrently
            // with one another. A handler that blocks on work needing this lock would deadlock.
            lock (_thisLock)
            {
                WorkflowStateChanging?.Invoke(WorkflowState.PlayerStarting);
            }
        }

        /// <summary>
        /// Finalizes test manager works with video, unlocking it and notifying testers. Video working can be resumed.
        /// </summary>
        public void FinalizeSeekerPlaying()
        {
            lock (_thisLock)
            {
                WorkflowStateChanging?.Invoke(WorkflowState.PlayerStopped);
            }
        }

        private void PrepareForVideoSaving()
        {
            lock (_thisLock)
            {
                // This is raised from the video export task, so handlers receive it on a
                // thread-pool thread.
                WorkflowStateChanging?.Invoke(WorkflowState.SaveVideoStarting);
            }
        }

        private void FinalizeVideoSaving()
        {
            lock (_thisLock)
            {
                WorkflowStateChanging?.Invoke(WorkflowState.SaveVideoStopped);
            }
        }

        /// <summary>
        /// Notify that prepare high speed download has been prepared for locking
        /// </summary>
        public void NotifyHighSpeedDownloadComplete()
        {
            lock (_thisLock)
            {
                WorkflowStateChanging?.Invoke(WorkflowState.HighSpeedDownloadCompleted);
            }
        }

        /// <summary>
        /// Notify that the test data import has been completed
        /// </summary>
        public void NotifyDataImportFinished()
        {
            lock (_thisLock)
            {
                WorkflowStateChanging?.Invoke(WorkflowState.DataImported);
            }
        }

        /// <summary>
        /// Notifies that WorkflowState is changing, so the running operation should be notified.
        /// </summary>
        public event WorkflowStateEventHandler WorkflowStateChanging;

        #endregion UiTest Specific
    }
}
