/*
 * Adapts the canvas-with-tools presenter to a stitched stereo scene of three or more canvas views
 * plus a 3D graph panel. On window open it requires stereo scene storage, subscribes to its
 * calibration changes and sets up each view's optical-axis button and center. The optical center
 * comes from the stereo calibration when there is one, otherwise from the middle of the camera's
 * area of interest, and stays unchanged when neither exists. Coordinate-system and metrology-tool
 * toggles throw NotSupportedException, and the rescale and distortion-map calls do nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    public class GLCanvasWithToolsStitchedStereoPresenter : GLCanvasWithToolsPresenter
    {
        #region Fields

        private readonly IGraph3DPanelView _graph3DPanel;
        private StereoSceneStorageBase _stereoStorage;

        #endregion

        #region Constructors

        protected GLCanvasWithToolsStitchedStereoPresenter(EvraRenApplicationUiServices appServices,
            IGLCanvasWithToolsView[] views, IGraph3DPanelView graph3DPanel)
            :
            base(appServices, views)
        {
            // Only the view count is checked here; the storage type is checked later, in
            // OnWindowOpen.
            if (views.Length < 3)
            {
                throw new System.ArgumentException("A stitched stereo scene must contain at least three OpenGL Canvas views.");
            }
            _graph3DPanel = graph3DPanel;
        }

        #endregion

        #region PresenterBase

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The cast result is kept for the calibration checks and for removing the handler in
            // OnWindowClose.
            _stereoStorage = SceneStorage as StereoSceneStorageBase;
            if (_stereoStorage == null)
            {
                throw new System.InvalidOperationException("Stereo storage is not available.");
            }
            _stereoStorage.CameraCalibrationChanged += StereoStorage_CameraCalibrationChanged;

            // The per-view updates skip redrawing; the reference data is shown and the canvas
            // refreshed only when the project holds no data.
            for (int viewIndex = 0; viewIndex < Views.Count; viewIndex++)
            {
                UpdateOpticalAxisBtn(viewIndex, false);
                UpdateOpticalAxisCenterIfNeeded(viewIndex, false);
            }
            if (ProjectStorage.IsEmpty)
            {
                ShowReferenceDataOnUiThreadAndRefreshCanvas();
            }
        }

        protected override void OnWindowClose()
        {
            _stereoStorage.CameraCalibrationChanged -= StereoStorage_CameraCalibrationChanged;
            base.OnWindowClose();
        }

        protected override IReadOnlyCollection<IDisplayedCanvasImageProvider> GetImageProviders()
        {
            // The 3D graph panel is appended after the canvas views that provide images.
            return Views.OfType<IDisplayedCanvasImageProvider>().ConcatOne(_graph3DPanel).ToArray();
        }

        #endregion

        #region GLCanvasWithToolsPresenter

        protected override void UpdateOpticalAxisBtn(int viewIndex, bool refreshCanvas)
        {
            // The button is enabled when either a scene camera or a stereo calibration exists; its
            // checked state follows the scene's OpticalAxisShown flag.
            bool available = SceneCameraOrNull != null || _stereoStorage.CameraCalibration != null;
            Views[viewIndex].SetOpticalAxisBtnEnabledAndChecked(available, SceneStorage.OpticalAxisShown, refreshCanvas);
        }

        protected override void UpdateOpticalAxisCenterIfNeeded(int viewIndex, bool refreshCanvas)
        {
            DoublePoint opticalCenterPx;
            // Calibration takes priority over the scene camera. Example: with no calibration and
            // an area of interest 1280 by 1024, the center is (640, 512); odd sizes round down, so
            // a width of 1281 also gives 640.
            if (_stereoStorage.CameraCalibration != null)
            {
                opticalCenterPx = _stereoStorage.CameraCalibration.GetOpticalCenterPx(viewIndex);
            }
            else if (SceneCameraOrNull != null)
            {
                Rectangle aoi = SceneCameraOrNull.Cameras[viewIndex].Aoi;
                opticalCenterPx = new DoublePoint(new Point((int)(aoi.Width / 2.0), (int)(aoi.Height / 2.0)));
            }
            else
            {
                return;
            }
            Views[viewIndex].SetOpticalAxis(opticalCenterPx, refreshCanvas);
        }

        protected override bool IsViewCalibrated(int viewIndex)
        {
            // All views count as calibrated or not together, based on the one stereo calibration;
            // viewIndex is not used.
            return _stereoStorage.CameraCalibration != null;
        }

        public override bool SetCoordSystemShown(bool value)
        {
            throw new System.NotSupportedException();
        }

        public override bool SetMetrologyToolShown(bool value)
        {
            throw new System.NotSupportedException();
        }

        public override void RescaleCoordSystem(int viewIndex, int frameWidth, int frameHeight)
        {
            // do nothing
        }

        public override void HideDistortionMapForLackingSupport()
        {
        }

        public override void ShowOrHideDistortionsMap(int viewIndex, Size frameResolution)
        {
            // do nothing
        }

        #endregion

        #region Other methods

        private void StereoStorage_CameraCalibrationChanged(object sender, System.EventArgs e)
        {
            // Shows the measuring data again, marks each view calibrated by whether a calibration
            // now exists, and then updates each optical axis, redrawing only on the center update.
            ShowMeasuringData(false);
            Views.ForEach(item => item.SetCameraCalibrated(_stereoStorage.CameraCalibration != null));
            for (int viewIndex = 0; viewIndex < Views.Count; viewIndex++)
            {
                UpdateOpticalAxisBtn(viewIndex, false);
                UpdateOpticalAxisCenterIfNeeded(viewIndex, true);
            }
        }

        #endregion
    }
}
