/*
 * Lets the user choose how image timing is supplied, either a fixed frame rate or a timestamp
 * file, and exposes the chosen provider through TimestampSource. A radio button group enables the
 * input that matches the selected mode. It also shows the camera index and sensor data options
 * only in timestamp-file mode. Browsing loads the file into a TimestampImportSource and compares
 * its timestamp count with ImageCount, asking the user to confirm any mismatch. Set ImageCount and
 * MessageReporter before the user browses. Camera index changes are forwarded to the loaded
 * source.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.Repository.Import;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;
using UiStrings = EvraRen.UI.Properties.UiStrings;

namespace EvraRen.UI.Wizards.Controls
{
    public class TimestampFileSelector : UserControl
    {
        /// <summary>
        /// Created once from the initial spin-box value. Fps_ValueChanged then updates this same
        /// instance, so callers holding TimestampSource see later rate changes.
        /// </summary>
        private readonly ITimestampProvider _fpsTimestampSource;
        /// <summary>
        /// Kept in the same order as the radio buttons: index 0 is the rate input, index 1 the file
        /// panel.
        /// </summary>
        private readonly Control[] _imageTimingPropertyButtons;
        private readonly RadioButtonGroup _imageTimingRadioButtonGroup;
        /// <summary>
        /// Stays null until a file is accepted. A rejected file sets it back to null.
        /// </summary>
        private ILegacyProjectDataProvider _legacyProjectDataSource;

        public TimestampFileSelector()
        {
            InitializeComponent();

            _fpsTimestampSource = new FpsTimestampProvider((double) _fpsNum.Value);

            _imageTimingRadioButtonGroup =
                new RadioButtonGroup(new RadioButton[2] { _fpsRdBtn, _timestampFileRdBtn });

            _imageTimingPropertyButtons = new Control[2] { _fpsNum, _timestampPanel };

            RegisterUiEvents();

        }

        /// <summary>
        /// In file mode this returns the loaded source, which is null when no file has been
        /// accepted.
        /// </summary>
        public ITimestampProvider TimestampSource
        {
            get { return _fpsRdBtn.Checked ? _fpsTimestampSource : _legacyProjectDataSource; 
            }
        }

        public IMessageReporter MessageReporter { get; set; }

        public bool ImportSensorDataIfAvailable => _includeSensorDataChb.Checked;

        /// <summary>
        /// The frame count that timestamp counts are compared against. With the default 0, any
        /// non-empty file counts as having more timestamps than frames.
        /// </summary>
        public int ImageCount { get; set; }

        private void RegisterUiEvents()
        {
            _browseTimestampFile.Click += BrowseTimestampFile_Click;

            _imageTimingRadioButtonGroup.SelectedItemChanged += ImageTimingRadioButtonGroup_CheckedChanged;
            _fpsNum.ValueChanged += Fps_ValueChanged;
            _cameraIndexNum.ValueChanged += CameraIndexNum_ValueChanged;
        }

        /// <summary>
        /// The label shows the path only when the file was accepted. Cancelling clears the label
        /// but leaves the previously loaded source in place.
        /// </summary>
        private void BrowseTimestampFile_Click(object sender, EventArgs e)
        {
            var result = string.Empty;
            if (_inputTimestampFile.ShowDialog() == DialogResult.OK)
            {
                _legacyProjectDataSource = CreateTimestampImportSource(_inputTimestampFile.FileName);
                if (_legacyProjectDataSource != null)
                    result = _inputTimestampFile.FileName;
            }

            _timestampFilePath.Text = result;
        }

        /// <summary>
        /// The loaded source is returned only if the user keeps it. For ImageCount 100: 0
        /// timestamps gives a warning and an error mark and returns null. 80 or 120 asks the user,
        /// and No returns null. 100 only reports an info message.
        /// </summary>
        private TimestampImportSource CreateTimestampImportSource(string timestampFilePath)
        {
            // Clears any error mark left by an earlier file before the new one is checked.
            _errorProvider.SetError(_timestampFilePath, string.Empty);

            var tss = new TimestampImportSource(timestampFilePath, (int) _cameraIndexNum.Value);
            var tsCount = tss.TimestampCount;
            if (tsCount == 0)
            {
                MessageReporter.ReportWarning(UiStrings.timestampsNotFound, null);
                _errorProvider.SetError(_timestampFilePath, UiStrings.timestampsNotFound);
                tss = null;
            }
            else if (tsCount < ImageCount)
            {
                if (MessageReporter.AskYesNoQuestion(
                        string.Format(UiStrings.timestampsFound, tsCount) + " " + UiStrings.frameCountExceedsTimestamps,
                        false).Result == EnhancedDialogResult.No)
                    tss = null;
            }
            else if (tsCount > ImageCount)
            {
                if (MessageReporter.AskYesNoQuestion(
                        string.Format(UiStrings.timestampsFound, tsCount) + " " + UiStrings.timestampsExceedFrameCount, false).Result ==
                    EnhancedDialogResult.No)
                    tss = null;
            }
            else
            {
                MessageReporter.ReportInfo(string.Format(string.Format(UiStrings.timestampsFound, tsCount) + " " + UiStrings.timestampsMatchFrameCount, tsCount), null);
            }

            // The sensor checkbox is enabled and checked together only when a source was kept and
            // has sensor data. Otherwise it is unchecked and disabled.
            _includeSensorDataChb.Enabled = _includeSensorDataChb.Checked= tss != null && tss.SensorDataCount > 0;

            return tss;
        }

        private void ImageTimingRadioButtonGroup_CheckedChanged(object sender, EventArgs e)
        {
            // Enables only the input whose index matches the selected radio button and disables
            // the other.
            for (var i = 0; i < _imageTimingPropertyButtons.Length; i++)
                _imageTimingPropertyButtons[i].Enabled = _imageTimingRadioButtonGroup.SelectedIndex == i;

            var isTimestampBtn = _imageTimingRadioButtonGroup.SelectedItem == _timestampFileRdBtn;
            _includeSensorDataLbl.Visible = _includeSensorDataChb.Visible = isTimestampBtn;
            _cameraIndexLongLbl.Visible = _cameraIndexLbl.Visible = _cameraIndexNum.Visible = isTimestampBtn;
        }

        /// <summary>
        /// Updates the shared rate provider in place rather than replacing it.
        /// </summary>
        private void Fps_ValueChanged(object sender, EventArgs e)
        {
            ((FpsTimestampProvider)_fpsTimestampSource).ChangeFps((double)_fpsNum.Value);
        }

        private void CameraIndexNum_ValueChanged(object sender, EventArgs e)
        {
            // Does nothing until a timestamp file has been loaded.
            _legacyProjectDataSource?.SetPreferredSourceCameraIndex((int)_cameraIndexNum.Value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(TimestampFileSelector));
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.label5 = new Label();
            this._fpsRdBtn = new RadioButton();
            this._timestampFileRdBtn = new RadioButton();
            this._fpsNum = new NumericUpDown();
            this._timestampPanel = new FlowLayoutPanel();
            this._browseTimestampFile = new IconButton();
            this._timestampFilePath = new Label();
            this._cameraIndexLbl = new Label();
            this._cameraIndexNum = new NumericUpDown();
            this._cameraIndexLongLbl = new Label();
            this._includeSensorDataLbl = new Label();
            this._includeSensorDataChb = new CheckBox();
            this._inputTimestampFile = new OpenFileDialog();
            this._errorProvider = new ErrorProvider(this.components);
            this.tableLayoutPanel4.SuspendLayout();
            ((ISupportInitialize)(this._fpsNum)).BeginInit();
            this._timestampPanel.SuspendLayout();
            ((ISupportInitialize)(this._cameraIndexNum)).BeginInit();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.label5, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this._fpsRdBtn, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this._timestampFileRdBtn, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this._fpsNum, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this._timestampPanel, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this._cameraIndexLbl, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this._cameraIndexNum, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this._cameraIndexLongLbl, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this._includeSensorDataLbl, 0, 5);
            this.tableLayoutPanel4.Controls.Add(this._includeSensorDataChb, 1, 5);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.tableLayoutPanel4.SetColumnSpan(this.label5, 2);
            this.label5.Name = "label5";
            // 
            // _fpsRdBtn
            // 
            resources.ApplyResources(this._fpsRdBtn, "_fpsRdBtn");
            this._fpsRdBtn.Checked = true;
            this._fpsRdBtn.Name = "_fpsRdBtn";
            this._fpsRdBtn.TabStop = true;
            this._fpsRdBtn.UseVisualStyleBackColor = true;
            // 
            // _timestampFileRdBtn
            // 
            resources.ApplyResources(this._timestampFileRdBtn, "_timestampFileRdBtn");
            this._timestampFileRdBtn.Name = "_timestampFileRdBtn";
            this._timestampFileRdBtn.UseVisualStyleBackColor = true;
            // 
            // _fpsNum
            // 
            this._fpsNum.DecimalPlaces = 6;
            resources.ApplyResources(this._fpsNum, "_fpsNum");
            this._fpsNum.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            this._fpsNum.Minimum = new decimal(new int[] { 1, 0, 0, 393216 });
            this._fpsNum.Name = "_fpsNum";
            this._fpsNum.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // _timestampPanel
            // 
            resources.ApplyResources(this._timestampPanel, "_timestampPanel");
            this._timestampPanel.Controls.Add(this._browseTimestampFile);
            this._timestampPanel.Controls.Add(this._timestampFilePath);
            this._timestampPanel.Name = "_timestampPanel";
            // 
            // _browseTimestampFile
            // 
            resources.ApplyResources(this._browseTimestampFile, "_browseTimestampFile");
            this._browseTimestampFile.IconChar = IconChar.None;
            this._browseTimestampFile.IconColor = Color.Black;
            this._browseTimestampFile.IconFont = IconFont.Auto;
            this._browseTimestampFile.Name = "_browseTimestampFile";
            this._browseTimestampFile.UseVisualStyleBackColor = true;
            // 
            // _timestampFilePath
            // 
            resources.ApplyResources(this._timestampFilePath, "_timestampFilePath");
            this._timestampFilePath.Name = "_timestampFilePath";
            // 
            // _cameraIndexLbl
            // 
            resources.ApplyResources(this._cameraIndexLbl, "_cameraIndexLbl");
            this._cameraIndexLbl.Name = "_cameraIndexLbl";
            // 
            // _cameraIndexNum
            // 
            resources.ApplyResources(this._cameraIndexNum, "_cameraIndexNum");
            this._cameraIndexNum.Name = "_cameraIndexNum";
            // 
            // _cameraIndexLongLbl
            // 
            resources.ApplyResources(this._cameraIndexLongLbl, "_cameraIndexLongLbl");
            this.tableLayoutPanel4.SetColumnSpan(this._cameraIndexLongLbl, 2);
            this._cameraIndexLongLbl.Name = "_cameraIndexLongLbl";
            // 
            // _includeSensorDataLbl
            // 
            resources.ApplyResources(this._includeSensorDataLbl, "_includeSensorDataLbl");
            this._includeSensorDataLbl.Name = "_includeSensorDataLbl";
            // 
            // _includeSensorDataChb
            // 
            resources.ApplyResources(this._includeSensorDataChb, "_includeSensorDataChb");
            this._includeSensorDataChb.Name = "_includeSensorDataChb";
            this._includeSensorDataChb.UseVisualStyleBackColor = true;
            // 
            // _inputTimestampFile
            // 
            resources.ApplyResources(this._inputTimestampFile, "_inputTimestampFile");
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // TimestampFileSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel4);
            this.Name = "TimestampFileSelector";
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((ISupportInitialize)(this._fpsNum)).EndInit();
            this._timestampPanel.ResumeLayout(false);
            this._timestampPanel.PerformLayout();
            ((ISupportInitialize)(this._cameraIndexNum)).EndInit();
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel4;
        private Label label5;
        private RadioButton _fpsRdBtn;
        private RadioButton _timestampFileRdBtn;
        private NumericUpDown _fpsNum;
        private FlowLayoutPanel _timestampPanel;
        private IconButton _browseTimestampFile;
        private Label _timestampFilePath;
        private OpenFileDialog _inputTimestampFile;
        private ErrorProvider _errorProvider;
        private Label _cameraIndexLbl;
        private NumericUpDown _cameraIndexNum;
        private Label _cameraIndexLongLbl;
        private Label _includeSensorDataLbl;
        private CheckBox _includeSensorDataChb;
    }
}
