using FontMercury.Sharp;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Dialogs {
    partial class MarkerDetectorDialog {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("WinFormsDesigner", "1.0.0.0")]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MarkerDetectorDialog));
            this._edgeCountAfterLabel = new System.Windows.Forms.Label();
            this._edgeAfterCount = new System.Windows.Forms.NumericUpDown();
            this._edgeCountLabel = new System.Windows.Forms.Label();
            this._edgeBeforeCount = new System.Windows.Forms.NumericUpDown();
            this._typeLabel = new System.Windows.Forms.Label();
            this._lineDirectionLabel = new System.Windows.Forms.Label();
            this._lineCountLabel = new System.Windows.Forms.Label();
            this._edgeDirectionLabel = new System.Windows.Forms.Label();
            this._acceptButton = new FontMercury.Sharp.IconButton();
            this._cancelButton = new FontMercury.Sharp.IconButton();
            this._markerType = new EvraRen.UI.Controls.AdjustableComboBox();
            this._lineDirection = new EvraRen.UI.Controls.AdjustableComboBox();
            this._lineCount = new System.Windows.Forms.NumericUpDown();
            this._edgeDirection = new EvraRen.UI.Controls.AdjustableComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._autoPair = new EvraRen.UI.Controls.AdjustableComboBox();
            this._autoPairLabel = new System.Windows.Forms.Label();
            this._edgeCountBeforeLabel = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._edgeAfterCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._edgeBeforeCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lineCount)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _edgeCountAfterLabel
            // 
            resources.ApplyResources(this._edgeCountAfterLabel, "_edgeCountAfterLabel");
            this._edgeCountAfterLabel.Name = "_edgeCountAfterLabel";
            // 
            // _edgeAfterCount
            // 
            resources.ApplyResources(this._edgeAfterCount, "_edgeAfterCount");
            this._edgeAfterCount.Name = "_edgeAfterCount";
            // 
            // _edgeCountLabel
            // 
            resources.ApplyResources(this._edgeCountLabel, "_edgeCountLabel");
            this._edgeCountLabel.Name = "_edgeCountLabel";
            // 
            // _edgeBeforeCount
            // 
            resources.ApplyResources(this._edgeBeforeCount, "_edgeBeforeCount");
            this._edgeBeforeCount.Name = "_edgeBeforeCount";
            // 
            // _typeLabel
            // 
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // _lineDirectionLabel
            // 
            resources.ApplyResources(this._lineDirectionLabel, "_lineDirectionLabel");
            this._lineDirectionLabel.Name = "_lineDirectionLabel";
            // 
            // _lineCountLabel
            // 
            resources.ApplyResources(this._lineCountLabel, "_lineCountLabel");
            this._lineCountLabel.Name = "_lineCountLabel";
            // 
            // _edgeDirectionLabel
            // 
            resources.ApplyResources(this._edgeDirectionLabel, "_edgeDirectionLabel");
            this._edgeDirectionLabel.Name = "_edgeDirectionLabel";
            // 
            // _acceptButton
            // 
            resources.ApplyResources(this._acceptButton, "_acceptButton");
            this._acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._acceptButton.IconChar = FontMercury.Sharp.IconChar.None;
            this._acceptButton.IconColor = System.Drawing.Color.Black;
            this._acceptButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._acceptButton.Name = "_acceptButton";
            this._acceptButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancelButton.IconColor = System.Drawing.Color.Black;
            this._cancelButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _markerType
            // 
            resources.ApplyResources(this._markerType, "_markerType");
            this._markerType.BorderColor = System.Drawing.Color.Empty;
            this._markerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._markerType.FormattingEnabled = true;
            this._markerType.IgnoreMouseWheelWhenNotFocused = false;
            this._markerType.Name = "_markerType";
            // 
            // _lineDirection
            // 
            resources.ApplyResources(this._lineDirection, "_lineDirection");
            this._lineDirection.BorderColor = System.Drawing.Color.Empty;
            this._lineDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._lineDirection.FormattingEnabled = true;
            this._lineDirection.IgnoreMouseWheelWhenNotFocused = false;
            this._lineDirection.Name = "_lineDirection";
            // 
            // _lineCount
            // 
            resources.ApplyResources(this._lineCount, "_lineCount");
            this._lineCount.Name = "_lineCount";
            // 
            // _edgeDirection
            // 
            resources.ApplyResources(this._edgeDirection, "_edgeDirection");
            this._edgeDirection.BorderColor = System.Drawing.Color.Empty;
            this._edgeDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._edgeDirection.FormattingEnabled = true;
            this._edgeDirection.IgnoreMouseWheelWhenNotFocused = false;
            this._edgeDirection.Name = "_edgeDirection";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._autoPair, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this._autoPairLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._edgeAfterCount, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this._edgeCountAfterLabel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this._edgeCountBeforeLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this._typeLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._edgeBeforeCount, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this._markerType, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._lineDirection, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._edgeCountLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._lineDirectionLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._edgeDirection, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._edgeDirectionLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._lineCount, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._lineCountLabel, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _autoPair
            // 
            resources.ApplyResources(this._autoPair, "_autoPair");
            this._autoPair.BorderColor = System.Drawing.Color.Empty;
            this._autoPair.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._autoPair.FormattingEnabled = true;
            this._autoPair.IgnoreMouseWheelWhenNotFocused = false;
            this._autoPair.Name = "_autoPair";
            // 
            // _autoPairLabel
            // 
            resources.ApplyResources(this._autoPairLabel, "_autoPairLabel");
            this._autoPairLabel.Name = "_autoPairLabel";
            // 
            // _edgeCountBeforeLabel
            // 
            resources.ApplyResources(this._edgeCountBeforeLabel, "_edgeCountBeforeLabel");
            this._edgeCountBeforeLabel.Name = "_edgeCountBeforeLabel";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this._acceptButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._cancelButton, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // MarkerDetectorDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MarkerDetectorDialog";
            ((System.ComponentModel.ISupportInitialize)(this._edgeAfterCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._edgeBeforeCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lineCount)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IconButton _acceptButton;
        private IconButton _cancelButton;
        private AdjustableComboBox _markerType;
        private AdjustableComboBox _lineDirection;
        private System.Windows.Forms.NumericUpDown _lineCount;
        private AdjustableComboBox _edgeDirection;
        private System.Windows.Forms.NumericUpDown _edgeBeforeCount;
        private System.Windows.Forms.NumericUpDown _edgeAfterCount;
        private System.Windows.Forms.Label _typeLabel;
        private System.Windows.Forms.Label _lineDirectionLabel;
        private System.Windows.Forms.Label _lineCountLabel;
        private System.Windows.Forms.Label _edgeDirectionLabel;
        private System.Windows.Forms.Label _edgeCountLabel;
        private System.Windows.Forms.Label _edgeCountAfterLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _edgeCountBeforeLabel;
        private AdjustableComboBox _autoPair;
        private System.Windows.Forms.Label _autoPairLabel;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
