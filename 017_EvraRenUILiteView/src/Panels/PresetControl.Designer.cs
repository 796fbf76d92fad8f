using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.LiteView.Panels;
using EvraRen.Presenter.LiteView.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.Utilities;

namespace EvraRen.UI.LiteView.Panels
{
    public partial class PresetControl : UserControl, IPresetControlView
    {
        #region Members

        private Lazy<PresetControlPresenter> _presenter;
        private ICursorManager _cursorManager;

        #endregion

        #region Initialization

        public PresetControl()
        {
            InitializeComponent();
            RegisterUiEvents();
        }

        #endregion

        #region IPanelView members

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        #endregion

        #region IStateWindow members

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<PresetControlPresenter>();
        }

        public void ReleaseResources()
        {
        }

        #endregion

        #region IPresetControlView members

        public void ShowPresetsInFolder(string folderPath, string selectedPresetFilePath = null)
        {
            // Get the preset info and update the Presets combo-box.
            var presetPaths = FileManager.GetFilesInDirectoryByExtension(folderPath, "mpr");

            if (presetPaths.Length == 0)
            {
                _presenter.Value.MessageReporter.ReportInfo(UI.LiteView.Properties.Resources.NoPresetsFound, null);
                return;
            }

            var presetNames = presetPaths.Select(System.IO.Path.GetFileNameWithoutExtension).ToArray();

            var selectedPresetIndex = string.IsNullOrEmpty(selectedPresetFilePath) ? 0 : presetPaths.ToList().IndexOf(selectedPresetFilePath);
            if (selectedPresetIndex == -1)
            {
                throw new ArgumentException("Folder does not contain selected preset file.");
            }

            Link?.RunBlocking(() =>
            {
                _presets.Items.Clear();
                for (var i = 0; i < presetPaths.Length; i++)
                {
                    _presets.Items.Add(new ComboBoxItemWithTag(presetNames[i], presetPaths[i]));
                }
                _presets.UpdateDropDownWidth();
                _presets.SelectedIndex = selectedPresetIndex;
            });
        }

        public void ChangeUiState(Presenter.Base.Services.UiStates.IUiState uiState)
        {
            Link?.RunBlocking(() =>
            {
                bool buttonIsChecked = uiState.RunTestButtonStateProperties.ButtonIsChecked;
                _start.BackColor = uiState.RunTestButtonStateProperties.BackColor;
                _start.Checked = buttonIsChecked;
                _start.Text = buttonIsChecked ? UIBaseResources.stop : UIBaseResources.start;
                _start.Enabled = uiState.IsRunTestButtonEnabled;
            });
        }

        public void EnableUiForRunningState(bool enabled)
        {
            Link?.RunBlocking(() =>
            {
                _presets.Enabled = enabled;
                _changePresetFolderBtn.Enabled = enabled;
            });
        }

        private void RegisterUiEvents()
        {
            _changePresetFolderBtn.Click += ChangePresetFolderBtn_Click;

            _presets.SelectedIndexChanged += Presets_SelectedIndexChanged;
            _start.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (_start.Checked)
                {
                    _presenter.Value.StartTest();
                }
                else
                {
                    _presenter.Value.StopTest();
                }
            });
        }

        public void LoadSelectedPreset()
        {
            if (_presets.SelectedItem is ComboBoxItemWithTag cbItem)
            {
                string presetFilePath = (string)cbItem.Tag;
                _presenter.Value.LoadPreset(presetFilePath);
            }
        }

        #endregion

        #region Events

        private void ChangePresetFolderBtn_Click(object sender, EventArgs e)
        {
            if (_folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                ShowPresetsInFolder(_folderBrowserDialog.SelectedPath);
                LoadSelectedPreset();
            }
        }

        private void Presets_SelectedIndexChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(LoadSelectedPreset);
        }

        #endregion
    }

    partial class PresetControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PresetControl));
            this._presets = new EvraRen.UI.Controls.AdjustableComboBox();
            this._start = new System.Windows.Forms.CheckBox();
            this._changePresetFolderBtn = new System.Windows.Forms.Button();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.GroupBox groupBox1;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
            System.Windows.Forms.Label label1;
            groupBox1 = new System.Windows.Forms.GroupBox();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            label1 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(tableLayoutPanel2);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(this._presets, 0, 1);
            tableLayoutPanel2.Controls.Add(label1, 0, 0);
            tableLayoutPanel2.Controls.Add(this._start, 0, 2);
            tableLayoutPanel2.Controls.Add(this._changePresetFolderBtn, 1, 1);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _presets
            // 
            resources.ApplyResources(this._presets, "_presets");
            this._presets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._presets.FormattingEnabled = true;
            this._presets.IgnoreMouseWheelWhenNotFocused = false;
            this._presets.Name = "_presets";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            tableLayoutPanel2.SetColumnSpan(label1, 2);
            label1.Name = "label1";
            // 
            // _start
            // 
            resources.ApplyResources(this._start, "_start");
            this._start.BackColor = System.Drawing.Color.SkyBlue;
            tableLayoutPanel2.SetColumnSpan(this._start, 2);
            this._start.Name = "_start";
            this._start.UseVisualStyleBackColor = false;
            // 
            // _changePresetFolderBtn
            // 
            resources.ApplyResources(this._changePresetFolderBtn, "_changePresetFolderBtn");
            this._changePresetFolderBtn.Name = "_changePresetFolderBtn";
            this._changePresetFolderBtn.UseVisualStyleBackColor = true;
            // 
            // PresetControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupBox1);
            this.Name = "PresetControl";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private UI.Controls.AdjustableComboBox _presets;
        private CheckBox _start;
        private Button _changePresetFolderBtn;
        private FolderBrowserDialog _folderBrowserDialog;
    }
}
