namespace EvraRen.UI.Dialogs
{
	partial class CustomSeriesDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomSeriesDialog));
			this._variableList = new System.Windows.Forms.ListBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._validCheckMark = new System.Windows.Forms.PictureBox();
			this._validateAndSaveBtn = new FontMercury.Sharp.IconButton();
			this._graphDataList = new System.Windows.Forms.ListBox();
			this._expressionTxt = new System.Windows.Forms.TextBox();
			this._nameTxt = new System.Windows.Forms.TextBox();
			this._unitCmb = new EvraRen.UI.Controls.AdjustableComboBox();
			this._isReferenceBtn = new System.Windows.Forms.RadioButton();
			this._categoryLbl = new System.Windows.Forms.Label();
			this._categoryCmb = new EvraRen.UI.Controls.AdjustableComboBox();
			this._isDeformedBtn = new System.Windows.Forms.RadioButton();
			this._isPreviousBtn = new System.Windows.Forms.RadioButton();
			this._initValueLbl = new System.Windows.Forms.Label();
			this._initValueNum = new System.Windows.Forms.NumericUpDown();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._graphDataSeriesBtn = new System.Windows.Forms.RadioButton();
			this._variableBtn = new System.Windows.Forms.RadioButton();
			this._importBtn = new FontMercury.Sharp.IconButton();
			this._deleteBtn = new FontMercury.Sharp.IconButton();
			this._createBtn = new FontMercury.Sharp.IconButton();
			this._activeSeriesList = new System.Windows.Forms.CheckedListBox();
			this._closeBtn = new FontMercury.Sharp.IconButton();
			this._activeSeriesGrp = new System.Windows.Forms.GroupBox();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this._calculatorPanel = new EvraRen.UI.Panels.SeriesCalculatorPanel();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			System.Windows.Forms.Label _outputAsLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _designationLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _unitLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _graphDataLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _expressionLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _nameLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _variablesLbl = new System.Windows.Forms.Label();
			tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._validCheckMark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._initValueNum)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this._activeSeriesGrp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.tableLayoutPanel3.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
			tableLayoutPanel1.Controls.Add(_outputAsLbl, 2, 7);
			tableLayoutPanel1.Controls.Add(this._variableList, 4, 2);
			tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 3, 9);
			tableLayoutPanel1.Controls.Add(_designationLbl, 0, 1);
			tableLayoutPanel1.Controls.Add(this._graphDataList, 1, 2);
			tableLayoutPanel1.Controls.Add(this._expressionTxt, 1, 7);
			tableLayoutPanel1.Controls.Add(this._nameTxt, 1, 0);
			tableLayoutPanel1.Controls.Add(_unitLbl, 0, 9);
			tableLayoutPanel1.Controls.Add(this._unitCmb, 1, 9);
			tableLayoutPanel1.Controls.Add(_graphDataLbl, 1, 1);
			tableLayoutPanel1.Controls.Add(_expressionLbl, 0, 7);
			tableLayoutPanel1.Controls.Add(_nameLbl, 0, 0);
			tableLayoutPanel1.Controls.Add(this._isReferenceBtn, 0, 2);
			tableLayoutPanel1.Controls.Add(this._categoryLbl, 0, 10);
			tableLayoutPanel1.Controls.Add(this._categoryCmb, 1, 10);
			tableLayoutPanel1.Controls.Add(this._isDeformedBtn, 0, 3);
			tableLayoutPanel1.Controls.Add(this._isPreviousBtn, 0, 4);
			tableLayoutPanel1.Controls.Add(this._initValueLbl, 0, 5);
			tableLayoutPanel1.Controls.Add(this._initValueNum, 0, 6);
			tableLayoutPanel1.Controls.Add(_variablesLbl, 3, 1);
			tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 8);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _outputAsLbl
			// 
			resources.ApplyResources(_outputAsLbl, "_outputAsLbl");
			_outputAsLbl.Name = "_outputAsLbl";
			// 
			// _variableList
			// 
			resources.ApplyResources(this._variableList, "_variableList");
			this._variableList.FormattingEnabled = true;
			this._variableList.Name = "_variableList";
			tableLayoutPanel1.SetRowSpan(this._variableList, 5);
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._validCheckMark, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._validateAndSaveBtn, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel1.SetRowSpan(this.tableLayoutPanel2, 2);
			// 
			// _validCheckMark
			// 
			resources.ApplyResources(this._validCheckMark, "_validCheckMark");
			this._validCheckMark.Name = "_validCheckMark";
			this._validCheckMark.TabStop = false;
			// 
			// _validateAndSaveBtn
			// 
			resources.ApplyResources(this._validateAndSaveBtn, "_validateAndSaveBtn");
			this._validateAndSaveBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._validateAndSaveBtn.IconColor = System.Drawing.Color.Black;
			this._validateAndSaveBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._validateAndSaveBtn.Name = "_validateAndSaveBtn";
			this._validateAndSaveBtn.RealText = "";
			this._validateAndSaveBtn.UseVisualStyleBackColor = true;
			// 
			// _designationLbl
			// 
			resources.ApplyResources(_designationLbl, "_designationLbl");
			_designationLbl.Name = "_designationLbl";
			// 
			// _graphDataList
			// 
			resources.ApplyResources(this._graphDataList, "_graphDataList");
			this._graphDataList.FormattingEnabled = true;
			this._graphDataList.Name = "_graphDataList";
			tableLayoutPanel1.SetRowSpan(this._graphDataList, 5);
			// 
			// _expressionTxt
			// 
			tableLayoutPanel1.SetColumnSpan(this._expressionTxt, 3);
			resources.ApplyResources(this._expressionTxt, "_expressionTxt");
			this._expressionTxt.Name = "_expressionTxt";
			// 
			// _nameTxt
			// 
			resources.ApplyResources(this._nameTxt, "_nameTxt");
			tableLayoutPanel1.SetColumnSpan(this._nameTxt, 3);
			this._nameTxt.Name = "_nameTxt";
			// 
			// _unitLbl
			// 
			resources.ApplyResources(_unitLbl, "_unitLbl");
			_unitLbl.Name = "_unitLbl";
			// 
			// _unitCmb
			// 
			resources.ApplyResources(this._unitCmb, "_unitCmb");
			this._unitCmb.BorderColor = System.Drawing.Color.Empty;
			this._unitCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._unitCmb.FormattingEnabled = true;
			this._unitCmb.IgnoreMouseWheelWhenNotFocused = false;
			this._unitCmb.Name = "_unitCmb";
			// 
			// _graphDataLbl
			// 
			resources.ApplyResources(_graphDataLbl, "_graphDataLbl");
			_graphDataLbl.Name = "_graphDataLbl";
			// 
			// _expressionLbl
			// 
			resources.ApplyResources(_expressionLbl, "_expressionLbl");
			_expressionLbl.Name = "_expressionLbl";
			// 
			// _nameLbl
			// 
			resources.ApplyResources(_nameLbl, "_nameLbl");
			_nameLbl.Name = "_nameLbl";
			// 
			// _isReferenceBtn
			// 
			resources.ApplyResources(this._isReferenceBtn, "_isReferenceBtn");
			this._isReferenceBtn.Name = "_isReferenceBtn";
			this._isReferenceBtn.UseVisualStyleBackColor = true;
			// 
			// _categoryLbl
			// 
			resources.ApplyResources(this._categoryLbl, "_categoryLbl");
			this._categoryLbl.Name = "_categoryLbl";
			// 
			// _categoryCmb
			// 
			resources.ApplyResources(this._categoryCmb, "_categoryCmb");
			this._categoryCmb.BorderColor = System.Drawing.Color.Empty;
			this._categoryCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._categoryCmb.FormattingEnabled = true;
			this._categoryCmb.IgnoreMouseWheelWhenNotFocused = false;
			this._categoryCmb.Name = "_categoryCmb";
			// 
			// _isDeformedBtn
			// 
			resources.ApplyResources(this._isDeformedBtn, "_isDeformedBtn");
			this._isDeformedBtn.Checked = true;
			this._isDeformedBtn.Name = "_isDeformedBtn";
			this._isDeformedBtn.TabStop = true;
			this._isDeformedBtn.UseVisualStyleBackColor = true;
			// 
			// _isPreviousBtn
			// 
			resources.ApplyResources(this._isPreviousBtn, "_isPreviousBtn");
			this._isPreviousBtn.Name = "_isPreviousBtn";
			this._isPreviousBtn.UseMnemonic = false;
			this._isPreviousBtn.UseVisualStyleBackColor = true;
			// 
			// _initValueLbl
			// 
			resources.ApplyResources(this._initValueLbl, "_initValueLbl");
			this._initValueLbl.Name = "_initValueLbl";
			// 
			// _initValueNum
			// 
			resources.ApplyResources(this._initValueNum, "_initValueNum");
			this._initValueNum.DecimalPlaces = 3;
			this._initValueNum.Maximum = new decimal(new int[] {
			10000,
			0,
			0,
			0});
			this._initValueNum.Minimum = new decimal(new int[] {
			10000,
			0,
			0,
			-2147483648});
			this._initValueNum.Name = "_initValueNum";
			// 
			// _variablesLbl
			// 
			resources.ApplyResources(_variablesLbl, "_variablesLbl");
			_variablesLbl.Name = "_variablesLbl";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 3);
			this.flowLayoutPanel1.Controls.Add(this._graphDataSeriesBtn);
			this.flowLayoutPanel1.Controls.Add(this._variableBtn);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// _graphDataSeriesBtn
			// 
			resources.ApplyResources(this._graphDataSeriesBtn, "_graphDataSeriesBtn");
			this._graphDataSeriesBtn.Checked = true;
			this._graphDataSeriesBtn.Name = "_graphDataSeriesBtn";
			this._graphDataSeriesBtn.TabStop = true;
			this._graphDataSeriesBtn.UseVisualStyleBackColor = true;
			// 
			// _variableBtn
			// 
			resources.ApplyResources(this._variableBtn, "_variableBtn");
			this._variableBtn.Name = "_variableBtn";
			this._variableBtn.UseVisualStyleBackColor = true;
			// 
			// _importBtn
			// 
			resources.ApplyResources(this._importBtn, "_importBtn");
			this._importBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._importBtn.IconColor = System.Drawing.Color.Black;
			this._importBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._importBtn.Name = "_importBtn";
			this._importBtn.RealText = "";
			this._importBtn.UseVisualStyleBackColor = true;
			// 
			// _deleteBtn
			// 
			resources.ApplyResources(this._deleteBtn, "_deleteBtn");
			this._deleteBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._deleteBtn.IconColor = System.Drawing.Color.Black;
			this._deleteBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._deleteBtn.Name = "_deleteBtn";
			this._deleteBtn.RealText = "";
			this._deleteBtn.UseVisualStyleBackColor = true;
			// 
			// _createBtn
			// 
			resources.ApplyResources(this._createBtn, "_createBtn");
			this._createBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._createBtn.IconColor = System.Drawing.Color.Black;
			this._createBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._createBtn.Name = "_createBtn";
			this._createBtn.RealText = "";
			this._createBtn.UseVisualStyleBackColor = true;
			// 
			// _activeSeriesList
			// 
			resources.ApplyResources(this._activeSeriesList, "_activeSeriesList");
			this._activeSeriesList.FormattingEnabled = true;
			this._activeSeriesList.Name = "_activeSeriesList";
			// 
			// _closeBtn
			// 
			resources.ApplyResources(this._closeBtn, "_closeBtn");
			this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._closeBtn.IconColor = System.Drawing.Color.Black;
			this._closeBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._closeBtn.Name = "_closeBtn";
			this._closeBtn.RealText = "";
			this._closeBtn.UseVisualStyleBackColor = true;
			// 
			// _activeSeriesGrp
			// 
			this._activeSeriesGrp.Controls.Add(this._activeSeriesList);
			resources.ApplyResources(this._activeSeriesGrp, "_activeSeriesGrp");
			this._activeSeriesGrp.Name = "_activeSeriesGrp";
			this._activeSeriesGrp.TabStop = false;
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this._calculatorPanel, 2, 1);
			this.tableLayoutPanel3.Controls.Add(this._activeSeriesGrp, 0, 1);
			this.tableLayoutPanel3.Controls.Add(tableLayoutPanel1, 1, 1);
			this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 2);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel3.SetColumnSpan(this.tableLayoutPanel4, 3);
			this.tableLayoutPanel4.Controls.Add(this._importBtn, 1, 0);
			this.tableLayoutPanel4.Controls.Add(this._closeBtn, 3, 0);
			this.tableLayoutPanel4.Controls.Add(this._deleteBtn, 2, 0);
			this.tableLayoutPanel4.Controls.Add(this._createBtn, 0, 0);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			// 
			// _calculatorPanel
			// 
			resources.ApplyResources(this._calculatorPanel, "_calculatorPanel");
			this._calculatorPanel.Name = "_calculatorPanel";
			// 
			// CustomSeriesDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel3);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "CustomSeriesDialog";
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._validCheckMark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._initValueNum)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this._activeSeriesGrp.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private FontMercury.Sharp.IconButton _importBtn;
		private FontMercury.Sharp.IconButton _deleteBtn;
		private FontMercury.Sharp.IconButton _createBtn;
		private System.Windows.Forms.CheckedListBox _activeSeriesList;
		private System.Windows.Forms.ListBox _graphDataList;
		private System.Windows.Forms.TextBox _expressionTxt;
		private System.Windows.Forms.TextBox _nameTxt;
		private EvraRen.UI.Controls.AdjustableComboBox _unitCmb;
		private FontMercury.Sharp.IconButton _closeBtn;
		private System.Windows.Forms.GroupBox _activeSeriesGrp;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		private EvraRen.UI.Panels.SeriesCalculatorPanel _calculatorPanel;
		private System.Windows.Forms.RadioButton _isDeformedBtn;
		private System.Windows.Forms.RadioButton _isReferenceBtn;
		private FontMercury.Sharp.IconButton _validateAndSaveBtn;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.PictureBox _validCheckMark;
		private System.Windows.Forms.Label _categoryLbl;
		private EvraRen.UI.Controls.AdjustableComboBox _categoryCmb;
		private System.Windows.Forms.RadioButton _isPreviousBtn;
		private System.Windows.Forms.Label _initValueLbl;
		private System.Windows.Forms.NumericUpDown _initValueNum;
		private System.Windows.Forms.ListBox _variableList;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.RadioButton _graphDataSeriesBtn;
		private System.Windows.Forms.RadioButton _variableBtn;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
	}
}
