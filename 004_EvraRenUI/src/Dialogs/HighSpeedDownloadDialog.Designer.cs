namespace EvraRen.UI.Dialogs
{
    partial class HighSpeedDownloadDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HighSpeedDownloadDialog));
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._proceedBtn = new FontMercury.Sharp.IconButton();
            this._cancelBtn = new FontMercury.Sharp.IconButton();
            this.label1 = new System.Windows.Forms.Label();
            this._selectedFramesTxt = new System.Windows.Forms.TextBox();
            this._cameraCount = new System.Windows.Forms.Label();
            this._cameraCountTxt = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._dataAmountTxt = new System.Windows.Forms.TextBox();
            this._estDownloadTimeTxt = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _proceedBtn
            // 
            resources.ApplyResources(this._proceedBtn, "_proceedBtn");
            this._proceedBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._proceedBtn.IconColor = System.Drawing.Color.Black;
            this._proceedBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._proceedBtn.Name = "_proceedBtn";
            this._proceedBtn.UseVisualStyleBackColor = true;
            // 
            // _cancelBtn
            // 
            resources.ApplyResources(this._cancelBtn, "_cancelBtn");
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancelBtn.IconColor = System.Drawing.Color.Black;
            this._cancelBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _selectedFramesTxt
            // 
            resources.ApplyResources(this._selectedFramesTxt, "_selectedFramesTxt");
            this._selectedFramesTxt.Name = "_selectedFramesTxt";
            this._selectedFramesTxt.ReadOnly = true;
            // 
            // _cameraCount
            // 
            resources.ApplyResources(this._cameraCount, "_cameraCount");
            this._cameraCount.Name = "_cameraCount";
            // 
            // _cameraCountTxt
            // 
            resources.ApplyResources(this._cameraCountTxt, "_cameraCountTxt");
            this._cameraCountTxt.Name = "_cameraCountTxt";
            this._cameraCountTxt.ReadOnly = true;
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
            // _dataAmountTxt
            // 
            resources.ApplyResources(this._dataAmountTxt, "_dataAmountTxt");
            this._dataAmountTxt.Name = "_dataAmountTxt";
            this._dataAmountTxt.ReadOnly = true;
            // 
            // _estDownloadTimeTxt
            // 
            resources.ApplyResources(this._estDownloadTimeTxt, "_estDownloadTimeTxt");
            this._estDownloadTimeTxt.Name = "_estDownloadTimeTxt";
            this._estDownloadTimeTxt.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._estDownloadTimeTxt, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this._selectedFramesTxt, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label4, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._dataAmountTxt, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._cameraCountTxt, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._cameraCount, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._progressBar, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._cancelBtn, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this._proceedBtn, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // HighSpeedDownloadDialog
            // 
            this.AcceptButton = this._proceedBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelBtn;
            this.Controls.Add(this.tableLayoutPanel2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HighSpeedDownloadDialog";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ProgressBar _progressBar;
        private FontMercury.Sharp.IconButton _proceedBtn;
        private FontMercury.Sharp.IconButton _cancelBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _selectedFramesTxt;
        private System.Windows.Forms.Label _cameraCount;
        private System.Windows.Forms.TextBox _cameraCountTxt;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _dataAmountTxt;
        private System.Windows.Forms.TextBox _estDownloadTimeTxt;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    }
}
