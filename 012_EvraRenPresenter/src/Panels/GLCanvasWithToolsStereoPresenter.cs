/*
 * Presents two OpenGL canvas views and a 3D graph panel together as one stereo scene, sharing a
 * single 3D coordinate system across both views. On window open it requires the scene storage to
 * be a StereoSceneStorage. It then subscribes to calibration changes and to property changes of a
 * counted reference taken from the storage's coordinate system, and initializes every view. Window
 * close detaches both handlers and disposes that reference. Optical axis button state and center
 * are recomputed per view on open and on every calibration change. Calibration data takes
 * precedence over the scene camera's area of interest. Distortion map calls do nothing, and the
 * metrology tool is unsupported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Panels
{
	public class GLCanvasWithToolsStereoPresenter : GLCanvasWithToolsPresenter
	{
		#region Private Fields (4)

		private readonly IGraph3DPanelView _graph3DPanel;
		private readonly UiStateManager _uiStateManager;

		/// <summary>
		/// Obtained in OnWindowOpen and disposed in OnWindowClose; all coordinate system access
		/// goes through its Value.
		/// </summary>
		private CountedRef<CoordinateSystem3D> _coordinateSystem3D;

		/// <summary>
		/// Assigned on window open; the calibration-dependent overrides read it, so they rely on
		/// running after OnWindowOpen.
		/// </summary>
		private StereoSceneStorage _stereoStorage;

		#endregion Private Fields

		#region Constructors (1)

		protected GLCanvasWithToolsStereoPresenter(
			EvraRenApplicationUiServices appServices,
			IGLCanvasWithToolsView[] views,
			IGraph3DPanelView graph3DPanel)
			: base(appServices, views)
		{
			// Other methods index the views as 0 and 1 and loop over them in pairs, so any other
			// count is rejected.
			if (views.Length != 2)
			{
				throw new ArgumentException("Stereo scene must contain exactly 2 OpenGL Canvas views.");
			}
			_graph3DPanel = graph3DPanel;
			_uiStateManager = appServices.UiStateManager;
		}

		#endregion Constructors

		#region Private Methods (1)

		private void InitializeView(IGLCanvasWithToolsView view)
		{
			view.SetCoordinateSystem3D(_coordinateSystem3D.Value, false);
			view.SetCoordinateSystemBtnEnabled(_coordinateSystem3D.Value.IsEnabled);
			view.SetCoordinateSystemBtnChecked(_coordinateSystem3D.Value.IsShown);
		}

		#endregion Private Methods

		#region Protected Methods (6)

		protected override IReadOnlyCollection<IDisplayedCanvasImageProvider> GetImageProviders()
		{
			return new IDisplayedCanvasImageProvider[]
			{
				Views[0],
				Views[1],
				_graph3DPanel
			};
		}

		protected override void OnWindowClose()
		{
			// Handlers are detached in reverse of the order they were attached in OnWindowOpen,
			// and before the reference is disposed.
			_stereoStorage.CameraCalibrationChanged -= StereoStorage_CameraCalibrationChanged;

			_coordinateSystem3D.Value.PropertyChanged -= CoordinateSystem3D_PropertyChanged;
			_coordinateSystem3D.Dispose();

			base.OnWindowClose();
		}

		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();

			// A scene storage that is not stereo makes opening the window throw.
			_stereoStorage = SceneStorage as StereoSceneStorage;
			if (_stereoStorage == null)
			{
				throw new InvalidOperationException("Stereo storage is not available.");
			}
			_stereoStorage.CameraCalibrationChanged += StereoStorage_CameraCalibrationChanged;

			_coordinateSystem3D = _stereoStorage.CoordinateSystem.Copy();
			_coordinateSystem3D.Value.PropertyChanged += CoordinateSystem3D_PropertyChanged;

			// Views and optical axes are set up without refreshing the canvas; only the
			// empty-project branch ends with a refresh.
			Views.ForEach(InitializeView);
			Views.ForEach(item => { item.SetCameraCalibrated(_stereoStorage.CameraCalibration != null); });

			for (int viewIndex = 0; viewIndex < Views.Count; ++viewIndex)
			{
				UpdateOpticalAxisBtn(viewIndex, refreshCanvas: false);
				UpdateOpticalAxisCenterIfNeeded(viewIndex, refreshCanvas: false);
			}

			if (ProjectStorage.IsEmpty)
			{
				ShowReferenceDataOnUiThreadAndRefreshCanvas();
			}
		}

		protected override void UpdateOpticalAxisBtn(int viewIndex, bool refreshCanvas)
		{
			// Enabled when either a scene camera or a calibration exists; the checked state always
			// comes from the storage's OpticalAxisShown.
			bool enabled = SceneCameraOrNull != null || _stereoStorage.CameraCalibration != null;
			Views[viewIndex].SetOpticalAxisBtnEnabledAndChecked(enabled, SceneStorage.OpticalAxisShown, refreshCanvas);
		}

		protected override void UpdateOpticalAxisCenterIfNeeded(int viewIndex, bool refreshCanvas)
		{
			DoublePoint opticalCenterPx;
			// Calibration wins over the scene camera. For example, an AOI of 1281 x 1024 gives
			// (int)640.5 = 640 and 512, so the center is (640, 512). With neither source, the
			// view's optical axis is left untouched.
			if (_stereoStorage.CameraCalibration != null)
			{
				opticalCenterPx = _stereoStorage.CameraCalibration.GetOpticalCenterPx(viewIndex);
			}
			else if (SceneCameraOrNull != null)
			{
				var aoi = SceneCameraOrNull.Cameras[viewIndex].Aoi;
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
			// viewIndex is ignored because one stereo calibration covers both views.
			return _stereoStorage.CameraCalibration != null;
		}

		#endregion Protected Methods

		#region Public Methods (5)

		public override bool SetCoordSystemShown(bool value)
		{
			// No view is touched here; view updates happen in the IsShown case of
			// CoordinateSystem3D_PropertyChanged.
			_coordinateSystem3D.Value.IsShown = value;
			return true;
		}

		public override bool SetMetrologyToolShown(bool value)
		{
			throw new NotSupportedException();
		}

		public override void RescaleCoordSystem(int viewIndex, int frameWidth, int frameHeight)
		{
			// Only view 0's frame size rescales the shared coordinate system, and only while it is
			// still default, so view 1's call never rescales it.
			if (viewIndex == 0 && _coordinateSystem3D.Value.IsDefault)
			{
				_coordinateSystem3D.Value.RescaleToFrameAndReset(frameWidth, frameHeight);
			}
		}

		public override void HideDistortionMapForLackingSupport()
		{
			return;
		}

		public override void ShowOrHideDistortionsMap(int viewIndex, Size frameResolution)
		{
			return;
		}

		#endregion Public Methods

		#region Event Handlers (2)

		private void CoordinateSystem3D_PropertyChanged(object sender, CoordSystem3DPropertyName name)
		{
			switch (name)
			{
				// IsShown and Aoi changes push the coordinate system to every view with a canvas
				// refresh, whereas IsFixed pushes it without one.
				case CoordSystem3DPropertyName.IsShown:
				case CoordSystem3DPropertyName.Aoi:
					Views.ForEach(item =>
					{
						item.SetCoordinateSystem3D(_coordinateSystem3D.Value, true);
						item.SetCoordinateSystemBtnEnabled(_coordinateSystem3D.Value.IsEnabled);
						item.SetCoordinateSystemBtnChecked(_coordinateSystem3D.Value.IsShown);
					});
					break;
				case CoordSystem3DPropertyName.IsEnabled:
					Views.ForEach(item =>
					{
						item.UpdateCoordinateSystem3DVisibilityAndInteractivity();
						item.SetCoordinateSystemBtnEnabled(_coordinateSystem3D.Value.IsEnabled);
						item.SetCoordinateSystemBtnChecked(_coordinateSystem3D.Value.IsShown);
					});
					break;
				case CoordSystem3DPropertyName.PointCoordinates:

					// do not check EvaluationOnly, would cause an issue when converting c3d.
					if (!_coordinateSystem3D.Value.IsFixed && ProjectStorage.ProjectLocked
						&& _uiStateManager.CurrentState.IsPostProcessingExecutingEnabled == null)
					{
						MessageReporter.ReportWarning(PresenterStrings.coordSystemPostProcessNeededWarning, String.Empty);
					}
					Views.ForEach(item =>
					{
						item.UpdateCoordinateSystem3DVisibilityAndInteractivity();
					});
					break;
				case CoordSystem3DPropertyName.IsFixed:
					Views.ForEach(item =>
					{
						item.SetCoordinateSystem3D(_coordinateSystem3D.Value, refreshCanvas: false);
					});
					break;
			}
		}

		private void StereoStorage_CameraCalibrationChanged(object sender, EventArgs e)
		{
			// Measuring data is shown without a refresh; the per-view optical axis center update
			// then refreshes each canvas. A view with neither calibration nor scene camera returns
			// early and gets no refresh.
			ShowMeasuringData(refreshCanvas: false);
			Views.ForEach(item => { item.SetCameraCalibrated(_stereoStorage.CameraCalibration != null); });
			for (int viewIndex = 0; viewIndex < Views.Count; ++viewIndex)
			{
				UpdateOpticalAxisBtn(viewIndex, refreshCanvas: false);
				UpdateOpticalAxisCenterIfNeeded(viewIndex, refreshCanvas: true);
			}
		}

		#endregion Event Handlers
	}
}
