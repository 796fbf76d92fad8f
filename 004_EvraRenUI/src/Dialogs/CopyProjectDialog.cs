/*
 * Runs a modal dialog that collects how to copy a project into a new project file: its name,
 * destination folder, which frames to reuse, and whether images, computed data and notes come
 * along. The presenter arrives through Reinitialize and must be set before any radio button
 * changes or OK is clicked, because those paths read _presenter.Value. Callers should run the
 * Disable methods before RestoreLastParameters, which only writes to controls that are still
 * enabled. On OK the target path is checked, the enabled options are stored through the presenter
 * (disabled ones as null), and the matching presenter copy call fills ModalData before the dialog
 * closes with OK.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes.ProjectInfo;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls.Properties;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
#endregion

// Specify what to do with the frames/images of the selected project
namespace EvraRen.UI.Dialogs
{
    public class CopyProjectDialog : Form, ICopyProjectDialogView
    {
        #region Private Fields

        /// <summary>
        /// Stays null until Reinitialize runs, so reading Value earlier throws a
        /// NullReferenceException.
        /// </summary>
        private Lazy<CopyProjectDialogPresenter> _presenter;
        private bool _forceCopyImagesAndData;
        /// <summary>
        /// Set to false only by DisableReuseFrames, and then the OK handler stores null instead of
        /// the selected reuse option.
        /// </summary>
        private bool _reuseFramesEnabled = true;
        private ICursorManager _cursorManager;

        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private IconButton _cancelBtn;
        private IconButton _okBtn;
        private TableLayoutPanel tableLayoutPanel1;
        private Label _nameLbl;
        private TextBox _nameTxt;
        private RadioButton _reuseNoneBtn;
        private RadioButton _reuseAllBtn;
        private RadioButton _reuseEveryNth;
        private RadioButton _reuseFirstN;
        private Label label2;
        private NumericUpDown _nNum;
        private CheckBox _copyImagesChb;
        private RadioButton _reuseNoneCalibrationBtn;
        private Label _projectFolderLbl;
        private TextBox _projectFolderTxt;
        private IconButton _chooseProjectFolder;
        private FolderBrowserDialog _folderBrowserDialog;
        private CheckBox _copyNotesChb;
        private CheckBox _copyComputedDataCmb;

        #endregion

        #region Construction

        /// <summary>
        /// In design mode this returns right after building the controls, so events, the license
        /// check and colour settings are not applied in the designer.
        /// </summary>
        public CopyProjectDialog()
        {
            InitializeComponent();
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }
            RegisterUiEvents();
            SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
        }

        private void RegisterUiEvents()
        {
            // Each radio button reports both being checked and being unchecked, so one click runs
            // UpdateControlsEnabled twice; the result is the same both times.
            _reuseNoneBtn.CheckedChanged += (s, e) => UpdateControlsEnabled();
            _reuseNoneCalibrationBtn.CheckedChanged += (s, e) => UpdateControlsEnabled();
            _reuseAllBtn.CheckedChanged += (s, e) => UpdateControlsEnabled();
            _reuseEveryNth.CheckedChanged += (s, e) => UpdateControlsEnabled();
            _reuseFirstN.CheckedChanged += (s, e) => UpdateControlsEnabled();
            _chooseProjectFolder.Click += ChooseProjectFolder_Click;
            _okBtn.Click += OkBtn_Click;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void SetGuiBasedOnLicense(ILicenseMapper mapper)
        {
            // Without the calibration license the calibration option is hidden, which leaves only
            // the other reuse options for the user.
            _reuseNoneCalibrationBtn.Visible = mapper.GetFeatureBool(LicensedFeature.CalibProjectCreate);
        }

        #endregion

        #region ICopyProjectDialog Members
        public EnhancedDialogResult ShowModal()
        {
            // Converts the WinForms DialogResult to EnhancedDialogResult by its numeric value.
            return (EnhancedDialogResult)ShowDialog();
        }

        public ICursorManager CursorManager
        {
            // Built on first access and then cached, so every caller gets the same manager for
            // this form.
            get { return _cursorManager ?? (_cursorManager = new CursorManager(this)); }
        }

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }
        
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<CopyProjectDialogPresenter>();
        }
        
        public void ReleaseResources()
        {
        }

        private string ProjectName
        {
            get { return _nameTxt.Text; }
        }

        public ICopyProjectInfo ModalData { get; set; }

        /// <summary>
        /// Both "none" radio buttons map to None, and IsCalibrationProject tells them apart. The
        /// getter throws only if no reuse button is checked, which the designer prevents by
        /// checking _reuseAllBtn at start.
        /// </summary>
        private CopyProjectFrames SelectedMethod
        {
            get
            {
                if (_reuseNoneBtn.Checked || _reuseNoneCalibrationBtn.Checked) return CopyProjectFrames.None;
                if (_reuseAllBtn.Checked) return CopyProjectFrames.All;
                if (_reuseEveryNth.Checked) return CopyProjectFrames.EveryNth;
                if (_reuseFirstN.Checked) return CopyProjectFrames.FirstNOfEachBatch;
                throw new InvalidOperationException("");
            }
        }

        private int SelectedN
        {
            // The designer limits _nNum to 2..10000, so the cast to int never overflows.
            get { return (int) _nNum.Value; }
        }

        private bool CopyImages
        {
            get { return _copyImagesChb.Checked; }
        }

        private bool CopyComputedData
        {
            get { return _copyComputedDataCmb.Checked; }
        }

        private bool CopyNotes
        {
            get { return _copyNotesChb.Checked; }
        }

        private bool IsCalibrationProject
        {
            get
            {
                return _reuseNoneCalibrationBtn.Checked;
            }
        }

        /// <summary>
        /// Forcing checks both boxes and locks them. Setting false unchecks both and enables them
        /// regardless of the reuse method until UpdateControlsEnabled runs again.
        /// </summary>
        public bool ForceCopyImagesAndData
        {
            get { return _forceCopyImagesAndData; }
            set
            {
                _forceCopyImagesAndData = value;
                _copyImagesChb.Enabled = !value;
                _copyImagesChb.Checked = value;
                _copyComputedDataCmb.Enabled = !value;
                _copyComputedDataCmb.Checked = value;
            }

        }

        /// <summary>
        /// For example, "C:\Data\Run1.mpr" gives the name "Run1" and the folder "C:\Data". The
        /// browser's SelectedPath is also set because validation and GetNewProjectInfo read it
        /// rather than the text box.
        /// </summary>
        public void SetFileNameAndDir(string fullFilePath)
        {
            _nameTxt.Text = Path.GetFileNameWithoutExtension(fullFilePath);

            _projectFolderTxt.Text = Path.GetDirectoryName(fullFilePath);
            _folderBrowserDialog.SelectedPath = _projectFolderTxt.Text;
        }

        public void DisableReuseNone()
        {
            _reuseNoneBtn.Enabled = _reuseNoneCalibrationBtn.Enabled = false;
        }

        public void DisableCalibration()
        {
            _reuseNoneCalibrationBtn.Enabled = false;
        }

        public void DisableReuseFrames()
        {
            // Checking _reuseNoneBtn fires CheckedChanged, so the presenter must already exist
            // when this is called.
            _reuseFramesEnabled = false;
            _reuseEveryNth.Enabled = _reuseFirstN.Enabled = _reuseAllBtn.Enabled = false;
            _reuseNoneBtn.Checked = true;
        }

        public void DisableCopyData()
        {
            _copyComputedDataCmb.Enabled = false;
            _copyComputedDataCmb.Checked = false;
        }

        public void DisableCopyNotes()
        {
            _copyNotesChb.Enabled = false;
        }

        /// <summary>
        /// The radio button is set first so that its CheckedChanged handler can update
        /// _nNum.Enabled before N is restored. Options whose control is disabled are skipped, and
        /// an unknown enum value throws ArgumentOutOfRangeException.
        /// </summary>
        public void RestoreLastParameters(CopyProjectFrames reuseFramesOption, int nValue, bool copyImageFiles, bool copyComputedData, bool copyProjectNotes)
        {
            switch (reuseFramesOption)
            {
                case CopyProjectFrames.None:
                    if (_reuseNoneBtn.Enabled)
                    {
                        _reuseNoneBtn.Checked = true;
                    }
                    break;
                case CopyProjectFrames.All:
                    if (_reuseAllBtn.Enabled)
                    {
                        _reuseAllBtn.Checked = true;
                    }
                    break;
                case CopyProjectFrames.EveryNth:
                    if (_reuseEveryNth.Enabled)
                    {
                        _reuseEveryNth.Checked = true;
                    }
                    break;
                case CopyProjectFrames.FirstNOfEachBatch:
                    if (_reuseFirstN.Enabled)
                    {
                        _reuseFirstN.Checked = true;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("reuseFramesOption");
            }
            if (_nNum.Enabled)
            {
                _nNum.SetValueSafely(nValue);
            }
            if (_copyImagesChb.Enabled)
            {
                _copyImagesChb.Checked = copyImageFiles;
            }

            if (_copyComputedDataCmb.Enabled)
            {
                _copyComputedDataCmb.Checked = copyComputedData;
            }

            if (_copyNotesChb.Enabled)
            {
                _copyNotesChb.Checked = copyProjectNotes;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the target .mpr path, then picks the presenter copy method that matches the
        /// selected reuse option.
        /// </summary>
        private ICopyProjectInfo GetNewProjectInfo()
        {
            var newProject = GetNewProjectFilePath(ProjectName, _folderBrowserDialog.SelectedPath);
            ICopyProjectInfo selectedProject;
            switch (SelectedMethod)
            {
                case CopyProjectFrames.None:
                    // An empty copy passes only the calibration flag and the notes choice; the
                    // image and computed-data boxes are ignored.
                    selectedProject = _presenter.Value.CopyProjectAsEmpty(newProject, IsCalibrationProject,CopyNotes);
                    break;
                case CopyProjectFrames.All:
                    selectedProject = _presenter.Value.CopyProjectFromSelected(newProject, CopyImages, CopyComputedData, CopyNotes);
                    break;
                case CopyProjectFrames.EveryNth:
                    selectedProject = _presenter.Value.CopyProjectFromEveryNth(newProject, SelectedN, CopyImages, CopyComputedData, CopyNotes);
                    break;
                case CopyProjectFrames.FirstNOfEachBatch:
                    selectedProject = _presenter.Value.CopyProjectFromFirstNOfEachBatch(newProject, SelectedN, CopyImages, CopyComputedData, CopyNotes);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return selectedProject;
        }

        #endregion

        #region UI Events
        /// <summary>
        /// N is editable only for EveryNth and FirstNOfEachBatch.
        /// </summary>
        private void UpdateControlsEnabled()
        {
            _nNum.Enabled = SelectedMethod == CopyProjectFrames.EveryNth
                            || SelectedMethod == CopyProjectFrames.FirstNOfEachBatch;
            
            // Exact string comparison, so the same folder written with different letter case or a
            // trailing separator counts as changed.
            var projectFolderHasChanged = !_projectFolderTxt.Text.Equals(_presenter.Value.ProjectDirPath);
            // Images can be chosen only when copying is not forced, the folder is still the
            // project's own, and some frames are reused. Computed data below ignores the folder.
            _copyImagesChb.Enabled = !ForceCopyImagesAndData && !projectFolderHasChanged && SelectedMethod != CopyProjectFrames.None;
           
            _copyComputedDataCmb.Enabled = !ForceCopyImagesAndData && SelectedMethod != CopyProjectFrames.None;
        }
        
        private void ChooseProjectFolder_Click(object sender, EventArgs e)
        {
            // Cancelling the browser leaves the folder and the checkboxes as they were.
            if (_folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _projectFolderTxt.Text = _folderBrowserDialog.SelectedPath;
            ForceCopyImagesIfNecessary();
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // An invalid or existing path has already been reported to the user, so returning
                // keeps the dialog open for a correction.
                if (!IsProjectPathValidAndNotify(ProjectName, _folderBrowserDialog.SelectedPath))
                {
                    return;
                }

                // Options the user could not change are stored as null, so that only real choices
                // are remembered for RestoreLastParameters later.
                var results = new
                {
                    ReuseFramesOption = _reuseFramesEnabled ? (CopyProjectFrames?)SelectedMethod : null,
                    NthValue = _nNum.Enabled ? (int?)SelectedN : null,
                    CopyImages = _copyImagesChb.Enabled ? (bool?)CopyImages : null,
                    CopyComputedData = _copyComputedDataCmb.Enabled ? (bool?)this.CopyComputedData : null,
                    CopyProjectNotes = _copyNotesChb.Enabled ? (bool?)CopyNotes : null
                };

                // Parameters are stored before the copy call, so they are kept even if
                // GetNewProjectInfo then throws.
                _presenter.Value.StoreParameters(results.ReuseFramesOption, results.NthValue, 
                    results.CopyImages, results.CopyComputedData, results.CopyProjectNotes);

                ModalData = GetNewProjectInfo();

                // Setting DialogResult closes the modal dialog. The OK button has no DialogResult
                // of its own, so this line is the only way OK closes it.
                DialogResult = DialogResult.OK;
            });
        }

        /// <summary>
        /// For example, with project folder "C:\A" and chosen "C:\B", image copying becomes checked
        /// and locked. Choosing "C:\A" again unchecks it unless copying is forced, and unlocks it
        /// only if some frames are reused.
        /// </summary>
        private void ForceCopyImagesIfNecessary()
        {
            var projectFolderHasChanged = !_projectFolderTxt.Text.Equals(_presenter.Value.ProjectDirPath);
            _copyImagesChb.Checked = ForceCopyImagesAndData | projectFolderHasChanged;
            _copyImagesChb.Enabled = !ForceCopyImagesAndData && !projectFolderHasChanged && SelectedMethod != CopyProjectFrames.None;
        }
        #endregion

        #region Static NewProjectFilePath

        /// <summary>
        /// Throws ArgumentException on a null or empty name or folder. "Run1" in "C:\Data" becomes
        /// "C:\Data\Run1.mpr", and a name already ending in ".mpr" is used as is.
        /// </summary>
        private static string GetNewProjectFilePath(string projectName, string destinationPath)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentException("Value cannot be null or empty.", "projectName");
            }

            if (string.IsNullOrEmpty(destinationPath))
            {
                throw new ArgumentException("Value cannot be null or empty.", "destinationPath");
            }

            var newProjectFilePath = Path.Combine(destinationPath, projectName);
            if (!newProjectFilePath.EndsWith(".mpr"))
            {
                newProjectFilePath += ".mpr";
            }

            return newProjectFilePath;
        }

        /// <summary>
        /// Public and static so it can run without a dialog instance. Null arguments throw, while a
        /// bad name or an existing target file shows an error box and returns false.
        /// </summary>
        public static bool IsProjectPathValidAndNotify(string projectName, string destinationFolderPath)
        {
            if (projectName == null) throw new ArgumentNullException("projectName");
            if (destinationFolderPath == null) throw new ArgumentNullException("destinationFolderPath");

            // The name is checked before the path is built, so a name the file system rejects gets
            // its own message instead of reaching Path.Combine.
            if (!projectName.IsFileSystemValidName())
            {
                MessageBox.Show(string.Format(UiControlsStrings.nameChangedErrorStr, projectName), 
                    UIBaseResources.errorStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            var newProjectFilePath = GetNewProjectFilePath(projectName, destinationFolderPath);

            if (File.Exists(newProjectFilePath))
            {
                MessageBox.Show(UiStrings.projectStr + " " + newProjectFilePath + " " + UiStrings.alreadyExistsStr
                    , UIBaseResources.errorStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container along with the form's controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: reuse-all is checked at start, N runs from 2 to 10000 starting at 2,
        /// and the folder text box is read-only, so the folder can change only through the browser
        /// button. Cancel closes the form with DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CopyProjectDialog));
            flowLayoutPanel1 = new FlowLayoutPanel();
            _cancelBtn = new IconButton();
            _okBtn = new IconButton();
            tableLayoutPanel1 = new TableLayoutPanel();
            _nameLbl = new Label();
            _nameTxt = new TextBox();
            _reuseNoneBtn = new RadioButton();
            _reuseEveryNth = new RadioButton();
            _reuseFirstN = new RadioButton();
            label2 = new Label();
            _nNum = new NumericUpDown();
            _reuseAllBtn = new RadioButton();
            _copyImagesChb = new CheckBox();
            _reuseNoneCalibrationBtn = new RadioButton();
            _projectFolderLbl = new Label();
            _projectFolderTxt = new TextBox();
            _chooseProjectFolder = new IconButton();
            _copyNotesChb = new CheckBox();
            _copyComputedDataCmb = new CheckBox();
            _folderBrowserDialog = new FolderBrowserDialog();
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)_nNum).BeginInit();
            SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.BackColor = SystemColors.Control;
            flowLayoutPanel1.Controls.Add(_cancelBtn);
            flowLayoutPanel1.Controls.Add(_okBtn);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _cancelBtn
            // 
            _cancelBtn.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(_cancelBtn, "_cancelBtn");
            _cancelBtn.IconChar = IconChar.None;
            _cancelBtn.IconColor = Color.Black;
            _cancelBtn.IconFont = IconFont.Auto;
            _cancelBtn.Name = "_cancelBtn";
            _cancelBtn.UseVisualStyleBackColor = true;
            // 
            // _okBtn
            // 
            resources.ApplyResources(_okBtn, "_okBtn");
            _okBtn.IconChar = IconChar.None;
            _okBtn.IconColor = Color.Black;
            _okBtn.IconFont = IconFont.Auto;
            _okBtn.Name = "_okBtn";
            _okBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_nameLbl, 0, 2);
            tableLayoutPanel1.Controls.Add(_nameTxt, 0, 3);
            tableLayoutPanel1.Controls.Add(_reuseNoneBtn, 0, 7);
            tableLayoutPanel1.Controls.Add(_reuseEveryNth, 0, 10);
            tableLayoutPanel1.Controls.Add(_reuseFirstN, 0, 11);
            tableLayoutPanel1.Controls.Add(label2, 1, 10);
            tableLayoutPanel1.Controls.Add(_nNum, 2, 10);
            tableLayoutPanel1.Controls.Add(_reuseAllBtn, 0, 9);
            tableLayoutPanel1.Controls.Add(_copyImagesChb, 0, 13);
            tableLayoutPanel1.Controls.Add(_reuseNoneCalibrationBtn, 0, 8);
            tableLayoutPanel1.Controls.Add(_projectFolderLbl, 0, 4);
            tableLayoutPanel1.Controls.Add(_projectFolderTxt, 0, 5);
            tableLayoutPanel1.Controls.Add(_chooseProjectFolder, 3, 5);
            tableLayoutPanel1.Controls.Add(_copyNotesChb, 0, 15);
            tableLayoutPanel1.Controls.Add(_copyComputedDataCmb, 0, 14);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _nameLbl
            // 
            resources.ApplyResources(_nameLbl, "_nameLbl");
            tableLayoutPanel1.SetColumnSpan(_nameLbl, 3);
            _nameLbl.Name = "_nameLbl";
            // 
            // _nameTxt
            // 
            resources.ApplyResources(_nameTxt, "_nameTxt");
            tableLayoutPanel1.SetColumnSpan(_nameTxt, 4);
            _nameTxt.Name = "_nameTxt";
            // 
            // _reuseNoneBtn
            // 
            resources.ApplyResources(_reuseNoneBtn, "_reuseNoneBtn");
            tableLayoutPanel1.SetColumnSpan(_reuseNoneBtn, 4);
            _reuseNoneBtn.Name = "_reuseNoneBtn";
            _reuseNoneBtn.UseVisualStyleBackColor = true;
            // 
            // _reuseEveryNth
            // 
            resources.ApplyResources(_reuseEveryNth, "_reuseEveryNth");
            _reuseEveryNth.Name = "_reuseEveryNth";
            _reuseEveryNth.TabStop = true;
            _reuseEveryNth.UseVisualStyleBackColor = true;
            // 
            // _reuseFirstN
            // 
            resources.ApplyResources(_reuseFirstN, "_reuseFirstN");
            _reuseFirstN.Name = "_reuseFirstN";
            _reuseFirstN.TabStop = true;
            _reuseFirstN.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            tableLayoutPanel1.SetRowSpan(label2, 2);
            // 
            // _nNum
            // 
            resources.ApplyResources(_nNum, "_nNum");
            _nNum.Maximum = new decimal(new[] { 10000, 0, 0, 0 });
            _nNum.Minimum = new decimal(new[] { 2, 0, 0, 0 });
            _nNum.Name = "_nNum";
            tableLayoutPanel1.SetRowSpan(_nNum, 2);
            _nNum.Value = new decimal(new[] { 2, 0, 0, 0 });
            // 
            // _reuseAllBtn
            // 
            resources.ApplyResources(_reuseAllBtn, "_reuseAllBtn");
            _reuseAllBtn.Checked = true;
            tableLayoutPanel1.SetColumnSpan(_reuseAllBtn, 4);
            _reuseAllBtn.Name = "_reuseAllBtn";
            _reuseAllBtn.TabStop = true;
            _reuseAllBtn.UseVisualStyleBackColor = true;
            // 
            // _copyImagesChb
            // 
            resources.ApplyResources(_copyImagesChb, "_copyImagesChb");
            tableLayoutPanel1.SetColumnSpan(_copyImagesChb, 3);
            _copyImagesChb.Name = "_copyImagesChb";
            _copyImagesChb.UseVisualStyleBackColor = true;
            // 
            // _reuseNoneCalibrationBtn
            // 
            resources.ApplyResources(_reuseNoneCalibrationBtn, "_reuseNoneCalibrationBtn");
            tableLayoutPanel1.SetColumnSpan(_reuseNoneCalibrationBtn, 4);
            _reuseNoneCalibrationBtn.Name = "_reuseNoneCalibrationBtn";
            _reuseNoneCalibrationBtn.TabStop = true;
            _reuseNoneCalibrationBtn.UseVisualStyleBackColor = true;
            // 
            // _projectFolderLbl
            // 
            resources.ApplyResources(_projectFolderLbl, "_projectFolderLbl");
            _projectFolderLbl.Name = "_projectFolderLbl";
            // 
            // _projectFolderTxt
            // 
            tableLayoutPanel1.SetColumnSpan(_projectFolderTxt, 3);
            resources.ApplyResources(_projectFolderTxt, "_projectFolderTxt");
            _projectFolderTxt.Name = "_projectFolderTxt";
            _projectFolderTxt.ReadOnly = true;
            // 
            // _chooseProjectFolder
            // 
            resources.ApplyResources(_chooseProjectFolder, "_chooseProjectFolder");
            _chooseProjectFolder.IconChar = IconChar.None;
            _chooseProjectFolder.IconColor = Color.Black;
            _chooseProjectFolder.IconFont = IconFont.Auto;
            _chooseProjectFolder.Name = "_chooseProjectFolder";
            _chooseProjectFolder.UseVisualStyleBackColor = true;
            // 
            // _copyNotesChb
            // 
            resources.ApplyResources(_copyNotesChb, "_copyNotesChb");
            tableLayoutPanel1.SetColumnSpan(_copyNotesChb, 3);
            _copyNotesChb.Name = "_copyNotesChb";
            _copyNotesChb.UseVisualStyleBackColor = true;
            // 
            // _copyComputedDataCmb
            // 
            resources.ApplyResources(_copyComputedDataCmb, "_copyComputedDataCmb");
            tableLayoutPanel1.SetColumnSpan(_copyComputedDataCmb, 3);
            _copyComputedDataCmb.Name = "_copyComputedDataCmb";
            _copyComputedDataCmb.UseVisualStyleBackColor = true;
            // 
            // CopyProjectDialog
            // 
            AcceptButton = _okBtn;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CancelButton = _cancelBtn;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(flowLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CopyProjectDialog";
            ShowInTaskbar = false;
            flowLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)_nNum).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }

}
