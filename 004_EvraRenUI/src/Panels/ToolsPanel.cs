/*
 * Holds the measuring-tool toggles and a millimetre distance box, and keeps that box in step with
 * a 2D coordinate system and a scale-caliper lines overlay. Button events go through
 * Link.RunEventHandler to a presenter that Reinitialize creates, while view methods called from
 * outside wrap control changes in Link.RunBlocking. The distance box is written from the
 * coordinate system's PropertyChanged (subscribed in SetCoordinateSystem) and by the panel itself,
 * and its ValueChanged handler pushes the new distance to the overlay unless export or scene
 * loading caused the change. Reinitialize must run before any handler that reads _presenter.Value
 * without a null check.
 */
using System;
using System.Windows.Forms;
using EvraRen.UI.Base.Controls;
using EvraRen.UI.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Base;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.LicenseManager;

using Math = System.Math;

namespace EvraRen.UI.Panels
{
    /// <summary>
    /// Tools panel
    /// </summary>
    public partial class ToolsPanel : UserControl, IToolsView
	{
		#region Private Fields

        /// <summary>
        /// Stays null until Reinitialize assigns it from the factory; handlers using ?. skip the
        /// presenter call until then.
        /// </summary>
        private Lazy<ToolsPresenter> _presenter;
        private ICursorManager _cursorManager;
        private ScaleCaliperLinesOverlay _linesOverlay;

		#endregion

		#region Properties

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

		public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Set through SetScaleCaliperLinesOverlay; while it is null, the interactivity methods do
        /// nothing and distance syncing falls back to CoordinateSystem.
        /// </summary>
        public ScaleCaliperLinesOverlay LinesOverlay
        {
            get { return _linesOverlay; }
            set { _linesOverlay = value; }
        }

        /// <summary>
        /// Assigned only in SetCoordinateSystem, which also subscribes to its PropertyChanged.
        /// </summary>
        public CoordinateSystem2D CoordinateSystem { get; private set; }

        /// <summary>
        /// Explicit interface member that reads and writes the control's own Enabled property.
        /// </summary>
        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an instance of the <see cref="ToolsPanel"/> class.
        /// </summary>
        public ToolsPanel()
		{
			InitializeComponent();

			RegisterUiEvents();
            SetDebugVisibility();
            // Link is not assigned yet at this point, so Link?.RunBlocking skips the label update;
            // the label gets its text once Link and a coordinate system are set.
            RefreshScaleCaliperDetails();
		}

        /// <summary>
        /// Hides the old and pixel distance labels and the source label, leaving only the
        /// scale-factor label shown.
        /// </summary>
        private void SetDebugVisibility()
        {
            _oldScaleCaliperDistanceMmLbl.Visible = false;
            _scaleCaliperDistancePxLbl.Visible = false;
            _oldScaleCaliperDistancePxLbl.Visible = false;
            _pxToMmRatioLbl.Visible = true;

            _sourceLbl.Visible = false;
        }

		#endregion

		#region Methods

		#region ManipulationModule

	    /// <summary>
	    /// This method and the next two forward to the overlay and have no effect until an overlay
	    /// is set.
	    /// </summary>
	    public void SetInteractivityEnabled(bool isEnabled)
	    {
	        LinesOverlay?.SetInteractivityEnabled(isEnabled);
	    }

	    public void SetSelectionEnabled(bool isEnabled)
	    {
	        LinesOverlay?.SetSelectionEnabled(isEnabled);
	    }

	    public void SetManipulationEnabled(bool isEnabled)
	    {
	        LinesOverlay?.SetManipulationEnabled(isEnabled);
	    }
		#endregion

		public void Reinitialize(IPresenterFactory factory)
		{
			_presenter = factory.CreatePresenter<ToolsPresenter>();

            // LICENSING
		    ILicenseMapper license = RegistrationManager.Instance.CurrentMapper;
            // The area cross-section tool appears only when the AdvancedTools licence feature is
            // present and the project is a measurement. This is re-evaluated on every Reinitialize.
            _areaSectionBtn.Visible = license.GetFeatureBool(LicensedFeature.AdvancedTools) && Id.ProjectType == ProjectType.Measurement;

		}

        public void ReleaseResources()
        {
        }

        private void RegisterUiEvents()
        {
            // The two caliper toggles exclude each other: checking one unchecks the other. That
            // uncheck fires the other handler with Checked false, which forwards nothing, so the
            // two handlers do not loop.
            _caliperBtn.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() => 
                {
                    if (_caliperBtn.Checked)
                    {

                        _presenter?.Value.SetCaliperLineInput(_caliperBtn.Checked);

                        _scaleCaliperBtn.Checked = false;
                    }
	
                });
            };

            _scaleCaliperBtn.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() => 
                {
                    if (_scaleCaliperBtn.Checked)
                    {
                        _presenter?.Value.SetScaleCaliperLineInput(_scaleCaliperBtn.Checked);

                        _caliperBtn.Checked = false;
                    }
		
                });
            };

            // Unlike the caliper toggles, both checking and unchecking reach the presenter.
            _areaSectionBtn.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                    _presenter.Value.SetAreaCrossSectionInput(_areaSectionBtn.Checked));
            };

            _calculateBtn.Click += (s, e) =>
            {
                Link.RunEventHandler(() =>
                    _presenter.Value.ShowScaleFactorCalculationDialog());
            };

            _resetScaleBtn.Click += (s, e) =>
            {
                Link.RunEventHandler(() =>
                    _presenter.Value.ResetCoordinateSystems());
            };
        }

        public void SetPanelVisible(bool isVisible)
        {
            Visible = isVisible;
        }

		public void SetScaleCaliperDistanceNudValue()
        {
		    // NaN is excluded because casting NaN to decimal throws.
		    if (LinesOverlay != null && LinesOverlay.CoordinateSystem != null  && !double.IsNaN(LinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm))
		    {
                // Acts only when the three-decimal values differ, e.g. old 10.0004 rounds to
                // 10.000 and new 10.0016 to 10.002, a gap of 0.002 > 0.001, so the box updates.
                // Equal rounded values leave everything untouched.
                if (Math.Abs(Math.Round(LinesOverlay.CoordinateSystem.OldScaleCaliperDistanceMm, 3) -
                             Math.Round(LinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm, 3)) > 0.001)
                {
                    Link?.RunBlocking(() =>
                    {
                        // The Old* values are updated before the box is set, so the ValueChanged
                        // handler this assignment triggers reads the new value as the old
                        // distance.
                        LinesOverlay.CoordinateSystem.OldScaleCaliperDistanceMm =
                            LinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm;
                        LinesOverlay.CoordinateSystem.OldScaleCaliperDistancePx =
                            LinesOverlay.CoordinateSystem.ScaleCaliperDistancePx;
                        LinesOverlay.CoordinateSystem.OldDistanceMm = LinesOverlay.CoordinateSystem.DistanceMm;

                        _distanceNud.Value = (decimal)LinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm;
                    });
		        }
            }
            else if (CoordinateSystem != null && !double.IsNaN(CoordinateSystem.ScaleCaliperDistanceMm))
		    {
                _distanceNud.Value = (decimal) CoordinateSystem.ScaleCaliperDistanceMm;
		    }
		}

        public void SetScaleCaliperLinesOverlay(ScaleCaliperLinesOverlay overlay)
        {
            LinesOverlay = overlay;
        }

		/// <summary>
		/// Each control is updated in its own blocking call.
		/// </summary>
		public void SetScaleCaliperEnabled(bool isEnabled)
		{
		    Link?.RunBlocking(() => _distanceNud.Enabled = isEnabled);

            Link?.RunBlocking(() => _scaleCaliperBtn.Enabled = isEnabled);
		}

        public void SetCaliperEnabled(bool isEnabled)
        {
            Link?.RunBlocking(() => _caliperBtn.Enabled = isEnabled);
        }

        public void SetScaleCaliperVisible(bool isVisible)
        {
            Link?.RunBlocking(() => _distanceNud.Visible = isVisible);

            Link?.RunBlocking(() => _distanceLbl.Visible = isVisible);

            Link?.RunBlocking(() => _scaleCaliperBtn.Visible = isVisible);

            Link?.RunBlocking(() => _pxToMmRatioLbl.Visible = isVisible);
        }
        #region Events

        private void _distanceNud_ValueChanged(object sender, EventArgs e)
        {
            // The NaN check passes for any decimal value, so only the overlay and its coordinate
            // system decide the branch.
            if (LinesOverlay != null && LinesOverlay.CoordinateSystem != null && !double.IsNaN((double)_distanceNud.Value))
		    {
		        // signal source for scale factor change
                if (LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource != ScaleFactorDistanceChangedSource.ExportController && 
                    LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource != ScaleFactorDistanceChangedSource.LoadScene || 
                    LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource == ScaleFactorDistanceChangedSource.Undefined)
                {
                    LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource =
                        ScaleFactorDistanceChangedSource.ScaleCaliperNudChange;
                }
                
                // check distance zero value
                if (CheckDistance())
                {
                    // change scale factor computation
                    if (LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource !=
                            ScaleFactorDistanceChangedSource.ExportController &&
                        LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource !=
                            ScaleFactorDistanceChangedSource.LoadScene)
                    {

                        // Runs only when the source was not export or scene load; the source is
                        // then reset to Undefined so the next change is classified anew.
                        LinesOverlay.OnScaleChanged((double)_distanceNud.Value, LinesOverlay.CoordinateSystem.OldScaleCaliperDistanceMm, LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource);

                        LinesOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource =
                            ScaleFactorDistanceChangedSource.Undefined;
                    }
                    
                    RefreshScaleCaliperDetails();
                }
                else
                {
                    RefreshScaleCaliperDetails();

                    // With no calipers, the distance is forced to 0. With exactly one caliper, a
                    // zero is raised to 0.001, the smallest value three decimals allow; that
                    // assignment re-enters this handler, CheckDistance now passes and
                    // OnScaleChanged runs with 0.001.
                    if (LinesOverlay.ScaleCalipersCount == 0 && _distanceNud.Value != 0)
                    {
                        _distanceNud.Value = 0;
                    }

                    if (LinesOverlay.ScaleCalipersCount == 1 && _distanceNud.Value == 0)
                    {
                        _distanceNud.Value = (decimal)0.001;
                    }
                }
            }
            else
		    {
                if (CoordinateSystem != null)
                {
                    // Resetting re-enters this handler, which assigns the same value again;
                    // NumericUpDown does not raise ValueChanged for an unchanged value, so it
                    // stops there.
                    _distanceNud.Value = (decimal) CoordinateSystem.ScaleCaliperDistanceMm;
                }
                else
                {
                    _distanceNud.Value = 0;
                }
		    }
        }

        /// <summary>
        /// True only when at least one scale caliper exists and the distance is strictly positive.
        /// </summary>
        private bool CheckDistance()
        {
            if (LinesOverlay.ScaleCalipersCount > 0 && (double) _distanceNud.Value > 0)
            {
                return true;
            }

            return false;
        }

        private void RefreshScaleCaliperDetails()
	    {
            // Rounds the ratio to three places, e.g. 0.12345 shows as "Scale factor [mm/px]:
            // 0.123". CoordinateSystem must be set whenever Link is.
            Link?.RunBlocking(() => _pxToMmRatioLbl.Text = "Scale factor [mm/px]: " + Math.Round(CoordinateSystem.PxToMmRatio,3));
        }

        public void UpdateCoordinateSystem2DWithOverlay()
        {
            // Sends the box's millimetre value together with the overlay's pixel distance to the
            // overlay.
            LinesOverlay.UpdateCoordinateSystem2DWithOverlay((double)_distanceNud.Value, LinesOverlay.GetScaleCaliperDistancePx());
        }

        public void SetCoordinateSystem(CoordinateSystem2D system)
        {
            // A null system is ignored and the current one is kept.
            if (system != null)
            {
                if (CoordinateSystem != null)
                {
                    // Unsubscribing first keeps events from the replaced system from reaching this
                    // panel.
                    CoordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;
                }

                CoordinateSystem = system;
                CoordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;

                // Setting the box raises ValueChanged before the lock state and label are
                // refreshed.
                Link?.RunBlocking(() => _distanceNud.Value = (decimal)CoordinateSystem.ScaleCaliperDistanceMm);
                
                SetScaleCaliperEnabled(!CoordinateSystem.PositionLocked);

                RefreshScaleCaliperDetails();
            }
        }

        /// <summary>
        /// Only the lock state and the caliper distance are handled; other property names are
        /// ignored.
        /// </summary>
        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            switch (name)
            {
                case CoordinateSystem2DPropertyName.PositionLocked:
                    SetScaleCaliperEnabled(!CoordinateSystem.PositionLocked);
                    break;
                case CoordinateSystem2DPropertyName.ScaleCaliperDistanceMm:
                    SetScaleCaliperDistanceNudValue();
                    RefreshScaleCaliperDetails();
                    break;
            }
        }

        #endregion

        #region IToolsView interface

        public void SetCaliperChecked(bool isChecked)
        {
            Link.RunBlocking(() => _caliperBtn.Checked = isChecked);
        }

        public void SetScaleCaliperChecked(bool isChecked)
        {
            Link.RunBlocking(() => _scaleCaliperBtn.Checked = isChecked);
        }

        public void SetAreaSectionEnabled(bool isEnabled)
        {
            Link.RunBlocking(() =>
            {
                _areaSectionBtn.Enabled = isEnabled;
                // Enabling the button also enables the whole panel, while disabling it leaves the
                // panel's Enabled state alone.
                if (isEnabled == true) {Enabled = isEnabled;}
            });
        }

        public void SetAreaSectionChecked(bool isChecked)
        {
            Link.RunBlocking(() => _areaSectionBtn.Checked = isChecked);
        }

        public ScaleCaliperLinesOverlay GetScaleCaliperLinesOverlay()
        {
            return LinesOverlay;
        }


        private void _clearAllBtn_Click(object sender, EventArgs e)
        {
            // The presenter clears the tools first; zeroing the box then runs ValueChanged, which
            // sees the state left after the clear.
            Link.RunEventHandler(_presenter.Value.ClearAllTools);
            _distanceNud.Value = 0;
        }

        #endregion

        #endregion
    }
}
