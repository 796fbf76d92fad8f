/*
 * A single-camera variant of SceneForm. The constructor discards the stereo setup group that
 * SceneForm provides. Reinitialize creates the main scene presenter, creates a scene AOI presenter
 * only if the factory has none yet, and decides whether the thermal status label is shown. The
 * base class's Reinitialize is called last. Three status setters then recolour and relabel the
 * camera calibration, coordinate system and thermal labels. Each setter runs its change through
 * Link, so nothing changes while Link is null.
 */
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Windows
{
	public sealed class MonoSceneForm : SceneForm, IMonoSceneView
	{
		#region Constructors

		/// <summary>
		/// The base constructor has already run by this point, so _stereoSceneSetupGroup exists
		/// when it is disposed here.
		/// </summary>
		public MonoSceneForm()
		{
			// Dispose of the Group but not kill the GUI object.
			_stereoSceneSetupGroup.Dispose();

			ColorSetupFactory.SetFormColorSettings(this);
		}

		#endregion

		#region Override Methods

		public override void Reinitialize(IPresenterFactory factory)
		{
			// Presenter is assigned before base.Reinitialize is called at the end of this method.
			Presenter = factory.CreatePresenter<MonoScenePresenter, MainScenePresenter>();

			// Because of this check, calling Reinitialize again reuses the existing AOI presenter
			// instead of creating a second one.
			if (factory.GetPresenter<SceneAoiPresenter>() == null)
				factory.CreatePresenter<MonoSceneAoiPresenter, SceneAoiPresenter>();

			_dockContainer.SetAlwaysShowTabs(false);
			// Shown only for a thermal camera or scene in a measurement project.
			_thermalCalibrationStatus.Visible = Id.IsCameraOrSceneThermal && Id.ProjectType == ProjectType.Measurement;
			base.Reinitialize(factory);
		}

		public void SetCameraCalibrationStatus(bool calibrated, bool active)
		{
			// The label's Enabled state follows calibrated alone; active only chooses which text
			// is shown.
			Link?.RunBlocking(() =>
			{
				_cameraCalibrationStatus.Enabled = calibrated;
				// The three cases: (true, true) shows green "calibrated", (false, either) shows
				// red "not calibrated", and (true, false) falls to the last branch and shows red
				// "inactive". The single & gives the same result as && here.
				if (calibrated & active)
				{
					_cameraCalibrationStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
					_cameraCalibrationStatus.Text = Properties.UiStrings.cameraCalibratedStr;
				}
				else if (!calibrated)
				{
					_cameraCalibrationStatus.BackColor = System.Drawing.Color.LightCoral;
					_cameraCalibrationStatus.Text = Properties.UiStrings.cameraNotCalibratedStr;
				}
				else
				{
					_cameraCalibrationStatus.BackColor = System.Drawing.Color.LightCoral;
					_cameraCalibrationStatus.Text = Properties.UiStrings.cameraCalibrationInactiveStr;
				}
			});
		}

		public void SetCoordinateSystemStatus(CoordinateSystem2DStatus status)
		{
			Link?.RunBlocking(() =>
			{
				// Unknown hides the label. No case below matches it, so colour and text keep
				// their last values.
				_coordinateSystemStatus.Visible = status != CoordinateSystem2DStatus.Unknown;

				switch (status)
				{
					// Default and Scaled both count as not calibrated and look the same.
					case CoordinateSystem2DStatus.Default:
					case CoordinateSystem2DStatus.Scaled:
						_coordinateSystemStatus.BackColor = System.Drawing.Color.LightCoral;
						_coordinateSystemStatus.Text = Properties.UiStrings.coordinateSystemNotCalibratedStr;
						break;
					case CoordinateSystem2DStatus.Manual:
						_coordinateSystemStatus.BackColor = System.Drawing.Color.DarkOrange;
						_coordinateSystemStatus.Text = Properties.UiStrings.coordinateSystemManualStr;
						break;
					case CoordinateSystem2DStatus.Calibrated:
						_coordinateSystemStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
						_coordinateSystemStatus.Text = Properties.UiStrings.coordinateSystemCalibratedStr;
						break;
				}
			});
		}

		public void SetThermalCalibrationStatus(bool calibrated)
		{
			Link?.RunBlocking(() =>
			{
				// When not calibrated, the label goes back to the system window colour instead of
				// a warning colour.
				_thermalCalibrationStatus.BackColor = calibrated ? System.Drawing.Color.DarkSeaGreen : System.Drawing.SystemColors.Window;
				_thermalCalibrationStatus.Text = calibrated ? Properties.UiStrings.thermalCalibrationIsActive : Properties.UiStrings.thermalCalibrationNotAvailable;
			});
		}
		#endregion

		#region IWindowView Members

		void IMainSceneView.Show() => base.Show();

		/// <summary>
		/// Inside the class, a plain Close() resolves to Form.Close rather than this explicit
		/// implementation, so the call does not recurse. Hide and Activate below work the same way.
		/// </summary>
		void IWindowView.Close() => Close();

		void IWindowView.Hide() => this.Hide();

		void IWindowView.Activate() => Activate();

		#endregion

		#region IView Members

		/// <summary>
		/// this.Enabled here is Control.Enabled, because the explicit IView.Enabled can be reached
		/// only through the interface.
		/// </summary>
		bool IView.Enabled
		{
			get { return this.Enabled; }
			set { this.Enabled = value; }
		}

		#endregion
	}
}
