using FontMercury.Sharp;

namespace EvraRen.UI.Panels
{
    partial class InfraCameraPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _tempLbl;
        private Controls.NumericPairUpDown _temp;
        private System.Windows.Forms.TextBox _calibration;
        private IconButton _loadCalibration;
        private System.Windows.Forms.OpenFileDialog _loadCalibrationDialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown _emissivity;
        private System.Windows.Forms.NumericUpDown _ambientTemp;
        private System.Windows.Forms.NumericUpDown _transmittance;
        private System.Windows.Forms.NumericUpDown _airTemp;
        private System.Windows.Forms.NumericUpDown _humidity;
        private System.Windows.Forms.NumericUpDown _objectDistance;
        private Controls.FractionalNumericUpDown _fps;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfraCameraPanel));
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
            System.Windows.Forms.Label _fpsLbl;
            System.Windows.Forms.ToolTip toolTip;
            this._fps = new EvraRen.UI.Controls.FractionalNumericUpDown();
            this._temp = new EvraRen.UI.Controls.NumericPairUpDown();
            this._tempLbl = new System.Windows.Forms.Label();
            this._calibration = new System.Windows.Forms.TextBox();
            this._loadCalibration = new FontMercury.Sharp.IconButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._emissivity = new System.Windows.Forms.NumericUpDown();
            this._ambientTemp = new System.Windows.Forms.NumericUpDown();
            this._transmittance = new System.Windows.Forms.NumericUpDown();
            this._airTemp = new System.Windows.Forms.NumericUpDown();
            this._humidity = new System.Windows.Forms.NumericUpDown();
            this._objectDistance = new System.Windows.Forms.NumericUpDown();
            this._loadCalibrationDialog = new System.Windows.Forms.OpenFileDialog();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            _fpsLbl = new System.Windows.Forms.Label();
            toolTip = new System.Windows.Forms.ToolTip(this.components);
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._temp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emissivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ambientTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._transmittance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._airTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._humidity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._objectDistance)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_fpsLbl, 0, 0);
            tableLayoutPanel1.Controls.Add(this._fps, 1, 0);
            tableLayoutPanel1.Controls.Add(this._temp, 1, 1);
            tableLayoutPanel1.Controls.Add(this._tempLbl, 0, 1);
            tableLayoutPanel1.Controls.Add(this._calibration, 0, 8);
            tableLayoutPanel1.Controls.Add(this._loadCalibration, 0, 9);
            tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            tableLayoutPanel1.Controls.Add(this.label2, 0, 3);
            tableLayoutPanel1.Controls.Add(this.label3, 0, 4);
            tableLayoutPanel1.Controls.Add(this.label4, 0, 5);
            tableLayoutPanel1.Controls.Add(this.label5, 0, 6);
            tableLayoutPanel1.Controls.Add(this.label6, 0, 7);
            tableLayoutPanel1.Controls.Add(this._emissivity, 1, 2);
            tableLayoutPanel1.Controls.Add(this._ambientTemp, 1, 3);
            tableLayoutPanel1.Controls.Add(this._transmittance, 1, 4);
            tableLayoutPanel1.Controls.Add(this._airTemp, 1, 5);
            tableLayoutPanel1.Controls.Add(this._humidity, 1, 6);
            tableLayoutPanel1.Controls.Add(this._objectDistance, 1, 7);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _fpsLbl
            // 
            resources.ApplyResources(_fpsLbl, "_fpsLbl");
            _fpsLbl.Name = "_fpsLbl";
            // 
            // _fps
            // 
            resources.ApplyResources(this._fps, "_fps");
            this._fps.IgnoreMouseWheelWhenNotFocused = true;
            this._fps.Increment = (int)new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._fps.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._fps.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._fps.Name = "_fps";
            this._fps.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._fps.ValueChanged += new System.EventHandler(this._fps_ValueChanged);
            // 
            // _temp
            // 
            this._temp.AllowSingleValue = false;
            resources.ApplyResources(this._temp, "_temp");
            this._temp.Delimeter = '_';
            this._temp.IgnoreMouseWheelWhenNotFocused = true;
            this._temp.Increment = 1;
            this._temp.Maximum = 9999;
            this._temp.MaximumOfSmallerValue = 9999;
            this._temp.Minimum = -999;
            this._temp.MinimumOfBiggerValue = -999;
            this._temp.Mode = EvraRen.UI.Controls.NumericPairUpDownMode.ModifyBoth;
            this._temp.Name = "_temp";
            this._temp.ShowSingleWhenEqual = false;
            toolTip.SetToolTip(this._temp, resources.GetString("_temp.ToolTip"));
            this._temp.ValueChanged += new System.EventHandler(this._temp_ValueChanged);
            // 
            // _tempLbl
            // 
            resources.ApplyResources(this._tempLbl, "_tempLbl");
            this._tempLbl.Name = "_tempLbl";
            // 
            // _calibration
            // 
            resources.ApplyResources(this._calibration, "_calibration");
            tableLayoutPanel1.SetColumnSpan(this._calibration, 2);
            this._calibration.Name = "_calibration";
            this._calibration.ReadOnly = true;
            toolTip.SetToolTip(this._calibration, resources.GetString("_calibration.ToolTip"));
            // 
            // _loadCalibration
            // 
            resources.ApplyResources(this._loadCalibration, "_loadCalibration");
            tableLayoutPanel1.SetColumnSpan(this._loadCalibration, 2);
            this._loadCalibration.IconChar = FontMercury.Sharp.IconChar.None;
            this._loadCalibration.IconColor = System.Drawing.Color.Black;
            this._loadCalibration.IconFont = FontMercury.Sharp.IconFont.Mercury;
            this._loadCalibration.IconSize = 24;
            this._loadCalibration.Name = "_loadCalibration";
            this._loadCalibration.RealText = "";
            toolTip.SetToolTip(this._loadCalibration, resources.GetString("_loadCalibration.ToolTip"));
            this._loadCalibration.UseVisualStyleBackColor = true;
            this._loadCalibration.Click += new System.EventHandler(this._loadCalibration_Click);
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _emissivity
            // 
            resources.ApplyResources(this._emissivity, "_emissivity");
            this._emissivity.DecimalPlaces = 2;
            this._emissivity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._emissivity.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._emissivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._emissivity.Name = "_emissivity";
            toolTip.SetToolTip(this._emissivity, resources.GetString("_emissivity.ToolTip"));
            this._emissivity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._emissivity.ValueChanged += new System.EventHandler(this._emissivity_ValueChanged);
            // 
            // _ambientTemp
            // 
            resources.ApplyResources(this._ambientTemp, "_ambientTemp");
            this._ambientTemp.DecimalPlaces = 1;
            this._ambientTemp.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this._ambientTemp.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
            this._ambientTemp.Name = "_ambientTemp";
            toolTip.SetToolTip(this._ambientTemp, resources.GetString("_ambientTemp.ToolTip"));
            this._ambientTemp.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this._ambientTemp.ValueChanged += new System.EventHandler(this._ambientTemp_ValueChanged);
            // 
            // _transmittance
            // 
            resources.ApplyResources(this._transmittance, "_transmittance");
            this._transmittance.DecimalPlaces = 2;
            this._transmittance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._transmittance.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._transmittance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._transmittance.Name = "_transmittance";
            toolTip.SetToolTip(this._transmittance, resources.GetString("_transmittance.ToolTip"));
            this._transmittance.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._transmittance.ValueChanged += new System.EventHandler(this._transmittance_ValueChanged);
            // 
            // _airTemp
            // 
            resources.ApplyResources(this._airTemp, "_airTemp");
            this._airTemp.DecimalPlaces = 1;
            this._airTemp.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this._airTemp.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
            this._airTemp.Name = "_airTemp";
            toolTip.SetToolTip(this._airTemp, resources.GetString("_airTemp.ToolTip"));
            this._airTemp.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this._airTemp.ValueChanged += new System.EventHandler(this._airTemp_ValueChanged);
            // 
            // _humidity
            // 
            resources.ApplyResources(this._humidity, "_humidity");
            this._humidity.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._humidity.Name = "_humidity";
            toolTip.SetToolTip(this._humidity, resources.GetString("_humidity.ToolTip"));
            this._humidity.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this._humidity.ValueChanged += new System.EventHandler(this._humidity_ValueChanged);
            // 
            // _objectDistance
            // 
            resources.ApplyResources(this._objectDistance, "_objectDistance");
            this._objectDistance.DecimalPlaces = 2;
            this._objectDistance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._objectDistance.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this._objectDistance.Name = "_objectDistance";
            toolTip.SetToolTip(this._objectDistance, resources.GetString("_objectDistance.ToolTip"));
            this._objectDistance.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._objectDistance.ValueChanged += new System.EventHandler(this._objectDistance_ValueChanged);
            // 
            // _loadCalibrationDialog
            // 
            resources.ApplyResources(this._loadCalibrationDialog, "_loadCalibrationDialog");
            // 
            // InfraCameraPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel1);
            this.Name = "InfraCameraPanel";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._temp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emissivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ambientTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._transmittance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._airTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._humidity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._objectDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
