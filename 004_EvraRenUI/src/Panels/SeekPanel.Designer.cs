namespace EvraRen.UI.Panels
{
    partial class SeekPanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeekPanel));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._playerBackplay = new FontMercury.Sharp.IconCheckBox();
            this._playerPlay = new FontMercury.Sharp.IconCheckBox();
            this._playerStop = new FontMercury.Sharp.IconButton();
            this._playerPrevFrame = new FontMercury.Sharp.IconCheckBox();
            this._playerNextFrame = new FontMercury.Sharp.IconCheckBox();
            this._setAsReference = new FontMercury.Sharp.IconButton();
            this._seekToReference = new FontMercury.Sharp.IconCheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this._playerLoop = new FontMercury.Sharp.IconToolStripButton();
            this._circleLoop = new FontMercury.Sharp.IconToolStripButton();
            this._bidirectionalLoop = new FontMercury.Sharp.IconToolStripButton();
            this._clipRange = new FontMercury.Sharp.IconButton();
            this._setAsEnd = new FontMercury.Sharp.IconButton();
            this._setTimeSliceMark = new FontMercury.Sharp.IconButton();
            this.iconToolStripButton1 = new FontMercury.Sharp.IconToolStripButton();
            this.iconMenuItem1 = new FontMercury.Sharp.IconMenuItem();
            this.iconToolStripButton2 = new FontMercury.Sharp.IconToolStripButton();
            this._frameSeeker = new EvraRen.UI.Controls.RangeSlider();
            this.tableLayoutPanel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _playerBackplay
            // 
            resources.ApplyResources(this._playerBackplay, "_playerBackplay");
            this._playerBackplay.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._playerBackplay.FlatAppearance.BorderSize = 0;
            this._playerBackplay.IconChar = FontMercury.Sharp.IconChar.Backward;
            this._playerBackplay.IconColor = System.Drawing.Color.Black;
            this._playerBackplay.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._playerBackplay.IconSize = 18;
            this._playerBackplay.Name = "_playerBackplay";
            this._playerBackplay.RealText = "";
            this._playerBackplay.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._playerBackplay, resources.GetString("_playerBackplay.ToolTip"));
            // 
            // _playerPlay
            // 
            resources.ApplyResources(this._playerPlay, "_playerPlay");
            this._playerPlay.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._playerPlay.FlatAppearance.BorderSize = 0;
            this._playerPlay.IconChar = FontMercury.Sharp.IconChar.Forward;
            this._playerPlay.IconColor = System.Drawing.Color.Black;
            this._playerPlay.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._playerPlay.IconSize = 18;
            this._playerPlay.Name = "_playerPlay";
            this._playerPlay.RealText = "";
            this._playerPlay.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._playerPlay, resources.GetString("_playerPlay.ToolTip"));
            // 
            // _playerStop
            // 
            resources.ApplyResources(this._playerStop, "_playerStop");
            this._playerStop.FlatAppearance.BorderSize = 0;
            this._playerStop.IconChar = FontMercury.Sharp.IconChar.Stop;
            this._playerStop.IconColor = System.Drawing.Color.Black;
            this._playerStop.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._playerStop.IconSize = 18;
            this._playerStop.Name = "_playerStop";
            this._playerStop.RealText = "";
            this._playerStop.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._playerStop, resources.GetString("_playerStop.ToolTip"));
            // 
            // _playerPrevFrame
            // 
            resources.ApplyResources(this._playerPrevFrame, "_playerPrevFrame");
            this._playerPrevFrame.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._playerPrevFrame.FlatAppearance.BorderSize = 0;
            this._playerPrevFrame.IconChar = FontMercury.Sharp.IconChar.StepBackward;
            this._playerPrevFrame.IconColor = System.Drawing.Color.Black;
            this._playerPrevFrame.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._playerPrevFrame.IconSize = 18;
            this._playerPrevFrame.Name = "_playerPrevFrame";
            this._playerPrevFrame.RealText = "";
            this._playerPrevFrame.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._playerPrevFrame, resources.GetString("_playerPrevFrame.ToolTip"));
            // 
            // _playerNextFrame
            // 
            resources.ApplyResources(this._playerNextFrame, "_playerNextFrame");
            this._playerNextFrame.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._playerNextFrame.FlatAppearance.BorderSize = 0;
            this._playerNextFrame.IconChar = FontMercury.Sharp.IconChar.StepForward;
            this._playerNextFrame.IconColor = System.Drawing.Color.Black;
            this._playerNextFrame.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._playerNextFrame.IconSize = 18;
            this._playerNextFrame.Name = "_playerNextFrame";
            this._playerNextFrame.RealText = "";
            this._playerNextFrame.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._playerNextFrame, resources.GetString("_playerNextFrame.ToolTip"));
            // 
            // _setAsReference
            // 
            resources.ApplyResources(this._setAsReference, "_setAsReference");
            this._setAsReference.IconChar = FontMercury.Sharp.IconChar.FlagCheckered;
            this._setAsReference.IconColor = System.Drawing.Color.Black;
            this._setAsReference.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setAsReference.IconSize = 24;
            this._setAsReference.Name = "_setAsReference";
            this._setAsReference.RealText = "";
            this._setAsReference.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._setAsReference, resources.GetString("_setAsReference.ToolTip"));
            this._setAsReference.UseVisualStyleBackColor = true;
            // 
            // _seekToReference
            // 
            resources.ApplyResources(this._seekToReference, "_seekToReference");
            this._seekToReference.DisabledTextColor = System.Drawing.Color.DarkGray;
            this._seekToReference.IconChar = FontMercury.Sharp.IconChar.Flag;
            this._seekToReference.IconColor = System.Drawing.Color.Black;
            this._seekToReference.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._seekToReference.IconSize = 24;
            this._seekToReference.Name = "_seekToReference";
            this._seekToReference.RealText = "Seek to Reference";
            this._seekToReference.Tag = "SeekPanelButton";
            this._toolTip.SetToolTip(this._seekToReference, resources.GetString("_seekToReference.ToolTip"));
            this._seekToReference.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.menuStrip1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._playerBackplay, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._playerPlay, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._playerStop, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this._clipRange, 11, 0);
            this.tableLayoutPanel1.Controls.Add(this._playerPrevFrame, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this._setAsEnd, 9, 0);
            this.tableLayoutPanel1.Controls.Add(this._playerNextFrame, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this._setAsReference, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this._frameSeeker, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this._setTimeSliceMark, 10, 0);
            this.tableLayoutPanel1.Controls.Add(this._seekToReference, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._playerLoop});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // _playerLoop
            // 
            resources.ApplyResources(this._playerLoop, "_playerLoop");
            this._playerLoop.CheckOnClick = true;
            this._playerLoop.Dock = System.Windows.Forms.DockStyle.Fill;
            this._playerLoop.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._circleLoop,
            this._bidirectionalLoop});
            this._playerLoop.IconChar = FontMercury.Sharp.IconChar.Retweet;
            this._playerLoop.IconColor = System.Drawing.Color.Black;
            this._playerLoop.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._playerLoop.IconSize = 20;
            this._playerLoop.Name = "_playerLoop";
            this._playerLoop.Padding = new System.Windows.Forms.Padding(0);
            this._playerLoop.Tag = "SeekPanelButton";
            // 
            // _circleLoop
            // 
            this._circleLoop.IconChar = FontMercury.Sharp.IconChar.Sync;
            this._circleLoop.IconColor = System.Drawing.Color.Black;
            this._circleLoop.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._circleLoop.IconSize = 18;
            this._circleLoop.Name = "_circleLoop";
            resources.ApplyResources(this._circleLoop, "_circleLoop");
            // 
            // _bidirectionalLoop
            // 
            this._bidirectionalLoop.IconChar = FontMercury.Sharp.IconChar.Exchange;
            this._bidirectionalLoop.IconColor = System.Drawing.Color.Black;
            this._bidirectionalLoop.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._bidirectionalLoop.IconSize = 18;
            this._bidirectionalLoop.Name = "_bidirectionalLoop";
            resources.ApplyResources(this._bidirectionalLoop, "_bidirectionalLoop");
            // 
            // _clipRange
            // 
            resources.ApplyResources(this._clipRange, "_clipRange");
            this._clipRange.IconChar = FontMercury.Sharp.IconChar.Cut;
            this._clipRange.IconColor = System.Drawing.Color.Black;
            this._clipRange.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._clipRange.IconSize = 24;
            this._clipRange.Name = "_clipRange";
            this._clipRange.RealText = "";
            this._clipRange.Tag = "SeekPanelButton";
            this._clipRange.UseVisualStyleBackColor = true;
            // 
            // _setAsEnd
            // 
            resources.ApplyResources(this._setAsEnd, "_setAsEnd");
            this._setAsEnd.IconChar = FontMercury.Sharp.IconChar.FastForward;
            this._setAsEnd.IconColor = System.Drawing.Color.Black;
            this._setAsEnd.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setAsEnd.IconSize = 24;
            this._setAsEnd.Name = "_setAsEnd";
            this._setAsEnd.RealText = "";
            this._setAsEnd.Tag = "SeekPanelButton";
            this._setAsEnd.UseVisualStyleBackColor = true;
            // 
            // _setTimeSliceMark
            // 
            resources.ApplyResources(this._setTimeSliceMark, "_setTimeSliceMark");
            this._setTimeSliceMark.IconChar = FontMercury.Sharp.IconChar.Cut;
            this._setTimeSliceMark.IconColor = System.Drawing.Color.Black;
            this._setTimeSliceMark.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setTimeSliceMark.IconSize = 24;
            this._setTimeSliceMark.Name = "_setTimeSliceMark";
            this._setTimeSliceMark.RealText = "";
            this._setTimeSliceMark.Tag = "SeekPanelButton";
            this._setTimeSliceMark.UseVisualStyleBackColor = true;
            // 
            // iconToolStripButton1
            // 
            this.iconToolStripButton1.IconChar = FontMercury.Sharp.IconChar.Bars;
            this.iconToolStripButton1.IconColor = System.Drawing.Color.Black;
            this.iconToolStripButton1.IconFont = FontMercury.Sharp.IconFont.Auto;
            this.iconToolStripButton1.Name = "iconToolStripButton1";
            resources.ApplyResources(this.iconToolStripButton1, "iconToolStripButton1");
            // 
            // iconMenuItem1
            // 
            this.iconMenuItem1.IconChar = FontMercury.Sharp.IconChar.None;
            this.iconMenuItem1.IconColor = System.Drawing.Color.Black;
            this.iconMenuItem1.IconFont = FontMercury.Sharp.IconFont.Auto;
            this.iconMenuItem1.Name = "iconMenuItem1";
            resources.ApplyResources(this.iconMenuItem1, "iconMenuItem1");
            // 
            // iconToolStripButton2
            // 
            this.iconToolStripButton2.IconChar = FontMercury.Sharp.IconChar.None;
            this.iconToolStripButton2.IconColor = System.Drawing.Color.Black;
            this.iconToolStripButton2.IconFont = FontMercury.Sharp.IconFont.Auto;
            this.iconToolStripButton2.Name = "iconToolStripButton2";
            resources.ApplyResources(this.iconToolStripButton2, "iconToolStripButton2");
            // 
            // _frameSeeker
            // 
            resources.ApplyResources(this._frameSeeker, "_frameSeeker");
            this._frameSeeker.Name = "_frameSeeker";
            this._frameSeeker.RangeCrossingEnabled = true;
            this._frameSeeker.RangeStartFixed = true;
            this._frameSeeker.ShowSubrange = true;
            this._frameSeeker.SliderMark = null;
            this._frameSeeker.Value = 0;
            // 
            // SeekPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SeekPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private FontMercury.Sharp.IconCheckBox _seekToReference;
        private FontMercury.Sharp.IconCheckBox _playerBackplay;
        private FontMercury.Sharp.IconCheckBox _playerPlay;
        private FontMercury.Sharp.IconButton _playerStop;
        private FontMercury.Sharp.IconButton _setAsReference;
        private FontMercury.Sharp.IconCheckBox _playerPrevFrame;
        private FontMercury.Sharp.IconCheckBox _playerNextFrame;
        private System.Windows.Forms.ToolTip _toolTip;
        private EvraRen.UI.Controls.RangeSlider _frameSeeker;
        private FontMercury.Sharp.IconButton _setAsEnd;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private FontMercury.Sharp.IconButton _setTimeSliceMark;
        private FontMercury.Sharp.IconButton _clipRange;
        private FontMercury.Sharp.IconToolStripButton iconToolStripButton1;
        private FontMercury.Sharp.IconMenuItem iconMenuItem1;
        private FontMercury.Sharp.IconToolStripButton iconToolStripButton2;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private FontMercury.Sharp.IconToolStripButton _playerLoop;
        private FontMercury.Sharp.IconToolStripButton _circleLoop;
        private FontMercury.Sharp.IconToolStripButton _bidirectionalLoop;
    }
}
