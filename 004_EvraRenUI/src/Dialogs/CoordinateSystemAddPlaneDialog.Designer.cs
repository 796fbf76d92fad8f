namespace EvraRen.UI.Dialogs
{
   partial class CoordinateSystemAddPlaneDialog
   {
      /// <summary>
      ///  Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      #region Windows Form Designer generated code

      /// <summary>
      ///  Required method for Designer support - do not modify
      ///  the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinateSystemAddPlaneDialog));
         this._planeOffsetLbl = new System.Windows.Forms.Label();
         this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
         this._planeOffsetDistance = new System.Windows.Forms.NumericUpDown();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
         this._okButton = new FontMercury.Sharp.IconButton();
         this._cancelButton = new FontMercury.Sharp.IconButton();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._planeOffsetDistance)).BeginInit();
         this.tableLayoutPanel1.SuspendLayout();
         this.flowLayoutPanel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // _planeOffsetLbl
         // 
         resources.ApplyResources(this._planeOffsetLbl, "_planeOffsetLbl");
         this._planeOffsetLbl.Name = "_planeOffsetLbl";
         // 
         // _errorProvider
         // 
         this._errorProvider.ContainerControl = this;
         // 
         // _planeOffsetDistance
         // 
         resources.ApplyResources(this._planeOffsetDistance, "_planeOffsetDistance");
         this._planeOffsetDistance.BackColor = System.Drawing.Color.LightSkyBlue;
         this._planeOffsetDistance.DecimalPlaces = 3;
         this._planeOffsetDistance.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
         this._planeOffsetDistance.Minimum = new decimal(new int[] {
            999999,
            0,
            0,
            -2147483648});
         this._planeOffsetDistance.Name = "_planeOffsetDistance";
         this._planeOffsetDistance.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
         // 
         // tableLayoutPanel1
         // 
         resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
         this.tableLayoutPanel1.Controls.Add(this._planeOffsetDistance, 1, 1);
         this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 2);
         this.tableLayoutPanel1.Controls.Add(this._planeOffsetLbl, 0, 1);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         // 
         // flowLayoutPanel1
         // 
         resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
         this.flowLayoutPanel1.Controls.Add(this._okButton);
         this.flowLayoutPanel1.Controls.Add(this._cancelButton);
         this.flowLayoutPanel1.Name = "flowLayoutPanel1";
         // 
         // _okButton
         // 
         resources.ApplyResources(this._okButton, "_okButton");
         this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this._okButton.IconChar = ((FontMercury.Sharp.IconChar)(0));
         this._okButton.IconColor = System.Drawing.Color.Black;
         this._okButton.IconFont = ((FontMercury.Sharp.IconFont)(0));
         this._okButton.Name = "_okButton";
         this._okButton.RealText = "";
         this._okButton.UseVisualStyleBackColor = true;
         // 
         // _cancelButton
         // 
         resources.ApplyResources(this._cancelButton, "_cancelButton");
         this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this._cancelButton.IconChar = ((FontMercury.Sharp.IconChar)(0));
         this._cancelButton.IconColor = System.Drawing.Color.Black;
         this._cancelButton.IconFont = ((FontMercury.Sharp.IconFont)(0));
         this._cancelButton.Name = "_cancelButton";
         this._cancelButton.RealText = "";
         this._cancelButton.UseVisualStyleBackColor = true;
         // 
         // CoordinateSystemAddPlaneDialog
         // 
         this.AcceptButton = this._okButton;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.SystemColors.Window;
         this.Controls.Add(this.tableLayoutPanel1);
         this.Name = "CoordinateSystemAddPlaneDialog";
         this.ShowInTaskbar = false;
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._planeOffsetDistance)).EndInit();
         this.tableLayoutPanel1.ResumeLayout(false);
         this.tableLayoutPanel1.PerformLayout();
         this.flowLayoutPanel1.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.NumericUpDown _planeOffsetDistance;
      private System.Windows.Forms.ErrorProvider _errorProvider;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      private System.Windows.Forms.Label _planeOffsetLbl;
      private FontMercury.Sharp.IconButton _okButton;
      private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
      private FontMercury.Sharp.IconButton _cancelButton;
   }
}
