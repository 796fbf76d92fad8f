namespace EvraRen.UI.Panels
{
    public partial class ProjectNotesPanel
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
            if (disposing && components != null)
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
            this._notesTxt = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // _notesTxt
            // 
            this._notesTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._notesTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this._notesTxt.ForeColor = System.Drawing.SystemColors.Info;
            this._notesTxt.Location = new System.Drawing.Point(0, 0);
            this._notesTxt.Name = "_notesTxt";
            this._notesTxt.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this._notesTxt.Size = new System.Drawing.Size(150, 138);
            this._notesTxt.TabIndex = 2;
            this._notesTxt.Tag = "ProjectNotes";
            this._notesTxt.Text = "";
            // 
            // ProjectNotesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._notesTxt);
            this.Name = "ProjectNotesPanel";
            this.Size = new System.Drawing.Size(150, 138);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.RichTextBox _notesTxt;
    }
}
