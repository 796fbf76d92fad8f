namespace EvraRen.UI.Panels
{
	partial class Graph3DPanel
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
			this._saveGraphAsFile = new System.Windows.Forms.SaveFileDialog();
			this._openGLCanvas3D = new OpenGLCanvas3DLib.OpenGLCanvas3D();
			this.SuspendLayout();
			// 
			// _saveGraphAsFile
			// 
			this._saveGraphAsFile.DefaultExt = "png";
			this._saveGraphAsFile.Filter = "Portable Network Graphics File|*.png|All Files|*.*";
			this._saveGraphAsFile.RestoreDirectory = true;
			// 
			// _openGLCanvas3D
			// 
			this._openGLCanvas3D.AutoRefresh = true;
			this._openGLCanvas3D.BackColor = System.Drawing.Color.DarkGray;
			this._openGLCanvas3D.BackgroundColor = System.Drawing.Color.White;
			this._openGLCanvas3D.Cursor = System.Windows.Forms.Cursors.Hand;
			this._openGLCanvas3D.Dock = System.Windows.Forms.DockStyle.Fill;
			this._openGLCanvas3D.Location = new System.Drawing.Point(0, 0);
			this._openGLCanvas3D.LockRotation = false;
			this._openGLCanvas3D.MultisamplingEnabled = false;
			this._openGLCanvas3D.Name = "_openGLCanvas3D";
			this._openGLCanvas3D.Ortho = false;
			this._openGLCanvas3D.Size = new System.Drawing.Size(640, 480);
			this._openGLCanvas3D.TabIndex = 3;
			this._openGLCanvas3D.Text = "openGLCanvas";
			this._openGLCanvas3D.TwoLevelRotation = false;
			// 
			// Graph3DPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._openGLCanvas3D);
			this.Name = "Graph3DPanel";
			this.Size = new System.Drawing.Size(640, 480);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.SaveFileDialog _saveGraphAsFile;
		private OpenGLCanvas3DLib.OpenGLCanvas3D _openGLCanvas3D;
	}
}
