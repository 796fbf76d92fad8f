/*
 * Keeps one GL canvas view per camera of a scene in step with scene and project storage, the
 * settings, the live camera and the test workflow. OnWindowOpen subscribes the handlers, registers
 * the canvas image providers and initializes every view; OnWindowClose detaches the same handlers
 * and unregisters the providers. Shown-frames events drive display: frames are drawn with no
 * tracked data, with reference data or with deformed computed data, and each view's motion-removal
 * matrix and system are cached in the protected arrays. Which data a view gets depends on whether
 * the shown frame is the reference frame and whether reference data is locked. Derived classes
 * supply image providers, optical-axis handling, calibration state and the tool toggles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using DigitalImageCorrelation;
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Dialogs.Views;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Views are indexed in parallel with the protected motion arrays, and several handlers also
    /// pair view i with SceneStorage.CameraStorages[i], so the scene needs at least as many camera
    /// storages as views.
    /// </summary>
    public abstract class GLCanvasWithToolsPresenter : SceneProjectPresenterBase<IGLCanvasWithToolsView>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IViewFactory _viewFactory;

        /// <summary>
        /// Both settings objects are fetched once, so the instance whose PropertyChanged is
        /// subscribed in OnWindowOpen is the same one unsubscribed in OnWindowClose.
        /// </summary>
        private readonly PresentationSettings _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();

        private readonly ComputationSettings _computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();

        /// <summary>
        /// One entry per view, at the view's index, describing the motion removal applied to the
        /// image that view is showing; identity with a null system means none.
        /// </summary>
        protected readonly PerspectiveTransformMatrix[] ShownFrameMotionMatrices;
        /// <summary>
        /// Null until a frame shown with computed data carries a motion-removal system; it is reset
        /// to null whenever a frame is shown without data.
        /// </summary>
        protected readonly DoubleCoordinateSystem?[] ShownFrameMotionSystems;

        /// <summary>
        /// Together with _lastChangedPrimitiveType, identifies the primitive last reported as
        /// moved; only the Moved case reads it.
        /// </summary>
        private int _lastChangedPrimitiveIndex;
        private PrimitiveType _lastChangedPrimitiveType;

        /// <summary>
        /// Both motion arrays are sized from the views passed in, so their length always equals the
        /// view count given at construction.
        /// </summary>
        protected GLCanvasWithToolsPresenter(EvraRenApplicationUiServices appServices, IGLCanvasWithToolsView[] views) : base(appServices, views)
        {
            _viewFactory = appServices.ViewFactory;

            ShownFrameMotionMatrices = new PerspectiveTransformMatrix[views.Length];
            ShownFrameMotionSystems = new DoubleCoordinateSystem?[views.Length];
            for (int i = 0; i < views.Length; i++)
            {
                // Starting at identity and null lets a derived class read the arrays before any
                // frame has been displayed.
                ShownFrameMotionMatrices[i] = PerspectiveTransformMatrix.Identity();
                ShownFrameMotionSystems[i] = null;
            }
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // Test-manager and shown-frames handlers are attached before the views are
            // initialized, so frame events raised after this point already reach the views.
            TestManager.CaptureRequested += TestManager_CaptureRequested;
            TestManager.ImageParametersRequested += TestManager_ImageParametersRequested;
            ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;

            // GetImageProviders is called again in OnWindowClose, and the collection it returns
            // there is the one unregistered.
            var canvasImageProviders = GetImageProviders();
            TestManager.RegisterCanvasImageProviders(canvasImageProviders);

            Views.ForEach(InitializeView);

            _presentationSettings.PropertyChanged += PresentationSettings_PropertyChanged;
            _computationSettings.PropertyChanged += ComputationSettings_PropertyChanged;

            SceneStorage.OpticalAxisShownChanged += SceneStorage_OpticalAxisShownChanged;
            SceneStorage.DetachedParametersChanged += SceneStorage_DetachedParametersChanged;
            SceneStorage.ExtensometerCalibrationChanged += SceneStorage_ExtensometerCalibrationChanged;
            SceneStorage.ReferenceDataChanged += SceneStorage_ReferenceDataChanged;
            SceneStorage.MeasuringDataChanged += SceneStorage_MeasuringDataChanged;

            ProjectStorage.DataCleared += ProjectStorage_DataCleared;

            // Reference and measuring data of each camera storage share one PropertyChanged
            // handler, which recomputes the primitive-added state for all views whichever storage
            // fired.
            foreach (var siStorage in SceneStorage.CameraStorages)
            {
                var refPx = siStorage.ReferenceData;
                refPx.LicensingLimitsExceeded += ReferenceDataPx_LicensingLimitsExceeded;
                refPx.PropertyChanged += ReferenceOrMeasuringDataPx_PropertyChanged;
                siStorage.ImageMeasuringData.PropertyChanged += ReferenceOrMeasuringDataPx_PropertyChanged;
            }

            // The live camera handler is attached only when a camera exists at open time; close
            // repeats the same null check before detaching.
            if (SceneCameraOrNull != null)
            {
                SceneCameraOrNull.PropertyChanged += SceneCameraOnPropertyChanged;
            }

            // Applies the colour scheme once at open; later changes arrive through
            // PresentationSettings_PropertyChanged.
            RefreshColorScale();
        }

        /// <summary>
        /// Detaches the handlers added in OnWindowOpen and calls the base last, the reverse of
        /// open, which calls the base first.
        /// </summary>
        protected override void OnWindowClose()
        {
            _presentationSettings.PropertyChanged -= PresentationSettings_PropertyChanged;
            _computationSettings.PropertyChanged -= ComputationSettings_PropertyChanged;

            SceneStorage.OpticalAxisShownChanged -= SceneStorage_OpticalAxisShownChanged;
            SceneStorage.DetachedParametersChanged -= SceneStorage_DetachedParametersChanged;
            SceneStorage.ExtensometerCalibrationChanged -= SceneStorage_ExtensometerCalibrationChanged;
            SceneStorage.ReferenceDataChanged -= SceneStorage_ReferenceDataChanged;
            SceneStorage.MeasuringDataChanged -= SceneStorage_MeasuringDataChanged;

            ProjectStorage.DataCleared -= ProjectStorage_DataCleared;

            foreach (var siStorage in SceneStorage.CameraStorages)
            {
                var refPx = siStorage.ReferenceData;
                refPx.LicensingLimitsExceeded -= ReferenceDataPx_LicensingLimitsExceeded;
                refPx.PropertyChanged -= ReferenceOrMeasuringDataPx_PropertyChanged;
                siStorage.ImageMeasuringData.PropertyChanged -= ReferenceOrMeasuringDataPx_PropertyChanged;
            }

            if (SceneCameraOrNull != null)
            {
                SceneCameraOrNull.PropertyChanged -= SceneCameraOnPropertyChanged;
            }

            TestManager.CaptureRequested -= TestManager_CaptureRequested;
            TestManager.ImageParametersRequested -= TestManager_ImageParametersRequested;
            ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;

            // Uses a fresh call to GetImageProviders, so the providers removed are whatever it
            // returns now.
            var canvasImageProviders = GetImageProviders();
            TestManager.UnRegisterCanvasImageProviders(canvasImageProviders);

            base.OnWindowClose();
        }

        /// <summary>
        /// Providers returned here are registered with the test manager on open and unregistered on
        /// close.
        /// </summary>
        protected abstract IReadOnlyCollection<IDisplayedCanvasImageProvider> GetImageProviders();
        /// <summary>
        /// The flag controls whether the canvas is redrawn; the optical-axis handler passes true,
        /// the area-of-interest handler passes false.
        /// </summary>
        protected abstract void UpdateOpticalAxisBtn(int viewIndex, bool refreshCanvas);
        protected abstract void UpdateOpticalAxisCenterIfNeeded(int viewIndex, bool refreshCanvas);
        /// <summary>
        /// Only views reported as not calibrated get their optical axis updated when the camera's
        /// area of interest changes.
        /// </summary>
        protected abstract bool IsViewCalibrated(int viewIndex);

        public abstract bool SetCoordSystemShown(bool value);
        public abstract bool SetMetrologyToolShown(bool value);

        public abstract void RescaleCoordSystem(int viewIndex, int frameWidth, int frameHeight);

        public abstract void HideDistortionMapForLackingSupport();

        public abstract void ShowOrHideDistortionsMap(int viewIndex, Size frameResolution);

        #region Init/Deinit stuff

        /// <summary>
        /// Prepares one view from its camera storage: no primitives marked as added, tools and
        /// video saving enabled, stored UI parameters restored, and measuring data shown without a
        /// canvas refresh.
        /// </summary>
        private void InitializeView(IGLCanvasWithToolsView view)
        {
            var camStorage = GetCameraStorage(view);
            view.SetPrimitivesAdded(false, false);
            view.SetCoordinateSystemBtnEnabled(true);
            view.InitReferenceData(camStorage.ReferenceData);
            view.InitMeasuringData(camStorage.ImageMeasuringData);
            view.RestoreCameraParameters(camStorage.UiParameters);
            view.SetVideoSavingEnabled(true);
            view.SetVectorMultiplier(_presentationSettings.PostProcessingParameters.VectorMultiplier, false);
            view.ShowMeasuringData(camStorage.ImageMeasuringData, SceneStorage.MeasuringGraphData, false);

            // The extensometer calibration indicator exists only for measurement projects.
            if (ProjectStorage.ProjectType == ProjectType.Measurement)
            {
                view.SetExtensometerCalibrationActive(SceneStorage.ExtensometerCalibration != null);
            }
        }

        #endregion

        #region Test workflow

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    // Tools, video saving and overlay editing are disabled before the test changes
                    // state. The stopped states enable them again through
                    // RestoreViewStateAfterTestStopped.
                    foreach (var view in Views)
                    {
                        view.SetImageToolsEnabled(false);
                        view.SetVideoSavingEnabled(false);
                        view.SetOverlayInteractivityEnabled(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the two stopped states re-enable the tools; any other state change leaves the views
        /// as OnTestStateChanging set them.
        /// </summary>
        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    foreach (var view in Views)
                    {
                        RestoreViewStateAfterTestStopped(view);
                    }
                    break;
            }
        }

        /// <summary>
        /// Touches only the view passed in, so it can be called for a single view without a
        /// presenter instance.
        /// </summary>
        internal static void RestoreViewStateAfterTestStopped(IGLCanvasWithToolsView view)
        {
            view.SetImageToolsEnabled(true);
            view.SetVideoSavingEnabled(true);
            view.SetOverlayInteractivityEnabled(true);
        }

        /// <summary>
        /// Video saving is disabled while the player runs and enabled when it stops; the stop-video
        /// button is visible only between the save-video starting and stopped states.
        /// </summary>
        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
            base.OnApplicationStateChanging(state);

            switch (state)
            {
                case UiTestManager.WorkflowState.PlayerStarting:
                    Views.ForEach(view => view.SetVideoSavingEnabled(false));
                    break;

                case UiTestManager.WorkflowState.PlayerStopped:
                    Views.ForEach(view => view.SetVideoSavingEnabled(true));
                    break;

                case UiTestManager.WorkflowState.SaveVideoStarting:
                    Views.ForEach(view => view.SetStopVideoVisible(true));
                    break;

                case UiTestManager.WorkflowState.SaveVideoStopped:
                    Views.ForEach(view => view.SetStopVideoVisible(false));
                    break;
            }
        }

        #endregion

        #region IGLCanvasWithToolsView event handling

        /// <summary>
        /// Fetches the cached shown frame for this scene and camera, computes the mask from it and
        /// disposes the reference on leaving the using block; returns null when no frame is shown
        /// for that camera.
        /// </summary>
        public bool[,] GetFocusedPixels(int cameraStorageIndex)
        {
            using (var cachedFrame = ShownFramesManager.GetShownFrame(SceneIndex, cameraStorageIndex))
            {
                return cachedFrame != null ? GetFocusedPixels(cachedFrame.Value) : null;
            }
        }

        /// <summary>
        /// Converts the frame to a black-and-white matrix and computes the focused-pixel mask with
        /// the default maximum edge length and minimum edge gradient; a null frame throws
        /// ArgumentNullException.
        /// </summary>
        public bool[,] GetFocusedPixels(CameraFrameData frame)
        {
            if (frame == null)
            {
                throw new ArgumentNullException(nameof(frame));
            }

            var bwFrame = frame.AsMatrix();
            return BlurMetricComputer.ComputeFocusedPixelsMask(bwFrame, BlurMetricComputer.DefaultMaxEdgeLength, BlurMetricComputer.DefaultMinEdgeGradient);
        }

        public void SaveVideoSequence(IDisplayedCanvasImageProvider imageProvider)
        {
            // The dialog is created for the first view's Id and disposed whatever the result; only
            // an Ok result starts saving, with the dialog's ModalData.
            using (var view = _viewFactory.CreateWindow<ISaveVideoDialogView>(Views[0].Id))
            {
                if (view.ShowModal() == EnhancedDialogResult.Ok)
                {
                    TestManager.SaveVideoSequence(view.ModalData, imageProvider);
                }
            }
        }

        public void StopVideoSequence()
        {
            TestManager.StopVideoSequence();
        }

        /// <summary>
        /// Only the storage value is set here; the views are updated by
        /// SceneStorage_OpticalAxisShownChanged.
        /// </summary>
        public void SetOpticalAxisShown(bool value)
        {
            SceneStorage.OpticalAxisShown = value;
        }

        /// <summary>
        /// This and the following UI-parameter setters compute a new parameters value from the
        /// current one and assign it back to the view's camera storage, so the change is kept in
        /// the storage and not only in the view.
        /// </summary>
        public void SetFlipV(IView view, bool isFlipped)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.FlipV(isFlipped);
        }

        public void SetFlipH(IView view, bool isFlipped)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.FlipH(isFlipped);
        }

        public void SetRotateL(IView view, bool isRotated)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.RotateL(isRotated);
        }

        public void SetRotateR(IView view, bool isRotated)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.RotateR(isRotated);
        }

        public void SetLabelsHidden(IView view, bool areHidden)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.ShowOrHideLabels(areHidden);
        }

        /// <summary>
        /// Acts only on the first camera storage's reference data.
        /// </summary>
        public void ShowAllProbes()
        {
            SceneStorage.CameraStorages[0].ReferenceData.ShowAllPrimitives();
        }

        public void SetTargeterVisible(IView view, bool isVisible)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.ShowOrHideTargeter(isVisible);
        }

        public void ResetTargeterLines(IView view)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.ResetTargeter();
        }

        public void SetTargeterLines(IView view, float firstVerticalLine, float secondVerticalLine, float firstHorizontalLine, float secondHorizontalLine)
        {
            var camStorage = GetCameraStorage(view);
            camStorage.UiParameters = camStorage.UiParameters.MoveTargeter(firstVerticalLine, secondVerticalLine, firstHorizontalLine, secondHorizontalLine);
        }

        public void UncheckRefDataModifiers()
        {
            TestManager.UncheckRefDataModifiersForAllScenes();
        }

        /// <summary>
        /// The offset goes to the shown-frames manager, which applies it only when possible; a
        /// resulting display change comes back through ShownFramesManager_ShownFrames.
        /// </summary>
        public void AdvanceFrame(int frameOffset)
        {
            ShownFramesManager.AdvanceFrameIfPossible(frameOffset);
        }

        /// <summary>
        /// Throws when reference data is locked, so callers check the lock first. Each view's
        /// reference display is queued on its own UI thread, then templates are refreshed and the
        /// canvases redrawn the same way.
        /// </summary>
        protected void ShowReferenceDataOnUiThreadAndRefreshCanvas()
        {
            if (ProjectStorage.ReferenceDataLocked) throw new InvalidOperationException("Cannot show reference data when the lock is on!");

            foreach (var view in Views)
            {
                var viewLocal = view; // required for closure
                // The camera storage is looked up now, before queuing, so the queued action uses
                // the storage of this iteration's view.
                var camStorage = GetCameraStorage(view);
                view.RunOnUiThread(() =>
                {
                    viewLocal.ShowReferenceTrackedData(camStorage.ReferenceData, SceneStorage.GetReferenceGraphData());
                });
            }
            RefreshTemplatesInAllViewsOnUiThreadAndRefreshCanvas();
        }

        #endregion

        #region Shared handlers

        /// <summary>
        /// Every view gets the same scheme, built from the level count, hue range and reverse flag
        /// of the colour-scale settings, with a fixed 0.5 as the second argument.
        /// </summary>
        private void RefreshColorScale()
        {
            var colorScaleParams = _presentationSettings.ColorScaleParameters;
            Views.ForEach(view => view.SetColorScheme(
                CommonUtils.GetSimpleColorScheme(colorScaleParams.LevelCount, 0.5, colorScaleParams.HueRange, colorScaleParams.ReverseColors)));
        }

        private void RefreshTemplatesInAllViewsOnUiThreadAndRefreshCanvas()
        {
            for (int i = 0; i < Views.Count; i++)
            {
                // Copied into a variable declared inside the loop, so each queued action keeps its
                // own index instead of sharing the loop counter, which would equal Views.Count by
                // the time the actions run.
                var viewIndex = i;
                var view = Views[i];
                view.RunOnUiThread(() =>
                {
                    RefreshTemplatesInView(viewIndex, view);
                    view.RefreshCanvas();
                });
            }
        }

        /// <summary>
        /// Sets the template sizes drawn over one view. Detached parameters, when present, take
        /// priority over the computation settings; a stereo scene type selects the stereo template,
        /// any other the in-time template, and the width template is always passed second.
        /// </summary>
        private void RefreshTemplatesInView(int viewIndex, IGLCanvasWithToolsView view)
        {
            // If the camera is infrared, we don't show the templates.
            if (SceneCameraOrNull?.InfraCamera != null)
            {
                // With an infrared camera but a single camera in the list, this check fails and
                // the view falls through to the normal template sizes.
                if (SceneCameraOrNull?.Cameras.Count > 1)
                {
                    // In multicamera config, we need to check whether the camera was infrared or not.
                    var cameraInViewIsInfraredCam = (SceneCameraOrNull?.Cameras[viewIndex] as IInfraCamera) != null;
                    if (cameraInViewIsInfraredCam)
                    {
                        // Empty sizes hide the templates for the infrared view; the early return
                        // skips the size selection below.
                        view.SetTemplateSize(Size.Empty, Size.Empty);
                        return;
                    }
                }
            }

            var detachedParams = SceneStorage.DetachedParameters;
            if (detachedParams != null)
            {
                var detachedIndex = detachedParams.Value;
                view.SetTemplateSize(view.Id.SceneType.IsStereo() ? detachedIndex.TemplateSizeStereo : detachedIndex.TemplateSizeInTime,
                    detachedIndex.TemplateSizeWidth);
            }
            else
            {
                var correlationParams = _computationSettings.CorrelationParameters;
                view.SetTemplateSize(view.Id.SceneType.IsStereo()
                        ? correlationParams.BetweenStereoCorrelationTemplate
                        : correlationParams.InTimeCameraCorrelationTemplate,
                    _computationSettings.WidthMeasurementParameters.WidthCorrelationTemplate);
            }
        }

        #endregion

        #region Settings handlers

        /// <summary>
        /// Virtual so a derived class can react to further settings. A colour-scale change rebuilds
        /// the scheme and then redisplays the current data; a post-processing change passes the
        /// reference-lock state with the vector multiplier.
        /// </summary>
        protected virtual void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName name)
        {
            switch (name)
            {
                case PresentationSettingPropertyName.ColorScaleParameters:
                    RefreshColorScale();
                    RefreshShownData();
                    break;
                case PresentationSettingPropertyName.PostProcessingParameters:
                    Views.ForEach(
                        view => view.SetVectorMultiplier(_presentationSettings.PostProcessingParameters.VectorMultiplier, ProjectStorage.ReferenceDataLocked));
                    break;
            }
        }

        /// <summary>
        /// Templates are drawn only while reference data is shown, that is when the shown frame is
        /// the reference frame and reference data is unlocked, so only then does a template-size
        /// change need a redraw.
        /// </summary>
        private void ComputationSettings_PropertyChanged(object sender, ComputationSettingPropertyName name)
        {
            switch (name)
            {
                case ComputationSettingPropertyName.CorrelationParameters:
                case ComputationSettingPropertyName.SpatialSettings:
                    if (ShownFramesManager.FrameIndexOrNegative == ProjectStorage.ReferenceFrameIndexOrNegative
                        && !ProjectStorage.ReferenceDataLocked)
                    {
                        RefreshTemplatesInAllViewsOnUiThreadAndRefreshCanvas();
                    }

                    break;
            }
        }

        #endregion

        #region Project/scene handlers

        /// <summary>
        /// Ignored while a recomputation runs. Otherwise scale ranges are reset, and with no live
        /// test running the overlays are made editable again and reference data is shown.
        /// </summary>
        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            if (TestManager.RecomputationRunning)
            {
                return;
            }

            foreach (var view in Views)
            {
                view.ResetScaleRange();
            }

            if (!TestManager.LiveTestRunning)
            {
                foreach (var view in Views)
                {
                    view.SetOverlayInteractivityEnabled(true);
                }

                ShowReferenceDataOnUiThreadAndRefreshCanvas();
            }
        }

        /// <summary>
        /// Frames are picked by the view's camera index, not its view index. A null list gives each
        /// view a null frame, and the null data resets that view's motion matrix to identity.
        /// </summary>
        private void DisplayCameraFramesWithoutData(IReadOnlyList<CountedRef<CameraFrameData>> frames)
        {
            if (ProjectStorage == null || SceneStorage == null)
            {
                return;
            }

            for (int i = 0; i < Views.Count; i++)
            {
                var frame = frames != null ? frames[GetCameraIndex(ProjectStorage, Views[i])] : null;
                DisplayCameraFrameAndSaveMatrices(i, null, frame);
            }
        }

        /// <summary>
        /// Shows one computed moment in every view. An index outside the computed data, such as -1
        /// or a value equal to ComputedData.Count, returns without changing any view.
        /// </summary>
        private void DisplayFramesAndComputedData(int momentIndex, IReadOnlyList<CountedRef<CameraFrameData>> frames)
        {
            if (ProjectStorage == null || SceneStorage == null)
            {
                return;
            }

            if (!(0 <= momentIndex && momentIndex < SceneStorage.ComputedData.Count))
            {
                return;
            }

            var dataMm = SceneStorage.GetGraphData(momentIndex);

            for (int i = 0; i < Views.Count; i++)
            {
                var view = Views[i];
                var frame = frames != null ? frames[GetCameraIndex(ProjectStorage, view)] : null;
                var camStorage = GetCameraStorage(ProjectStorage, view);
                // Read before the display checks, so the moment's pixel data is used both for the
                // motion matrices and for the deformed display below.
                var dataPx = camStorage.ComputedImageData[momentIndex];

                // If camera is available, but not capturing, cannot redisplay
                if (SceneCameraOrNull == null || !SceneCameraOrNull.IsRunning || frame != null)
                {
                    DisplayCameraFrameAndSaveMatrices(i, dataPx, frame);
                }

                // Reference data wins when this moment is the reference frame and the reference is
                // unlocked, or when the view has no reference primitives; only that branch
                // refreshes the templates.
                if ((momentIndex == ProjectStorage.ReferenceFrameIndexOrNegative && !ProjectStorage.ReferenceDataLocked) ||
                    camStorage.ReferenceData.IsEmpty)
                {
                    view.ShowReferenceTrackedData(camStorage.ReferenceData, SceneStorage.GetReferenceGraphData());
                    RefreshTemplatesInView(i, view);
                }
                else
                {
                    view.ShowDeformedTrackedData(dataPx, dataMm);
                }
            }
        }

        // Info: dataPx parameter can be null: it expects not null if computed data should be displayed, otherwise it should be null
        private void DisplayCameraFrameAndSaveMatrices(int viewIndex, ImageTrackedData dataPx, CountedRef<CameraFrameData> frame)
        {
            var view = Views[viewIndex];

            if (dataPx == null)
            {
                // A frame without computed data is shown with no motion removal.
                ShownFrameMotionMatrices[viewIndex] = PerspectiveTransformMatrix.Identity();
                ShownFrameMotionSystems[viewIndex] = null;
            }
            else
            {
                // Computed data without a matrix falls back to identity, while the system is
                // copied as it is and can be null.
                ShownFrameMotionMatrices[viewIndex] = dataPx.MotionRemovalMatrix ?? PerspectiveTransformMatrix.Identity();
                ShownFrameMotionSystems[viewIndex] = dataPx.MotionRemovalSystem;
            }

            if (SceneCameraOrNull?.InfraCamera != null)
            {
                // In multicamera config, we need to check whether the camera was infrared or not.
                var cameraInViewIsInfraredCam = (SceneCameraOrNull?.Cameras[viewIndex] as IInfraCamera) != null;
                if (cameraInViewIsInfraredCam)
                {
                    // Thermal data is set before the image is displayed, so the next draw already
                    // has the temperatures.
                    view.SetThermalData(frame, SceneCameraOrNull.InfraCamera.ShownTemperatures);
                }
            }

            // The cached matrix and system just stored are the ones handed to the view, keeping
            // the arrays in step with what is drawn.
            view.DisplaySceneImage(frame.GetValueOrNull(), ShownFrameMotionMatrices[viewIndex], ShownFrameMotionSystems[viewIndex]);
        }

        /// <summary>
        /// Builds the text of graph values shown on every canvas. With no shown frame the reference
        /// frame index is used, and the reference graph data is taken when that frame is the
        /// reference frame and the reference is unlocked.
        /// </summary>
        private void UpdateShownValues()
        {
            if (ProjectStorage == null)
            {
                return;
            }

            int frameIndex = ShownFramesManager.FrameIndexOrNegative;
            if (frameIndex < 0)
            {
                frameIndex = ProjectStorage.ReferenceFrameIndexOrNegative;
            }

            GraphFrameData dataMm;
            if (frameIndex == ProjectStorage.ReferenceFrameIndexOrNegative && !ProjectStorage.ReferenceDataLocked)
            {
                dataMm = ProjectStorage.GetReferenceGraphData(ExternalDataBackstopType.None);
            }
            else
            {
                dataMm = ProjectStorage.GetGraphData(frameIndex, ExternalDataBackstopType.None);
            }

            // Only enabled units with a value and a visual alarm set to show in camera displays
            // are included; with none, every view gets an empty string.
            var values = dataMm.GetAllEnabledGraphDataUnits();
            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            var aggregatedValues = string.Empty;
            foreach (var dataUnit in values)
            {
                if (dataUnit.DataValue.HasValue)
                {
                    var visualAlarm = hiddenSettings.GraphDataVisualAlarmStorage.VisualAlarms.FirstOrDefault(item => item.SeriesIdentifier == dataUnit.SeriesIdentifier);
                    if (visualAlarm != null && visualAlarm.ShowInCameraDisplays)
                    {
                        if (!string.IsNullOrEmpty(aggregatedValues))
                        {
                            aggregatedValues += Environment.NewLine;
                        }

                        // Values use four decimals and each entry after the first starts on a new
                        // line, so values 1.23456 and 2 give two lines ending in "= 1.2346" and "=
                        // 2.0000".
                        aggregatedValues += $"{dataUnit} = {dataUnit.DataValue.Value:F4}";
                    }
                }
            }

            Views.ForEach(view => view.UpdateShownValues(aggregatedValues));
        }

        #endregion

        #region TestManager handlers

        /// <summary>
        /// Handles API capture requests for this scene only: the scene id must equal the first
        /// view's scene group index and the camera id must be below the view count, since it
        /// indexes Views directly.
        /// </summary>
        private void TestManager_CaptureRequested(object sender, CaptureRequestedEventArgs e)
        {
            if (Views[0].Id.SceneGroupIndex != e.SceneId || e.CameraId >= Views.Count)
            {
                return;
            }

            var view = Views[e.CameraId];
            if (e.ImageOrVideo)
            {
                try
                {
                    // The displayed image is captured with the same true argument used in
                    // WindowCanvasRefreshed; a null bitmap saves nothing, and ExternalException,
                    // which System.Drawing raises on failed saves, is only logged.
                    using (var bitmap = view.AcquireDisplayedImage(true))
                    {
                        bitmap?.Save(e.FilePath);
                    }
                }
                catch (System.Runtime.InteropServices.ExternalException ex)
                {
                    Log.Error("Failed to save image via API command!", ex);
                }
            }
            else
            {
                try
                {
                    // Video saving builds its settings from the file path and project storage; any
                    // exception is logged and not rethrown.
                    var info = new SaveVideoInfo(e.FilePath, ProjectStorage);
                    TestManager.SaveVideoSequence(info, view);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to save video via API command!", ex);
                }
            }
        }

        /// <summary>
        /// A Set value of 1 switches the named image option on in every view and any other value
        /// switches it off; RESET turns all four options off, and an unknown command is only
        /// logged.
        /// </summary>
        private void TestManager_ImageParametersRequested(object sender, ImageParametersRequestedEventArgs e)
        {
            switch (e.Command)
            {
                case "FOCUS":
                    Views.ForEach(view => view.SetFocus(e.Set == 1));
                    break;
                case "CLIPPINGS":
                    Views.ForEach(view => view.SetClippings(e.Set == 1));
                    break;
                case "INVERTCOLORS":
                    Views.ForEach(view => view.SetInvertColors(e.Set == 1));
                    break;
                case "PSEUDOCOLORS":
                    Views.ForEach(view => view.SetPseudoColors(e.Set == 1));
                    break;
                case "RESET":
                    Views.ForEach(view => view.SetFocus(false));
                    Views.ForEach(view => view.SetClippings(false));
                    Views.ForEach(view => view.SetInvertColors(false));
                    Views.ForEach(view => view.SetPseudoColors(false));
                    break;
                default:
                    Log.Info($"API: Command {e.Command} is not valid for SETIMAGEPARAMETERS API call!");
                    break;
            }
        }

        #endregion

        #region SceneStorage handlers

        private void ReferenceDataPx_LicensingLimitsExceeded(object sender, EventArgs e)
        {
            // Shows a warning through the message reporter when a reference data object reports
            // its licensing limits exceeded.
            MessageReporter.ReportWarning(PresenterStrings.licensePolicyWarning, null);
        }

        /// <summary>
        /// Reacts only to active primitive type changes. Each view gets whether its own storage has
        /// an active primitive and whether any storage in the scene has one.
        /// </summary>
        private void ReferenceOrMeasuringDataPx_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            if (name == ReferenceTrackedDataPropertyName.ActivePrimitiveType)
            {
                var primitivesAdded = SceneStorage.CameraStorages.Any(item => item.ReferenceData.ActivePrimitiveType != PrimitiveType.None ||
                                                                              item.ImageMeasuringData.ActivePrimitiveType != PrimitiveType.None);

                for (int i = 0; i < Views.Count; i++)
                {
                    var siStorage = SceneStorage.CameraStorages[i];
                    var primitiveAdded = siStorage.ReferenceData.ActivePrimitiveType != PrimitiveType.None || siStorage.ImageMeasuringData.ActivePrimitiveType != PrimitiveType.None;
                    Views[i].SetPrimitivesAdded(primitiveAdded, primitivesAdded);
                }
            }
        }

        private void SceneStorage_OpticalAxisShownChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < Views.Count; i++)
            {
                // Passes true, so each view's canvas is redrawn after its optical-axis button is
                // updated.
                UpdateOpticalAxisBtn(i, true);
            }
        }

        private void SceneStorage_DetachedParametersChanged(object sender, EventArgs e)
        {
            // Same condition as the computation-settings handler: templates are drawn only while
            // unlocked reference data is shown.
            if ((ShownFramesManager.FrameIndexOrNegative == ProjectStorage.ReferenceFrameIndexOrNegative) && !ProjectStorage.ReferenceDataLocked)
                RefreshTemplatesInAllViewsOnUiThreadAndRefreshCanvas();
        }

        /// <summary>
        /// The calibration indicator exists only for measurement projects. Measuring data redraws
        /// the canvas itself only when locked; when unlocked, RefreshShownData redraws it
        /// afterwards.
        /// </summary>
        private void SceneStorage_ExtensometerCalibrationChanged(object sender, EventArgs e)
        {
            if (ProjectStorage.ProjectType == ProjectType.Measurement)
            {
                Views.ForEach(view => view.SetExtensometerCalibrationActive(SceneStorage.ExtensometerCalibration != null));
            }
            ShowMeasuringData(ProjectStorage.ReferenceDataLocked);
            if (!ProjectStorage.ReferenceDataLocked)
            {
                RefreshShownData();
            }
        }

        private void SceneStorage_ReferenceDataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // The first view's scene group index is the scene number written into the messages.
            var sceneIndex = Views[0].Id.SceneGroupIndex;
            switch (e.Reason)
            {
                case DataChangeReason.Added:
                    _lastChangedPrimitiveType = PrimitiveType.None;

                    const string infoKeyPrimitiveAdded = nameof(PresenterStrings.primitiveAddedInfo);
                    // Each message is formatted twice: the localized string with the primitive's
                    // description for the user, and the invariant-culture string with the type
                    // name for the log; a missing resource gives an empty log format.
                    var logInfoTextPrimitiveAdded = PresenterStrings.ResourceManager.GetString(infoKeyPrimitiveAdded, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;

                    MessageReporter.ReportInfoSilent(
                        string.Format(PresenterStrings.primitiveAddedInfo, e.PrimitiveType.GetDescription(), sceneIndex),
                        string.Format(logInfoTextPrimitiveAdded, e.PrimitiveType.ToString(), sceneIndex));
                    break;

                case DataChangeReason.AllShown:
                    // Every probe is shown, so the hide-probes box is cleared; a single hidden
                    // probe below leaves the box as it is.
                    Views.ForEach(view => view.SetProbesHidden(false));

                    break;

                case DataChangeReason.Hidden:
                    Views.ForEach(view => view.SetProbesHidden(false));

                    break;

                case DataChangeReason.Removed:
                    _lastChangedPrimitiveType = PrimitiveType.None;

                    const string infoKeyPrimitiveRemoved = nameof(PresenterStrings.primitiveRemovedInfo);
                    var logInfoTextPrimitiveRemoved = PresenterStrings.ResourceManager.GetString(infoKeyPrimitiveRemoved, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;

                    MessageReporter.ReportInfoSilent(
                        string.Format(PresenterStrings.primitiveRemovedInfo, e.PrimitiveType.GetDescription(), sceneIndex),
                        string.Format(logInfoTextPrimitiveRemoved, e.PrimitiveType.ToString(), sceneIndex));
                    break;

                case DataChangeReason.RemovedEverything:
                    _lastChangedPrimitiveType = PrimitiveType.None;
                    const string infoKeyAllProbesCleared = nameof(PresenterStrings.allProbesClearedInfo);
                    var logInfoTextAllProbesCleared = PresenterStrings.ResourceManager.GetString(infoKeyAllProbesCleared, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
                    MessageReporter.ReportInfoSilent(string.Format(PresenterStrings.allProbesClearedInfo, sceneIndex), string.Format(logInfoTextAllProbesCleared, sceneIndex));
                    break;

                case DataChangeReason.Moved:

                    // Repeated move events for the same primitive are reported only once.
                    // Adding, removing or clearing resets the type to None, so the next selection
                    // is reported again.
                    if (_lastChangedPrimitiveType != e.PrimitiveType || _lastChangedPrimitiveIndex != e.PrimitiveOrPolygonIndex)
                    {
                        _lastChangedPrimitiveType = e.PrimitiveType;
                        _lastChangedPrimitiveIndex = e.PrimitiveOrPolygonIndex;
                        const string infoKeyPrimitiveChanged = nameof(PresenterStrings.primitiveChangedInfo);
                        var logInfoTextPrimitiveChanged = PresenterStrings.ResourceManager.GetString(infoKeyPrimitiveChanged, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;

                        MessageReporter.ReportInfoSilent(
                            string.Format(PresenterStrings.primitiveChangedInfo, e.PrimitiveType.GetDescription(), sceneIndex),
                            string.Format(logInfoTextPrimitiveChanged, e.PrimitiveType.ToString(), sceneIndex));
                    }

                    break;
                // Any other reason clears the remembered primitive, so the next move is reported
                // again.
                default:
                    _lastChangedPrimitiveType = PrimitiveType.None;
                    break;
            }

            // Runs for every reason, including repeated moves that were not reported.
            RefreshShownData();
        }

        /// <summary>
        /// Redisplays data for the current frame. When unlocked and no frame or the reference frame
        /// is shown, reference data is shown. Otherwise computed data is shown; with frame -1,
        /// reference 5 and the lock on, frame 5's data is used, and with no reference frame either
        /// it returns.
        /// </summary>
        private void RefreshShownData()
        {
            var frameIndex = ShownFramesManager.FrameIndexOrNegative;

            if ((frameIndex < 0 || frameIndex == ProjectStorage.ReferenceFrameIndexOrNegative) && !ProjectStorage.ReferenceDataLocked)
            {
                Log.Debug($"Working with probes right after unlocking reference. frameIndex = {frameIndex}, ReferenceFrameIndexOrNegative = {ProjectStorage.ReferenceFrameIndexOrNegative}");
                ShowReferenceDataOnUiThreadAndRefreshCanvas();
            }
            else
            {
                // With the lock on and no shown frame, the reference frame's computed data is shown.
                if (frameIndex < 0)
                {
                    frameIndex = ProjectStorage.ReferenceFrameIndexOrNegative;
                    if (frameIndex < 0) return;
                }

                var dataMm = SceneStorage.GetGraphData(frameIndex);
                foreach (var view in Views)
                {
                    var viewLocal = view; // required for closure
                    var camStorage = GetCameraStorage(view);
                    // Pixel data is read here, on the calling thread; only the display and redraw
                    // are queued on each view's UI thread.
                    var dataPx = camStorage.ComputedImageData[frameIndex];
                    view.RunOnUiThread(() =>
                    {
                        viewLocal.ShowDeformedTrackedData(dataPx, dataMm);
                        viewLocal.RefreshCanvas();
                    });
                }
            }
        }

        private void SceneStorage_MeasuringDataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // Measuring data changes always redraw the canvases.
            ShowMeasuringData(true);
        }

        /// <summary>
        /// The flag is passed to each view to choose whether its canvas is redrawn after the
        /// measuring data is shown.
        /// </summary>
        protected void ShowMeasuringData(bool refreshCanvas)
        {
            foreach (var view in Views)
            {
                var camStorage = GetCameraStorage(view);
                view.ShowMeasuringData(camStorage.ImageMeasuringData, SceneStorage.MeasuringGraphData, refreshCanvas);
            }
        }

        #endregion

        /// <summary>
        /// New camera frames are shown without tracked data, while a seek or a finished computation
        /// shows frames with computed data for that frame index; both then update the shown values
        /// and redraw. None is ignored and any other type throws.
        /// </summary>
        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            switch (e.EventType)
            {
                case ShownFramesEventType.CameraFramesArrived:
                    DisplayCameraFramesWithoutData(e.Frames);
                    UpdateShownValues();
                    RefreshAllCanvases();
                    break;

                case ShownFramesEventType.SeekPerformed:
                case ShownFramesEventType.FrameDataComputed:
                    DisplayFramesAndComputedData(e.FrameIndexOrNegative, e.Frames);
                    UpdateShownValues();
                    RefreshAllCanvases();
                    break;

                case ShownFramesEventType.None:
                    break;
                default:
                    throw new InvalidOperationException("Unknown ShownFramesEventType.");
            }
        }

        private void RefreshAllCanvases()
        {
            foreach (var view in Views)
            {
                view.RefreshCanvas();
            }
        }

        /// <summary>
        /// Only area-of-interest changes are handled; optical-axis updates pass false, so no canvas
        /// is redrawn here.
        /// </summary>
        private void SceneCameraOnPropertyChanged(object sender, LiveCameraPropertyName args)
        {
            switch (args)
            {
                // Views without a calibration place the optical axis at the centre of the camera's area of
                // interest, so a change of that area moves it. 
                case LiveCameraPropertyName.Aoi:
                    for (int i = 0; i < Views.Count; i++)
                    {
                        if (!IsViewCalibrated(i))
                        {
                            UpdateOpticalAxisBtn(i, false);
                            UpdateOpticalAxisCenterIfNeeded(i, false);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Stores each view's displayed image into the camera storage at the same index, replacing
        /// the image stored there before.
        /// </summary>
        public void WindowCanvasRefreshed()
        {
            var index = 0;
            foreach (var view in Views)
            {
                SceneStorage.CameraStorages[index].DisplayedImage = view.AcquireDisplayedImage(true);
                index++;
            }
        }
    }
}
