namespace EvraRen.UI.Windows {
    partial class SceneForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.SplitContainer _splitContainerMain;
        private System.Windows.Forms.TableLayoutPanel _menuPanel;
        private EvraRen.UI.Controls.CollapsibleGroupControl _parametersGroup;
        private EvraRen.UI.Controls.CollapsibleGroupControl _groupOperationsGroup;
        private EvraRen.UI.Controls.CollapsibleGroupControl _probesGroup;
        private EvraRen.UI.Panels.ParametersPanel _parametersPanel;
        private EvraRen.UI.Controls.CollapsibleGroupControl _liveCameraGroup;
        private EvraRen.UI.Panels.GroupOperationsPanel _groupOperationsPanel;
        private EvraRen.UI.Panels.ProbesAndMarkers _probesAndMarkersPanel;
        private EvraRen.UI.Panels.CameraPanel _cameraPanel;
        protected System.Windows.Forms.ToolStripButton _cameraCalibrationStatus;
        protected EvraRen.UI.Controls.CollapsibleGroupControl _stereoSceneSetupGroup;
        protected EvraRen.UI.Controls.CollapsibleGroupControl _monoSceneSetupGroup;
        private EvraRen.UI.Panels.StereoSceneSetupPanel _stereoSceneSetupPanel;
        private EvraRen.UI.Panels.MonoSceneSetupPanel _monoSceneSetupPanel;
        private System.Windows.Forms.ToolStripButton _extensometerCalibrationStatus;
        protected EvraRen.UI.Controls.DockContainer _dockContainer;
        private EvraRen.UI.Controls.CollapsibleGroupControl _seekGroup;
        private EvraRen.UI.Panels.CompactSeekPanel compactSeekPanel1;
        private EvraRen.UI.Controls.CollapsibleGroupControl _infraCameraGroup;
        private EvraRen.UI.Panels.InfraCameraPanel infraCameraPanel1;
        protected System.Windows.Forms.ToolStripButton _coordinateSystemStatus;
        protected System.Windows.Forms.ToolStripButton _thermalCalibrationStatus;
        private System.Windows.Forms.StatusStrip _statusStrip;
        private EvraRen.UI.Controls.CollapsibleGroupControl _toolsGroup;
        private EvraRen.UI.Panels.ToolsPanel _areaSectionsPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private FontMercury.Sharp.IconButton _showSidePanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SceneForm));
            this._splitContainerMain = new System.Windows.Forms.SplitContainer();
            this._showSidePanel = new FontMercury.Sharp.IconButton();
            this._menuPanel = new System.Windows.Forms.TableLayoutPanel();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._cameraCalibrationStatus = new System.Windows.Forms.ToolStripButton();
            this._coordinateSystemStatus = new System.Windows.Forms.ToolStripButton();
            this._extensometerCalibrationStatus = new System.Windows.Forms.ToolStripButton();
            this._thermalCalibrationStatus = new System.Windows.Forms.ToolStripButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._dockContainer = new EvraRen.UI.Controls.DockContainer();
            this._seekGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._parametersGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._groupOperationsGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._probesGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._stereoSceneSetupGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._monoSceneSetupGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._liveCameraGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._infraCameraGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._toolsGroup = new EvraRen.UI.Controls.CollapsibleGroupControl();
            this.compactSeekPanel1 = new EvraRen.UI.Panels.CompactSeekPanel();
            this._parametersPanel = new EvraRen.UI.Panels.ParametersPanel();
            this._groupOperationsPanel = new EvraRen.UI.Panels.GroupOperationsPanel();
            this._probesAndMarkersPanel = new EvraRen.UI.Panels.ProbesAndMarkers();
            this._stereoSceneSetupPanel = new EvraRen.UI.Panels.StereoSceneSetupPanel();
            this._monoSceneSetupPanel = new EvraRen.UI.Panels.MonoSceneSetupPanel();
            this._cameraPanel = new EvraRen.UI.Panels.CameraPanel();
            this.infraCameraPanel1 = new EvraRen.UI.Panels.InfraCameraPanel();
            this._areaSectionsPanel = new EvraRen.UI.Panels.ToolsPanel();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).BeginInit();
            this._splitContainerMain.Panel1.SuspendLayout();
            this._splitContainerMain.Panel2.SuspendLayout();
            this._splitContainerMain.SuspendLayout();
            this._menuPanel.SuspendLayout();
            this._statusStrip.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._seekGroup.WorkingArea.SuspendLayout();
            this._parametersGroup.WorkingArea.SuspendLayout();
            this._groupOperationsGroup.WorkingArea.SuspendLayout();
            this._probesGroup.WorkingArea.SuspendLayout();
            this._stereoSceneSetupGroup.WorkingArea.SuspendLayout();
            this._monoSceneSetupGroup.WorkingArea.SuspendLayout();
            this._liveCameraGroup.WorkingArea.SuspendLayout();
            this._infraCameraGroup.WorkingArea.SuspendLayout();
            this._toolsGroup.WorkingArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainerMain
            // 
            resources.ApplyResources(this._splitContainerMain, "_splitContainerMain");
            this._splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._splitContainerMain.Name = "_splitContainerMain";
            // 
            // _splitContainerMain.Panel1
            // 
            this._splitContainerMain.Panel1.Controls.Add(this._showSidePanel);
            this._splitContainerMain.Panel1.Controls.Add(this._dockContainer);
            // 
            // _splitContainerMain.Panel2
            // 
            this._splitContainerMain.Panel2.Controls.Add(this._menuPanel);
            // 
            // _showSidePanel
            // 
            resources.ApplyResources(this._showSidePanel, "_showSidePanel");
            this._showSidePanel.BackColor = System.Drawing.Color.Transparent;
            this._showSidePanel.IconChar = FontMercury.Sharp.IconChar.SquareCaretRight;
            this._showSidePanel.IconColor = System.Drawing.Color.Black;
            this._showSidePanel.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._showSidePanel.IconSize = 18;
            this._showSidePanel.Name = "_showSidePanel";
            this._showSidePanel.RealText = "";
            this._showSidePanel.Tag = "ShowSidePanel";
            this._showSidePanel.UseVisualStyleBackColor = false;
            // 
            // _menuPanel
            // 
            resources.ApplyResources(this._menuPanel, "_menuPanel");
            this._menuPanel.Controls.Add(this._seekGroup, 0, 8);
            this._menuPanel.Controls.Add(this._parametersGroup, 0, 7);
            this._menuPanel.Controls.Add(this._groupOperationsGroup, 0, 5);
            this._menuPanel.Controls.Add(this._probesGroup, 0, 4);
            this._menuPanel.Controls.Add(this._stereoSceneSetupGroup, 0, 3);
            this._menuPanel.Controls.Add(this._monoSceneSetupGroup, 0, 2);
            this._menuPanel.Controls.Add(this._liveCameraGroup, 0, 0);
            this._menuPanel.Controls.Add(this._infraCameraGroup, 0, 1);
            this._menuPanel.Controls.Add(this._toolsGroup, 0, 6);
            this._menuPanel.Name = "_menuPanel";
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cameraCalibrationStatus,
            this._coordinateSystemStatus,
            this._extensometerCalibrationStatus,
            this._thermalCalibrationStatus});
            resources.ApplyResources(this._statusStrip, "_statusStrip");
            this._statusStrip.Name = "_statusStrip";
            // 
            // _cameraCalibrationStatus
            // 
            resources.ApplyResources(this._cameraCalibrationStatus, "_cameraCalibrationStatus");
            this._cameraCalibrationStatus.AutoToolTip = false;
            this._cameraCalibrationStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
            this._cameraCalibrationStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._cameraCalibrationStatus.Name = "_cameraCalibrationStatus";
            // 
            // _coordinateSystemStatus
            // 
            resources.ApplyResources(this._coordinateSystemStatus, "_coordinateSystemStatus");
            this._coordinateSystemStatus.AutoToolTip = false;
            this._coordinateSystemStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
            this._coordinateSystemStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._coordinateSystemStatus.Name = "_coordinateSystemStatus";
            // 
            // _extensometerCalibrationStatus
            // 
            resources.ApplyResources(this._extensometerCalibrationStatus, "_extensometerCalibrationStatus");
            this._extensometerCalibrationStatus.AutoToolTip = false;
            this._extensometerCalibrationStatus.BackColor = System.Drawing.SystemColors.Window;
            this._extensometerCalibrationStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._extensometerCalibrationStatus.Name = "_extensometerCalibrationStatus";
            // 
            // _thermalCalibrationStatus
            // 
            resources.ApplyResources(this._thermalCalibrationStatus, "_thermalCalibrationStatus");
            this._thermalCalibrationStatus.AutoToolTip = false;
            this._thermalCalibrationStatus.BackColor = System.Drawing.SystemColors.Window;
            this._thermalCalibrationStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._thermalCalibrationStatus.Name = "_thermalCalibrationStatus";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._statusStrip, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._splitContainerMain, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _dockContainer
            // 
            this._dockContainer.BackColor = System.Drawing.SystemColors.ControlLight;
            this._dockContainer.DefaultFloatWindowSize = new System.Drawing.Size(640, 480);
            resources.ApplyResources(this._dockContainer, "_dockContainer");
            this._dockContainer.DockBottomPortion = 0.5D;
            this._dockContainer.DockLeftPortion = 0.5D;
            this._dockContainer.DockRightPortion = 0.5D;
            this._dockContainer.DockTopPortion = 0.5D;
            this._dockContainer.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingSdi;
            this._dockContainer.Name = "_dockContainer";
            this._dockContainer.ShowAutoHideContentOnHover = false;
            this._dockContainer.ShowDocumentIcon = true;
            // 
            // _seekGroup
            // 
            resources.ApplyResources(this._seekGroup, "_seekGroup");
            this._seekGroup.Collapsed = true;
            this._seekGroup.Image = FontMercury.Sharp.IconChar.MagnifyingGlass;
            this._seekGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._seekGroup.ImageColor = System.Drawing.Color.Black;
            this._seekGroup.ImageSize = 24;
            this._seekGroup.Name = "_seekGroup";
            this._seekGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _seekGroup.WorkingArea
            // 
            this._seekGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._seekGroup.WorkingArea.Controls.Add(this.compactSeekPanel1);
            resources.ApplyResources(this._seekGroup.WorkingArea, "_seekGroup.WorkingArea");
            this._seekGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _parametersGroup
            // 
            resources.ApplyResources(this._parametersGroup, "_parametersGroup");
            this._parametersGroup.Collapsed = true;
            this._parametersGroup.Image = FontMercury.Sharp.IconChar.Sliders;
            this._parametersGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._parametersGroup.ImageColor = System.Drawing.Color.Black;
            this._parametersGroup.ImageSize = 24;
            this._parametersGroup.Name = "_parametersGroup";
            this._parametersGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _parametersGroup.WorkingArea
            // 
            this._parametersGroup.WorkingArea.Controls.Add(this._parametersPanel);
            resources.ApplyResources(this._parametersGroup.WorkingArea, "_parametersGroup.WorkingArea");
            this._parametersGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _groupOperationsGroup
            // 
            resources.ApplyResources(this._groupOperationsGroup, "_groupOperationsGroup");
            this._groupOperationsGroup.Collapsed = true;
            this._groupOperationsGroup.Image = FontMercury.Sharp.IconChar.ObjectGroup;
            this._groupOperationsGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._groupOperationsGroup.ImageColor = System.Drawing.Color.Black;
            this._groupOperationsGroup.ImageSize = 24;
            this._groupOperationsGroup.Name = "_groupOperationsGroup";
            this._groupOperationsGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _groupOperationsGroup.WorkingArea
            // 
            this._groupOperationsGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._groupOperationsGroup.WorkingArea.Controls.Add(this._groupOperationsPanel);
            resources.ApplyResources(this._groupOperationsGroup.WorkingArea, "_groupOperationsGroup.WorkingArea");
            this._groupOperationsGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _probesGroup
            // 
            resources.ApplyResources(this._probesGroup, "_probesGroup");
            this._probesGroup.Collapsed = true;
            this._probesGroup.Image = FontMercury.Sharp.IconChar.Crosshairs;
            this._probesGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._probesGroup.ImageColor = System.Drawing.Color.Black;
            this._probesGroup.ImageSize = 24;
            this._probesGroup.Name = "_probesGroup";
            this._probesGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _probesGroup.WorkingArea
            // 
            this._probesGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._probesGroup.WorkingArea.Controls.Add(this._probesAndMarkersPanel);
            resources.ApplyResources(this._probesGroup.WorkingArea, "_probesGroup.WorkingArea");
            this._probesGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _stereoSceneSetupGroup
            // 
            resources.ApplyResources(this._stereoSceneSetupGroup, "_stereoSceneSetupGroup");
            this._stereoSceneSetupGroup.Collapsed = true;
            this._stereoSceneSetupGroup.Image = FontMercury.Sharp.IconChar.StereoCamera;
            this._stereoSceneSetupGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._stereoSceneSetupGroup.ImageColor = System.Drawing.Color.Black;
            this._stereoSceneSetupGroup.ImageSize = 24;
            this._stereoSceneSetupGroup.Name = "_stereoSceneSetupGroup";
            this._stereoSceneSetupGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _stereoSceneSetupGroup.WorkingArea
            // 
            this._stereoSceneSetupGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._stereoSceneSetupGroup.WorkingArea.Controls.Add(this._stereoSceneSetupPanel);
            resources.ApplyResources(this._stereoSceneSetupGroup.WorkingArea, "_stereoSceneSetupGroup.WorkingArea");
            this._stereoSceneSetupGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _monoSceneSetupGroup
            // 
            resources.ApplyResources(this._monoSceneSetupGroup, "_monoSceneSetupGroup");
            this._monoSceneSetupGroup.Collapsed = true;
            this._monoSceneSetupGroup.Image = FontMercury.Sharp.IconChar.Camera;
            this._monoSceneSetupGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._monoSceneSetupGroup.ImageColor = System.Drawing.Color.Black;
            this._monoSceneSetupGroup.ImageSize = 24;
            this._monoSceneSetupGroup.Name = "_monoSceneSetupGroup";
            this._monoSceneSetupGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _monoSceneSetupGroup.WorkingArea
            // 
            this._monoSceneSetupGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._monoSceneSetupGroup.WorkingArea.Controls.Add(this._monoSceneSetupPanel);
            resources.ApplyResources(this._monoSceneSetupGroup.WorkingArea, "_monoSceneSetupGroup.WorkingArea");
            this._monoSceneSetupGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _liveCameraGroup
            // 
            resources.ApplyResources(this._liveCameraGroup, "_liveCameraGroup");
            this._liveCameraGroup.Collapsed = true;
            this._liveCameraGroup.Image = FontMercury.Sharp.IconChar.Video;
            this._liveCameraGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._liveCameraGroup.ImageColor = System.Drawing.Color.Black;
            this._liveCameraGroup.ImageSize = 24;
            this._liveCameraGroup.Name = "_liveCameraGroup";
            this._liveCameraGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _liveCameraGroup.WorkingArea
            // 
            this._liveCameraGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._liveCameraGroup.WorkingArea.Controls.Add(this._cameraPanel);
            resources.ApplyResources(this._liveCameraGroup.WorkingArea, "_liveCameraGroup.WorkingArea");
            this._liveCameraGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _infraCameraGroup
            // 
            resources.ApplyResources(this._infraCameraGroup, "_infraCameraGroup");
            this._infraCameraGroup.Collapsed = false;
            this._infraCameraGroup.Image = FontMercury.Sharp.IconChar.TemperatureHigh;
            this._infraCameraGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._infraCameraGroup.ImageColor = System.Drawing.Color.Black;
            this._infraCameraGroup.ImageSize = 24;
            this._infraCameraGroup.Name = "_infraCameraGroup";
            this._infraCameraGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _infraCameraGroup.WorkingArea
            // 
            this._infraCameraGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._infraCameraGroup.WorkingArea.Controls.Add(this.infraCameraPanel1);
            resources.ApplyResources(this._infraCameraGroup.WorkingArea, "_infraCameraGroup.WorkingArea");
            this._infraCameraGroup.WorkingArea.Name = "WorkingArea";
            // 
            // _toolsGroup
            // 
            resources.ApplyResources(this._toolsGroup, "_toolsGroup");
            this._toolsGroup.Collapsed = true;
            this._toolsGroup.Image = FontMercury.Sharp.IconChar.Toolbox;
            this._toolsGroup.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._toolsGroup.ImageColor = System.Drawing.Color.Black;
            this._toolsGroup.ImageSize = 24;
            this._toolsGroup.Name = "_toolsGroup";
            this._toolsGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _toolsGroup.WorkingArea
            // 
            this._toolsGroup.WorkingArea.BackColor = System.Drawing.Color.Transparent;
            this._toolsGroup.WorkingArea.Controls.Add(this._areaSectionsPanel);
            resources.ApplyResources(this._toolsGroup.WorkingArea, "_toolsGroup.WorkingArea");
            this._toolsGroup.WorkingArea.Name = "WorkingArea";
            // 
            // compactSeekPanel1
            // 
            resources.ApplyResources(this.compactSeekPanel1, "compactSeekPanel1");
            this.compactSeekPanel1.Id = null;
            this.compactSeekPanel1.Link = null;
            this.compactSeekPanel1.Name = "compactSeekPanel1";
            this.compactSeekPanel1.VetoWindowClose = false;
            // 
            // _parametersPanel
            // 
            resources.ApplyResources(this._parametersPanel, "_parametersPanel");
            this._parametersPanel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this._parametersPanel.Id = null;
            this._parametersPanel.Link = null;
            this._parametersPanel.Name = "_parametersPanel";
            this._parametersPanel.TransformTypeStereoVisible = true;
            this._parametersPanel.VetoWindowClose = false;
            // 
            // _groupOperationsPanel
            // 
            resources.ApplyResources(this._groupOperationsPanel, "_groupOperationsPanel");
            this._groupOperationsPanel.Id = null;
            this._groupOperationsPanel.Link = null;
            this._groupOperationsPanel.Name = "_groupOperationsPanel";
            this._groupOperationsPanel.VetoWindowClose = false;
            // 
            // _probesAndMarkersPanel
            // 
            resources.ApplyResources(this._probesAndMarkersPanel, "_probesAndMarkersPanel");
            this._probesAndMarkersPanel.Id = null;
            this._probesAndMarkersPanel.Link = null;
            this._probesAndMarkersPanel.Name = "_probesAndMarkersPanel";
            this._probesAndMarkersPanel.VetoWindowClose = false;
            // 
            // _stereoSceneSetupPanel
            // 
            resources.ApplyResources(this._stereoSceneSetupPanel, "_stereoSceneSetupPanel");
            this._stereoSceneSetupPanel.Id = null;
            this._stereoSceneSetupPanel.Link = null;
            this._stereoSceneSetupPanel.Name = "_stereoSceneSetupPanel";
            this._stereoSceneSetupPanel.Tag = "SideSubMenu";
            this._stereoSceneSetupPanel.VetoWindowClose = false;
            // 
            // _monoSceneSetupPanel
            // 
            resources.ApplyResources(this._monoSceneSetupPanel, "_monoSceneSetupPanel");
            this._monoSceneSetupPanel.CoordinateSystem = null;
            this._monoSceneSetupPanel.Id = null;
            this._monoSceneSetupPanel.Link = null;
            this._monoSceneSetupPanel.Name = "_monoSceneSetupPanel";
            this._monoSceneSetupPanel.VetoWindowClose = false;
            // 
            // _cameraPanel
            // 
            resources.ApplyResources(this._cameraPanel, "_cameraPanel");
            this._cameraPanel.Id = null;
            this._cameraPanel.Link = null;
            this._cameraPanel.Name = "_cameraPanel";
            this._cameraPanel.VetoWindowClose = false;
            // 
            // infraCameraPanel1
            // 
            resources.ApplyResources(this.infraCameraPanel1, "infraCameraPanel1");
            this.infraCameraPanel1.Id = null;
            this.infraCameraPanel1.Link = null;
            this.infraCameraPanel1.Name = "infraCameraPanel1";
            this.infraCameraPanel1.VetoWindowClose = false;
            // 
            // _areaSectionsPanel
            // 
            resources.ApplyResources(this._areaSectionsPanel, "_areaSectionsPanel");
            this._areaSectionsPanel.BackColor = System.Drawing.Color.Transparent;
            this._areaSectionsPanel.Id = null;
            this._areaSectionsPanel.LinesOverlay = null;
            this._areaSectionsPanel.Link = null;
            this._areaSectionsPanel.Name = "_areaSectionsPanel";
            this._areaSectionsPanel.VetoWindowClose = false;
            // 
            // SceneForm
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.KeyPreview = true;
            this.Name = "SceneForm";
            this._splitContainerMain.Panel1.ResumeLayout(false);
            this._splitContainerMain.Panel2.ResumeLayout(false);
            this._splitContainerMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).EndInit();
            this._splitContainerMain.ResumeLayout(false);
            this._menuPanel.ResumeLayout(false);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._seekGroup.WorkingArea.ResumeLayout(false);
            this._seekGroup.WorkingArea.PerformLayout();
            this._parametersGroup.WorkingArea.ResumeLayout(false);
            this._parametersGroup.WorkingArea.PerformLayout();
            this._groupOperationsGroup.WorkingArea.ResumeLayout(false);
            this._groupOperationsGroup.WorkingArea.PerformLayout();
            this._probesGroup.WorkingArea.ResumeLayout(false);
            this._probesGroup.WorkingArea.PerformLayout();
            this._stereoSceneSetupGroup.WorkingArea.ResumeLayout(false);
            this._stereoSceneSetupGroup.WorkingArea.PerformLayout();
            this._monoSceneSetupGroup.WorkingArea.ResumeLayout(false);
            this._monoSceneSetupGroup.WorkingArea.PerformLayout();
            this._liveCameraGroup.WorkingArea.ResumeLayout(false);
            this._liveCameraGroup.WorkingArea.PerformLayout();
            this._infraCameraGroup.WorkingArea.ResumeLayout(false);
            this._infraCameraGroup.WorkingArea.PerformLayout();
            this._toolsGroup.WorkingArea.ResumeLayout(false);
            this._toolsGroup.WorkingArea.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
