/*
 * Lets the user edit, per camera, either the image AOI or the auto-function AOI on each canvas,
 * then writes the result to the cameras. An activate method fills the bounds in _aoiMaxSizes and
 * starting rectangles in _aois and turns editing on. The update methods reshape _aois, adjusting
 * each entry against that camera's bound. The apply methods write the rectangles back; for image
 * AOIs the cameras are stopped around the change. OnWindowOpen must run first because it allocates
 * both arrays, and every method indexes them in parallel by camera storage position.
 * RefreshAoiInUi pushes the state to panel, canvases and main view after each step.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.Cameras.CameraTypes;

namespace EvraRen.Presenter.Windows
{
    public class SceneAoiPresenter : SceneProjectPresenterBase<IGLCanvasWithToolsView>
    {
        readonly ICameraPanelView _cameraPanelView;
        readonly IMainSceneView _mainSceneView;

        /// <summary>
        /// Rectangles being edited, one per camera storage; allocated in OnWindowOpen with the
        /// storage count.
        /// </summary>
        Rectangle[] _aois;
        /// <summary>
        /// Bound for the matching _aois entry: the sensor MaxFrameSize for image AOI editing, or
        /// the current Aoi size for auto-function AOI editing.
        /// </summary>
        Size[] _aoiMaxSizes;

        bool _isSelectionActive;
        /// <summary>
        /// True when any camera lacks AoiPosition support; in sync mode every camera then takes the
        /// edited rectangle's location, and any camera, not only camera 0, may resize.
        /// </summary>
        bool _isSelectionCentered;
        /// <summary>
        /// When true, a size edit on one camera is copied to all cameras and apply requires equal
        /// sizes.
        /// </summary>
        bool _isSelectionInSync;
        /// <summary>
        /// Selects which apply method a stopped test or recompute calls.
        /// </summary>
        bool _isAutoFunctionAoi;

        protected SceneAoiPresenter(EvraRenApplicationUiServices appServices, ICameraPanelView cameraPanelView,
            IMainSceneView mainSceneView, IGLCanvasWithToolsView[] canvasViews)
            : base(appServices, canvasViews)
        {
            _cameraPanelView = cameraPanelView;
            _mainSceneView = mainSceneView;
        }

        /// <summary>
        /// Reference data of the first camera storage only; image AOI activation may clear it and
        /// applying moves its calibration primitives.
        /// </summary>
        ReferenceTrackedData RefDataPx => SceneStorage.CameraStorages[0].ReferenceData;

        /// <summary>
        /// Compares every camera's Aoi size with the first one's, e.g. 640x480 and 640x480 give
        /// true; an empty camera list also gives true because All never evaluates its predicate.
        /// </summary>
        bool AreCurrentAoisInSync
        {
            get
            {
                Size[] currentAois = SceneCameraOrNull.Cameras.Select(item => item.Aoi.Size).ToArray();
                return currentAois.All(item => item == currentAois[0]);
            }
        }

        /// <summary>
        /// Width and height minima are taken separately, e.g. 1920x1080 and 1600x1200 give
        /// 1600x1080, a size that may match no single camera; Min throws on an empty array.
        /// </summary>
        Size AoiMaxCommonSize => new Size(_aoiMaxSizes.Min(item => item.Width), _aoiMaxSizes.Min(item => item.Height));

        /// <summary>
        /// When the camera supports auto-function AOI, current auto-function AOIs are loaded with
        /// the image AOI sizes as bounds and shown on the canvases even while inactive; otherwise
        /// the arrays stay empty rectangles.
        /// </summary>
        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            int cameraCount = SceneStorage.CameraStorages.Count;
            _aois = new Rectangle[cameraCount];
            _aoiMaxSizes = new Size[cameraCount];

            if (SceneCameraOrNull != null &&
                ((IPropertyCamera)SceneCameraOrNull).SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature
                    .AutoFunctionAoi))
            {
                for (int i = 0; i < SceneCameraOrNull.Cameras.Count; i++)
                {
                    _aois[i] = SceneCameraOrNull.Cameras[i].AutoFunctionAoi;
                    _aoiMaxSizes[i] = SceneCameraOrNull.Cameras[i].Aoi.Size;
                }

                RefreshAoiInUi(true, false);
            }
            else
            {
                RefreshAoiInUi(false, false);
            }
        }

        /// <summary>
        /// Stopping a test or recompute commits whichever kind of selection was last activated;
        /// both apply methods return at once when nothing is active.
        /// </summary>
        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    {
                        if (_isAutoFunctionAoi)
                        {
                            ApplyAutoFunctionAoiSelection();
                        }
                        else
                        {
                            ApplyImageAoiSelection();
                        }

                        break;
                    }
            }
        }

        public void ActivateImageAoiSelection()
        {
            if (_isSelectionActive)
            {
                return;
            }

            // Since && binds tighter than ||, the question is asked when the project holds data or
            // a measurement project has reference data; declining unchecks the panel button and
            // leaves editing off.
            if (!ProjectStorage.IsEmpty ||
                ProjectStorage.ProjectType == ProjectType.Measurement && !RefDataPx.IsEmpty)
            {
                if (ActivateAoiAskQuestion() == EnhancedDialogResult.Yes)
                {
                    ProjectStorage.ReInitialize(false);
                }
                else
                {
                    _cameraPanelView.SetAoiSelectionActiveButtonChecked(false);
                    return;
                }
            }

            // Reached only after confirmation or when no question was needed; measurement
            // reference data is removed explicitly here.
            if (ProjectStorage.ProjectType == ProjectType.Measurement && !RefDataPx.IsEmpty)
            {
                RefDataPx.RemoveEverything();
            }

            _isSelectionActive = true;
            _isSelectionCentered = SceneCameraOrNull.Cameras.Any(item =>
                !((IPropertyCamera)item).SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature
                    .AoiPosition));
            _isSelectionInSync = AreCurrentAoisInSync;
            _isAutoFunctionAoi = false;

            // The sensor's full frame is the bound, so any region can be chosen.
            _aoiMaxSizes = SceneCameraOrNull.Cameras.Select(item => item.MaxFrameSize).ToArray();

            // Editing starts at full frame: in sync mode camera 0 gets the common size, which the
            // sync branch copies to every camera; otherwise each camera gets its own full frame.
            // No canvas refresh here because the cameras restart below.
            if (_isSelectionInSync)
            {
                var initialAoi = new Rectangle(Point.Empty, AoiMaxCommonSize);
                UpdateCameraAoi(0, initialAoi, false);
            }
            else
            {
                for (int i = 0; i < _aoiMaxSizes.Length; i++)
                {
                    var initialAoi = new Rectangle(Point.Empty, _aoiMaxSizes[i]);
                    UpdateCameraAoi(i, initialAoi, false);
                }
            }

            SceneStorage.SetAoi(_aois);

            // Each camera's Aoi is reset to its full frame while cameras are stopped, in the same
            // reverse index order that applying uses, and supported auto-function AOIs are cleared
            // before restarting.
            TestManager.StopAllCameras();

            for (int i = _aoiMaxSizes.Length - 1; i >= 0; i--)
            {
                var aoiMax = new Rectangle(Point.Empty, _aoiMaxSizes[i]);
                SceneCameraOrNull.Cameras[i].Aoi = aoiMax;
            }

            if (((IPropertyCamera)SceneCameraOrNull).SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature
                    .AutoFunctionAoi))
            {
                SceneCameraOrNull.Cameras.ForEach(item => item.AutoFunctionAoi = Rectangle.Empty);
            }

            TestManager.StartAllCameras();
        }

        /// <summary>
        /// Bounds are each camera's current image AOI size; a camera's starting rectangle is its
        /// auto-function AOI, or the whole image AOI when that is empty. Sync and centering are off
        /// and cameras keep running.
        /// </summary>
        public void ActivateAutoFunctionAoiSelection()
        {
            if (_isSelectionActive)
            {
                return;
            }

            _isSelectionActive = true;
            _isSelectionCentered = false;
            _isSelectionInSync = false;
            _isAutoFunctionAoi = true;

            _aoiMaxSizes = SceneCameraOrNull.Cameras.Select(item => item.Aoi.Size).ToArray();

            for (int i = 0; i < SceneCameraOrNull.Cameras.Count; i++)
            {
                Rectangle aoiFunc = SceneCameraOrNull.Cameras[i].AutoFunctionAoi;
                _aois[i] = !aoiFunc.IsEmpty ? aoiFunc : new Rectangle(Point.Empty, _aoiMaxSizes[i]);
            }

            RefreshAoiInUi(false, true);
        }

        /// <summary>
        /// Only sets the flag; it takes effect on the next update, refresh or apply.
        /// </summary>
        public void SetAoisInSync(bool value)
        {
            _isSelectionInSync = value;
        }

        /// <summary>
        /// Gives every AOI the requested size, e.g. 800x600, keeping each location and then
        /// adjusting it against that camera's bound; throws when editing is not active.
        /// </summary>
        public void UpdateCameraAoiSize(Size aoiFrameSize)
        {
            if (!_isSelectionActive)
            {
                throw new ApplicationException("Cannot update AOI as it has not been activated.");
            }

            for (int i = 0; i < _aois.Length; i++)
            {
                _aois[i].Size = aoiFrameSize;
                _aois[i] = _aois[i].CreateWithAdjustedLocation(_aoiMaxSizes[i]);
            }

            RefreshAoiInUi(false, true);
        }

        public void UpdateCameraAoi(int camStorageId, Rectangle newCamAoi) =>
            UpdateCameraAoi(camStorageId, newCamAoi, true);

        private void UpdateCameraAoi(int camStorageId, Rectangle newCamAoi, bool refreshCanvas)
        {
            if (!_isSelectionActive)
            {
                throw new ApplicationException("Cannot update AOI as it has not been activated.");
            }

            // Independent mode: only this camera's rectangle changes, with its location adjusted
            // to its bound.
            if (!_isSelectionInSync)
            {
                _aois[camStorageId] = newCamAoi.CreateWithAdjustedLocation(_aoiMaxSizes[camStorageId]);
            }
            else
            {
                // A size within the common bound is accepted from camera 0, or from any camera
                // when centered; it is size-adjusted to this camera's bound and copied to the
                // others, each keeping its own location unless centered, then location-adjusted to
                // its own bound.
                if ((camStorageId == 0 || _isSelectionCentered) && newCamAoi.Width <= AoiMaxCommonSize.Width
                                                                && newCamAoi.Height <= AoiMaxCommonSize.Height)
                {
                    newCamAoi = newCamAoi.CreateWithAdjustedSize(_aoiMaxSizes[camStorageId]);
                    _aois[camStorageId] = newCamAoi;

                    for (int i = 0; i < _aois.Length; i++)
                    {
                        if (i != camStorageId)
                        {
                            if (!_isSelectionCentered)
                            {
                                newCamAoi.X = _aois[i].X;
                                newCamAoi.Y = _aois[i].Y;
                            }

                            _aois[i] = newCamAoi.CreateWithAdjustedLocation(_aoiMaxSizes[i]);
                        }
                    }
                }
                else
                {
                    // Otherwise the size change is refused and turned into a move: the size stays,
                    // and an unchanged edge means the opposite one was dragged. E.g. current
                    // (100,100,400,300), requested (100,100,500,300): X becomes 100-(400-500)=200
                    // with width 400, keeping the right edge at 600.
                    Rectangle currentAoi = _aois[camStorageId];

                    if (newCamAoi.X == currentAoi.X)
                    {
                        newCamAoi.X -= (currentAoi.Width - newCamAoi.Width);
                    }

                    if (newCamAoi.Y == currentAoi.Y)
                    {
                        newCamAoi.Y -= (currentAoi.Height - newCamAoi.Height);
                    }

                    newCamAoi.Width = currentAoi.Width;
                    newCamAoi.Height = currentAoi.Height;

                    _aois[camStorageId] = newCamAoi.CreateWithAdjustedLocation(_aoiMaxSizes[camStorageId]);
                }
            }

            RefreshAoiInUi(false, refreshCanvas);
        }

        public void ApplyImageAoiSelection()
        {
            if (!_isSelectionActive)
            {
                return;
            }

            // Sizes can differ here when sync was switched on via SetAoisInSync after independent
            // edits.
            if (_isSelectionInSync && _aois.Any(o => o.Size != _aois[0].Size))
            {
                throw new InvalidOperationException("All camera AOI must have the same size.");
            }

            bool aoiHasCroppedCenter = SceneStorage.IsCoordinateSystemInAoi(_aois);

            if (!aoiHasCroppedCenter)
            {
                SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

                // When this returns false the button is rechecked and editing stays active, so
                // nothing reaches the cameras.
                if (!MessageReporter.ShowYesNoDialogIfNecessary(PresenterStrings.coordSystemOutsideAoiQuestion,
                    systemSettings.DebuggingParameters,
                    dp => dp.DoNotShowCoordinateSystemOutsideAoiDialog))
                {
                    _cameraPanelView.SetAoiSelectionActiveButtonChecked(true);
                    return;
                }
            }

            TestManager.StopAllCameras();

            for (int i = _aois.Length - 1; i >= 0; i--)
            {
                SceneCameraOrNull.Cameras[i].Aoi = _aois[i];
            }

            // Read back from the cameras: if their sizes differ although sync was requested, a
            // warning is shown, every camera returns to full frame and editing stays active.
            if (_isSelectionInSync && !AreCurrentAoisInSync)
            {
                string text = PresenterStrings.ResourceManager.GetString("failedToSetSameAoiSize", CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.failedToSetSameAoiSize, text);

                for (int i = _aois.Length - 1; i >= 0; i--)
                {
                    SceneCameraOrNull.Cameras[i].Aoi = new Rectangle(Point.Empty, _aoiMaxSizes[i]);
                }

                TestManager.StartAllCameras();
                _cameraPanelView.SetAoiSelectionActiveButtonChecked(true);
                return;
            }

            if (((IPropertyCamera)SceneCameraOrNull).SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature
                    .AutoFunctionAoi))
            {
                SceneCameraOrNull.Cameras.ForEach(item => item.AutoFunctionAoi = Rectangle.Empty);
            }

            // Positions are relative to the first AOI, and integer division runs before the cast,
            // e.g. width 1001 and height 600 give the probe (500,300).
            if (RefDataPx.GetCalibrationProbes().Length > 0)
            {
                Rectangle firstAoi = _aois.First();
                var newCalProbePoint = new DoublePoint((double)(firstAoi.Width / 2), (double)(firstAoi.Height / 2));
                RefDataPx.ChangeProbe(PrimitiveType.DigitalImageCorrelationRangeCalibration, -1, newCalProbePoint);
            }
            else if (RefDataPx.GetCalibrationLines().Length > 0)
            {
                Rectangle firstAoi = _aois.First();
                var firstPoint = new DoublePoint((double)(firstAoi.Width / 2), (double)(firstAoi.Height / 3));
                var secondPoint = new DoublePoint((double)(firstAoi.Width / 2), (double)(firstAoi.Height * 2 / 3));
                RefDataPx.ChangeProbe(PrimitiveType.InPlaneDisplacement, -1, firstPoint, secondPoint, -1, null);
            }


            SceneStorage.SetAoi(_aois);

            // Cleared before refreshing, so views leave edit mode and reference data entry is
            // enabled again.
            _isSelectionActive = false;
            RefreshAoiInUi(false, false);

            TestManager.StartAllCameras();
        }

        /// <summary>
        /// Writes each rectangle to the camera's AutoFunctionAoi without stopping the cameras, then
        /// keeps the overlay visible while inactive.
        /// </summary>
        public void ApplyAutoFunctionAoiSelection()
        {
            if (!_isSelectionActive) return;
            {
                for (int i = 0; i < _aois.Length; i++)
                {
                    SceneCameraOrNull.Cameras[i].AutoFunctionAoi = _aois[i];
                }

                _isSelectionActive = false;
                RefreshAoiInUi(true, true);
            }
        }

        /// <summary>
        /// The panel frame size is set only in sync mode and only when camera 0's size is
        /// non-empty. A canvas shows the inactive overlay only when asked, the AOI is non-empty and
        /// it is smaller than its bound in width or height. Views must not outnumber _aois.
        /// </summary>
        void RefreshAoiInUi(bool showWhenInactive, bool refreshCanvas)
        {
            if (_isSelectionInSync)
            {
                Size size = _aois[0].Size;

                if (!size.IsEmpty)
                {
                    _cameraPanelView.SetAoiFrameSize(size);
                }
            }

            for (int i = 0; i < Views.Count; i++)
            {
                Rectangle aoi = _aois[i];
                Size aoiMaxSize = _aoiMaxSizes[i];

                Views[i].SetAoiProperties(aoi, _isSelectionActive, _isSelectionCentered,
                    showWhenInactive && !aoi.IsEmpty && (aoi.Width != aoiMaxSize.Width ||
                                                         aoi.Height != aoiMaxSize.Height),
                    refreshCanvas);
            }

            _cameraPanelView.SetAoiSelectionActiveButtonChecked(_isSelectionActive);
            _mainSceneView.SetReferenceDataEntryEnabled(!_isSelectionActive);
        }

        /// <summary>
        /// Blocks until the question's task completes by reading Result.
        /// </summary>
        EnhancedDialogResult ActivateAoiAskQuestion() =>
            MessageReporter.AskYesNoQuestion(PresenterStrings.activateAoiSelectionWarning, false).Result;
    }
}
