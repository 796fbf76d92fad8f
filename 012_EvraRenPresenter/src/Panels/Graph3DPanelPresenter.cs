/*
 * Drives the 3D graph panel of a stereo scene. Opening the window subscribes to test, shown-frame,
 * settings, project and coordinate-system events and pushes the vector multiplier, origin
 * visibility and colour scheme to the view; closing clears the view and detaches the same
 * handlers. Seek and frame-computed events feed UpdateData, which sends the frame's computed data
 * and, on request, the per-camera texture images. Test, player and video workflow states toggle
 * the video-saving controls. Capture requests from the test manager save either a still image or a
 * video.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Dialogs.Views;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.Computation;

namespace EvraRen.Presenter.Panels
{
    public class Graph3DPanelPresenter : SingleViewSceneProjectPresenter<IGraph3DPanelView>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IViewFactory _viewFactory;
        /// <summary>
        /// Set at open for a non-empty, locked project. The next seek or frame-computed event with
        /// data enables video saving once and clears the flag. An event on an empty project clears
        /// it without enabling saving.
        /// </summary>
        private bool _initContextMenuItems;
        private PresentationSettings _presentationSettings;
        /// <summary>
        /// Null when the scene storage is not stereo, in which case coordinate-system origin
        /// handling is skipped.
        /// </summary>
        private StereoSceneStorage _stereoSceneStorage;

        protected Graph3DPanelPresenter(EvraRenApplicationUiServices appServices, IGraph3DPanelView view) :
            base(appServices, view)
        {
            _viewFactory = appServices.ViewFactory;
        }

        protected override void OnWindowOpen()
        {
            // ReSharper disable once RedundantBaseQualifier
            base.OnWindowOpen();

            // Event subscriptions
            TestManager.CaptureRequested += TestManager_CaptureRequested;
            ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;

            // Attributes and Prop init
            _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            // The as cast yields null rather than throwing for a non-stereo storage.
            _stereoSceneStorage = SceneStorage as StereoSceneStorage;
            _presentationSettings.PropertyChanged += PresentationSettings_PropertyChanged;
            ProjectStorage.DataCleared += ProjectStorage_DataCleared;
            SceneStorage.ReferenceDataChanged += SceneStorage_ReferenceDataChanged;
            // The second argument is false here at open and true when the post-processing setting
            // changes later.
            View.SetVectorMultiplier(_presentationSettings.PostProcessingParameters.VectorMultiplier, false);
            if (_stereoSceneStorage != null)
            {
                View.SetCoordinateSystemOriginShown(_stereoSceneStorage.CoordinateSystem.Value.IsEnabled);
                _stereoSceneStorage.CoordinateSystem.Value.PropertyChanged += CoordinateSystem_PropertyChanged;
            }
            RefreshColorScale();

            // For a locked project with data, enabling video saving waits for the first frame
            // update; otherwise saving stays disabled.
            if (!ProjectStorage.IsEmpty && ProjectStorage.ProjectLocked)
            {
                _initContextMenuItems = true;
            }
            else
            {
                View.SetVideoSavingEnabled(false);
            }
        }

        protected override void OnWindowClose()
        {
            // The view is cleared before the handlers below are detached.
            View.ClearEverything();

            // Attribute deinit
            _presentationSettings.PropertyChanged -= PresentationSettings_PropertyChanged;
            ProjectStorage.DataCleared -= ProjectStorage_DataCleared;
            SceneStorage.ReferenceDataChanged -= SceneStorage_ReferenceDataChanged;
            // The null-conditional check skips detaching when the storage is not stereo, matching
            // the conditional subscription at open.
            if (_stereoSceneStorage?.CoordinateSystem != null)
            {
                _stereoSceneStorage.CoordinateSystem.Value.PropertyChanged -= CoordinateSystem_PropertyChanged;
            }

            // Event unsubscriptions
            TestManager.CaptureRequested -= TestManager_CaptureRequested;
            ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;

            // ReSharper disable once RedundantBaseQualifier
            base.OnWindowClose();
        }

        /// <summary>
        /// Video saving is disabled as soon as a test or recomputation starts, and is re-enabled in
        /// OnTestStateChanged when either one stops.
        /// </summary>
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    View.SetVideoSavingEnabled(false);
                    break;
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    View.SetVideoSavingEnabled(true);
                    break;
            }
        }

        /// <summary>
        /// Player start and stop toggle video saving, while video-saving start and stop toggle the
        /// stop button. Other states are ignored.
        /// </summary>
        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
            base.OnApplicationStateChanging(state);

            switch (state)
            {
                case UiTestManager.WorkflowState.PlayerStarting:
                    View.SetVideoSavingEnabled(false);
                    break;
                case UiTestManager.WorkflowState.PlayerStopped:
                    View.SetVideoSavingEnabled(true);
                    break;
                case UiTestManager.WorkflowState.SaveVideoStarting:
                    View.SetStopVideoVisible(true);
                    break;
                case UiTestManager.WorkflowState.SaveVideoStopped:
                    View.SetStopVideoVisible(false);
                    break;
            }
        }

        #region Private Methods
        
        /// <summary>
        /// Returns without touching the view when no computed data exists for the index. The fourth
        /// argument is the inverse of updateTextureData, so a redraw without textures passes true.
        /// The reference-frame flag is true only when the project's reference index equals
        /// dataIndex, e.g. reference 0 and index 0.
        /// </summary>
        private void UpdateData(int dataIndex, IReadOnlyList<CountedRef<CameraFrameData>> frames, bool updateTextureData)
        {
            RealTrackedData computedData = SceneStorage.ComputedData[dataIndex];
            if (computedData == null)
            {
                return;
            }

            View.UpdateStereoData(
                SceneStorage.CameraStorages[0].ReferenceData, 
                computedData,
                ProjectStorage.ReferenceFrameIndexOrNegative == dataIndex,
                !updateTextureData);

            if (updateTextureData)
            {
                // Update data
                var references = SceneStorage.CameraStorages.Select(item => item.ReferenceData).ToArray();
                var selectedImages = SceneStorage.CameraStorages.Select(item => item.ComputedImageData[dataIndex]).ToArray();
                // The scene's camera frame indices select entries from frames. When frames is
                // null, the null-conditional chain yields null for every camera.
                var selectedFrames = ProjectStorage.FrameStorage.GetCameraFrameIndices(SceneIndex)
                    .Select(id => frames?[id].GetValueOrNull()).ToArray();
                View.UpdateTextureData(references, selectedImages, selectedFrames);
            }
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Casts SceneStorage on every access, so a storage that does not implement IStereoStorage
        /// throws InvalidCastException here.
        /// </summary>
        public DoubleRectangle StoredBoundingBox
        {
            get => ((IStereoStorage)SceneStorage).BoundingBox;
            set => ((IStereoStorage)SceneStorage).BoundingBox = value;
        }

        /// <summary>
        /// Delegates to the stereo variant of the scale computer for the chosen data type.
        /// </summary>
        public RangeF Get3DAreaMinScaleLength(GraphDataValueType selectedDataType)
        {
            return ScaleComputer.GetMinScaleLengthStereo(selectedDataType);
        }

        /// <summary>
        /// The dialog is parented to this view and disposed afterwards. The video sequence is saved
        /// only when the user confirms with Ok.
        /// </summary>
        public void SaveVideoSequence()
        {
            using (ISaveVideoDialogView savingDialog = _viewFactory.CreateWindow<ISaveVideoDialogView>(View.Id))
            {
                if (savingDialog.ShowModal() == EnhancedDialogResult.Ok)
                {
                    TestManager.SaveVideoSequence(savingDialog.ModalData, View);
                }
            }
        }

        public void StopVideoSequence()
        {
            TestManager.StopVideoSequence();
        }

        /// <summary>
        /// Both area changes go to the first camera's reference data grid modifier, for the
        /// Area3DUniversal primitive only.
        /// </summary>
        public void ChangeAreaColorScale(DataRangeType rangeType, RangeF range)
        {
            SceneStorage.CameraStorages[0].ReferenceData.ResultingGridModifier.ChangeColorScale(
                PrimitiveType.Area3DUniversal,
                rangeType,
                range
                );
        }

        public void ChangeAreaSelectedData(GraphDataValueType valueType)
        {
            SceneStorage.CameraStorages[0].ReferenceData.ResultingGridModifier.ChangeDisplayedDataType(
                PrimitiveType.Area3DUniversal,
                valueType
                );
        }
        #endregion
        #region Event handlers

        private void TestManager_CaptureRequested(object sender, CaptureRequestedEventArgs e)
        {
            // Only requests for this panel's scene group and camera id 2 are handled; all others
            // return at once.
            if (View.Id.SceneGroupIndex != e.SceneId ||
                e.CameraId != 2) { return; }

            // ImageOrVideo true saves a still image. If AcquireDisplayedImage returns null,
            // nothing is written. Only ExternalException, which GDI+ uses for Bitmap.Save
            // failures, is caught here.
            if (e.ImageOrVideo)
            {
                try
				{
                    using (Bitmap image = View.AcquireDisplayedImage(true))
					{
                        image?.Save(e.FilePath);
                    }
                }
				catch (ExternalException ex)
				{
                    Log.Error("Failed to save image via API command!", ex);
                }
			}
			else
            { 
                try
				{
                    // The video branch logs any exception instead of letting it escape the event
                    // handler.
                    SaveVideoInfo savingInfo = new SaveVideoInfo(e.FilePath, ProjectStorage);
                    TestManager.SaveVideoSequence(savingInfo, View);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to save video via API command!", ex);
                }
            }
        }

        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            switch (e.EventType)
            {
                case ShownFramesEventType.SeekPerformed:
                case ShownFramesEventType.FrameDataComputed:
                    // An empty project gets no data update and cancels any pending enabling of
                    // video saving.
                    if (ProjectStorage.IsEmpty)
                    {
                        _initContextMenuItems = false;
                    }
                    else
                    {
                        // A negative frame index falls back to frame 0, e.g. -1 becomes 0.
                        int index = e.FrameIndexOrNegative >= 0 ? e.FrameIndexOrNegative : 0;
                        UpdateData(index, e.Frames, true);

                        if (_initContextMenuItems)
                        {
                            View.SetVideoSavingEnabled(true);
                            _initContextMenuItems = false;
                        }
                    }
                    break;
            }
        }

        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            // While a recomputation runs, cleared data does not clear the view.
            if (TestManager.RecomputationRunning)
                return;

            View.ClearEverything();
        }

        private void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName name)
        {
            switch (name)
            {
                // The colour scheme is rebuilt first, so the redraw of the current frame uses the
                // new scheme.
                case PresentationSettingPropertyName.ColorScaleParameters:
                    RefreshColorScale();
                    RefreshShownData();
                    break;
                case PresentationSettingPropertyName.PostProcessingParameters:
                    View.SetVectorMultiplier(_presentationSettings.PostProcessingParameters.VectorMultiplier, true);
                    break;
            }
        }

        /// <summary>
        /// Attached at open only when the storage is stereo, so _stereoSceneStorage is non-null
        /// whenever this runs.
        /// </summary>
        void CoordinateSystem_PropertyChanged(object sender, CoordSystem3DPropertyName name)
        {
            switch (name)
            {
                case CoordSystem3DPropertyName.IsEnabled:
                    View.SetCoordinateSystemOriginShown(_stereoSceneStorage.CoordinateSystem.Value.IsEnabled);
                    break;
            }
        }

        private void SceneStorage_ReferenceDataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // filter event related to bounding boxes
            if (e.Reason == DataChangeReason.BoundingBox)
                return;

            RefreshShownData();
        }
        #endregion

        private void RefreshColorScale()
        {
            ColorScaleParameters parameters = _presentationSettings.ColorScaleParameters;
            // The scheme is built from the configured level count, hue range and reverse flag,
            // with a fixed 0.5 as the second argument.
            View.SetColorScheme(
                CommonUtils.GetSimpleColorScheme(
                    parameters.LevelCount,
                    0.5,
                    parameters.HueRange,
                    parameters.ReverseColors)
            );
        }

        private void RefreshShownData()
        {
            // A negative index means no frame is shown, so nothing is redrawn. Otherwise the
            // redraw passes null frames and false, so the view's textures are left as they are.
            int index = ShownFramesManager.FrameIndexOrNegative;
            if (index >= 0)
            {
                UpdateData(index, null, false);
            }
        }
    }
}
