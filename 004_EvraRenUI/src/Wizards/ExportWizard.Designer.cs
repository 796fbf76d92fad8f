using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AeroWizard;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Panels;
using EvraRen.UI.Properties;
using DigitalImageCorrelation.IO;
using Sobriety.Geometry;

namespace EvraRen.UI.Wizards
{
    public class ExportWizard : Form
    {
        #region Properties and Fields

        public string OutputFileName
        {
            get
            {
                return _exportType == ExportType.ProjectData
                           ? _projectFilePath.Text
                           : _exportedFilePath.Text;
            }
        }

        public bool CopyProjectFrames
        {
            get { return _copyFramesChb.Checked; }
        }

        public string SelectedConversionExtension
        {
            get
            {
                return CopyProjectFrames
                           ? (string)_conversionTypeRbGroup.SelectedItem.Tag
                           : string.Empty;
            }
        }

        private readonly RadioButtonGroup _conversionTypeRbGroup;

        private readonly IMessageReporter _messageReporter;
        private readonly ExportType _exportType;

        private readonly int _frameCount;
        private readonly IReadOnlyList<string> _referenceFrameFilePaths;

        private IContainer components;
        private WizardControl WizardControl;
        private WizardPage _seriesSelectorPage;
        private SelectExportedDataPanel _selectExportedDataPanel;
        private WizardPage _fileFormatPage;
        private PropertyGrid _fileFormatPropertyGrid;
        private IconButton _chooseFile;
        private TextBox _exportedFilePath;
        private SaveFileDialog _saveCsvFileDialog;
        private SaveFileDialog _saveStlFileDialog;
        private WizardPage _fileAndImagesPage;
        private IconButton _chooseProjectFile;
        private TextBox _projectFilePath;
        private CheckBox _copyFramesChb;
        private Label _estimatedSizeLbl;
        private Label _estimatedSizeHeaderLbl;
        private RadioButton _convertToPngBtn;
        private RadioButton _convertToJpegBtn;
        private RadioButton _doNotConvertBtn;
        private SaveFileDialog _saveProjectFileDialog;
        private SaveFileDialog _saveVtkFileDialog;
        private SaveFileDialog _saveHdf5FileDialog;
        private SaveFileDialog _saveReportFileDialog;
        private TableLayoutPanel tableLayoutPanel1;

        #endregion

        #region Constructors

        private ExportWizard(
            IMessageReporter messageReporter,
            ExportType exportType,
            object parameters)
        {
            #region Parameters Check

            if (messageReporter == null)
            {
                throw new ArgumentNullException("messageReporter");
            }

            #endregion

            _messageReporter = messageReporter;

            InitializeComponent();

            _selectExportedDataPanel.SetMessageReporter(messageReporter);

            _conversionTypeRbGroup =
                new RadioButtonGroup(
                    new[] { _doNotConvertBtn, _convertToJpegBtn, _convertToPngBtn });
            _fileFormatPropertyGrid.SelectedObject = parameters;
            _exportType = exportType;

            RegisterUiEvents();
            ColorSetupFactory.SetFormColorSettings(this);
            WizardControl.SetColorSettings(
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily,
                System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultForeground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily
                );
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableSeries,
            GraphDataCsvExportParameters parameters)
            : this(messageReporter, ExportType.GraphData, parameters)
        {
            _seriesSelectorPage.Suppress = availableSeries.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableSeries);
            _selectExportedDataPanel.EnableMultiSelect(true);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableAreas,
            AreaDataCsvExportParameters parameters)
            : this(messageReporter, ExportType.AreaData, parameters)
        {
            _seriesSelectorPage.Suppress = availableAreas.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableAreas);
            _selectExportedDataPanel.EnableMultiSelect(false);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableSections,
            AreaSectionsCsvExportParameters parameters)
            : this(messageReporter, ExportType.GraphData, parameters)
        {
            _seriesSelectorPage.Suppress = availableSections.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableSections);
            _selectExportedDataPanel.EnableMultiSelect(true);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableSeriesOrAreas,
            Hdf5ExportParameters parameters,
            bool isAreaExport)
            : this(messageReporter, ExportType.Hdf5Data, parameters)
        {
            _seriesSelectorPage.Suppress = availableSeriesOrAreas.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableSeriesOrAreas);
            _selectExportedDataPanel.EnableMultiSelect(!isAreaExport);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableSections,
            AreaSectionsHdf5ExportParameters parameters)
            : this(messageReporter, ExportType.Hdf5Data, parameters)
        {
            _seriesSelectorPage.Suppress = availableSections.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableSections);
            _selectExportedDataPanel.EnableMultiSelect(true);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableAreas,
            AreaDataStlExportParameters parameters)
            : this(messageReporter, ExportType.StlData, parameters)
        {
            _seriesSelectorPage.Suppress = availableAreas.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableAreas);
            _selectExportedDataPanel.EnableMultiSelect(false);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            IReadOnlyList<string> availableAreas,
            AreaDataVtkExportParameters parameters)
            : this(messageReporter, ExportType.VtkData, parameters)
        {
            _seriesSelectorPage.Suppress = availableAreas.Count == 1;
            _selectExportedDataPanel.SetAvailableValues(availableAreas);
            _selectExportedDataPanel.EnableMultiSelect(false);
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            string projectFileName,
            IReadOnlyList<string> referenceFrameFilePaths,
            int frameCount,
            bool isProjectOffline)
            : this(messageReporter, ExportType.ProjectData, null)
        {
            _referenceFrameFilePaths = referenceFrameFilePaths;
            _frameCount = frameCount;

            _seriesSelectorPage.Suppress = true;
            _fileFormatPage.Suppress = true;

            var localSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            _saveProjectFileDialog.InitialDirectory = localSettings.ExamplesSettings.ExamplesLocalPath;
            _saveProjectFileDialog.FileName = projectFileName;

            _doNotConvertBtn.Tag = string.Empty;
            _convertToJpegBtn.Tag = ".jpg";
            _convertToPngBtn.Tag = ".png";

            var allReferenceFilesExists =
                referenceFrameFilePaths != null &&
                referenceFrameFilePaths.All(File.Exists);
            _copyFramesChb.Checked = allReferenceFilesExists;
            _copyFramesChb.Enabled = !isProjectOffline & allReferenceFilesExists;
            UpdateImageControlsAvailability();
        }

        public ExportWizard(
            IMessageReporter messageReporter,
            ReportGenerationParameters parameters)
            : this(messageReporter, ExportType.Report, parameters)
        {
            _seriesSelectorPage.Suppress = true;
        }

        #endregion

        #region Public Functions

        public IReadOnlyList<string> GetSelectedValues()
        {
            return _selectExportedDataPanel.GetSelectedValues();
        }

        #endregion

        #region Private Functions

        private void RegisterUiEvents()
        {
            _seriesSelectorPage.Commit +=
                SeriesSelectorPage_Commit;
            _fileFormatPage.Commit +=
                FileFormatPage_Commit;
            _chooseFile.Click +=
                ChooseFile_Click;
            _fileAndImagesPage.Commit +=
                FileAndImagesPage_Commit;
            _chooseProjectFile.Click +=
                ChooseProjectFile_Click;
            _copyFramesChb.CheckedChanged +=
                (s, e) => UpdateImageControlsAvailability();
            _fileAndImagesPage.Enter +=
                (s, e) => UpdateEstimatedPackageSize();
            _conversionTypeRbGroup.SelectedItemChanged +=
                (s, e) => UpdateEstimatedPackageSize();
        }

        private void UpdateImageControlsAvailability()
        {
            var isEnabled = _copyFramesChb.Checked;
            _convertToJpegBtn.Enabled = _convertToPngBtn.Enabled = _doNotConvertBtn.Enabled = isEnabled;
            _estimatedSizeHeaderLbl.Visible = _estimatedSizeLbl.Visible = isEnabled;
        }

        private void UpdateEstimatedPackageSize()
        {
            if (!CopyProjectFrames)
            {
                return;
            }

            var tempFilePaths = _referenceFrameFilePaths.ToArray();

            if (!string.IsNullOrEmpty(SelectedConversionExtension))
            {
                for (var i = 0; i < tempFilePaths.Length; i++)
                {
                    var refFrame = ImageLoader.LoadGrayImage(tempFilePaths[i], null);

                    // Saving images to disk as does not exist a Save function for memory streams
                    var tempFileName = Path.GetTempFileName();
                    var tempFilePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), tempFileName), SelectedConversionExtension);
                    File.Delete(tempFileName);
                    ImageLoader.SaveGrayImage(tempFilePath, refFrame);

                    tempFilePaths[i] = tempFilePath;
                }
            }

            var estimatedSize = tempFilePaths.Select(item => new FileInfo(item)).ToArray().Sum(item => item.Length * _frameCount);
            _estimatedSizeLbl.Text = (estimatedSize < 1048576 ? "<1" : (estimatedSize/1048576).ToString()) + " MB";

            // Deleting temporary files
            if (!string.IsNullOrEmpty(SelectedConversionExtension))
            {
                tempFilePaths.ForEach(File.Delete);
            }
        }

        private void SeriesSelectorPage_Commit(
            object sender,
            WizardPageConfirmEventArgs e)
        {
            if (GetSelectedValues().Count == 0)
            {
                e.Cancel = true;
                _messageReporter.ReportWarning(UiStrings.noDataToExport, null);
            }
        }

        private void FileFormatPage_Commit(
            object sender,
            WizardPageConfirmEventArgs e)
        {
            e.Cancel = string.IsNullOrEmpty(_exportedFilePath.Text);
            if (e.Cancel)
            {
                _messageReporter.ReportWarning(UiStrings.noOutputFile, null);
            }
        }

        private void ChooseFile_Click(
            object sender,
            EventArgs e)
        {
            SaveFileDialog saveFileDialog;
            switch (_exportType)
            {
                case ExportType.Hdf5Data:
                    saveFileDialog = _saveHdf5FileDialog;
                    break;
                case ExportType.StlData:
                    saveFileDialog = _saveStlFileDialog;
                    break;
                case ExportType.VtkData:
                    saveFileDialog = _saveVtkFileDialog;
                    break;
                case ExportType.Report:
                    saveFileDialog = _saveReportFileDialog;
                    break;
                default:
                    saveFileDialog = _saveCsvFileDialog;
                    break;
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                _exportedFilePath.Text = saveFileDialog.FileName;
            }
        }

        private void FileAndImagesPage_Commit(
            object sender,
            WizardPageConfirmEventArgs e)
        {
            e.Cancel = string.IsNullOrEmpty(_projectFilePath.Text);
            if (e.Cancel)
            {
                _messageReporter.ReportWarning(UiStrings.noOutputFile, null);
            }
        }

        private void ChooseProjectFile_Click(
            object sender,
            EventArgs e)
        {
            if (_saveProjectFileDialog.ShowDialog() == DialogResult.OK)
            {
                _projectFilePath.Text = _saveProjectFileDialog.FileName;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ExportWizard));
            this.WizardControl = new WizardControl();
            this._seriesSelectorPage = new WizardPage();
            this._selectExportedDataPanel = new SelectExportedDataPanel();
            this._fileFormatPage = new WizardPage();
            this._chooseFile = new IconButton();
            this._exportedFilePath = new TextBox();
            this._fileFormatPropertyGrid = new PropertyGrid();
            this._fileAndImagesPage = new WizardPage();
            this._estimatedSizeLbl = new Label();
            this._estimatedSizeHeaderLbl = new Label();
            this._convertToPngBtn = new RadioButton();
            this._convertToJpegBtn = new RadioButton();
            this._doNotConvertBtn = new RadioButton();
            this._copyFramesChb = new CheckBox();
            this._chooseProjectFile = new IconButton();
            this._projectFilePath = new TextBox();
            this._saveCsvFileDialog = new SaveFileDialog();
            this._saveStlFileDialog = new SaveFileDialog();
            this._saveProjectFileDialog = new SaveFileDialog();
            this._saveVtkFileDialog = new SaveFileDialog();
            this._saveHdf5FileDialog = new SaveFileDialog();
            this._saveReportFileDialog = new SaveFileDialog();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)(this.WizardControl)).BeginInit();
            this._seriesSelectorPage.SuspendLayout();
            this._fileFormatPage.SuspendLayout();
            this._fileAndImagesPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // WizardControl
            // 
            this.WizardControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.WizardControl, "WizardControl");
            this.WizardControl.Name = "WizardControl";
            this.WizardControl.Pages.Add(this._seriesSelectorPage);
            this.WizardControl.Pages.Add(this._fileFormatPage);
            this.WizardControl.Pages.Add(this._fileAndImagesPage);
            // 
            // _seriesSelectorPage
            // 
            this._seriesSelectorPage.Controls.Add(this._selectExportedDataPanel);
            this._seriesSelectorPage.Name = "_seriesSelectorPage";
            this._seriesSelectorPage.NextPage = this._fileFormatPage;
            resources.ApplyResources(this._seriesSelectorPage, "_seriesSelectorPage");
            // 
            // _selectExportedDataPanel
            // 
            resources.ApplyResources(this._selectExportedDataPanel, "_selectExportedDataPanel");
            this._selectExportedDataPanel.Name = "_selectExportedDataPanel";
            // 
            // _fileFormatPage
            // 
            this._fileFormatPage.Controls.Add(this._chooseFile);
            this._fileFormatPage.Controls.Add(this._exportedFilePath);
            this._fileFormatPage.Controls.Add(this._fileFormatPropertyGrid);
            this._fileFormatPage.IsFinishPage = true;
            this._fileFormatPage.Name = "_fileFormatPage";
            resources.ApplyResources(this._fileFormatPage, "_fileFormatPage");
            // 
            // _chooseFile
            // 
            resources.ApplyResources(this._chooseFile, "_chooseFile");
            this._chooseFile.Name = "_chooseFile";
            this._chooseFile.UseVisualStyleBackColor = true;
            // 
            // _exportedFilePath
            // 
            resources.ApplyResources(this._exportedFilePath, "_exportedFilePath");
            this._exportedFilePath.Name = "_exportedFilePath";
            this._exportedFilePath.ReadOnly = true;
            // 
            // _fileFormatPropertyGrid
            // 
            resources.ApplyResources(this._fileFormatPropertyGrid, "_fileFormatPropertyGrid");
            this._fileFormatPropertyGrid.Name = "_fileFormatPropertyGrid";
            this._fileFormatPropertyGrid.PropertySort = PropertySort.NoSort;
            this._fileFormatPropertyGrid.ToolbarVisible = false;
            // 
            // _fileAndImagesPage
            // 
            this._fileAndImagesPage.Controls.Add(this._estimatedSizeLbl);
            this._fileAndImagesPage.Controls.Add(this._estimatedSizeHeaderLbl);
            this._fileAndImagesPage.Controls.Add(this._convertToPngBtn);
            this._fileAndImagesPage.Controls.Add(this._convertToJpegBtn);
            this._fileAndImagesPage.Controls.Add(this._doNotConvertBtn);
            this._fileAndImagesPage.Controls.Add(this._copyFramesChb);
            this._fileAndImagesPage.Controls.Add(this._chooseProjectFile);
            this._fileAndImagesPage.Controls.Add(this._projectFilePath);
            this._fileAndImagesPage.IsFinishPage = true;
            this._fileAndImagesPage.Name = "_fileAndImagesPage";
            resources.ApplyResources(this._fileAndImagesPage, "_fileAndImagesPage");
            // 
            // _estimatedSizeLbl
            // 
            resources.ApplyResources(this._estimatedSizeLbl, "_estimatedSizeLbl");
            this._estimatedSizeLbl.Name = "_estimatedSizeLbl";
            // 
            // _estimatedSizeHeaderLbl
            // 
            resources.ApplyResources(this._estimatedSizeHeaderLbl, "_estimatedSizeHeaderLbl");
            this._estimatedSizeHeaderLbl.Name = "_estimatedSizeHeaderLbl";
            // 
            // _convertToPngBtn
            // 
            resources.ApplyResources(this._convertToPngBtn, "_convertToPngBtn");
            this._convertToPngBtn.Name = "_convertToPngBtn";
            this._convertToPngBtn.UseVisualStyleBackColor = true;
            // 
            // _convertToJpegBtn
            // 
            resources.ApplyResources(this._convertToJpegBtn, "_convertToJpegBtn");
            this._convertToJpegBtn.Name = "_convertToJpegBtn";
            this._convertToJpegBtn.UseVisualStyleBackColor = true;
            // 
            // _doNotConvertBtn
            // 
            resources.ApplyResources(this._doNotConvertBtn, "_doNotConvertBtn");
            this._doNotConvertBtn.Checked = true;
            this._doNotConvertBtn.Name = "_doNotConvertBtn";
            this._doNotConvertBtn.TabStop = true;
            this._doNotConvertBtn.UseVisualStyleBackColor = true;
            // 
            // _copyFramesChb
            // 
            resources.ApplyResources(this._copyFramesChb, "_copyFramesChb");
            this._copyFramesChb.Checked = true;
            this._copyFramesChb.CheckState = CheckState.Checked;
            this._copyFramesChb.Name = "_copyFramesChb";
            this._copyFramesChb.UseVisualStyleBackColor = true;
            // 
            // _chooseProjectFile
            // 
            resources.ApplyResources(this._chooseProjectFile, "_chooseProjectFile");
            this._chooseProjectFile.Name = "_chooseProjectFile";
            this._chooseProjectFile.UseVisualStyleBackColor = true;
            // 
            // _projectFilePath
            // 
            resources.ApplyResources(this._projectFilePath, "_projectFilePath");
            this._projectFilePath.Name = "_projectFilePath";
            this._projectFilePath.ReadOnly = true;
            // 
            // _saveCsvFileDialog
            // 
            this._saveCsvFileDialog.DefaultExt = "csv";
            resources.ApplyResources(this._saveCsvFileDialog, "_saveCsvFileDialog");
            // 
            // _saveStlFileDialog
            // 
            this._saveStlFileDialog.DefaultExt = "stl";
            resources.ApplyResources(this._saveStlFileDialog, "_saveStlFileDialog");
            // 
            // _saveProjectFileDialog
            // 
            this._saveProjectFileDialog.DefaultExt = "mpr";
            resources.ApplyResources(this._saveProjectFileDialog, "_saveProjectFileDialog");
            this._saveProjectFileDialog.RestoreDirectory = true;
            // 
            // _saveVtkFileDialog
            // 
            this._saveVtkFileDialog.DefaultExt = "vtk";
            resources.ApplyResources(this._saveVtkFileDialog, "_saveVtkFileDialog");
            // 
            // _saveHdf5FileDialog
            // 
            this._saveHdf5FileDialog.DefaultExt = "h5";
            resources.ApplyResources(this._saveHdf5FileDialog, "_saveHdf5FileDialog");
            // 
            // _saveReportFileDialog
            // 
            this._saveReportFileDialog.DefaultExt = "pdf";
            this._saveReportFileDialog.FileName = "Report.pdf";
            resources.ApplyResources(this._saveReportFileDialog, "_saveReportFileDialog");
            this._saveReportFileDialog.RestoreDirectory = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ExportWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.WizardControl);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ExportWizard";
            ((ISupportInitialize)(this.WizardControl)).EndInit();
            this._seriesSelectorPage.ResumeLayout(false);
            this._fileFormatPage.ResumeLayout(false);
            this._fileFormatPage.PerformLayout();
            this._fileAndImagesPage.ResumeLayout(false);
            this._fileAndImagesPage.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
