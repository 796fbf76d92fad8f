/*
 * Exposes the scene camera's infra camera to its panel view: every public property reads or writes
 * the camera directly, so the presenter keeps no copy of its own. Each accessor goes through the
 * private InfraCamera getter, which throws InvalidOperationException when the scene has no infra
 * camera. When the window opens, the presenter fills the view, sets the initial enabled state of
 * the controls and then subscribes to three camera events. The events refresh the values or
 * re-evaluate which controls are enabled, and closing the window unsubscribes the same three
 * handlers.
 */
using System;
using System.Windows.Forms;

using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Panels
{
	public class InfraCameraPanelPresenter : SingleViewSceneProjectPresenter<IInfraCameraPanelView>
	{
		protected InfraCameraPanelPresenter(EvraRenApplicationUiServices appServices, IInfraCameraPanelView view) : base(appServices, view)
		{
			
		}

		// frame rate

		public DecimalValueAndRange Fps
		{
			get => InfraCamera.Fps;
			set => InfraCamera.Fps = value;
		}

		// temperatures

		public RangeD ShownTemperatures
		{
			get => InfraCamera.ShownTemperatures;
			set => InfraCamera.ShownTemperatures = value;
		}

		public RangeD SupportedTemperatures => InfraCamera.SupportedTemperatures;

		// calibration

		public string CalibrationFilePath
		{
			get => InfraCamera.UsedCalibrationFilePath;

			// Setting this does not store the string; it asks the camera to load the calibration,
			// and the getter reports whatever path the camera says it is using.
			set => InfraCamera.LoadCalibration(value);
		}

		// parameters

		public double Emissivity
		{
			get => InfraCamera.Emissivity;
			set => InfraCamera.Emissivity = value;
		}

		public double AmbientTemperature
		{
			get => InfraCamera.AmbientTemperature;
			set => InfraCamera.AmbientTemperature = value;
		}

		public double Transmittance
		{
			get => InfraCamera.Transmittance;
			set => InfraCamera.Transmittance = value;
		}

		public double AtmosphereTemperature
		{
			get => InfraCamera.AtmosphereTemperature;
			set => InfraCamera.AtmosphereTemperature = value;
		}

		public double Humidity
		{
			get => InfraCamera.Humidity;
			set => InfraCamera.Humidity = value;
		}

		public double ObjectDistance
		{
			get => InfraCamera.ObjectDistance;
			set => InfraCamera.ObjectDistance = value;
		}

		// Control events

		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();

			// With no infra camera present, nothing is filled and no handlers are attached, so the
			// view keeps whatever state it had.
			if (HasInfraCamera)
			{
				View.UpdateValues();
				// The handler is called once by hand so the controls match the camera's current
				// running state before any StartingOrStopping event has fired.
				InfraCameraOnStartingOrStopping(this, EventArgs.Empty);
				InfraCamera.PropertyChanged += InfraCameraOnPropertyChanged;
				InfraCamera.InfraPropertyChanged += InfraCameraOnInfraPropertyChanged;
				InfraCamera.StartingOrStopping += InfraCameraOnStartingOrStopping;
			}
		}

		protected override void OnWindowClose()
		{
			// The same guard as on open, so handlers are detached only when an infra camera is
			// present to detach them from.
			if (HasInfraCamera)
			{
				InfraCamera.PropertyChanged -= InfraCameraOnPropertyChanged;
				InfraCamera.InfraPropertyChanged -= InfraCameraOnInfraPropertyChanged;
				InfraCamera.StartingOrStopping -= InfraCameraOnStartingOrStopping;
			}

			base.OnWindowClose();
		}

		/// <summary>
		/// False when either the scene camera or its infra camera is null; the null-conditional
		/// keeps a missing scene camera from throwing here.
		/// </summary>
		private bool HasInfraCamera => SceneCameraOrNull?.InfraCamera != null;

		private IInfraCamera InfraCamera
		{
			get
			{
				if (!HasInfraCamera)
					throw new InvalidOperationException("There is no infra camera.");
				return SceneCameraOrNull.InfraCamera;
			}
		}

		private void InfraCameraOnPropertyChanged(object sender, LiveCameraPropertyName name)
		{
			// Only a change of the frame rate refreshes here; infra-specific changes arrive
			// through InfraPropertyChanged.
			if (name == LiveCameraPropertyName.Fps)
				View.UpdateValues();
		}

		/// <summary>
		/// Any infra-specific property change refreshes every value in the view, whichever property
		/// it was.
		/// </summary>
		private void InfraCameraOnInfraPropertyChanged(object sender, InfraCameraPropertyName infraCameraPropertyName)
		{
			View.UpdateValues();
		}

		private void InfraCameraOnStartingOrStopping(object sender, EventArgs eventArgs)
		{
			// A running camera and an opened but idle camera can support different features; for
			// example, if the running set lacks the Emissivity flag, starting the camera disables
			// the emissivity control until it stops again.
			var supportedFeatures = InfraCamera.IsRunning ? InfraCamera.SupportedFeaturesWhenRunning : InfraCamera.SupportedFeaturesWhenOpen;

			View.EnableControls(emissivity: supportedFeatures.HasFlag(CameraSupportedFeature.Emissivity),
			                    ambientTemperature: supportedFeatures.HasFlag(CameraSupportedFeature.AmbientTemperature),
			                    transmittance: supportedFeatures.HasFlag(CameraSupportedFeature.Transmittance),
			                    airTemperature: supportedFeatures.HasFlag(CameraSupportedFeature.AirTemperature),
			                    humidity: supportedFeatures.HasFlag(CameraSupportedFeature.Humidity),
			                    objectDistance: supportedFeatures.HasFlag(CameraSupportedFeature.ObjectDistance),
			                    loadCalibration: supportedFeatures.HasFlag(CameraSupportedFeature.LoadThermalCalibration),
			                    shownTemperatures: supportedFeatures.HasFlag(CameraSupportedFeature.ShownTemperatures));
		}
	}
}
