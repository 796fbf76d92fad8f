namespace EvraRen.UI.Panels
{
    partial class SelectExportedDataPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectExportedDataPanel));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._availableValues = new System.Windows.Forms.ListBox();
            this._selectedValues = new System.Windows.Forms.ListBox();
            this._selectButton = new FontMercury.Sharp.IconButton();
            this._unselectButton = new FontMercury.Sharp.IconButton();
            this._addAllAvailable = new FontMercury.Sharp.IconButton();
            this._removeAllSelected = new FontMercury.Sharp.IconButton();
            this._upButton = new FontMercury.Sharp.IconButton();
            this._downButton = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._availableValues, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._selectedValues, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._selectButton, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._unselectButton, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._addAllAvailable, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._removeAllSelected, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._upButton, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this._downButton, 3, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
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
            // _availableValues
            // 
            resources.ApplyResources(this._availableValues, "_availableValues");
            this._availableValues.FormattingEnabled = true;
            this._availableValues.Name = "_availableValues";
            this.tableLayoutPanel1.SetRowSpan(this._availableValues, 2);
            this._availableValues.Sorted = true;
            // 
            // _selectedValues
            // 
            resources.ApplyResources(this._selectedValues, "_selectedValues");
            this._selectedValues.FormattingEnabled = true;
            this._selectedValues.Name = "_selectedValues";
            this.tableLayoutPanel1.SetRowSpan(this._selectedValues, 2);
            // 
            // _selectButton
            // 
            resources.ApplyResources(this._selectButton, "_selectButton");
            this._selectButton.IconChar = (FontMercury.Sharp.IconChar)0xE9B0;
            this._selectButton.IconColor = System.Drawing.Color.Black;
            this._selectButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._selectButton.IconSize = 20;
            this._selectButton.Name = "_selectButton";
            this._selectButton.UseVisualStyleBackColor = true;
            // 
            // _unselectButton
            // 
            resources.ApplyResources(this._unselectButton, "_unselectButton");
            this._unselectButton.IconChar = (FontMercury.Sharp.IconChar)0xE9AF;
            this._unselectButton.IconColor = System.Drawing.Color.Black;
            this._unselectButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._unselectButton.IconSize = 20;
            this._unselectButton.Name = "_unselectButton";
            this._unselectButton.UseVisualStyleBackColor = true;
            // 
            // _addAllAvailable
            // 
            resources.ApplyResources(this._addAllAvailable, "_addAllAvailable");
            this._addAllAvailable.IconChar = (FontMercury.Sharp.IconChar)0xE993;
            this._addAllAvailable.IconColor = System.Drawing.Color.Black;
            this._addAllAvailable.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._addAllAvailable.IconSize = 20;
            this._addAllAvailable.Name = "_addAllAvailable";
            this._addAllAvailable.UseVisualStyleBackColor = true;
            // 
            // _removeAllSelected
            // 
            resources.ApplyResources(this._removeAllSelected, "_removeAllSelected");
            this._removeAllSelected.IconChar = (FontMercury.Sharp.IconChar)0xE91F;
            this._removeAllSelected.IconColor = System.Drawing.Color.Black;
            this._removeAllSelected.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._removeAllSelected.IconSize = 20;
            this._removeAllSelected.Name = "_removeAllSelected";
            this._removeAllSelected.UseVisualStyleBackColor = true;
            // 
            // _upButton
            // 
            resources.ApplyResources(this._upButton, "_upButton");
            this._upButton.IconChar = (FontMercury.Sharp.IconChar)0xE9BF;
            this._upButton.IconColor = System.Drawing.Color.Black;
            this._upButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._upButton.IconSize = 20;
            this._upButton.Name = "_upButton";
            this._upButton.UseVisualStyleBackColor = true;
            // 
            // _downButton
            // 
            resources.ApplyResources(this._downButton, "_downButton");
            this._downButton.IconChar = (FontMercury.Sharp.IconChar)0xE947;
            this._downButton.IconColor = System.Drawing.Color.Black;
            this._downButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._downButton.IconSize = 20;
            this._downButton.Name = "_downButton";
            this._downButton.UseVisualStyleBackColor = true;
            // 
            // SelectExportedDataPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SelectExportedDataPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox _availableValues;
        private System.Windows.Forms.ListBox _selectedValues;
        private FontMercury.Sharp.IconButton _selectButton;
        private FontMercury.Sharp.IconButton _unselectButton;
        private FontMercury.Sharp.IconButton _addAllAvailable;
        private FontMercury.Sharp.IconButton _removeAllSelected;
        private FontMercury.Sharp.IconButton _upButton;
        private FontMercury.Sharp.IconButton _downButton;
    }
}
