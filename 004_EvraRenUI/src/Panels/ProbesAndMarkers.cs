/*
 * Drives a panel of grouped check boxes that choose which primitive type the presenter places,
 * plus two buttons: one asks the presenter for an optimal template size and the other clears all
 * primitives. The constructor groups the check boxes and wires their events. Reinitialize must
 * follow once Id is set, because it creates the presenter the handlers read and computes which
 * buttons are visible. A check change is mapped by control name to a PrimitiveType and sent to the
 * presenter, and a rejected change is undone in the UI; the presenter can push a type back through
 * SetActivePrimitiveTypeInUi. Button visibility depends on license counts, restricted-access
 * settings and the scene type, and is recomputed whenever the registration manager reports a
 * change in UI access.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.UI.Panels
{
    /// <summary>
    /// the probes and markers panel.
    /// </summary>
    public partial class ProbesAndMarkers : UserControl, IProbesAndMarkersView
    {

        #region Fields

        /// <summary>
        /// Groups the twenty primitive check boxes; stays null in design mode, since the
        /// constructor returns before creating it.
        /// </summary>
        private readonly MutualGroupProbeIconButtons _probeButtons;

        /// <summary>
        /// Set only by Reinitialize; every handler reads _presenter.Value, so Reinitialize must run
        /// before the buttons are used.
        /// </summary>
        private Lazy<ProbesAndMarkersPresenter> _presenter;
        /// <summary>
        /// Created on first read of CursorManager and reused afterwards.
        /// </summary>
        private ICursorManager _cursorManager;

        #endregion Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProbesAndMarkers"/> class. 
        /// </summary>
        public ProbesAndMarkers()
        {
            InitializeComponent();

            // In the designer the panel only needs its controls, so no grouping, event wiring or
            // registration subscription is done.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            // The order here matters to SetActivePrimitiveTypeInUi, which searches the items from
            // the front or from the back. Each include area box comes before its exclude
            // counterpart, so if Items keeps this order, the search direction picks between two
            // boxes that map to the same type.
            _probeButtons = new MutualGroupProbeIconButtons(
                _pointProbe,
                _rigidPlaneProbe,
                _thermalProbe,
                _lineProbe,
                _chainProbe,
                _polylineProbe,
                _forceGauge,
                _pointGroup,
                _strainGauge,
                _surface,
                _neckGauge,
                _includeArea,
                _excludeArea,
                _pivField,
                _crackProbe,
                _angleProbe,
                _shearProbe,
                _torsionProbe,
                _includeThermalArea,
                _excludeThermalArea);

            RegisterUiEvents();
            
            // Subscribes to an event on a singleton; ReleaseResources removes the handler again,
            // otherwise the registration manager keeps a reference to this panel.
            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;
        }

        #endregion Public Constructors

		#region Private Properties

		/// <summary>
        /// Gets the active type
        /// </summary>
        private PrimitiveType GetPrimitiveType(IconCheckBox chb)
        {
			// Matches by the Name set in InitializeComponent, not by reference. Include and
			// exclude area boxes both map to GridArea, and both thermal area boxes to
			// ThermalGridArea, so the type alone cannot tell them apart and callers pass the
			// exclude flag separately. Any other control yields None.
			if (chb.Name == _pointProbe.Name.ToString())
			{
				return PrimitiveType.PointProbe;
			}
			else if (chb.Name == _rigidPlaneProbe.Name.ToString())
			{
				return PrimitiveType.RigidPlaneProbe;
			}
			else if (chb.Name == _thermalProbe.Name.ToString()) 
            {
                return PrimitiveType.ThermalProbe;
			}
			else if (chb.Name == _lineProbe.Name.ToString())
			{
				return PrimitiveType.LineProbe;
			}
			else if (chb.Name == _chainProbe.Name.ToString())
			{
				return PrimitiveType.ChainProbe;
			}
			else if (chb.Name == _polylineProbe.Name.ToString())
			{
				return PrimitiveType.PolylineProbe;
			}
			else if (chb.Name == _forceGauge.Name.ToString()) 
            {
                return PrimitiveType.ForceGauge;
			}
			else if (chb.Name == _pointGroup.Name.ToString()) 
            {
                return PrimitiveType.PointGroup;
			}
			else if (chb.Name == _strainGauge.Name.ToString()) 
            {
                return PrimitiveType.StrainGauge;
			}
			else if (chb.Name == _neckGauge.Name.ToString()) 
            {
                return PrimitiveType.NeckGauge;
			}
			else if (chb.Name == _surface.Name.ToString()) 
            {
                return PrimitiveType.Surface;
			}
			else if (chb.Name == _includeArea.Name.ToString()) 
            {
                return PrimitiveType.GridArea;
			}
			else if (chb.Name == _excludeArea.Name.ToString()) 
            {
                return PrimitiveType.GridArea;
			}
			else if (chb.Name == _pivField.Name.ToString()) 
            {
                return PrimitiveType.PivField;
			}
			else if (chb.Name == _crackProbe.Name.ToString()) 
            {
                return PrimitiveType.CrackProbe;
			}
			else if (chb.Name == _angleProbe.Name.ToString()) 
            {
                return PrimitiveType.AngleProbe;
			}
			else if (chb.Name == _shearProbe.Name.ToString()) 
            {
                return PrimitiveType.ShearProbe;
			}
			else if (chb.Name == _torsionProbe.Name.ToString()) 
            {
                return PrimitiveType.TorsionProbe;
			}
			else if (chb.Name == _includeThermalArea.Name.ToString()) 
            {
                return PrimitiveType.ThermalGridArea;
			}
			else if (chb.Name == _excludeThermalArea.Name.ToString()) 
            {
                return PrimitiveType.ThermalGridArea;
			} else {
				return PrimitiveType.None;
			}
        }

        /// <summary>
        /// Registers the user-interface events.
        /// </summary>
        private void RegisterUiEvents()
        {
            // Checked Changed Event
            this._probeButtons.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                var item = this._probeButtons.SelectedItem;

                // determine what type of probe is active
                var successfulChange = false;
                // A null or unchecked selection sends None with false. Example: checking
                // _excludeArea sends GridArea with true; checking _excludeThermalArea sends
                // ThermalGridArea with that box's own state, true; checking any other box sends
                // _excludeArea.Checked as the flag.
                if (item != null && item.Checked)
                {
                    // we know an item is selected, so determine if the primitive type is hole entry or not
                    var isExcludeThermalArea = item.Name == this._excludeThermalArea.Name.ToString();
        
                    // set the currently selected active primitive type, exclude area is a separate menu entry
                    // so we need to check if this is isExclude or not and inlcude it out of convenience
                    successfulChange = this._presenter.Value.SetActivePrimitiveType(GetPrimitiveType(item), isExcludeThermalArea? this._excludeThermalArea.Checked : this._excludeArea.Checked);
                }
                else
                {
                    // if no active probe type could be determine use None
                    successfulChange = this._presenter.Value.SetActivePrimitiveType(PrimitiveType.None, false);
                }

                // When the presenter rejects the change, the box is flipped back so the UI matches
                // the presenter again. This applies both to a refused check and to a refused
                // uncheck.
                if (item != null && !successfulChange)
                {
                    // Null-conditional: with no Link set, the revert is skipped and the box stays
                    // as the user left it.
                    Link?.RunBlocking(() => {
                        item.Checked = !item.Checked;
                    });
                }
            });
			
			// This button is only visible in restricted mode (see UpdateVisibilityOfButtons).
			this._autoTemplate.Click += (s, e) => Link.RunEventHandler(() => this._presenter.Value.FindOptimalTemplateSize());

            // The call takes no primitive type, so its effect does not depend on which box is
            // checked.
            this._clearAllPrimitives.Click += (s, e) => Link.RunEventHandler(() => this._presenter.Value.ClearAllPrimitives());
        }

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Gets the cursor manager.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        /// <summary>
        /// Gets or sets the ID for this tab.
        /// </summary>
        public WindowId Id { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IUserInterfaceLink"/> that is to be
        /// used to connect the view and the presenter.
        /// </summary>
        public IUserInterfaceLink Link { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the view should veto closing the window
        /// </summary>
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the view is enabled.
        /// </summary>
        bool IView.Enabled
        {
            // Maps the interface's Enabled onto the control's own Enabled, so disabling the view
            // also disables every child button.
            get => this.Enabled;
            set => this.Enabled = value;
        }

        #endregion Public Properties
        #region Public Methods

        /// <summary>
        /// Reinitializes the view according to the newly set project
        /// type restriction.
        /// </summary>
        /// <param name="factory">the presenter factory to create a presenter.</param>
        public void Reinitialize(IPresenterFactory factory)
        {
            // The factory returns a Lazy; handlers reach the presenter through its Value.
            _presenter = factory.CreatePresenter<ProbesAndMarkersPresenter>();

            // Reads Id, so Id must be set before this call; a scene type outside the four handled
            // ones throws here.
            UpdateVisibilityOfButtons();
        }

        /// <summary>
        /// Releases the resources in the view.
        /// Called when the view has been closed.
        /// </summary>
        public void ReleaseResources()
        {
            // Counterpart of the subscription in the constructor; call it when the view closes.
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }

        /// <summary>
        /// Sets the active <see cref="EvraRen.Domain.DataTypes.Primitives.PrimitiveType"/>
        /// </summary>
        /// <param name="activeType">the active type</param>
        /// <param name="holeEntryActive">If activeType is Area selection this states if the hole entry is active or not</param>
        public void SetActivePrimitiveTypeInUi(PrimitiveType activeType, bool holeEntryActive)
        {
            // With no Link nothing changes. Otherwise None, or a type no grouped box maps to,
            // unchecks every box.
            Link?.RunBlocking(() =>
            {
                IconCheckBox findChecked = null;

                if (activeType != PrimitiveType.None)
                {
                    // holeEntryActive takes the last matching box, otherwise the first. Example:
                    // GridArea with holeEntryActive true finds _excludeArea, and with false finds
                    // _includeArea, given the constructor order of the group.
                    findChecked = holeEntryActive ? 
                                    this._probeButtons.Items.LastOrDefault(item => this.GetPrimitiveType(item) == activeType) :
                                    this._probeButtons.Items.FirstOrDefault(item => this.GetPrimitiveType(item) == activeType);
                }

                // check entry if it is possible
                if (findChecked != null)
                {
                    findChecked.Checked = true;
                }
                else 
                {
                    this._probeButtons.UncheckAll();
                }
            });
        }

        #endregion Public Methods
        #region Internal Methods

        /// <summary>
        /// Called when a function key was pressed
        /// </summary>
        /// <param name="functionKeyCode">The code of the function key</param>
        internal void FunctionKeyPressed(Keys functionKeyCode)
        {
            // F1 to F12 each select one box, but only when that box is enabled; for a disabled box
            // the selection stays as it is. Visibility is not checked. Any key other than F1 to
            // F12 throws, so callers must filter keys first.
            switch (functionKeyCode)
            {
                case Keys.F1:
                    if (_pointProbe.Enabled)
                    {
                        _pointProbe.Checked = true;
                    }
                    break;

                case Keys.F2:
                    if (_rigidPlaneProbe.Enabled)
                    {
                        _rigidPlaneProbe.Checked = true;
                    }
                    break;

                case Keys.F3:
                    if (_lineProbe.Enabled)
                    {
                        _lineProbe.Checked = true;
                    }
                    break;

                case Keys.F4:
                    if (_chainProbe.Enabled)
                    {
                        _chainProbe.Checked = true;
                    }
                    break;

                case Keys.F5:
                    if (_polylineProbe.Enabled)
                    {
                        _polylineProbe.Checked = true;
                    }
                    break;

                case Keys.F6:
                    if (_forceGauge.Enabled)
                    {
                        _forceGauge.Checked = true;
                    }
                    break;

                case Keys.F7:
                    if (_pointGroup.Enabled)
                    {
                        _pointGroup.Checked = true;
                    }
                    break;

                case Keys.F8:
                    if (_neckGauge.Enabled)
                    {
                        _neckGauge.Checked = true;
                    }
                    break;

                // F9 serves two boxes: the strain gauge when it is enabled, otherwise the surface
                // box. The visibility methods never show both at once, since the 2D layout hides
                // the surface and the 3D layout hides the strain gauge.
                case Keys.F9:
                    if (_strainGauge.Enabled)
                    {
                        _strainGauge.Checked = true;
                    }
                    else if (_surface.Enabled)
                    {
                        _surface.Checked = true;
                    }
                    break;

                case Keys.F10:
                    if (_includeArea.Enabled)
                    {
                        _includeArea.Checked = true;
                    }
                    break;

                case Keys.F11:
                    if (_excludeArea.Enabled)
                    {
                        _excludeArea.Checked = true;
                    }
                    break;

                case Keys.F12:
                    if (_pivField.Enabled)
                    {
                        _pivField.Checked = true;
                    }
                    break;

                default:
                    throw new NotSupportedException("functionKeyCode is not a function key!");
            }
        }
                    
        /// <summary>
        /// Updates the button visibility
        /// </summary>
        private void UpdateVisibilityOfButtons()
        {
            // Layout is suspended so that the many Visible changes below cause a single relayout
            // at ResumeLayout.
            this.SuspendLayout();

            // Restricted mode applies only if UI access is restricted and the settings do not ask
            // to show all primitives. Example: restricted access with
            // ShowAllPrimitivesInRestrictedMode false gives true and hides most entries; with that
            // setting true it gives false, and the license counts alone decide.
            var isRestrictedMode = RegistrationManager.Instance.IsUiAccessRestricted && !Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode;
            var areaSelectionSupported = RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.AreaSelectionAvailable);

            // Each entry needs a licensed maximum count above zero. The line probe ignores
            // restricted mode, and the thermal probe depends only on whether the window's camera
            // or scene is thermal.
            this._pointProbe.Visible = RegistrationManager.Instance.MaxPointProbeCount > 0 && !isRestrictedMode;
            this._thermalProbe.Visible = this.Id.IsCameraOrSceneThermal;
            this._lineProbe.Visible = RegistrationManager.Instance.MaxLineProbeCount > 0;
            this._chainProbe.Visible = RegistrationManager.Instance.MaxChainProbeCount > 0 && !isRestrictedMode;
            this._polylineProbe.Visible = RegistrationManager.Instance.MaxPolylineProbeCount > 0 && !isRestrictedMode;
            // Both scene branches below overwrite this value: the 2D branch also requires the
            // motion removal flag, and the 3D branch hides the entry.
            this._torsionProbe.Visible = RegistrationManager.Instance.MaxTorsionProbeCount > 0 && !isRestrictedMode;
            this._forceGauge.Visible = RegistrationManager.Instance.MaxForceGaugeCount > 0 && !isRestrictedMode;
            this._pointGroup.Visible = RegistrationManager.Instance.MaxPointGroupCount > 0 && !isRestrictedMode;
            // The area label and both area boxes share one condition, so they appear and disappear
            // together; the thermal area boxes also need a thermal camera or scene.
            this._areaSelectionLabel.Visible = areaSelectionSupported && !isRestrictedMode;
            this._includeArea.Visible = areaSelectionSupported && !isRestrictedMode;
            this._excludeArea.Visible = areaSelectionSupported && !isRestrictedMode;
            this._includeThermalArea.Visible = areaSelectionSupported && !isRestrictedMode && this.Id.IsCameraOrSceneThermal;
            this._excludeThermalArea.Visible = areaSelectionSupported && !isRestrictedMode && this.Id.IsCameraOrSceneThermal;

            // This switch must stay after the common settings, because the scene-specific methods
            // override some of them. A stereo scene still gets the 2D entries, but without motion
            // removal, crack width and PIV. The two stitched scene types get the 3D entries. Any
            // other scene type throws.
            switch (this.Id.SceneType)
            {
                case SceneGroupConfigType.Mono:
                    this.Show2DProbesEntries(isMotionRemovalWidthAndPivSupported: true);
                    break;
                case SceneGroupConfigType.Stereo:
                    this.Show2DProbesEntries(isMotionRemovalWidthAndPivSupported: false);
                    break;
                case SceneGroupConfigType.StitchedMono:
                case SceneGroupConfigType.StitchedStereo:
                    this.Show3DProbesEntries();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(Id.SceneType));
            }

            // Unlike most entries, the auto template button is shown only in restricted mode.
            this._autoTemplate.Visible = isRestrictedMode;

            this.ResumeLayout();
        }

        /// <summary>
        /// Show the 2D probes entries
        /// </summary>
        /// <param name="isMotionRemovalWidthAndPivSupported">Flag indicating whether motion removal, crack width and piv field are supported</param>
        private void Show2DProbesEntries(bool isMotionRemovalWidthAndPivSupported)
        {
            // Recomputes the same restricted-mode rule as UpdateVisibilityOfButtons; the two must
            // stay in step if the rule changes.
            var currentMapper = RegistrationManager.Instance.CurrentMapper;
            var isRestrictedMode = RegistrationManager.Instance.IsUiAccessRestricted && !Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode;

            // A false flag (stereo scenes) hides the rigid plane, neck, angle, shear, torsion, PIV
            // and crack entries whatever the license allows. The neck gauge is the only one here
            // that restricted mode does not hide, and the strain gauge ignores the flag.
            this._rigidPlaneProbe.Visible = isMotionRemovalWidthAndPivSupported && RegistrationManager.Instance.MaxRigidPlaneProbeCount > 0 && !isRestrictedMode;
            this._neckGauge.Visible = isMotionRemovalWidthAndPivSupported && RegistrationManager.Instance.MaxNeckGaugeCount > 0;
            this._strainGauge.Visible = RegistrationManager.Instance.MaxStrainGaugeCount > 0 && !isRestrictedMode;
            // The surface entry is shown only in the 3D layout.
            this._surface.Visible = false;
            this._angleProbe.Visible = isMotionRemovalWidthAndPivSupported && RegistrationManager.Instance.MaxAngleProbeCount > 0 && !isRestrictedMode;
            this._shearProbe.Visible = isMotionRemovalWidthAndPivSupported && RegistrationManager.Instance.MaxShearProbeCount > 0 && !isRestrictedMode;
            this._torsionProbe.Visible = isMotionRemovalWidthAndPivSupported && RegistrationManager.Instance.MaxTorsionProbeCount > 0 && !isRestrictedMode;
            // PIV is gated by a licensed feature flag rather than by a maximum count.
            this._pivField.Visible = isMotionRemovalWidthAndPivSupported && currentMapper.GetFeatureBool(LicensedFeature.PIVAvailable) && !isRestrictedMode;
            this._crackProbe.Visible = isMotionRemovalWidthAndPivSupported && RegistrationManager.Instance.MaxCrackProbeCount > 0 && !isRestrictedMode;
        }

        /// <summary>
        /// Show the 3D probes entries
        /// </summary>
        private void Show3DProbesEntries()
        {
            // Same restricted-mode rule as in the other two visibility methods.
            var isRestrictedMode = RegistrationManager.Instance.IsUiAccessRestricted && !Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode;

            // Every 2D-only entry is hidden whatever the license allows. Only the surface entry,
            // which has no count check, is shown, and only outside restricted mode.
            this._rigidPlaneProbe.Visible = false;
            this._neckGauge.Visible = false;
            this._strainGauge.Visible = false;
            this._surface.Visible = !isRestrictedMode;
            this._angleProbe.Visible = false;
            this._shearProbe.Visible = false;
            this._torsionProbe.Visible = false;
            this._pivField.Visible = false;
            this._crackProbe.Visible = false;
        }

        #endregion Internal Methods
        #region Private Methods

        /// <summary>
        /// Reruns the full visibility computation, including the scene type switch, whenever UI
        /// access changes; this relies on Id having been set.
        /// </summary>
        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfButtons();
        }

        #endregion Private Methods
    }
}
