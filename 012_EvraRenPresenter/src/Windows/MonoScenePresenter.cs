using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Windows;

/// <summary>
/// Presenter for a mono scene window. It tracks the first coordinate system of the scene storage's
/// selected plane and shows its calibration and status in the view, along with thermal calibration
/// status. On opening it casts the scene storage to MonoSceneStorage, so a different storage type
/// throws. Event subscriptions are paired between OnWindowOpen and OnWindowClose. Loading or
/// toggling a camera calibration asks for confirmation first when the coordinate system is
/// user-defined.
/// </summary>
public class MonoScenePresenter : MainScenePresenter
{
	protected MonoScenePresenter(EvraRenApplicationUiServices appServices,
		IMonoSceneView view)
		: base(appServices, view)
	{
		_monoSceneView = view;
	}



	protected override void OnWindowOpen()
	{
		base.OnWindowOpen();

		// Must be assigned before _coordinateSystem is read below, since that property reads it on
		// every access.
		_monoSceneStorage = (MonoSceneStorage) SceneStorage;

		_coordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
		_monoSceneStorage.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;

		_monoSceneView.SetCameraCalibrationStatus(
			_coordinateSystem.CameraCalibration != null,
			_coordinateSystem.CameraCalibrationActive);

		_monoSceneView.SetCoordinateSystemStatus(
			_coordinateSystem.Status);


		_monoSceneStorage.ThermalCalibrationChanged += MonoSceneStorage_ThermalCalibrationChanged;
		UpdateThermalCalibrationStatus();
	}



	protected override void OnWindowClose()
	{
		_coordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;
		_monoSceneStorage.CoordinateSystemSelectedPlaneChanged -= CoordinateSystem_SelectedPlaneChanged;
		_monoSceneStorage.ThermalCalibrationChanged -= MonoSceneStorage_ThermalCalibrationChanged;

		base.OnWindowClose();
	}



	public override void LoadCalibration(string calibrationFilePath)
	{
		// A false result from ShowReferenceFramesIfPossible ends the load with no change.
		if (!ShowReferenceFramesIfPossible())
			return;

		var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

		if (_monoSceneStorage.CoordinateSystemsForSelectedPlane[0].UserDefined)
		{
			// A declined confirmation leaves the current calibration untouched; the settings flag
			// is passed so the helper can skip the dialog.
			if (!MessageReporter.ShowYesNoDialogIfNecessary(
					PresenterStrings.modifyDistortionsQuestion,
					systemSettings.DebuggingParameters,
					pars => pars.DoNotShowApplyCameraCalibrationDialog))
			{
				return;
			}
		}

		CameraCalibration calibration =
			ProjectManager.LoadCameraCalibration(
				calibrationFilePath, CalibrationType.Mono,
				View.Id.SceneGroupIndex, null);
		// A null result from loading changes nothing; otherwise the single calibration replaces
		// the storage's calibration and is saved at index 0.
		if (calibration != null)
		{
			_monoSceneStorage.SetCalibration(new[] { calibration });
			_monoSceneStorage.SaveCameraCalibrationIfAny(0);
		}
	}



	public override void ToggleCalibration()
	{
		var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

		// Short-circuit evaluation means the confirmation helper is only reached for user-defined
		// coordinate systems; others toggle directly.
		if (!_coordinateSystem.UserDefined ||
		    MessageReporter.ShowYesNoDialogIfNecessary(
			    PresenterStrings.modifyDistortionsQuestion,
			    systemSettings.DebuggingParameters,
			    pars => pars.DoNotShowApplyCameraCalibrationDialog))
		{
			_coordinateSystem.CameraCalibrationActive = !_coordinateSystem.CameraCalibrationActive;
		}
	}



	protected override string GetWindowHeaderPrefix()
	{
		return string.Format("{0} {1}", PresenterStrings.monoCameraStr, SceneIndex);
	}



	private void CoordinateSystem_PropertyChanged(object sender,
		CoordinateSystem2DPropertyName name)
	{
		switch (name)
		{
			case CoordinateSystem2DPropertyName.CameraCalibration:
				_monoSceneView.SetCameraCalibrationStatus(_coordinateSystem.CameraCalibration != null, _coordinateSystem.CameraCalibrationActive);
				break;

			case CoordinateSystem2DPropertyName.Status:
				_monoSceneView.SetCoordinateSystemStatus(_coordinateSystem.Status);
				break;
		}
	}



	private void CoordinateSystem_SelectedPlaneChanged(object sender,
		CoordinateSystemsSelectedPlaneChangedAttributes attrs)
	{
		// The property-changed handler moves from the old plane's first coordinate system to the
		// new one. Because _coordinateSystem is re-read on every access, the view refresh below
		// and the unsubscription in OnWindowClose both target the new one.
		attrs.oldValue.CoordinateSystems[0].PropertyChanged -= CoordinateSystem_PropertyChanged;
		attrs.newValue.CoordinateSystems[0].PropertyChanged += CoordinateSystem_PropertyChanged;

		_monoSceneView.SetCoordinateSystemStatus(_coordinateSystem.Status);
		_monoSceneView.SetCameraCalibrationStatus(_coordinateSystem.CameraCalibration != null,
			_coordinateSystem.CameraCalibrationActive);
	}



	private void MonoSceneStorage_ThermalCalibrationChanged(object sender,
		System.EventArgs e)
	{
		UpdateThermalCalibrationStatus();
	}



	private void UpdateThermalCalibrationStatus()
	{
		_monoSceneView.SetThermalCalibrationStatus(_monoSceneStorage.ThermalCalibration != null);
	}



	/// <summary>
	/// Computed on each access, never cached, so it follows the currently selected plane.
	/// </summary>
	private CoordinateSystem2D _coordinateSystem => _monoSceneStorage.CoordinateSystemsForSelectedPlane[0];

	private readonly IMonoSceneView _monoSceneView;
	private MonoSceneStorage _monoSceneStorage;
}
