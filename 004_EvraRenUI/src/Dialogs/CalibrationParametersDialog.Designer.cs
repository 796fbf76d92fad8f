namespace EvraRen.UI.Dialogs
{
   partial class CalibrationParametersDialog
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationParametersDialog));
         this._unitDistanceLbl = new System.Windows.Forms.Label();
         this._sizeCountLbl = new System.Windows.Forms.Label();
         this._gridTypeLbl = new System.Windows.Forms.Label();
         this._detectionMethodLbl = new System.Windows.Forms.Label();
         this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
         this._okButton = new FontMercury.Sharp.IconButton();
         this._gridUnitDistance = new System.Windows.Forms.NumericUpDown();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this._showHideAdvancedPanel = new System.Windows.Forms.CheckBox();
         this.panel1 = new System.Windows.Forms.Panel();
         this._advancedGroup = new System.Windows.Forms.Panel();
         this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
         this._fixatePrincipalChb = new System.Windows.Forms.CheckBox();
         this._gridSizePanel = new System.Windows.Forms.FlowLayoutPanel();
         this._gridHeight = new System.Windows.Forms.NumericUpDown();
         this._gridWidth = new System.Windows.Forms.NumericUpDown();
         this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
         this._gridType = new EvraRen.UI.Controls.AdjustableComboBox();
         this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
         this._detectionMethod = new EvraRen.UI.Controls.AdjustableComboBox();
         this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
         this._distortionCoefficients = new System.Windows.Forms.NumericUpDown();
         this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
         this._cancelButton = new FontMercury.Sharp.IconButton();
         System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
         System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._gridUnitDistance)).BeginInit();
         this.tableLayoutPanel1.SuspendLayout();
         this.panel1.SuspendLayout();
         this._advancedGroup.SuspendLayout();
         this.tableLayoutPanel2.SuspendLayout();
         this._gridSizePanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._gridHeight)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._gridWidth)).BeginInit();
         this.tableLayoutPanel3.SuspendLayout();
         this.tableLayoutPanel4.SuspendLayout();
         this.tableLayoutPanel5.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._distortionCoefficients)).BeginInit();
         this.flowLayoutPanel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // label3
         // 
         resources.ApplyResources(label3, "label3");
         label3.Name = "label3";
         // 
         // label5
         // 
         resources.ApplyResources(label5, "label5");
         label5.Name = "label5";
         // 
         // _unitDistanceLbl
         // 
         resources.ApplyResources(this._unitDistanceLbl, "_unitDistanceLbl");
         this._unitDistanceLbl.Name = "_unitDistanceLbl";
         // 
         // _sizeCountLbl
         // 
         resources.ApplyResources(this._sizeCountLbl, "_sizeCountLbl");
         this._sizeCountLbl.Name = "_sizeCountLbl";
         // 
         // _gridTypeLbl
         // 
         resources.ApplyResources(this._gridTypeLbl, "_gridTypeLbl");
         this._gridTypeLbl.Name = "_gridTypeLbl";
         // 
         // _detectionMethodLbl
         // 
         resources.ApplyResources(this._detectionMethodLbl, "_detectionMethodLbl");
         this._detectionMethodLbl.Name = "_detectionMethodLbl";
         // 
         // _errorProvider
         // 
         this._errorProvider.ContainerControl = this;
         // 
         // _okButton
         // 
         resources.ApplyResources(this._okButton, "_okButton");
         this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this._okButton.IconChar = ((FontMercury.Sharp.IconChar)(0));
         this._okButton.IconColor = System.Drawing.Color.Black;
         this._okButton.IconFont = ((FontMercury.Sharp.IconFont)(0));
         this._okButton.Name = "_okButton";
         this._okButton.UseVisualStyleBackColor = true;
         // 
         // _gridUnitDistance
         // 
         resources.ApplyResources(this._gridUnitDistance, "_gridUnitDistance");
         this._gridUnitDistance.BackColor = System.Drawing.Color.LightSkyBlue;
         this._gridUnitDistance.DecimalPlaces = 3;
         this._gridUnitDistance.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
         this._gridUnitDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
         this._gridUnitDistance.Name = "_gridUnitDistance";
         this._gridUnitDistance.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
         // 
         // tableLayoutPanel1
         // 
         resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
         this.tableLayoutPanel1.Controls.Add(this._showHideAdvancedPanel, 0, 2);
         this.tableLayoutPanel1.Controls.Add(this._gridUnitDistance, 1, 1);
         this.tableLayoutPanel1.Controls.Add(this._unitDistanceLbl, 0, 1);
         this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 3);
         this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 4);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         // 
         // _showHideAdvancedPanel
         // 
         resources.ApplyResources(this._showHideAdvancedPanel, "_showHideAdvancedPanel");
         this._showHideAdvancedPanel.Name = "_showHideAdvancedPanel";
         this._showHideAdvancedPanel.UseVisualStyleBackColor = true;
         // 
         // panel1
         // 
         resources.ApplyResources(this.panel1, "panel1");
         this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
         this.panel1.Controls.Add(this._advancedGroup);
         this.panel1.Name = "panel1";
         // 
         // _advancedGroup
         // 
         resources.ApplyResources(this._advancedGroup, "_advancedGroup");
         this._advancedGroup.Controls.Add(this.tableLayoutPanel2);
         this._advancedGroup.Name = "_advancedGroup";
         // 
         // tableLayoutPanel2
         // 
         resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
         this.tableLayoutPanel2.Controls.Add(this._fixatePrincipalChb, 2, 2);
         this.tableLayoutPanel2.Controls.Add(this._gridSizePanel, 2, 0);
         this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
         this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel4, 0, 1);
         this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel5, 0, 2);
         this.tableLayoutPanel2.Name = "tableLayoutPanel2";
         // 
         // _fixatePrincipalChb
         // 
         resources.ApplyResources(this._fixatePrincipalChb, "_fixatePrincipalChb");
         this._fixatePrincipalChb.Name = "_fixatePrincipalChb";
         this._fixatePrincipalChb.UseVisualStyleBackColor = true;
         // 
         // _gridSizePanel
         // 
         resources.ApplyResources(this._gridSizePanel, "_gridSizePanel");
         this._gridSizePanel.Controls.Add(this._sizeCountLbl);
         this._gridSizePanel.Controls.Add(this._gridHeight);
         this._gridSizePanel.Controls.Add(label3);
         this._gridSizePanel.Controls.Add(this._gridWidth);
         this._gridSizePanel.Name = "_gridSizePanel";
         // 
         // _gridHeight
         // 
         resources.ApplyResources(this._gridHeight, "_gridHeight");
         this._gridHeight.Maximum = new decimal(new int[] {
            22,
            0,
            0,
            0});
         this._gridHeight.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
         this._gridHeight.Name = "_gridHeight";
         this._gridHeight.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
         // 
         // _gridWidth
         // 
         resources.ApplyResources(this._gridWidth, "_gridWidth");
         this._gridWidth.Maximum = new decimal(new int[] {
            22,
            0,
            0,
            0});
         this._gridWidth.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
         this._gridWidth.Name = "_gridWidth";
         this._gridWidth.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
         // 
         // tableLayoutPanel3
         // 
         resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
         this.tableLayoutPanel3.Controls.Add(this._gridTypeLbl, 0, 0);
         this.tableLayoutPanel3.Controls.Add(this._gridType, 1, 0);
         this.tableLayoutPanel3.Name = "tableLayoutPanel3";
         // 
         // _gridType
         // 
         resources.ApplyResources(this._gridType, "_gridType");
         this._gridType.BorderColor = System.Drawing.Color.Empty;
         this._gridType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this._gridType.FormattingEnabled = true;
         this._gridType.IgnoreMouseWheelWhenNotFocused = false;
         this._gridType.Name = "_gridType";
         // 
         // tableLayoutPanel4
         // 
         resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
         this.tableLayoutPanel4.Controls.Add(this._detectionMethodLbl, 0, 0);
         this.tableLayoutPanel4.Controls.Add(this._detectionMethod, 1, 0);
         this.tableLayoutPanel4.Name = "tableLayoutPanel4";
         // 
         // _detectionMethod
         // 
         resources.ApplyResources(this._detectionMethod, "_detectionMethod");
         this._detectionMethod.BorderColor = System.Drawing.Color.Empty;
         this._detectionMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this._detectionMethod.FormattingEnabled = true;
         this._detectionMethod.IgnoreMouseWheelWhenNotFocused = false;
         this._detectionMethod.Name = "_detectionMethod";
         // 
         // tableLayoutPanel5
         // 
         resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
         this.tableLayoutPanel5.Controls.Add(label5, 0, 0);
         this.tableLayoutPanel5.Controls.Add(this._distortionCoefficients, 1, 0);
         this.tableLayoutPanel5.Name = "tableLayoutPanel5";
         // 
         // _distortionCoefficients
         // 
         resources.ApplyResources(this._distortionCoefficients, "_distortionCoefficients");
         this._distortionCoefficients.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
         this._distortionCoefficients.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this._distortionCoefficients.Name = "_distortionCoefficients";
         this._distortionCoefficients.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         // 
         // flowLayoutPanel1
         // 
         resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
         this.flowLayoutPanel1.Controls.Add(this._okButton);
         this.flowLayoutPanel1.Controls.Add(this._cancelButton);
         this.flowLayoutPanel1.Name = "flowLayoutPanel1";
         // 
         // _cancelButton
         // 
         resources.ApplyResources(this._cancelButton, "_cancelButton");
         this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this._cancelButton.IconChar = ((FontMercury.Sharp.IconChar)(0));
         this._cancelButton.IconColor = System.Drawing.Color.Black;
         this._cancelButton.IconFont = ((FontMercury.Sharp.IconFont)(0));
         this._cancelButton.Name = "_cancelButton";
         this._cancelButton.UseVisualStyleBackColor = true;
         // 
         // CalibrationParametersDialog
         // 
         this.AcceptButton = this._okButton;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.SystemColors.Window;
         this.Controls.Add(this.tableLayoutPanel1);
         this.Name = "CalibrationParametersDialog";
         this.ShowInTaskbar = false;
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._gridUnitDistance)).EndInit();
         this.tableLayoutPanel1.ResumeLayout(false);
         this.tableLayoutPanel1.PerformLayout();
         this.panel1.ResumeLayout(false);
         this.panel1.PerformLayout();
         this._advancedGroup.ResumeLayout(false);
         this._advancedGroup.PerformLayout();
         this.tableLayoutPanel2.ResumeLayout(false);
         this.tableLayoutPanel2.PerformLayout();
         this._gridSizePanel.ResumeLayout(false);
         this._gridSizePanel.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this._gridHeight)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._gridWidth)).EndInit();
         this.tableLayoutPanel3.ResumeLayout(false);
         this.tableLayoutPanel3.PerformLayout();
         this.tableLayoutPanel4.ResumeLayout(false);
         this.tableLayoutPanel4.PerformLayout();
         this.tableLayoutPanel5.ResumeLayout(false);
         this.tableLayoutPanel5.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this._distortionCoefficients)).EndInit();
         this.flowLayoutPanel1.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion
      private EvraRen.UI.Controls.AdjustableComboBox _gridType;
      private System.Windows.Forms.NumericUpDown _gridUnitDistance;
      private System.Windows.Forms.ErrorProvider _errorProvider;
      private System.Windows.Forms.NumericUpDown _gridWidth;
      private System.Windows.Forms.NumericUpDown _gridHeight;
      private FontMercury.Sharp.IconButton _okButton;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
      private System.Windows.Forms.CheckBox _showHideAdvancedPanel;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.Panel _advancedGroup;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
      private System.Windows.Forms.CheckBox _fixatePrincipalChb;
      private System.Windows.Forms.FlowLayoutPanel _gridSizePanel;
      private System.Windows.Forms.Label _unitDistanceLbl;
      private FontMercury.Sharp.IconButton _cancelButton;
      private System.Windows.Forms.Label _sizeCountLbl;
      private System.Windows.Forms.Label _gridTypeLbl;
      private System.Windows.Forms.Label _detectionMethodLbl;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
      private EvraRen.UI.Controls.AdjustableComboBox _detectionMethod;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
      private System.Windows.Forms.NumericUpDown _distortionCoefficients;
   }
}
