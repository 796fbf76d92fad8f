/*
 * Provides the scene setup side panel and connects its buttons, check box and numeric boxes to a
 * presenter that is created lazily. At construction the controls are built, the UI events are
 * wired and the extensometer calibration controls are hidden when the license lacks that feature.
 * Reinitialize, with Link and Id already set, must run before any control event fires, because the
 * handlers read _presenter.Value and call Link directly. The presenter then pushes state back
 * through the public setters, which mostly update controls inside Link.RunBlocking. Distance edits
 * are written into the stored CoordinateSystem.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
	public partial class MonoSceneSetupPanel : UserControl, IMonoSceneSetupPanelView
	{
		/// <summary>
		/// Set once from the license in the constructor; it later limits the separator and the load
		/// and unload calibration buttons.
		/// </summary>
		private bool _extensometerCalibrationAllowed;
		/// <summary>
		/// Replaced on every Reinitialize; the presenter is only built on the first access to
		/// Value.
		/// </summary>
		private Lazy<MonoSceneSetupPanelPresenter> _presenter;

		private ICursorManager _cursorManager;

		/// <summary>
		/// Null until SetCoordinateSystem runs, and distance edits are ignored while it is null.
		/// </summary>
		private CoordinateSystem2D _coordinateSystem;

		public MonoSceneSetupPanel()
		{
			InitializeComponent();
			// Under the designer, the control stops after building its controls, with no event
			// wiring, license lookup or colour setup.
			if (FormExtensions.IsInDesignMode())
				return;

			RegisterUiEvents();
			SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
			ColorSetupFactory.SetControlColorSettings(this);
		}

		private void RegisterUiEvents()
		{
			// Each handler reads _presenter.Value when it fires, so Reinitialize must already have
			// run.
			_coordinateSystemBtn.Click += (s, e) => Link.RunEventHandler(_presenter.Value.DefineCoordinateSystem);
			_cameraCalibration.Click += (s, e) => Link.RunEventHandler(_presenter.Value.DefineCameraCalibration);
			_distortionsShown.CheckedChanged += (s, e) =>
				Link.RunEventHandler(() => _presenter.Value.DistortionsShown = _distortionsShown.Checked);
			_loadCalibrationBtn.Click += (s, e) =>
				Link.RunEventHandler(() =>
				                     {
					                     // The calibration and thermal loads share one dialog
					                     // instance, and nothing loads if it is cancelled.
					                     if (_openCalibrationFileDialog.ShowDialog() == DialogResult.OK)
						                     _presenter.Value.LoadExtensometerCalibrationFile(_openCalibrationFileDialog.FileName);
				                     });
			_unloadCalibrationBtn.Click += (s, e) =>
				Link.RunEventHandler(() => { _presenter.Value.UnloadExtensometerCalibration(); });
			_loadThermalBtn.Click += (s, e) =>
				Link.RunEventHandler(() =>
				                     {
					                     if (_openCalibrationFileDialog.ShowDialog() == DialogResult.OK)
						                     _presenter.Value.LoadThermalCalibrationFile(_openCalibrationFileDialog.FileName);
				                     });
			// This also fires when SetPlaneOfsset changes the value, so offsets pushed in by code
			// are sent back through PlaneOffsetChange.
			_planeOffsetNud.ValueChanged += delegate
			                                {
				                                Link.RunEventHandler(() =>
				                                                     {
					                                                     _presenter.Value.PlaneOffsetChange(
						                                                     Convert.ToDouble(_planeOffsetNud.Value));
				                                                     });
			                                };
		}

		private void SetGuiBasedOnLicense(ILicenseMapper mapper)
		{
			_extensometerCalibrationAllowed = mapper.GetFeatureBool(LicensedFeature.ExtensometerCalibration);

			// The &= can only hide these controls and never shows one already hidden; for example,
			// true &= false gives false.
			_toolStripSeparator.Available &= _extensometerCalibrationAllowed;
			_loadCalibrationBtn.Visible &= _extensometerCalibrationAllowed;
			_unloadCalibrationBtn.Visible &= _extensometerCalibrationAllowed;
		}

		public ICursorManager CursorManager
		{
			// Created on the first read and reused afterwards.
			get { return _cursorManager ?? (_cursorManager = new CursorManager(this)); }
		}

		public WindowId Id { get; set; }
		public IUserInterfaceLink Link { get; set; }
		public bool VetoWindowClose { get; set; }

		bool IView.Enabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		public void Reinitialize(IPresenterFactory factory)
		{
			_presenter = factory.CreatePresenter<MonoSceneSetupPanelPresenter>();
			// The separator shows only outside extensometer calibration projects, and only when a calibration or
			// thermal button can appear below it.
			_toolStripSeparator.Visible = Id.ProjectType != ProjectType.ExtensometerCalibration &&
				(_extensometerCalibrationAllowed || Id.IsCameraOrSceneThermal);

			// The thermal button is shown only for thermal camera or scene setups outside
			// extensometer calibration projects.
			_loadThermalBtn.Visible = Id.ProjectType != ProjectType.ExtensometerCalibration && Id.IsCameraOrSceneThermal;
		}

		public void ReleaseResources()
		{
		}

		public bool DistortionsMapShown
		{
			// If Link is unset, the check box is left unchanged. Setting Checked raises
			// CheckedChanged, which writes the value back to the presenter.
			set { Link?.RunBlocking(() => _distortionsShown.Checked = value); }
		}

		public CoordinateSystem2D CoordinateSystem
		{
			get { return _coordinateSystem; }
			set { _coordinateSystem = value; }
		}

		public void SetCameraCalibrationStatus(bool cameraCalibrated, bool active)
		{
			Link?.RunBlocking(() =>
			                  {
				                  _distortionsShown.Enabled = cameraCalibrated && active;
			                  });
		}

		public void SetExtensometerCalibrationStatus(bool extensometerCalibrationActive)
		{
			// Without the license the buttons stay hidden, as the constructor left them.
			if (!_extensometerCalibrationAllowed)
				return;

			Link?.RunBlocking(() =>
			                  {
				                  var visible = Id.ProjectType != ProjectType.ExtensometerCalibration;
				                  // When allowed and outside a calibration project, exactly one of
				                  // the two buttons shows: load while inactive, unload while
				                  // active.
				                  _loadCalibrationBtn.Visible = visible && _extensometerCalibrationAllowed &&
					                  !extensometerCalibrationActive;
				                  _unloadCalibrationBtn.Visible = visible && _extensometerCalibrationAllowed &&
					                  extensometerCalibrationActive;
			                  });
		}

		public void SetCoordinateSystem(CoordinateSystem2D system)
		{
			CoordinateSystem = system;

			Link?.RunBlocking(() =>
			                  {
				                  // Detaching the handler keeps this update by code from being
				                  // passed back to ChangeDistanceMm.
				                  _distanceNud.ValueChanged -= _distanceNud_ValueChanged;
				                  _distanceNud.Text = StringConversions.ToStringInUi(CoordinateSystem.DistanceMm);
				                  _distanceNud.ValueChanged += _distanceNud_ValueChanged;
			                  });

			// A locked position makes the distance box read-only.
			SetDistanceEnabled(!CoordinateSystem.PositionLocked);
		}

		public void SetDistanceEnabled(bool isEnabled)
		{
			Link?.RunBlocking(() => _distanceNud.Enabled = isEnabled);
		}

		private void _distanceNud_ValueChanged(object sender, EventArgs e)
		{
			if ((CoordinateSystem != null) && !double.IsNaN((double)_distanceNud.Value))
			{
				if (CoordinateSystem.CurrentScaleFactorDistanceChangedSource ==
				    ScaleFactorDistanceChangedSource.CoordinateSystem2DChange)
					CoordinateSystem.ChangeDistanceMm((double)((NumericUpDown)sender).Value, ScaleFactorDistanceChangedSource.CoordinateSystem2DChange);
				else
					CoordinateSystem.ChangeDistanceMm((double)_distanceNud.Value,
						ScaleFactorDistanceChangedSource.CoordinateSystem2DChange);

				// Zero is replaced by 0.001, the smallest step at three decimals. The assignment
				// re-enters this handler, so typing 0 calls ChangeDistanceMm(0) and then
				// ChangeDistanceMm(0.001).
				if (_distanceNud.Value == 0)
					_distanceNud.Value = 0.001M;
				// The source is reset after every handled change.
				CoordinateSystem.CurrentScaleFactorDistanceChangedSource = ScaleFactorDistanceChangedSource.Undefined;
			}
		}

		/// <summary>
		/// The designer wires these empty handlers; the button actions run in the lambdas added by
		/// RegisterUiEvents.
		/// </summary>
		private void _loadCalibrationBtn_Click(object sender, EventArgs e)
		{
		}

		private void _distortionsShown_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void _coordinateSystemBtn_Click(object sender, EventArgs e)
		{
		}

		private void _cameraCalibration_Click(object sender, EventArgs e)
		{
		}

		private void _loadThermalBtn_Click(object sender, EventArgs e)
		{
		}

		public void SetPlaneOfsset(double planeOffset)
		{
			// This bypasses Link, and a value outside ±999999999 makes the NumericUpDown throw.
			_planeOffsetNud.Value = Convert.ToDecimal(planeOffset);
		}
	}
}
