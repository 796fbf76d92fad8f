/*
 * Drives a merged GL canvas panel for one scene group. The canvas can show camera frames, the
 * reference tracked data with correlation templates, the deformed (computed) data for a frame, and
 * measuring data. When a project opens, the presenter reads the settings and selects the scene
 * storage by the view's SceneGroupIndex. It also takes the reference and measuring data of that
 * scene's first camera storage, initializes the view, and subscribes to test-manager, storage,
 * settings, data and shown-frame events; OnProjectClosing removes each subscription. Each redraw
 * chooses between the reference with templates and the deformed data by comparing the shown frame
 * with the reference frame and checking whether the reference is locked. Subclasses supply the
 * camera frame indices and how each kind of data and the templates are drawn.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Dialogs.Views;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using JetBrains.Annotations;
using log4net;

namespace EvraRen.Presenter.Base.Panels
{
    /// <summary>
    /// Most fields are filled in OnProjectOpened, and the event handlers use them without checks,
    /// so the handlers assume a project is open.
    /// </summary>
    public abstract class MergedGLCanvasPresenter : MasterViewProjectLifetimeAwarePresenter<IMergedGLCanvasPanelView>
    {
        private readonly IViewFactory _viewFactory;
        /// <summary>
        /// One entry per camera drawn by this panel, each an index into the frame lists delivered
        /// by the shown-frames manager; GetCameraFrameData and GetFocusedPixels map through it.
        /// </summary>
        private IReadOnlyList<int> _cameraFrameIndices;
        private PresentationSettings _presentationSettings;
        /// <summary>
        /// Pixel reference data of camera storage 0; its PropertyChanged handler is attached to
        /// this instance, so the same instance must be detached on close.
        /// </summary>
        private ReferenceTrackedData _referenceDataPx;
        private ReferenceTrackedData _measuringDataPx;
        /// <summary>
        /// Stays null when the project has no camera set; DisplayFramesAndComputedData then treats
        /// the camera as not running.
        /// </summary>
        private IPropertyCameras _sceneCamera;
        /// <summary>
        /// Either the scene storage itself, when it implements IUiParametersStorage, or camera
        /// storage 0; the flip, rotate and label setters write back to it.
        /// </summary>
        private IUiParametersStorage _uiParamsStorage;

        protected ISceneStorage SceneStorage;
        protected ComputationSettings ComputationSettings;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType!);

        protected MergedGLCanvasPresenter(IApplicationUiServices appServices, IMergedGLCanvasPanelView view)
            : base(appServices, view)
        {
            _viewFactory = appServices.ViewFactory;
        }

        /// <summary>
        /// The returned indices must be valid for the frame lists delivered by the shown-frames
        /// manager, or GetCameraFrameData indexes out of range.
        /// </summary>
        protected abstract IReadOnlyList<int> GetCameraFrameIndices();
        public abstract bool SetCoordSystemShown(bool value);
        public abstract bool SetMetrologyToolShown(bool value);

        protected override void OnWindowOpen()
        {
            // The UI stays disabled until OnProjectOpened enables it.
            MasterView.EnableUi(false);
            base.OnWindowOpen();
        }

        protected override void OnProjectOpened()
        {
            MasterView.EnableUi(true);

            // Settings are read on each project open; these same instances are detached in
            // OnProjectClosing.
            _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            ComputationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // The view's SceneGroupIndex selects the scene storage and, below, the camera set
            // entry.
            SceneStorage = ProjectStorageOrNull!.SceneStorages[MasterView.Id.SceneGroupIndex];

            // hotfix: since there are no reference images, this would crash - now the check is in a place where no exception is raised
            if (ProjectStorageOrNull.CameraSet != null)
            {
                _sceneCamera = ProjectStorageOrNull.CameraSet.PropertyCameras[MasterView.Id.SceneGroupIndex];
            }

            // Camera storage 0 supplies the reference and measuring data, so the scene needs at
            // least one camera storage.
            _referenceDataPx = SceneStorage.CameraStorages[0].ReferenceData;
            _measuringDataPx = SceneStorage.CameraStorages[0].ImageMeasuringData;
            _uiParamsStorage = SceneStorage as IUiParametersStorage ?? SceneStorage.CameraStorages[0];
            // Called after SceneStorage is set, because subclasses read project storage to pick
            // their indices.
            _cameraFrameIndices = GetCameraFrameIndices();

            MasterView.IsCoordinateSystemBtnEnabled = true;
            MasterView.SetVideoSavingEnabled(true);
            // The second argument is false here, while a later post-processing change passes
            // ReferenceDataLocked.
            MasterView.SetVectorMultiplier(_presentationSettings.PostProcessingParameters.VectorMultiplier, false);

            // The view gets measuring data, camera parameters, reference data and the color scheme
            // before anything is drawn.
            MasterView.InitMeasuringData(_measuringDataPx);
            MasterView.RestoreCameraParameters(_uiParamsStorage.UiParameters);
            InitReferenceData();
            RefreshColorScale();

            // For an empty project the reference data and templates are drawn at once; otherwise
            // this method draws nothing itself and leaves drawing to the handlers subscribed
            // below.
            if (ProjectStorageOrNull.IsEmpty)
            {
                ShowReferenceDataWithTemplatesAndRefreshCanvasOnUiThread();
            }

            // The handlers are attached only after every field they read has been set.
            TestManagerOrNull!.CaptureRequested += TestManager_CaptureRequested;

            ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;

            _presentationSettings.PropertyChanged += PresentationSettings_PropertyChanged;
            ComputationSettings.PropertyChanged += ComputationSettings_PropertyChanged;

            SceneStorage.DetachedParametersChanged += SceneStorage_DetachedParametersChanged;
            SceneStorage.ExtensometerCalibrationChanged += SceneStorage_ExtensometerCalibrationChanged;
            SceneStorage.MeasuringDataChanged += SceneStorage_MeasuringDataChanged;
            SceneStorage.ReferenceDataChanged += SceneStorage_ReferenceDataChanged;

            _referenceDataPx.PropertyChanged += ReferenceOrMeasuringData_PropertyChanged;
            _measuringDataPx.PropertyChanged += ReferenceOrMeasuringData_PropertyChanged;

            ShownFramesManagerOrNull!.ShownFrames += ShownFramesManager_ShownFrames;
        }

        protected override void OnProjectClosing()
        {
            MasterView.EnableUi(false);

            // Each subscription made in OnProjectOpened has its matching removal here.
            ShownFramesManagerOrNull!.ShownFrames -= ShownFramesManager_ShownFrames;
            TestManagerOrNull!.CaptureRequested -= TestManager_CaptureRequested;

            ProjectStorageOrNull!.DataCleared -= ProjectStorage_DataCleared;

            _presentationSettings.PropertyChanged -= PresentationSettings_PropertyChanged;
            ComputationSettings.PropertyChanged -= ComputationSettings_PropertyChanged;

            SceneStorage!.DetachedParametersChanged -= SceneStorage_DetachedParametersChanged;
            SceneStorage.ExtensometerCalibrationChanged -= SceneStorage_ExtensometerCalibrationChanged;
            SceneStorage.MeasuringDataChanged -= SceneStorage_MeasuringDataChanged;
            SceneStorage.ReferenceDataChanged -= SceneStorage_ReferenceDataChanged;

            _referenceDataPx.PropertyChanged -= ReferenceOrMeasuringData_PropertyChanged;
            _measuringDataPx.PropertyChanged -= ReferenceOrMeasuringData_PropertyChanged;
        }

        protected override void OnTestStateChanging([NotNull] object sender, [NotNull] TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            // While a test is starting or stopping, the metrology, focus, video-saving and overlay
            // interactions are switched off; other states leave them unchanged.
            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.TestStopping:
                    MasterView.SetMetrologyToolEnabled(false);
                    MasterView.SetFocusToolEnabled(false);
                    MasterView.SetVideoSavingEnabled(false);
                    MasterView.OverlayInteractivityEnabled = false;
                    break;
            }
        }

        protected override void OnTestStateChanged([NotNull] object sender, [NotNull] TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            // Switches back on the tools that OnTestStateChanging disabled, once the test is
            // initialized or stopped.
            switch (e.TestState)
            {
                case DomainTestState.TestInitialized:
                case DomainTestState.TestStopped:
                    MasterView.SetMetrologyToolEnabled(true);
                    MasterView.SetFocusToolEnabled(true);
                    MasterView.SetVideoSavingEnabled(true);
                    MasterView.OverlayInteractivityEnabled = true;
                    break;
            }
        }

        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
            // Video saving is disabled while the player runs, and the stop-video control is
            // visible only while saving; any other state is ignored.
            switch (state)
            {
                case UiTestManager.WorkflowState.PlayerStarting:
                    MasterView.SetVideoSavingEnabled(false);
                    break;
                case UiTestManager.WorkflowState.PlayerStopped:
                    MasterView.SetVideoSavingEnabled(true);
                    break;
                case UiTestManager.WorkflowState.SaveVideoStarting:
                    MasterView.SetStopVideoVisible(true);
                    break;
                case UiTestManager.WorkflowState.SaveVideoStopped:
                    MasterView.SetStopVideoVisible(false);
                    break;
            }
        }

        private void ShownFramesManager_ShownFrames([NotNull] object? sender, [NotNull] ShownFramesEventArgs e)
        {
            // Arriving camera frames are shown without data, and a seek or a finished computation
            // shows frames plus data for e.FrameIndexOrNegative. None does nothing, and any other
            // value throws.
            switch (e.EventType)
            {
                case ShownFramesEventType.CameraFramesArrived:
                    DisplayCameraFramesWithoutData(e.Frames);
                    MasterView.RefreshCanvas();
                    break;
                case ShownFramesEventType.SeekPerformed:
                    DisplayFramesAndComputedData(e.FrameIndexOrNegative, e.Frames);
                    MasterView.RefreshCanvas();
                    break;
                case ShownFramesEventType.FrameDataComputed:
                    DisplayFramesAndComputedData(e.FrameIndexOrNegative, e.Frames);
                    MasterView.RefreshCanvas();
                    break;
                case ShownFramesEventType.None:
                    break;
                default:
                    throw new InvalidOperationException("Unknown ShownFramesEventType.");
            }
        }

        public void SaveVideoSequence()
        {
            using ISaveVideoDialogView saveVideoDialogView = _viewFactory.CreateWindow<ISaveVideoDialogView>(MasterView.Id);

            if (saveVideoDialogView.ShowModal() == EnhancedDialogResult.Ok)
            {
                TestManagerOrNull!.SaveVideoSequence(saveVideoDialogView.ModalData, MasterView);
            }
        }

        public void StopVideoSequence()
        {
            TestManagerOrNull!.StopVideoSequence();
        }

        /// <summary>
        /// Each of these setters replaces UiParameters with the transformed value, so the change
        /// reaches the storage as an assignment.
        /// </summary>
        public void SetFlipV(bool isFlipped)
        {
            _uiParamsStorage.UiParameters = _uiParamsStorage.UiParameters.FlipV(isFlipped);
        }

        public void SetFlipH(bool isFlipped)
        {
            _uiParamsStorage.UiParameters = _uiParamsStorage.UiParameters.FlipH(isFlipped);
        }

        public void SetRotateL(bool isRotated)
        {
            _uiParamsStorage.UiParameters = _uiParamsStorage.UiParameters.RotateL(isRotated);
        }

        public void SetRotateR(bool isRotated)
        {
            _uiParamsStorage.UiParameters = _uiParamsStorage.UiParameters.RotateR(isRotated);
        }

        public void SetLabelsHidden(bool areHidden)
        {
            _uiParamsStorage.UiParameters = _uiParamsStorage.UiParameters.ShowOrHideLabels(areHidden);
        }

        public void ShowAllProbes()
        {
            // Acts only on camera storage 0, the same reference data this panel draws.
            SceneStorage.CameraStorages[0].ReferenceData.ShowAllPrimitives();
        }

        public void UncheckRefDataModifiers()
        {
            TestManagerOrNull!.UncheckRefDataModifiersForAllScenes();
        }

        public void AdvanceFrame(int frameOffset)
        {
            // The manager decides whether the offset can be applied.
            ShownFramesManagerOrNull!.AdvanceFrameIfPossible(frameOffset);
        }

        public bool[,]? GetFocusedPixels(int cameraIndexInScene)
        {
            // Returns null before a project has set the indices, or when the index is out of
            // range. For example, the stereo subclass has one index, so cameraIndexInScene 1 gives
            // null.
            if (_cameraFrameIndices == null || cameraIndexInScene < 0 || cameraIndexInScene >= _cameraFrameIndices.Count)
            {
                return null;
            }

            using CountedRef<CameraFrameData>? shownFrame = ShownFramesManagerOrNull?.GetShownFrame(MasterView.Id.SceneGroupIndex, _cameraFrameIndices[cameraIndexInScene]);
            return FocusDetector.ComputeMask(shownFrame?.Value);
        }

        public bool[,]? GetFocusedPixels(CameraFrameData frame)
        {
            return FocusDetector.ComputeMask(frame);
        }

        protected void ShowReferenceDataWithTemplatesAndRefreshCanvasOnUiThread()
        {
            // The three steps run together on the UI thread, so the templates and the canvas
            // refresh follow the reference draw.
            MasterView.RunOnUiThread(() =>
            {
                ShowReferenceData();
                RefreshTemplates();
                MasterView.RefreshCanvas();
            });
        }
        
        private void TestManager_CaptureRequested([NotNull] object? sender, [NotNull] CaptureRequestedEventArgs e)
        {
            // The request is handled only when its SceneId matches the view's SceneGroupIndex and
            // its CameraId matches the view's CameraCount.
            int sceneId = MasterView.Id.SceneGroupIndex;
            int cameraId = MasterView.Id.CameraCount;
            
            if (sceneId != e.SceneId || cameraId != e.CameraId)
            {
                return;
            }
                
            // When ImageOrVideo is true, the displayed image is saved, and only ExternalException
            // is logged; any other exception propagates. The video branch logs every exception.
            if (e.ImageOrVideo)
            {
                try
                {
                    using var bmp = MasterView.AcquireDisplayedImage(true);
                    bmp.Save(e.FilePath);
                }
                catch (System.Runtime.InteropServices.ExternalException excp)
                {
                    Log.Error("Failed to save image via API command!", excp);
                }
            }
            else
            {
                try
                {
                    SaveVideoInfo info = new (e.FilePath, ProjectStorageOrNull);
                    TestManagerOrNull!.SaveVideoSequence(info, MasterView);
                }
                catch (Exception excp)
                {
                    Log.Error("Failed to save video via API command!", excp);
                }
            }
        }

        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            // Cleared data is ignored while a recomputation runs. Otherwise the scale range is
            // reset, and the reference is redrawn only when no live test is running.
            if (TestManagerOrNull!.RecomputationRunning)
            {
                return;
            }

            MasterView.ResetScaleRange();

            if (!TestManagerOrNull.LiveTestRunning)
            {
                ShowReferenceDataWithTemplatesAndRefreshCanvasOnUiThread();
            }
        }

        /// <summary>
        /// Virtual so subclasses can react to more settings. A color-scale change rebuilds the
        /// scheme and redraws the shown data.
        /// </summary>
        protected virtual void PresentationSettings_PropertyChanged([NotNull] object? sender, PresentationSettingPropertyName name)
        {
            switch (name)
            {
                case PresentationSettingPropertyName.ColorScaleParameters:
                    RefreshColorScale();
                    RefreshShownData();
                    break;

                case PresentationSettingPropertyName.PostProcessingParameters:
                    // Unlike at project open, the reference lock state is passed as the second
                    // argument.
                    MasterView.SetVectorMultiplier(_presentationSettings.PostProcessingParameters.VectorMultiplier, ProjectStorageOrNull.ReferenceDataLocked);
                    break;
            }
        }

        private void ComputationSettings_PropertyChanged([NotNull] object? sender, ComputationSettingPropertyName name)
        {
            switch (name)
            {
                case ComputationSettingPropertyName.CorrelationParameters:
                case ComputationSettingPropertyName.WidthMeasurementParameters:
                    // Templates are redrawn only when the shown frame is the reference frame and
                    // the reference is unlocked, the only case in which RefreshShownData draws
                    // templates.
                    if (ShownFramesManagerOrNull!.FrameIndexOrNegative == ProjectStorageOrNull!.ReferenceFrameIndexOrNegative
                        && !ProjectStorageOrNull.ReferenceDataLocked)
                    {
                        MasterView.RunOnUiThread(() =>
                        {
                            RefreshTemplates();
                            MasterView.RefreshCanvas();
                        });
                    }

                    break;
            }
        }
        
        private void ReferenceOrMeasuringData_PropertyChanged([NotNull] object? sender, ReferenceTrackedDataPropertyName name)
        {
            // Only changes to ActivePrimitiveType are handled.
            if (name != ReferenceTrackedDataPropertyName.ActivePrimitiveType)
            {
                return;
            }

            // True when either of this panel's two data sets has an active primitive, not only
            // when exactly one does.
            bool isTheOnlyPrimitiveSelected = _referenceDataPx.ActivePrimitiveType != PrimitiveType.None || _measuringDataPx.ActivePrimitiveType != PrimitiveType.None;
            // True when any camera storage in the scene has an active reference or measuring
            // primitive.
            bool hasAtLeastOnePrimitiveSelected = SceneStorage.CameraStorages.Any((item) =>
                item.ReferenceData.ActivePrimitiveType != PrimitiveType.None ||
                item.ImageMeasuringData.ActivePrimitiveType != PrimitiveType.None);

            MasterView.SetPrimitivesAdded(isTheOnlyPrimitiveSelected && (_referenceDataPx.ActivePrimitiveType != PrimitiveType.Handy), hasAtLeastOnePrimitiveSelected);
            MasterView.SetPrimitivesAdded(isTheOnlyPrimitiveSelected && (_referenceDataPx.ActivePrimitiveType != PrimitiveType.ConstantDistance), hasAtLeastOnePrimitiveSelected);
        }

        private void SceneStorage_DetachedParametersChanged([NotNull] object? sender, EventArgs e)
        {
            // Uses the same condition as the computation-settings handler, for the same reason.
            if (ShownFramesManagerOrNull!.FrameIndexOrNegative == ProjectStorageOrNull!.ReferenceFrameIndexOrNegative
                && !ProjectStorageOrNull.ReferenceDataLocked)
            {
                MasterView.RunOnUiThread(() =>
                {
                    RefreshTemplates();
                    MasterView.RefreshCanvas();
                });
            }
        }

        private void SceneStorage_ExtensometerCalibrationChanged([NotNull] object? sender, EventArgs e)
        {
            // The canvas is refreshed here only when the reference is locked. When it is unlocked,
            // RefreshShownData below redraws and refreshes anyway.
            ShowMeasuringData(ProjectStorageOrNull!.ReferenceDataLocked);

            if (!ProjectStorageOrNull.ReferenceDataLocked)
            {
                RefreshShownData();
            }
        }

        private void SceneStorage_MeasuringDataChanged([NotNull] object? sender, ReferenceTrackedDataChangedEventArgs e)
        {
            ShowMeasuringData(true);
        }

        private void SceneStorage_ReferenceDataChanged([NotNull] object? sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // Loaded data hides the probes and added data shows them; other reasons keep the
            // current visibility. The shown data is redrawn in every case.
            switch (e.Reason)
            {
                case DataChangeReason.Loaded:
                    MasterView.SetProbesHidden(true);
                    break;
                case DataChangeReason.Added:
                    MasterView.SetProbesHidden(false);
                    break;
            }

            RefreshShownData();
        }

        /// <summary>
        /// A negative index means no frame is shown; together with an unlocked reference frame this
        /// draws the reference with templates, otherwise the deformed data for a non-negative index.
        /// </summary>
        private void RefreshShownData()
        {
            int frameIndex = ShownFramesManagerOrNull!.FrameIndexOrNegative;

            // For example, with reference frame 0 and an unlocked reference, index -1 or 0 draws
            // the reference and index 5 draws deformed frame 5. With a locked reference, index -1
            // draws nothing.
            if ((frameIndex < 0 || frameIndex == ProjectStorageOrNull!.ReferenceFrameIndexOrNegative)
                && !ProjectStorageOrNull.ReferenceDataLocked)
            {
                ShowReferenceDataWithTemplatesAndRefreshCanvasOnUiThread();
            }
            else if (frameIndex >= 0)
            {
                // frameIndex is a local, so the queued lambda uses the index read at call time.
                MasterView.RunOnUiThread(() =>
                {
                    ShowDeformedData(frameIndex);
                    MasterView.RefreshCanvas();
                });
            }
        }

        private CameraFrameData?[] GetCameraFrameData(IReadOnlyList<CountedRef<CameraFrameData>?>? countedFrameData)
        {
            // Picks, for each entry of _cameraFrameIndices, the matching element of the delivered
            // list, or null when the list itself is null.
            return _cameraFrameIndices
                .Select(index => countedFrameData?[index])
                .GetValuesAndOrNulls();
        }

        private void DisplayCameraFramesWithoutData(IReadOnlyList<CountedRef<CameraFrameData>?>? frames)
        {
            var cameraFrameData = GetCameraFrameData(frames);
            MasterView.SetCameraFrameData(cameraFrameData);
        }

        protected abstract void InitReferenceData();
        protected abstract void RefreshTemplates();
        protected abstract void ShowReferenceData();
        protected abstract void ShowDeformedData(int index);
        protected abstract void ShowMeasuringData(bool refreshCanvas);

        private void DisplayFramesAndComputedData(int momentIndex, IReadOnlyList<CountedRef<CameraFrameData>?>? inputFrames)
        {
            // Frame events can reach this method when no project or scene storage is set; it then
            // returns without drawing.
            if (ProjectStorageOrNull == null || SceneStorage == null)
            {
                return;
            }

            // Indices outside the computed data are ignored. For example, -1, or Count when 10
            // moments are computed, draws nothing.
            if (0 <= momentIndex && momentIndex < SceneStorage.ComputedData.Count)
            {
                CameraFrameData?[] frames = GetCameraFrameData(inputFrames);

                // Frames are passed to the view unless the scene camera is running and at least
                // one frame is missing.
                if (_sceneCamera == null || !_sceneCamera.IsRunning || frames.All(frame => null != frame))
                {
                    MasterView.SetCameraFrameData(frames);
                }

                // The reference is drawn at the unlocked reference frame, and also whenever the
                // reference data is empty, since there is then nothing to deform.
                if ((momentIndex == ProjectStorageOrNull.ReferenceFrameIndexOrNegative && !ProjectStorageOrNull.ReferenceDataLocked)
                    || SceneStorage.CameraStorages[0].ReferenceData.IsEmpty)
                {
                    ShowReferenceData();
                    RefreshTemplates();
                }
                else
                {
                    ShowDeformedData(momentIndex);
                }
            }
        }

        private void RefreshColorScale()
        {
            ColorScaleParameters colorScaleParameters = _presentationSettings.ColorScaleParameters;
            // The level count, hue range and reverse flag come from the presentation settings, and
            // the second argument is fixed.
            var colorScheme = CommonUtils.GetSimpleColorScheme(colorScaleParameters.LevelCount, 0.5, colorScaleParameters.HueRange, colorScaleParameters.ReverseColors);
            MasterView.SetColorScheme(colorScheme);
        }
    }

    /// <summary>
    /// Stereo variant: draws a single camera, camera A, from camera storage 0.
    /// </summary>
    public class MergedGLCanvasStereoPresenter : MergedGLCanvasPresenter
    {
        protected MergedGLCanvasStereoPresenter(IApplicationUiServices appServices, IMergedGLCanvasPanelView view)
            : base(appServices, view)
        {
        }

        protected override IReadOnlyList<int> GetCameraFrameIndices()
        {
            // Stereo: Use first frame - means camera A.
            return new int[] { ProjectStorageOrNull!.FrameStorage.GetCameraFrameIndices(MasterView.Id.SceneGroupIndex)[0] };
        }

        public override bool SetCoordSystemShown(bool value)
        {
            // Both tool toggles throw NotSupportedException here, so callers must not use them for
            // the stereo panel.
            throw new NotSupportedException();
        }

        public override bool SetMetrologyToolShown(bool value)
        {
            throw new NotSupportedException();
        }

        protected override void InitReferenceData()
        {
            // A single-element collection with camera storage 0's reference data.
            MasterView.InitReferenceData([SceneStorage.CameraStorages[0].ReferenceData]);
        }

        protected override void RefreshTemplates()
        {
            // Detached parameters, when present, take precedence over the computation settings for
            // both template sizes.
            if (SceneStorage.DetachedParameters.HasValue)
            {
                MasterView.SetTemplateSize(SceneStorage.DetachedParameters.Value.TemplateSizeStereo,
                    SceneStorage.DetachedParameters.Value.TemplateSizeWidth);
            }
            else
            {
                MasterView.SetTemplateSize(ComputationSettings.CorrelationParameters!.BetweenStereoCorrelationTemplate,
                    ComputationSettings.WidthMeasurementParameters!.WidthCorrelationTemplate);
            }
        }

        protected override void ShowReferenceData()
        {
            MasterView.ShowReferenceTrackedData(SceneStorage.CameraStorages[0].ReferenceData, SceneStorage.GetReferenceGraphData());
        }

        protected override void ShowDeformedData(int index)
        {
            // The index selects the computed image data and graph data of the same moment; the
            // last argument is false.
            MasterView.ShowDeformedTrackedData(SceneStorage.CameraStorages[0].ComputedImageData[index], SceneStorage.GetGraphData(index), false);
        }

        protected override void ShowMeasuringData(bool refreshCanvas)
        {
            // The refreshCanvas flag is forwarded unchanged to the view.
            MasterView.ShowMeasuringData(SceneStorage.CameraStorages[0].ImageMeasuringData, SceneStorage.MeasuringGraphData, refreshCanvas);
        }
    }
}
