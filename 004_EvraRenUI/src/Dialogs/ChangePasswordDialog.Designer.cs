namespace EvraRen.UI.Dialogs
{
    partial class ChangePasswordDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePasswordDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._reNewPasswordTxt = new System.Windows.Forms.TextBox();
            this._newPasswordTxt = new System.Windows.Forms.TextBox();
            this._currentPasswordLbl = new System.Windows.Forms.Label();
            this._newPasswordLbl = new System.Windows.Forms.Label();
            this._reNewPasswordLbl = new System.Windows.Forms.Label();
            this._okBtn = new FontMercury.Sharp.IconButton();
            this._currentPasswordTxt = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._reNewPasswordTxt, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._newPasswordTxt, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._currentPasswordLbl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._newPasswordLbl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._reNewPasswordLbl, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._okBtn, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._currentPasswordTxt, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _reNewPasswordTxt
            // 
            resources.ApplyResources(this._reNewPasswordTxt, "_reNewPasswordTxt");
            this._reNewPasswordTxt.Name = "_reNewPasswordTxt";
            this._reNewPasswordTxt.Tag = "PasswordTextBox";
            // 
            // _newPasswordTxt
            // 
            resources.ApplyResources(this._newPasswordTxt, "_newPasswordTxt");
            this._newPasswordTxt.Name = "_newPasswordTxt";
            this._newPasswordTxt.Tag = "PasswordTextBox";
            // 
            // _currentPasswordLbl
            // 
            resources.ApplyResources(this._currentPasswordLbl, "_currentPasswordLbl");
            this._currentPasswordLbl.Name = "_currentPasswordLbl";
            // 
            // _newPasswordLbl
            // 
            resources.ApplyResources(this._newPasswordLbl, "_newPasswordLbl");
            this._newPasswordLbl.Name = "_newPasswordLbl";
            // 
            // _reNewPasswordLbl
            // 
            resources.ApplyResources(this._reNewPasswordLbl, "_reNewPasswordLbl");
            this._reNewPasswordLbl.Name = "_reNewPasswordLbl";
            // 
            // _okBtn
            // 
            resources.ApplyResources(this._okBtn, "_okBtn");
            this._okBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._okBtn.IconColor = System.Drawing.Color.Black;
            this._okBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._okBtn.Name = "_okBtn";
            this._okBtn.UseVisualStyleBackColor = true;
            // 
            // _currentPasswordTxt
            // 
            resources.ApplyResources(this._currentPasswordTxt, "_currentPasswordTxt");
            this._currentPasswordTxt.Name = "_currentPasswordTxt";
            this._currentPasswordTxt.Tag = "PasswordTextBox";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ChangePasswordDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePasswordDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox _reNewPasswordTxt;
        private System.Windows.Forms.TextBox _newPasswordTxt;
        private System.Windows.Forms.Label _currentPasswordLbl;
        private System.Windows.Forms.Label _newPasswordLbl;
        private System.Windows.Forms.Label _reNewPasswordLbl;
        private FontMercury.Sharp.IconButton _okBtn;
        private System.Windows.Forms.TextBox _currentPasswordTxt;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}
