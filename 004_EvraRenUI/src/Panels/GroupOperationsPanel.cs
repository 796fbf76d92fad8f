/*
 * Provides a side-menu panel of icon buttons for probe grouping, pairing, marker detection and
 * detection settings, and forwards each click to a lazily created GroupOperationsPanelPresenter.
 * The constructor hides buttons the current license does not allow, then Reinitialize creates the
 * presenter and hides further buttons by scene type. Event handlers run through Link and
 * dereference the presenter, so Reinitialize must be called before the user can click anything.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.LicenseManager;
using System.Drawing;

namespace EvraRen.UI.Panels
{
    public class GroupOperationsPanel : UserControl, IGroupOperationsPanelView
    {
        /// <summary>
        /// Stays null until Reinitialize assigns it; every handler reads _presenter.Value, so the
        /// presenter is built on the first click rather than at setup.
        /// </summary>
        private Lazy<GroupOperationsPanelPresenter> _presenter;
        private ICursorManager _cursorManager;
        private IContainer components;

        public GroupOperationsPanel()
        {
            InitializeComponent();
            // In the designer, the panel stops after building its controls, so license lookup,
            // event wiring and colour setup never run there.
            if (FormExtensions.IsInDesignMode()) return;

            SetGuiBasedOnLicense();
            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        public void SetPairingActiveInUi(bool value)
        {
            // Does nothing while Link is null, so calls made before a link is assigned are
            // dropped.
            Link?.RunBlocking(() => _pairProbes.Checked = value);
        }

        private void RegisterUiEvents()
        {
            _pairProbes.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                // Ticking pairing past the line-probe license limit unticks the box and never
                // reaches SetPairingActive.
                if (_pairProbes.Checked && _presenter.Value.LineProbeLicenseLimitExceed())
                {
                    Link?.RunBlocking(() => _pairProbes.Checked = false);
                    return;
                }
                // A false result from the presenter flips the box back, so the checkbox keeps
                // showing the pairing state the presenter accepted.
                if (!_presenter.Value.SetPairingActive(_pairProbes.Checked))
                {
                    Link?.RunBlocking(() => _pairProbes.Checked = !_pairProbes.Checked);
                }
            });

            _groupProbesAverage.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.GroupAllPointProbesAsAverage());

            _groupProbesFullfield.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.GroupAllPointProbesAsArea(PrimitiveType.GridArea));

            _groupProbesPiv.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.GroupAllPointProbesAsArea(PrimitiveType.PivField));

            _detectMarkers.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // Answering No keeps the existing primitives, but detection still runs in both
                // cases; the prompt only decides whether the canvas is cleared first.
                if (!_presenter.Value.IsCanvasEmpty && MessageBox.Show(UiStrings.canvasNotEmptyWarningStr, UIBaseResources.warningStr,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    _presenter.Value.ClearAllPrimitives();
                }
                _presenter.Value.DetectMarkers();
            });

            _detectionSettings.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.ModifyDetectionSettings());

            _specifyProbeCoords.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.SpecifyProbeCoordinates());
        }

        /// <summary>
        /// Each line uses &amp;=, so a license can only hide a button, never show one the designer
        /// left hidden. For example, the PIV button stays visible only if Basic and Piv are both
        /// licensed.
        /// </summary>
        private void SetGuiBasedOnLicense()
        {
            var mapper = RegistrationManager.Instance.CurrentMapper;
            var basic = mapper.GetFeatureBool(LicensedFeature.Basic);

            _pairProbes.Visible &= mapper.GetFeatureBool(LicensedFeature.Experimental);
            _groupProbesAverage.Visible &= basic && mapper.GetFeatureBool(LicensedFeature.Deformation);
            _groupProbesFullfield.Visible &= basic && mapper.GetFeatureBool(LicensedFeature.AdvancedMarkerTypes);
            _groupProbesPiv.Visible &= basic && mapper.GetFeatureBool(LicensedFeature.Piv);
            _specifyProbeCoords.Visible &= mapper.GetFeatureBool(LicensedFeature.DetectionSettings);
        }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<GroupOperationsPanelPresenter>();
            // Narrows the license-based visibility again: the PIV button survives only for
            // WorldStationary scenes and the coordinate button only for CameraStationary.
            _groupProbesPiv.Visible &= Id.SceneType == SceneGroupConfigType.WorldStationary;
            _specifyProbeCoords.Visible &= Id.SceneType == SceneGroupConfigType.CameraStationary;
        }

        public void ReleaseResources()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer code

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupOperationsPanel));
            this._pairProbes = new FontMercury.Sharp.IconCheckBox();
            this._groupProbesAverage = new FontMercury.Sharp.IconCheckBox();
            this._groupProbesFullfield = new FontMercury.Sharp.IconCheckBox();
            this._groupProbesPiv = new FontMercury.Sharp.IconCheckBox();
            this._specifyProbeCoords = new FontMercury.Sharp.IconCheckBox();
            this._detectMarkers = new FontMercury.Sharp.IconCheckBox();
            this._menuPanel = new System.Windows.Forms.TableLayoutPanel();
            this._detectionSettings = new FontMercury.Sharp.IconCheckBox();
            this._menuPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pairProbes
            // 
            resources.ApplyResources(this._pairProbes, "_pairProbes");
            this._pairProbes.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._pairProbes.IconChar = FontMercury.Sharp.IconChar.Link;
            this._pairProbes.IconColor = System.Drawing.Color.Black;
            this._pairProbes.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._pairProbes.IconSize = 18;
            this._pairProbes.Name = "_pairProbes";
            this._pairProbes.Tag = "SideSubMenu";
            // 
            // _groupProbesAverage
            // 
            resources.ApplyResources(this._groupProbesAverage, "_groupProbesAverage");
            this._groupProbesAverage.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._groupProbesAverage.IconChar = FontMercury.Sharp.IconChar.Layer;
            this._groupProbesAverage.IconColor = System.Drawing.Color.Black;
            this._groupProbesAverage.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._groupProbesAverage.IconSize = 18;
            this._groupProbesAverage.Name = "_groupProbesAverage";
            this._groupProbesAverage.Tag = "SideSubMenu";
            // 
            // _groupProbesFullfield
            // 
            resources.ApplyResources(this._groupProbesFullfield, "_groupProbesFullfield");
            this._groupProbesFullfield.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._groupProbesFullfield.IconChar = FontMercury.Sharp.IconChar.LayerGroup;
            this._groupProbesFullfield.IconColor = System.Drawing.Color.Black;
            this._groupProbesFullfield.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._groupProbesFullfield.IconSize = 18;
            this._groupProbesFullfield.Name = "_groupProbesFullfield";
            this._groupProbesFullfield.Tag = "SideSubMenu";
            // 
            // _groupProbesPiv
            // 
            resources.ApplyResources(this._groupProbesPiv, "_groupProbesPiv");
            this._groupProbesPiv.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._groupProbesPiv.IconChar = FontMercury.Sharp.IconChar.Layers;
            this._groupProbesPiv.IconColor = System.Drawing.Color.Black;
            this._groupProbesPiv.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._groupProbesPiv.IconSize = 18;
            this._groupProbesPiv.Name = "_groupProbesPiv";
            this._groupProbesPiv.Tag = "SideSubMenu";
            // 
            // _specifyProbeCoords
            // 
            resources.ApplyResources(this._specifyProbeCoords, "_specifyProbeCoords");
            this._specifyProbeCoords.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._specifyProbeCoords.IconChar = FontMercury.Sharp.IconChar.LayerPlus;
            this._specifyProbeCoords.IconColor = System.Drawing.Color.Black;
            this._specifyProbeCoords.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._specifyProbeCoords.IconSize = 18;
            this._specifyProbeCoords.Name = "_specifyProbeCoords";
            this._specifyProbeCoords.Tag = "SideSubMenu";
            // 
            // _detectMarkers
            // 
            resources.ApplyResources(this._detectMarkers, "_detectMarkers");
            this._detectMarkers.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._detectMarkers.IconChar = FontMercury.Sharp.IconChar.Braille;
            this._detectMarkers.IconColor = System.Drawing.Color.Black;
            this._detectMarkers.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._detectMarkers.IconSize = 18;
            this._detectMarkers.Name = "_detectMarkers";
            this._detectMarkers.Tag = "SideSubMenu";
            // 
            // _menuPanel
            // 
            resources.ApplyResources(this._menuPanel, "_menuPanel");
            this._menuPanel.Controls.Add(this._pairProbes, 0, 0);
            this._menuPanel.Controls.Add(this._groupProbesAverage, 0, 1);
            this._menuPanel.Controls.Add(this._groupProbesFullfield, 0, 2);
            this._menuPanel.Controls.Add(this._groupProbesPiv, 0, 3);
            this._menuPanel.Controls.Add(this._specifyProbeCoords, 0, 4);
            this._menuPanel.Controls.Add(this._detectionSettings, 0, 6);
            this._menuPanel.Controls.Add(this._detectMarkers, 0, 7);
            this._menuPanel.Name = "_menuPanel";
            // 
            // _detectionSettings
            // 
            resources.ApplyResources(this._detectionSettings, "_detectionSettings");
            this._detectionSettings.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._detectionSettings.IconChar = FontMercury.Sharp.IconChar.Cog;
            this._detectionSettings.IconColor = System.Drawing.Color.Black;
            this._detectionSettings.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._detectionSettings.IconSize = 18;
            this._detectionSettings.Name = "_detectionSettings";
            this._detectionSettings.Tag = "SideSubMenu";
            // 
            // GroupOperationsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._menuPanel);
            this.Name = "GroupOperationsPanel";
            this._menuPanel.ResumeLayout(false);
            this._menuPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        

        private FontMercury.Sharp.IconCheckBox _pairProbes;
        private FontMercury.Sharp.IconCheckBox _groupProbesFullfield;
        private FontMercury.Sharp.IconCheckBox _detectMarkers;
        private FontMercury.Sharp.IconCheckBox _specifyProbeCoords;
        private FontMercury.Sharp.IconCheckBox _groupProbesAverage;
        private FontMercury.Sharp.IconCheckBox _groupProbesPiv;
        private TableLayoutPanel _menuPanel;
        private FontMercury.Sharp.IconCheckBox _detectionSettings;
        #endregion Designer code
        /// <summary>
        /// Explicit IView implementation that forwards to the control's own Enabled property.
        /// </summary>
        bool IView.Enabled { get => Enabled; set => Enabled = value; }
    }
}
