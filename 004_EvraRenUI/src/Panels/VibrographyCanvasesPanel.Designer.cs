namespace EvraRen.UI.Panels
{
	partial class VibrographyCanvasesPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private global::OpenGLCanvas2DLib.OpenGLCanvas2D _amplitudeCanvas;
		private global::OpenGLCanvas2DLib.OpenGLCanvas2D _phaseCanvas;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCode("WinFormsDesigner", "1.0.0.0")]
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._amplitudeCanvas = new global::OpenGLCanvas2DLib.OpenGLCanvas2D();
			this._phaseCanvas = new global::OpenGLCanvas2DLib.OpenGLCanvas2D();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control)this._amplitudeCanvas, 0, 0);
			this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control)this._phaseCanvas, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(640, 640);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// _amplitudeCanvas
			// 
			this._amplitudeCanvas.AutoRefresh = false;
			this._amplitudeCanvas.BackgroundColor = System.Drawing.Color.Empty;
			this._amplitudeCanvas.BorderRelativeSize = 0F;
			this._amplitudeCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this._amplitudeCanvas.FlipHorizontally = false;
			this._amplitudeCanvas.FlipVertically = false;
			this._amplitudeCanvas.Location = new System.Drawing.Point(3, 3);
			this._amplitudeCanvas.Name = "_amplitudeCanvas";
			this._amplitudeCanvas.RotateLeft = false;
			this._amplitudeCanvas.RotateRight = false;
			this._amplitudeCanvas.Size = new System.Drawing.Size(634, 314);
			this._amplitudeCanvas.TabIndex = 0;
			this._amplitudeCanvas.Text = "openGLCanvas1";
			// 
			// _phaseCanvas
			// 
			this._phaseCanvas.AutoRefresh = false;
			this._phaseCanvas.BackgroundColor = System.Drawing.Color.Empty;
			this._phaseCanvas.BorderRelativeSize = 0F;
			this._phaseCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this._phaseCanvas.FlipHorizontally = false;
			this._phaseCanvas.FlipVertically = false;
			this._phaseCanvas.Location = new System.Drawing.Point(3, 323);
			this._phaseCanvas.Name = "_phaseCanvas";
			this._phaseCanvas.RotateLeft = false;
			this._phaseCanvas.RotateRight = false;
			this._phaseCanvas.Size = new System.Drawing.Size(634, 314);
			this._phaseCanvas.TabIndex = 1;
			this._phaseCanvas.Text = "openGLCanvas1";
			// 
			// VibrographyCanvasesPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add((System.Windows.Forms.Control)this.tableLayoutPanel1);
			this.Name = "VibrographyCanvases";
			this.Size = new System.Drawing.Size(640, 640);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
