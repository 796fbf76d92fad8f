namespace EvraRen.UI.Dialogs
{
    partial class VibrographyOdsDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VibrographyOdsDialog));
            _openGLCanvas3D = new OpenGLCanvas3DLib.OpenGLCanvas3D();
            _closeBtn = new FontMercury.Sharp.IconButton();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            label1 = new System.Windows.Forms.Label();
            _multiplierNum = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            _loopSecondsNum = new System.Windows.Forms.NumericUpDown();
            _saveToVideo = new Controls.StateSplitCustomCheckBox(components);
            _saveVideoDialog = new System.Windows.Forms.SaveFileDialog();
            _saveToVideoMenu = new System.Windows.Forms.ContextMenuStrip(components);
            _saveAsMjpeg = new System.Windows.Forms.ToolStripMenuItem();
            _saveAsYuv420 = new System.Windows.Forms.ToolStripMenuItem();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_multiplierNum).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_loopSecondsNum).BeginInit();
            _saveToVideoMenu.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // _openGLCanvas3D
            // 
            _openGLCanvas3D.AutoRefresh = true;
            _openGLCanvas3D.BackgroundColor = System.Drawing.Color.White;
            _openGLCanvas3D.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(_openGLCanvas3D, "_openGLCanvas3D");
            _openGLCanvas3D.LockRotation = false;
            _openGLCanvas3D.MultisamplingEnabled = false;
            _openGLCanvas3D.Name = "_openGLCanvas3D";
            _openGLCanvas3D.Ortho = false;
            _openGLCanvas3D.TwoLevelRotation = false;
            // 
            // _closeBtn
            // 
            resources.ApplyResources(_closeBtn, "_closeBtn");
            _closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            _closeBtn.IconChar = FontMercury.Sharp.IconChar.None;
            _closeBtn.IconColor = System.Drawing.Color.Black;
            _closeBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            _closeBtn.Name = "_closeBtn";
            _closeBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(_closeBtn, 6, 0);
            tableLayoutPanel1.Controls.Add(_multiplierNum, 1, 0);
            tableLayoutPanel1.Controls.Add(label2, 2, 0);
            tableLayoutPanel1.Controls.Add(_loopSecondsNum, 3, 0);
            tableLayoutPanel1.Controls.Add(_saveToVideo, 4, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _multiplierNum
            // 
            resources.ApplyResources(_multiplierNum, "_multiplierNum");
            _multiplierNum.DecimalPlaces = 2;
            _multiplierNum.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _multiplierNum.Name = "_multiplierNum";
            _multiplierNum.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _loopSecondsNum
            // 
            resources.ApplyResources(_loopSecondsNum, "_loopSecondsNum");
            _loopSecondsNum.DecimalPlaces = 2;
            _loopSecondsNum.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _loopSecondsNum.Name = "_loopSecondsNum";
            _loopSecondsNum.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // _saveToVideo
            // 
            resources.ApplyResources(_saveToVideo, "_saveToVideo");
            _saveToVideo.DisabledTextColor = System.Drawing.Color.YellowGreen;
            _saveToVideo.IconChar = FontMercury.Sharp.IconChar.None;
            _saveToVideo.IconColor = System.Drawing.Color.Black;
            _saveToVideo.IconFont = FontMercury.Sharp.IconFont.Auto;
            _saveToVideo.Name = "_saveToVideo";
            _saveToVideo.UseVisualStyleBackColor = true;
            // 
            // _saveVideoDialog
            // 
            _saveVideoDialog.DefaultExt = "avi";
            resources.ApplyResources(_saveVideoDialog, "_saveVideoDialog");
            // 
            // _saveToVideoMenu
            // 
            _saveToVideoMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { _saveAsMjpeg, _saveAsYuv420 });
            _saveToVideoMenu.Name = "_saveToVideoMenu";
            resources.ApplyResources(_saveToVideoMenu, "_saveToVideoMenu");
            // 
            // _saveAsMjpeg
            // 
            _saveAsMjpeg.Name = "_saveAsMjpeg";
            resources.ApplyResources(_saveAsMjpeg, "_saveAsMjpeg");
            // 
            // _saveAsYuv420
            // 
            _saveAsYuv420.Name = "_saveAsYuv420";
            resources.ApplyResources(_saveAsYuv420, "_saveAsYuv420");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(_openGLCanvas3D, 0, 1);
            tableLayoutPanel2.Controls.Add(tableLayoutPanel1, 0, 2);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // VibrographyOdsDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel2);
            Name = "VibrographyOdsDialog";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)_multiplierNum).EndInit();
            ((System.ComponentModel.ISupportInitialize)_loopSecondsNum).EndInit();
            _saveToVideoMenu.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private OpenGLCanvas3DLib.OpenGLCanvas3D _openGLCanvas3D;
        private FontMercury.Sharp.IconButton _closeBtn;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown _multiplierNum;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown _loopSecondsNum;
        private System.Windows.Forms.SaveFileDialog _saveVideoDialog;
        private Controls.StateSplitCustomCheckBox _saveToVideo;
        private System.Windows.Forms.ContextMenuStrip _saveToVideoMenu;
        private System.Windows.Forms.ToolStripMenuItem _saveAsMjpeg;
        private System.Windows.Forms.ToolStripMenuItem _saveAsYuv420;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
