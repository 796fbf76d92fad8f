/*
 * Runs the stereo scene setup panel. On window open it subscribes to extensometer-calibration
 * changes, plus camera-calibration changes for stereo storages, and pushes their state into the
 * view. For a StereoSceneStorage it also holds its own copy of the 3D coordinate system and
 * refreshes the controls when that reports changes. Commands open modal calibration windows,
 * toggle the coordinate system and motion removal, detect the coordinate system from a calibration
 * grid, and load or unload an extensometer calibration file. Window close removes the
 * subscriptions and disposes the calibration group and the coordinate-system reference.
 */
using System;
using System.Globalization;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Presenter.Panels
{
	public class StereoSceneSetupPanelPresenter : CameraSingleViewSceneProjectPresenter<IStereoSceneSetupPanelView>
	{
		#region Private members

		private readonly IViewFactory _viewFactory;
		/// <summary>
		/// Created in the constructor and passed as the same instance to every camera calibration
		/// window; disposed in OnWindowClose.
		/// </summary>
		private readonly DisposableArrayAdapter<LogicalCameraCalibrationGroup> _multiCalibrationGroup;

		private StereoSceneStorageBase _stereoSceneStorage;
		/// <summary>
		/// Null unless the scene storage is a StereoSceneStorage; the coordinate-system members
		/// throw NotSupportedException while it is null.
		/// </summary>
		private CountedRef<CoordinateSystem3D> _coordinateSystem3D;

		#endregion


		protected StereoSceneSetupPanelPresenter(EvraRenApplicationUiServices appServices, IStereoSceneSetupPanelView view)
			: base(appServices, view)
		{
			_viewFactory = appServices.ViewFactory;
			_multiCalibrationGroup = new DisposableArrayAdapter<LogicalCameraCalibrationGroup>();
		}

		#region Overriden methods

		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();
			SceneStorage.ExtensometerCalibrationChanged += SceneStorage_ExtensometerCalibrationChanged;

			// The as cast yields null for non-stereo storages, which then get no
			// camera-calibration subscription or coordinate-system copy.
			_stereoSceneStorage = SceneStorage as StereoSceneStorageBase;
			if (_stereoSceneStorage != null)
			{
				_stereoSceneStorage.CameraCalibrationChanged += StereoSceneStorage_CameraCalibrationChanged;
				//sync current GUI state with the rest of the app
				View.StereoCameraCalibrated = _stereoSceneStorage.CameraCalibration != null;

				StereoSceneStorage s = _stereoSceneStorage as StereoSceneStorage;
				if (s != null)
				{
					// The copy is a separate counted reference owned by this presenter and
					// released with Dispose in OnWindowClose.
					_coordinateSystem3D = s.CoordinateSystem.Copy();
					_coordinateSystem3D.Value.PropertyChanged += CoordinateSystem3D_PropertyChanged;
					//sync current GUI state with the rest of the app
					View.SetStateOfControls(
						_coordinateSystem3D.Value.IsEnabled,
						_coordinateSystem3D.Value.IsMotionRemovalActive,
						_coordinateSystem3D.Value.IsDefinedByCustomPoints);
				}
			}

			// The first flag says whether this is an extensometer-calibration project, the second
			// whether a calibration is loaded; the change handler repeats the same call.
			View.SetExtensometerCalibrationActive(ProjectStorage.ProjectType == ProjectType.ExtensometerCalibration, SceneStorage.ExtensometerCalibration != null);
		}

		protected override void OnWindowClose()
		{
			_multiCalibrationGroup.Dispose();

			SceneStorage.ExtensometerCalibrationChanged -= SceneStorage_ExtensometerCalibrationChanged;
			if (_stereoSceneStorage != null)
				_stereoSceneStorage.CameraCalibrationChanged -= StereoSceneStorage_CameraCalibrationChanged;
			if (_coordinateSystem3D != null)
			{
				_coordinateSystem3D.Value.PropertyChanged -= CoordinateSystem3D_PropertyChanged;
				_coordinateSystem3D.Dispose();
			}

			base.OnWindowClose();
		}

		#endregion

		#region Commands processing

		/// <summary>
		/// Refused in Measurement projects that have an extensometer calibration loaded, and also
		/// when ShowReferenceFramesIfPossible returns false. The modal window is disposed by the
		/// using block once it closes.
		/// </summary>
		public void CalibrateCamera()
		{
			//no calibration while extensometer calibration is loaded
			if (ProjectStorage.ProjectType == ProjectType.Measurement && SceneStorage.ExtensometerCalibration != null)
			{
				MessageReporter.ReportWarning(string.Format(PresenterStrings.calibrationActiveWarning, PresenterStrings.cameraCalibrationStr), null);
				return;
			}

			if (!ShowReferenceFramesIfPossible())
			{
				return;
			}

			using (ICameraCalibrationView cameraCalibrationView = _viewFactory.CreateWindow<ICameraCalibrationView>(View.Id))
			{
				cameraCalibrationView.MultiCalibrationGroup = _multiCalibrationGroup;
				cameraCalibrationView.ShowModal();
			}
		}

		/// <summary>
		/// Same guards as CalibrateCamera, but opens a standalone window without the shared
		/// calibration group.
		/// </summary>
		public void CalibrateCameraForLargeObjects()
		{
			//no calibration while extensometer calibration is loaded
			if (ProjectStorage.ProjectType == ProjectType.Measurement && SceneStorage.ExtensometerCalibration != null)
			{
				MessageReporter.ReportWarning(string.Format(PresenterStrings.calibrationActiveWarning, PresenterStrings.cameraCalibrationStr), null);
				return;
			}

			if (!ShowReferenceFramesIfPossible())
			{
				return;
			}

			using (IStereoCalibrationForLargeObjectView cameraCalibrationView = _viewFactory.CreateStandaloneWindow<IStereoCalibrationForLargeObjectView>(View.Id))
			{
				cameraCalibrationView.ShowModal();
			}
		}

		/// <summary>
		/// Write-only. The coordinate system is activated or deactivated before IsEnabled is
		/// stored; an IsEnabled change notification is among those that refresh the view's
		/// controls.
		/// </summary>
		public bool EnableCoordinateSystem
		{
			set
			{
				if (_coordinateSystem3D == null)
					throw new NotSupportedException("3D coordinate system is not available!");

				if (value)
				{
					_coordinateSystem3D.Value.ActivateCoordinateSystem();
				}
				else
				{
					_coordinateSystem3D.Value.DeactivateCoordinateSystem();
				}

				_coordinateSystem3D.Value.IsEnabled = value;
			}
		}

		/// <summary>
		/// Write-only. Motion removal is not among the property names the change handler reacts to,
		/// so this setter does not trigger that refresh.
		/// </summary>
		public bool MotionRemoval
		{
			set
			{
				if (_coordinateSystem3D == null)
					throw new NotSupportedException("3D coordinate system is not available!");
					
				_coordinateSystem3D.Value.IsMotionRemovalActive = value;
			}
		}

		/// <summary>
		/// Returns false if the user cancels the grid parameter dialog or detection fails. Success
		/// is reported silently and failure as a warning, each with an invariant-culture detail.
		/// </summary>
		public bool DetectCoordSystemFromCalibrationGrid()
		{
			if (_coordinateSystem3D == null)
				throw new NotSupportedException("3D coordinate system is not available!");

			if (!ProjectManager.AskForCalibrationGridParameters(View.Id))
				return false;

			if (_coordinateSystem3D.Value.DetectFromCalibrationGrid())
			{
				string message = PresenterStrings.calibrationGridDetectionSuccessInfo;
				string detail = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.calibrationGridDetectionSuccessInfo), CultureInfo.InvariantCulture);
				MessageReporter.ReportInfoSilent(message, detail);

				return true;
			}
			else
			{
				string message = PresenterStrings.calibrationGridDetectionFailureInfo;
				string detail = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.calibrationGridDetectionFailureInfo), CultureInfo.InvariantCulture);
				MessageReporter.ReportWarning(message, detail);

				return false;
			}
		}

		/// <summary>
		/// Any exception from loading is reported with the file path and swallowed, and the success
		/// message is skipped. The view's calibration state is updated by
		/// SceneStorage_ExtensometerCalibrationChanged.
		/// </summary>
		public void LoadCalibrationFile(string filePath)
		{
			try
			{
				SceneStorage.LoadExtensometerCalibration(filePath);
			}
			catch (Exception ex)
			{
				string errorStr = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.failedToLoadExtensometerCalibrationError), CultureInfo.InvariantCulture);
				MessageReporter.ReportError(string.Format(PresenterStrings.failedToLoadExtensometerCalibrationError, filePath), errorStr, ex);
				return;
			}

			string extensometerCalibrationLoadedStr1 = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.extensometerCalibrationLoadedInfo), CultureInfo.InvariantCulture) ?? "";
			MessageReporter.ReportInfoSilent(string.Format(PresenterStrings.extensometerCalibrationLoadedInfo, filePath), string.Format(extensometerCalibrationLoadedStr1, filePath));
		}

		public void UnloadCalibration()
		{
			// Only an explicit No cancels; any other result goes on to clear the calibration.
			var result = MessageReporter.AskYesNoQuestion(PresenterStrings.unloadCalibrationQuestion, false);
			if (result.Result == EnhancedDialogResult.No)
				return;

			SceneStorage.ClearExtensometerCalibration();
		}

		#endregion

		#region Event handlers

		private void SceneStorage_ExtensometerCalibrationChanged(object sender, EventArgs e)
		{
			View.SetExtensometerCalibrationActive(ProjectStorage.ProjectType == ProjectType.ExtensometerCalibration, SceneStorage.ExtensometerCalibration != null);
		}

		private void StereoSceneStorage_CameraCalibrationChanged(object sender, EventArgs e)
		{
			View.StereoCameraCalibrated = _stereoSceneStorage.CameraCalibration != null; //update state in the view
		}

		private void CoordinateSystem3D_PropertyChanged(object sender, CoordSystem3DPropertyName name)
		{
			// Only enable and point changes refresh the controls; other properties are
			// ignored here.
			if (name == CoordSystem3DPropertyName.IsEnabled || name == CoordSystem3DPropertyName.PointCoordinates)
			{
				var cs = _coordinateSystem3D.Value;
				View.SetStateOfControls(cs.IsEnabled, cs.IsMotionRemovalActive, cs.IsDefinedByCustomPoints);
			}
		}

		#endregion
	}
}
