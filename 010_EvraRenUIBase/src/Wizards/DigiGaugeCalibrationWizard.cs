/*
 * A WinForms wizard dialog lets the user send one analog calibration value for a chosen channel to
 * an ICalibratableAnalogService. The constructor rejects a null service and fills the value list
 * from the AnalogCalibrationValue enum. It enables the input table only when the service both
 * supports calibration and is running, and shows a warning for each unmet condition. Clicking the
 * send button calls CalibrateChannel and reports success or the service's error message based on
 * ServiceState. Closing the dialog calls FinalizeCalibration on the service.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Base.Wizards
{
    public class DigiGaugeCalibrationWizard : Form
    {
        private readonly ICalibratableAnalogService _service;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DigiGaugeCalibrationWizard(ICalibratableAnalogService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException();
            }
            InitializeComponent();
            _service = service;

            // The items are the enum values themselves, so SelectedItem can be cast straight back
            // to AnalogCalibrationValue in the click handler.
            _analogCalibValue.DataSource = Enum.GetValues(typeof(AnalogCalibrationValue));

            _tableLayoutPanel.Enabled = service.CalibrationSupported && service.IsRunning;
            // The two checks are independent, so a service that neither supports calibration nor
            // is running shows two warnings in a row, and the disabled table stays disabled.
            if (!service.CalibrationSupported)
            {
                MessageBox.Show(this,
                    UIBaseResources.serviceCalibrationNotSupported,
                    UIBaseResources.warningStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (!service.IsRunning)
            {
                MessageBox.Show(this,
                    UIBaseResources.serviceMustRunWhenCalibrating,
                    UIBaseResources.warningStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            _sendCalibValue.Click += SendCalibValue_Click;
            FormClosing += DigiGaugeCalibrationWizard_FormClosing;

            ColorSetupFactory.SetFormColorSettings(this);
            // The default control background is passed for all three background-color arguments,
            // so the wizard's areas share one color.
            wizardControl1.SetColorSettings(System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily,
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultForeground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily);
        }

        private void SendCalibValue_Click(object sender, EventArgs e)
        {
            // The channel comes from the up-down control, whose Maximum is set to 3 in
            // InitializeComponent, and its decimal value is truncated by the int cast.
            _service.CalibrateChannel((int)_channelNumber.Value, (AnalogCalibrationValue)_analogCalibValue.SelectedItem);
            // Success is judged only by ServiceState after the call, so any state other than Error
            // counts as sent.
            if (_service.ServiceState != ServiceState.Error)
            {
                MessageBox.Show(this, UIBaseResources.digiGaugeIsSendingValue,
                    UIBaseResources.info, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(this, UIBaseResources.sendAnalogCalibValueFailed + " " + _service.ErrorMessage,
                    UIBaseResources.errorStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void DigiGaugeCalibrationWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This runs on close whether or not a value was ever sent.
            _service?.FinalizeCalibration();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigiGaugeCalibrationWizard));
            this.wizardControl1 = new AeroWizard.WizardControl();
            this.wizardPage1 = new AeroWizard.WizardPage();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this._chnlNumLbl = new System.Windows.Forms.Label();
            this._channelNumber = new EvraRen.UI.Controls.NumericUpDownEx();
            this._valueLbl = new System.Windows.Forms.Label();
            this._analogCalibValue = new EvraRen.UI.Controls.AdjustableComboBox();
            this._sendCalibValue = new FontMercury.Sharp.IconButton();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.wizardPage1.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._channelNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            this.wizardControl1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.wizardPage1);
            // 
            // wizardPage1
            // 
            this.wizardPage1.Controls.Add(this._tableLayoutPanel);
            this.wizardPage1.Name = "wizardPage1";
            resources.ApplyResources(this.wizardPage1, "wizardPage1");
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this.label3, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._chnlNumLbl, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._channelNumber, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._valueLbl, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._analogCalibValue, 3, 1);
            this._tableLayoutPanel.Controls.Add(this._sendCalibValue, 4, 1);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // label3
            // 
            this._tableLayoutPanel.SetColumnSpan(this.label3, 5);
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _chnlNumLbl
            // 
            resources.ApplyResources(this._chnlNumLbl, "_chnlNumLbl");
            this._chnlNumLbl.Name = "_chnlNumLbl";
            // 
            // _channelNumber
            // 
            this._channelNumber.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._channelNumber, "_channelNumber");
            this._channelNumber.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this._channelNumber.Name = "_channelNumber";
            // 
            // _valueLbl
            // 
            resources.ApplyResources(this._valueLbl, "_valueLbl");
            this._valueLbl.Name = "_valueLbl";
            // 
            // _analogCalibValue
            // 
            this._analogCalibValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._analogCalibValue.FormattingEnabled = true;
            this._analogCalibValue.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._analogCalibValue, "_analogCalibValue");
            this._analogCalibValue.Name = "_analogCalibValue";
            // 
            // _sendCalibValue
            // 
            resources.ApplyResources(this._sendCalibValue, "_sendCalibValue");
            this._sendCalibValue.Name = "_sendCalibValue";
            this._sendCalibValue.UseVisualStyleBackColor = true;
            // 
            // DigiGaugeCalibrationWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DigiGaugeCalibrationWizard";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.wizardPage1.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._channelNumber)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private AeroWizard.WizardControl wizardControl1;
        private AeroWizard.WizardPage wizardPage1;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label _chnlNumLbl;
        private EvraRen.UI.Controls.NumericUpDownEx _channelNumber;
        private System.Windows.Forms.Label _valueLbl;
        private EvraRen.UI.Controls.AdjustableComboBox _analogCalibValue;
        private IconButton _sendCalibValue;
    }
}
