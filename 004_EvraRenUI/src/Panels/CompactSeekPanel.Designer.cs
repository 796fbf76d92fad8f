using EvraRen.UI.Controls;

namespace EvraRen.UI.Panels
{
    partial class CompactSeekPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RangeSlider _seekSlider;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._seekSlider = new RangeSlider();
            this.SuspendLayout();
            // 
            // _seekSlider
            // 
            this._seekSlider.AutoSize = true;
            this._seekSlider.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._seekSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this._seekSlider.Location = new System.Drawing.Point(0, 0);
            this._seekSlider.MinimumSize = new System.Drawing.Size(160, 32);
            this._seekSlider.Name = "_seekSlider";
            this._seekSlider.RangeEnd = 0;
            this._seekSlider.RangeEndFixed = true;
            this._seekSlider.RangeStartFixed = true;
            this._seekSlider.ShowRangeEnd = false;
            this._seekSlider.ShowRangeStart = false;
            this._seekSlider.Size = new System.Drawing.Size(303, 32);
            this._seekSlider.SliderMark = null;
            this._seekSlider.SubrangeEnd = 0;
            this._seekSlider.TabIndex = 0;
            // 
            // CompactSeekPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._seekSlider);
            this.Name = "CompactSeekPanel";
            this.Size = new System.Drawing.Size(303, 32);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
