/*
 * Shows the active camera device settings in a property grid, which edits that settings object in
 * place, and blocks closing until at least one camera device is enabled. The constructor builds
 * the controls, prefixes the title and sets the logo from the registration manager's current
 * mapper, binds the grid and hooks the closing check. The same settings instance the caller passed
 * in is therefore both edited and validated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Base.Dialogs
{
    public class CameraLibrarySelectionDialog : Form
    {
        private readonly SystemSettings _systemSettings;
        private IContainer components;
        private PropertyGrid _propertyGrid;
        private Label label1;
        private Label label2;
        private IconButton _doneBtn;
        private PictureBox _pictureBox;
        private TableLayoutPanel tableLayoutPanel1;

        public CameraLibrarySelectionDialog(RegistrationManager registrationManager, SystemSettings systemSettings)
        {
            if (registrationManager == null) throw new ArgumentNullException("registrationManager");
            this._systemSettings = systemSettings ?? throw new ArgumentNullException("systemSettings");

            this.InitializeComponent();

            // Runs after InitializeComponent, so the title loaded from resources is already in
            // Text and gets the product name placed in front of it.
            this.Text = registrationManager.CurrentMapper.ProductName + " - " + this.Text;
            this._pictureBox.Image = registrationManager.CurrentMapper.LargeLogo;

            this._propertyGrid.SelectedObject = systemSettings.ActiveCameraDevices;
            this._propertyGrid.ExpandAllGridItems();
            this.Closing += OnClosing;

            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the Closing event also stops the Done button from closing the form, even
            // though that button sets DialogResult.OK. With the control box hidden, the user stays
            // here until a device is enabled.
            if (!this._systemSettings.ActiveCameraDevices.IsAnyCameraDeviceEnabled())
            {
                MessageBox.Show(this,
                    UIBaseResources.selectCameraLibraryMsg,
                    UIBaseResources.info,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        public override sealed string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CameraLibrarySelectionDialog));
            this._propertyGrid = new PropertyGrid();
            this.label1 = new Label();
            this.label2 = new Label();
            this._doneBtn = new IconButton();
            this._pictureBox = new PictureBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)(this._pictureBox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _propertyGrid
            // 
            resources.ApplyResources(this._propertyGrid, "_propertyGrid");
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.PropertySort = PropertySort.NoSort;
            this._propertyGrid.ToolbarVisible = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _doneBtn
            // 
            resources.ApplyResources(this._doneBtn, "_doneBtn");
            this._doneBtn.DialogResult = DialogResult.OK;
            this._doneBtn.IconChar = IconChar.None;
            this._doneBtn.IconColor = Color.Black;
            this._doneBtn.IconFont = IconFont.Auto;
            this._doneBtn.Name = "_doneBtn";
            this._doneBtn.UseVisualStyleBackColor = true;
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._doneBtn, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._propertyGrid, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._pictureBox, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // CameraLibrarySelectionDialog
            // 
            this.AcceptButton = this._doneBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraLibrarySelectionDialog";
            ((ISupportInitialize)(this._pictureBox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
