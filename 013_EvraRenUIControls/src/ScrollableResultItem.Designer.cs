namespace EvraRen.UI.Controls
{
    partial class ScrollableResultItem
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
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._editBox = new System.Windows.Forms.TextBox();
            this._editBtn = new FontMercury.Sharp.IconButton();
            this._title = new System.Windows.Forms.Label();
            this._textBox = new System.Windows.Forms.TextBox();
            this._settingsBtn = new FontMercury.Sharp.IconButton();
            this._shownChb = new FontMercury.Sharp.IconCheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._editBox, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._editBtn, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._title, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._textBox, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._settingsBtn, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._shownChb, 1, 2);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.Size = new System.Drawing.Size(229, 93);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _editBox
            // 
            this._editBox.BackColor = System.Drawing.Color.White;
            this._tableLayoutPanel.SetColumnSpan(this._editBox, 3);
            this._editBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._editBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._editBox.ForeColor = System.Drawing.Color.Black;
            this._editBox.Location = new System.Drawing.Point(3, 36);
            this._editBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 1);
            this._editBox.Name = "_editBox";
            this._editBox.Size = new System.Drawing.Size(223, 22);
            this._editBox.TabIndex = 5;
            this._editBox.Visible = false;
            // 
            // _editBtn
            // 
            this._editBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._editBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._editBtn.IconChar = FontMercury.Sharp.IconChar.PencilAlt;
            this._editBtn.IconColor = System.Drawing.Color.Black;
            this._editBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._editBtn.IconSize = 18;
            this._editBtn.Location = new System.Drawing.Point(198, 3);
            this._editBtn.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._editBtn.Name = "_editBtn";
            this._editBtn.RealText = "";
            this._editBtn.Size = new System.Drawing.Size(28, 28);
            this._editBtn.TabIndex = 4;
            this._editBtn.Tag = "GraphButton";
            this._editBtn.UseVisualStyleBackColor = false;
            // 
            // _title
            // 
            this._tableLayoutPanel.SetColumnSpan(this._title, 2);
            this._title.Dock = System.Windows.Forms.DockStyle.Fill;
            this._title.Location = new System.Drawing.Point(3, 0);
            this._title.Name = "_title";
            this._title.Size = new System.Drawing.Size(189, 31);
            this._title.TabIndex = 0;
            this._title.Text = "TITLE";
            this._title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBox
            // 
            this._textBox.BackColor = System.Drawing.Color.White;
            this._textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._textBox.ForeColor = System.Drawing.Color.Black;
            this._textBox.Location = new System.Drawing.Point(3, 63);
            this._textBox.Margin = new System.Windows.Forms.Padding(3, 4, 0, 1);
            this._textBox.Name = "_textBox";
            this._textBox.ReadOnly = true;
            this._textBox.Size = new System.Drawing.Size(161, 26);
            this._textBox.TabIndex = 1;
            this._textBox.Tag = "ResultTextBox";
            this._textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _settingsBtn
            // 
            this._settingsBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._settingsBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._settingsBtn.IconChar = FontMercury.Sharp.IconChar.Cog;
            this._settingsBtn.IconColor = System.Drawing.Color.Black;
            this._settingsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._settingsBtn.IconSize = 18;
            this._settingsBtn.Location = new System.Drawing.Point(198, 62);
            this._settingsBtn.Name = "_settingsBtn";
            this._settingsBtn.RealText = "";
            this._settingsBtn.Size = new System.Drawing.Size(28, 28);
            this._settingsBtn.TabIndex = 2;
            this._settingsBtn.Tag = "GraphButton";
            this._settingsBtn.UseVisualStyleBackColor = false;
            // 
            // _shownChb
            // 
            this._shownChb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._shownChb.Appearance = System.Windows.Forms.Appearance.Button;
            this._shownChb.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._shownChb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._shownChb.IconChar = FontMercury.Sharp.IconChar.EyeSlash;
            this._shownChb.IconColor = System.Drawing.Color.Black;
            this._shownChb.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._shownChb.IconSize = 18;
            this._shownChb.Location = new System.Drawing.Point(167, 62);
            this._shownChb.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._shownChb.Name = "_shownChb";
            this._shownChb.RealText = "";
            this._shownChb.Size = new System.Drawing.Size(28, 28);
            this._shownChb.TabIndex = 3;
            this._shownChb.Tag = "GraphButton";
            this._shownChb.UseVisualStyleBackColor = false;
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 5000;
            this._toolTip.InitialDelay = 100;
            this._toolTip.ReshowDelay = 100;
            // 
            // ScrollableResultItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "ScrollableResultItem";
            this.Size = new System.Drawing.Size(229, 93);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _title;
        private System.Windows.Forms.TextBox _textBox;
        private System.Windows.Forms.ToolTip _toolTip;
        private FontMercury.Sharp.IconCheckBox _shownChb;
        private System.Windows.Forms.TextBox _editBox;
        private FontMercury.Sharp.IconButton _settingsBtn;
        private FontMercury.Sharp.IconButton _editBtn;
        private string _originalName;
    }
}
