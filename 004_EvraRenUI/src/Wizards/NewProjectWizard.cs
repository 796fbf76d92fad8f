using AeroWizard;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository.Import;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Wizards;
using EvraRen.Presenter.Wizards.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.UI.Wizards.Controls;
using EvraRen.Utilities;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Wizards
{
    public class NewProjectWizard : Form, Presenter.Wizards.Views.INewProjectWizardView
    {
        public NewProjectWizard()
        {
            InitializeComponent();
            RegisterUiEvents();

            ColorSetupFactory.SetFormColorSettings(this);
            _wizardControl.SetColorSettings(
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily,
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultForeground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily);
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_availableCameraSetOrNull", Justification = "component is disposed in another method")]
        private IOpenedCameraSet _availableCameraSetOrNull;

        private IHeartBeatProvider _beatProviderOrNull;

        private IMessageReporter _messageReporter;

        private bool _initialized;

        private readonly object _thisLock = new object();

        private DisposableIList<CountedRef<CameraFrameData>> _savedCameraFramesOrNull;

        private NewProjectType _projectType;

        private ICursorManager _cursorManager;

        public ICursorManager CursorManager
        {
            get { return _cursorManager ?? (_cursorManager = new CursorManager(this)); }
        }

        #region IWindowView

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            Link.ProcessApplicationEventsWhenClosing = false;
        }

        #endregion

        #region IReleaseResources

        public void ReleaseResources()
        {
            if (_beatProviderOrNull != null)
            {
                _beatProviderOrNull.UiHeartBeat -= BeatProvider_UiHeartBeat;
                _beatProviderOrNull = null;
            }

            ReleaseCameraIfAny();
            RemoveSavedCameraFrames();
        }

        #endregion


        private void RegisterUiEvents()
        {
            _cameraLayoutSelector.CameraLayoutChanged += CameraLayoutSelector_CameraLayoutChanged;
            _cameraLayoutPage.Initialize += CameraLayoutPage_Initialize;
            _cameraLayoutPage.Commit += CameraLayoutPage_Commit;

            _blockingCamerasPage.Initialize += BlockingCamerasPage_Initialize;
            _blockingCamerasPage.Rollback += BlockingCamerasPage_Rollback;
            _blockingCamerasPage.Commit += BlockingCamerasPage_Commit;

            _timestampPage.Initialize += TimestampPage_Initialize;
            _timestampPage.Commit += TimestampPage_Commit;

            _cameraLayoutSelector.ReinitCamerasEventFromWizard += ReinitCameras;
        }

        private void MultiCamera_NewFrame(object sender, CameraMultiFrameEventArgs e)
        {
            //this event is not sync to gui thread
            lock (_thisLock)
            {
                RemoveSavedCameraFrames();
                _savedCameraFramesOrNull = e.MultiData
                    .CopyOrNull()
                    .AsDisposableOrNull();
            }
        }

        private void CameraLayoutSelector_CameraLayoutChanged(object sender, EventArgs e)
        {
            var app = ProjectType == NewProjectType.RealtimeExtensometerCalibration || ProjectType == NewProjectType.RealtimeMeasurement;

            if (app)
            {
                bool essential = _cameraLayoutSelector.IsNecessaryToChooseEssentialCameras();
                bool fov = _cameraLayoutSelector.IsNecessaryToSpecifyFieldOfView();

                _cameraLayoutPage.NextPage = essential ? _blockingCamerasPage : _fovPage;
                _cameraLayoutPage.IsFinishPage = !essential && !fov;
            }
            else
            {
                int imageCount = _cameraLayoutSelector.GetImageCount();
                _timestampSelector.ImageCount = imageCount;
                _cameraLayoutPage.IsFinishPage = imageCount == 1;
            }
        }

        private void CameraLayoutPage_Initialize(object sender, WizardPageInitEventArgs e)
        {
            if (!_initialized)
            {
                throw new InvalidOperationException("Wizard must be initialized. Call Initialize() method firstly.");
            }

            bool app = ProjectType == NewProjectType.FromExistingVideos ||
                       ProjectType == NewProjectType.FromExistingImages ||
                       ProjectType == NewProjectType.FromExistingProject;

            _cameraLayoutPage.NextPage = app ? _timestampPage : _blockingCamerasPage;
        }

        private void CameraLayoutPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            // Validation 
            int selectedCameraCount = _cameraLayoutSelector.GetSelectedCamerasUnits().Length;

            bool check = selectedCameraCount > 0;
            if (!check)
            {
                _messageReporter?.ReportWarning(UiStrings.camerasUnitMustBeSelected, null);
            }

            if (check)
            {
                check = ValidateHighSpeedCameraCount();
            }

            if (check)
            {
                check = ValidateThermalCalibrationSetup();
            }

            if (check)
            {
                check = ValidateLicense(selectedCameraCount);
            }

            if (check)
            {
                check = ValidateSelectedCameras();
            }

            e.Cancel = !check;
        }

        private bool ValidateHighSpeedCameraCount()
        {
            if (!IsLiveProject || _availableCameraSetOrNull == null)
            {
                return true;
            }

            var selectedCameraIds = _cameraLayoutSelector.GetSelectedCamerasUnits()
                .SelectMany(item => item.GetCameraPreviews().Select(preview => preview.CameraIndex))
                .ToArray();

            var cameras = _availableCameraSetOrNull.PropertyCameras[0].Cameras;

            int hs = selectedCameraIds.Count(id => cameras[id] is IHighSpeedCamera);
            int normal = selectedCameraIds.Count(id => !(cameras[id] is IHighSpeedCamera));

            bool check = (hs >= 1 && normal == 0) || (hs == 0);
            if (!check)
            {
                _messageReporter?.ReportWarning(UiStrings.highspeedCameraWarrning, null);
            }

            return check;
        }

        private bool ValidateThermalCalibrationSetup()
        {
            if (ProjectType != NewProjectType.RealtimeThermalCalibration || _availableCameraSetOrNull == null)
            {
                return true;
            }

            var selectedCameraIds = (_cameraLayoutSelector.GetSelectedCamerasUnits()
                        .Select(item => item.GetCameraPreviews().Select(preview => preview.CameraIndex)))
                .ToArray();

            var cameras = _availableCameraSetOrNull.PropertyCameras[0].Cameras;

            int okGroupCount = selectedCameraIds.Count(ids => ids.Any(id => cameras[id] is IInfraCamera));
            int nonGroupCount =
                selectedCameraIds.Count(ids => ids.All(id => !(cameras[id] is IInfraCamera)));

            bool check = okGroupCount == 1 && nonGroupCount == 1;
            if (!check)
            {
                _messageReporter?.ReportWarning(UiStrings.thermalCalibrationWarning, null);
            }

            return check;
        }

        private bool ValidateLicense(int selectedCameraCount)
        {
            bool allowMultiCam = RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.MultiCamera);
            bool ok = allowMultiCam || selectedCameraCount <= 1;
            if (!ok)
            {
                _messageReporter?.ReportWarning(UiStrings.licenseCameraWarning, null);
            }

            return ok;
        }

        private bool ValidateSelectedCameras()
        {
            var errors = _cameraLayoutSelector.ValidateCameras();
            bool ok = errors.Count == 0;
            if (!ok)
            {
                string msg = UiStrings.camerasSelectionErrorFound + "\n\n\n";
                errors.ForEach(item => msg += item + "\n\n");
                _messageReporter?.ReportWarning(msg, null);
            }

            return ok;
        }

        private void BlockingCamerasPage_Initialize(object sender, WizardPageInitEventArgs e)
        {
            _flowCheckableCamerasUnits.Controls.Clear();
            foreach (CamerasUnit camerasUnit in _cameraLayoutSelector.GetSelectedCamerasUnits())
            {
                _flowCheckableCamerasUnits.Controls.Add(new CheckableCamerasUnit(camerasUnit));
            }

            bool fov = _cameraLayoutSelector.IsNecessaryToSpecifyFieldOfView();
            _blockingCamerasPage.IsFinishPage = !fov;
        }

        private void BlockingCamerasPage_Rollback(object sender, WizardPageConfirmEventArgs e)
        {
            _cameraLayoutSelector.Rollback();
        }

        private void BlockingCamerasPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            bool essentialCameraFound = _cameraLayoutSelector.GetSelectedCamerasUnits()
                .Any(item => item.IsEssential);
            e.Cancel = !essentialCameraFound;
            if (!essentialCameraFound)
            {
                _messageReporter?.ReportWarning(UiStrings.camerasUnitMustBeChecked, null);
            }
        }

        private void TimestampPage_Initialize(object sender, WizardPageInitEventArgs e)
        {
            bool fov = _cameraLayoutSelector.IsNecessaryToSpecifyFieldOfView();
            _timestampPage.IsFinishPage = !fov;
        }

        private void TimestampPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            if (_timestampSelector.TimestampSource == null)
            {
                _messageReporter?.ReportWarning(UiStrings.timestampsNotFound, null);
                e.Cancel = true;
            }
        }

        private void BeatProvider_UiHeartBeat(object sender, HeartBeatEventArgs e)
        {
            UpdateCameraPreviews();
        }

        private void UpdateCameraPreviews()
        {
            DisposableIList<CountedRef<CameraFrameData>> copy = null;
            try
            {
                lock (_thisLock)
                {
                    copy = _savedCameraFramesOrNull.CopyOrNull().AsDisposableOrNull();
                }

                if (copy != null)
                {
                    for (int iCamera = 0; iCamera < copy.Count; iCamera++)
                    {
                        var frame = copy[iCamera];
                        _cameraLayoutSelector.UpdateCameraPreview(iCamera, frame.GetValueOrNull());
                    }
                }
            }
            finally
            {
                copy?.Dispose();
            }
        }

        private void ReleaseCameraIfAny()
        {
            if (_availableCameraSetOrNull != null)
            {
                _availableCameraSetOrNull.StopAll();
                _availableCameraSetOrNull.MultiCamera.NewFrame -= MultiCamera_NewFrame;
                _availableCameraSetOrNull.Dispose();
                _availableCameraSetOrNull = null;
            }
        }

        private void RemoveSavedCameraFrames()
        {
            lock (_thisLock)
            {
                if (_savedCameraFramesOrNull != null)
                {
                    _savedCameraFramesOrNull.Dispose();
                    _savedCameraFramesOrNull = null;
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "components", Justification = "managed by wizard")]
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Usage",
            "CA2213:DisposableFieldsShouldBeDisposed",
            MessageId = "components",
            Justification = "managed by wizard")]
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
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_cameraLayoutSelector", Justification = "managed by wizard")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_wizardControl", Justification = "managed by wizard")]
        [System.CodeDom.Compiler.GeneratedCode("WinFormsDesigner", "1.0.0.0")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewProjectWizard));
            this._timestampPage = new AeroWizard.WizardPage();
            this._timestampSelector = new EvraRen.UI.Wizards.Controls.TimestampFileSelector();
            this._fovPage = new AeroWizard.WizardPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this._partialCircleBtn = new System.Windows.Forms.RadioButton();
            this._fullCircleBtn = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this._blockingCamerasPage = new AeroWizard.WizardPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._flowCheckableCamerasUnits = new System.Windows.Forms.FlowLayoutPanel();
            this._cameraLayoutPage = new AeroWizard.WizardPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._instructionsLbl = new System.Windows.Forms.Label();
            this._cameraLayoutSelector = new EvraRen.UI.Wizards.Controls.CameraLayoutSelector();
            this._wizardControl = new AeroWizard.WizardControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            this._timestampPage.SuspendLayout();
            this._fovPage.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._blockingCamerasPage.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this._cameraLayoutPage.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._wizardControl)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // _timestampPage
            // 
            this._timestampPage.Controls.Add(this._timestampSelector);
            this._timestampPage.IsFinishPage = true;
            this._timestampPage.Name = "_timestampPage";
            this._timestampPage.NextPage = this._fovPage;
            resources.ApplyResources(this._timestampPage, "_timestampPage");
            // 
            // _timestampSelector
            // 
            resources.ApplyResources(this._timestampSelector, "_timestampSelector");
            this._timestampSelector.ImageCount = 0;
            this._timestampSelector.Name = "_timestampSelector";
            // 
            // _fovPage
            // 
            this._fovPage.Controls.Add(this.tableLayoutPanel1);
            this._fovPage.IsFinishPage = true;
            this._fovPage.Name = "_fovPage";
            resources.ApplyResources(this._fovPage, "_fovPage");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._partialCircleBtn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._fullCircleBtn, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _partialCircleBtn
            // 
            resources.ApplyResources(this._partialCircleBtn, "_partialCircleBtn");
            this._partialCircleBtn.Checked = true;
            this._partialCircleBtn.Name = "_partialCircleBtn";
            this._partialCircleBtn.TabStop = true;
            this._partialCircleBtn.UseVisualStyleBackColor = true;
            // 
            // _fullCircleBtn
            // 
            resources.ApplyResources(this._fullCircleBtn, "_fullCircleBtn");
            this._fullCircleBtn.Name = "_fullCircleBtn";
            this._fullCircleBtn.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _blockingCamerasPage
            // 
            this._blockingCamerasPage.Controls.Add(this.tableLayoutPanel3);
            this._blockingCamerasPage.IsFinishPage = true;
            this._blockingCamerasPage.Name = "_blockingCamerasPage";
            this._blockingCamerasPage.NextPage = this._fovPage;
            resources.ApplyResources(this._blockingCamerasPage, "_blockingCamerasPage");
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(label4, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._flowCheckableCamerasUnits, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _flowCheckableCamerasUnits
            // 
            resources.ApplyResources(this._flowCheckableCamerasUnits, "_flowCheckableCamerasUnits");
            this._flowCheckableCamerasUnits.Name = "_flowCheckableCamerasUnits";
            // 
            // _cameraLayoutPage
            // 
            this._cameraLayoutPage.Controls.Add(this.tableLayoutPanel2);
            this._cameraLayoutPage.IsFinishPage = true;
            this._cameraLayoutPage.Name = "_cameraLayoutPage";
            this._cameraLayoutPage.NextPage = this._blockingCamerasPage;
            resources.ApplyResources(this._cameraLayoutPage, "_cameraLayoutPage");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._instructionsLbl, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._cameraLayoutSelector, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _instructionsLbl
            // 
            resources.ApplyResources(this._instructionsLbl, "_instructionsLbl");
            this._instructionsLbl.Name = "_instructionsLbl";
            // 
            // _cameraLayoutSelector
            // 
            this._cameraLayoutSelector.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._cameraLayoutSelector, "_cameraLayoutSelector");
            this._cameraLayoutSelector.Name = "_cameraLayoutSelector";
            // 
            // _wizardControl
            // 
            this._wizardControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._wizardControl, "_wizardControl");
            this._wizardControl.Name = "_wizardControl";
            this._wizardControl.Pages.Add(this._cameraLayoutPage);
            this._wizardControl.Pages.Add(this._blockingCamerasPage);
            this._wizardControl.Pages.Add(this._timestampPage);
            this._wizardControl.Pages.Add(this._fovPage);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel1.Controls.Add(this.pictureBox2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.pictureBox3);
            this.flowLayoutPanel2.Controls.Add(this.pictureBox4);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // NewProjectWizard
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._wizardControl);
            this.MinimizeBox = false;
            this.Name = "NewProjectWizard";
            this._timestampPage.ResumeLayout(false);
            this._fovPage.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._blockingCamerasPage.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this._cameraLayoutPage.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._wizardControl)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AeroWizard.WizardPage _timestampPage;
        private EvraRen.UI.Wizards.Controls.TimestampFileSelector _timestampSelector;
        private AeroWizard.WizardPage _blockingCamerasPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel _flowCheckableCamerasUnits;
        private AeroWizard.WizardPage _cameraLayoutPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private EvraRen.UI.Wizards.Controls.CameraLayoutSelector _cameraLayoutSelector;
        private System.Windows.Forms.Label _instructionsLbl;
        private AeroWizard.WizardControl _wizardControl;
        private AeroWizard.WizardPage _fovPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RadioButton _partialCircleBtn;
        private System.Windows.Forms.RadioButton _fullCircleBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox4;

        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }

        void IWindowView.Activate()
        {
            Activate();
        }

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #region Public API

        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)ShowDialog();
        }

        public void Initialize(IOpenedCameraSet cameraSet, NewProjectType projectType, IHeartBeatProvider beatProvider, IMessageReporter messageReporter)
        {
            if (_initialized)
            {
                throw new InvalidOperationException("Already initialized.");
            }

            if (beatProvider == null)
            {
                throw new ArgumentNullException(nameof(beatProvider));
            }

            _messageReporter = messageReporter ?? throw new ArgumentNullException(nameof(messageReporter));
            _timestampSelector.MessageReporter = messageReporter;
            _cameraLayoutSelector.MessageReporter = messageReporter;

            if (projectType == NewProjectType.TestingMachineController)
            {
                throw new NotSupportedException("NewProjectWizard does not support TestingMachineController project type.");
            }

            ProjectType = projectType;

            if (cameraSet != null)
            {
                if (cameraSet.PropertyCameras.Count > 1)
                {
                    throw new ArgumentException("Only single camera group is supported.");
                }

                _beatProviderOrNull = beatProvider;
                _beatProviderOrNull.UiHeartBeat += BeatProvider_UiHeartBeat;

                _availableCameraSetOrNull = cameraSet;
                _availableCameraSetOrNull.MultiCamera.NewFrame += MultiCamera_NewFrame;
                _cameraLayoutSelector.SetAvailableCameras(_availableCameraSetOrNull.PropertyCameras[0]);
                _availableCameraSetOrNull.StartAll();
                _wizardControl.Title = UiStrings.newRealTimeProject;
            }
            else
            {
                _wizardControl.Title = UiStrings.newOfflineProject;
            }


            _initialized = true;
        }

        public NewProjectType ProjectType
        {
            get { return _projectType; }
            set
            {
                _projectType = value;
                _cameraLayoutSelector.SetProjectType(_projectType);
            }
        }

        public ITimestampProvider TimestampSource
        {
            get { return _timestampSelector.TimestampSource; }
        }

        public SceneSetup GetSelectedCameraConfigs()
        {
            return _cameraLayoutSelector.GetSelectedCameraConfigs(_fullCircleBtn.Checked);
        }

        #endregion

        public bool IsLiveProject
        {
            get
            {
                return ProjectType == NewProjectType.RealtimeExtensometerCalibration ||
                       ProjectType == NewProjectType.RealtimeMeasurement ||
                       ProjectType == NewProjectType.RealtimeThermalCalibration ||
                       ProjectType == NewProjectType.TestingMachineController;
            }
        }

        public bool CopyImportedImages
        {
            get { return _cameraLayoutSelector.CopyImageFiles; }
        }
        public bool ImportSensorDataIfAvailable
        {
            get { return _timestampSelector.ImportSensorDataIfAvailable; }
        }

        public event EventHandler ReinitCamerasFromWizard;

        private void ReinitCameras(object sender, EventArgs e)
        {
            ReinitCamerasFromWizard.Invoke(null, null);
            Close();
        }
    }
}
