/*
 * Lets the user pick the source data for a new camera (chosen image files, an image folder, a
 * video file, or an existing project file) and reports each camera through the NewCameraImported
 * event. Call SetProjectType before browsing, because the project type decides which dialog opens
 * and how the result is turned into events. The browse click stores the chosen paths in
 * _inputFiles as one string, with paths separated by Environment.NewLine. AddNewCamera then splits
 * that string into event arguments. A project file can yield several cameras and so several
 * events. If no images can be read from it, a warning is shown instead.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository.Import;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Wizards.Views;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Wizards.Controls
{
    public class ImportCameraPanel : UserControl
    {
        /// <summary>
        /// The panel behaves as an image import until SetProjectType is called.
        /// </summary>
        private NewProjectType _projectType = NewProjectType.FromExistingImages;
        /// <summary>
        /// Holds the last browse result, either one path or several joined by Environment.NewLine.
        /// It is empty when the dialog was cancelled. AddNewCamera reads it, so it must be set
        /// before that call.
        /// </summary>
        private string _inputFiles;

        public ImportCameraPanel()
        {
            InitializeComponent();
            // Every dialog starts in the last project directory saved in the settings.
            _inputImageFilesDialog.InitialDirectory = Settings.Default.LastProjectDirectory;
            _inputMercuryProject.InitialDirectory = Settings.Default.LastProjectDirectory;
             _inputVideoFileDialog.InitialDirectory =  Settings.Default.LastProjectDirectory;
            _inputImageFolderDialog.SelectedPath = Settings.Default.LastProjectDirectory;


            RegisterUiEvents();

            
        }

        /// <summary>
        /// Raised once per imported camera. A project file raises it once per camera found in the
        /// file.
        /// </summary>
        internal event EventHandler<NewCameraImportedEventArgs> NewCameraImported;

        public bool CopyImageFiles => _copyImagesChb.Checked;
        public IMessageReporter MessageReporter { get; set; }


        /// <summary>
        /// For videos, the copy option is forced on and locked. The specific-images checkbox is
        /// shown only for image imports.
        /// </summary>
        public void SetProjectType(NewProjectType projectType)
        {
            this._projectType = projectType;

            var isVideoFile = _projectType == NewProjectType.FromExistingVideos;

            _copyImagesChb.Checked = isVideoFile;
            _copyImagesChb.Enabled = !isVideoFile;

            _selectSpecificImagesChb.Visible = _projectType == NewProjectType.FromExistingImages;
        }

        private void RegisterUiEvents()
        {
            _browseImportedData.Click += BrowseImportedData_Click;
        }
        

        /// <summary>
        /// Opens the dialog that matches the project type. An empty result, from a cancelled dialog
        /// or a folder with no images, adds no camera.
        /// </summary>
        private void BrowseImportedData_Click(object sender, EventArgs e)
        {
            if (_projectType == NewProjectType.FromExistingImages)
            {
                // The checkbox picks the multi-select file dialog; otherwise the whole chosen
                // folder is scanned.
                _inputFiles = _selectSpecificImagesChb.Checked ? BrowseImageFiles() : BrowseImageFolder();
            }
            else if (_projectType == NewProjectType.FromExistingVideos)
                _inputFiles = BrowseVideoFile();
            else if (_projectType == NewProjectType.FromExistingProject)
                _inputFiles = BrowseMercuryProject();
            else
                throw new NotSupportedException("Only project from existing file(s) are supported.");

            if (!string.IsNullOrEmpty(_inputFiles))
                AddNewCamera();

        }

        private string BrowseMercuryProject()
        {
            if (_inputMercuryProject.ShowDialog() == DialogResult.OK)
                return _inputMercuryProject.FileName;


            return string.Empty;
        }

        private string BrowseVideoFile()
        {
            if (_inputVideoFileDialog.ShowDialog() == DialogResult.OK)
                return _inputVideoFileDialog.FileName;


            return string.Empty;
        }

        private string BrowseImageFiles()
        {
            if (_inputImageFilesDialog.ShowDialog() == DialogResult.OK)
                return ConvertFilesArrayToSingleString(_inputImageFilesDialog.FileNames);
            

            return string.Empty;
        }

        /// <summary>
        /// Joins the paths with Environment.NewLine, so {"a.png","b.png"} becomes "a.png" + NewLine
        /// + "b.png". AddNewCamera depends on this separator to recover the first path.
        /// </summary>
        private string ConvertFilesArrayToSingleString(string[] files)
        {
            return string.Join(Environment.NewLine, files);
        }

        private string BrowseImageFolder()
        {
            // A cancelled dialog returns empty, and the file collector is then never created.
            if (_inputImageFolderDialog.ShowDialog() != DialogResult.OK)
                return string.Empty;

            var fileCollector = new AppFilePaths(LicenseManager.RegistrationManager.Instance.CurrentMapper);
            var imageFiles = fileCollector.GetImageFilesFromDirectory(_inputImageFolderDialog.SelectedPath);

            // The warning is shown, but the empty result is still returned, so
            // BrowseImportedData_Click adds no camera.
            if (string.IsNullOrEmpty(imageFiles))
                MessageReporter.ReportWarning(UiStrings.noImageFound, null);

            return imageFiles;
        }

        private void AddNewCamera()
        {
            string imageOrVideoPath;
            // For images, the preview is the first selected file and the full joined list is
            // passed as the image path.
            if (_projectType == NewProjectType.FromExistingImages)
            {
                imageOrVideoPath = _inputFiles;
                // For "a.png" + NewLine + "b.png" the preview becomes "a.png". A single path
                // without a separator is used unchanged.
                if (_inputFiles.Contains(Environment.NewLine))
                    imageOrVideoPath = _inputFiles.Substring(0, _inputFiles.IndexOf(Environment.NewLine, StringComparison.Ordinal));
                NewCameraImported?.Invoke(this, new NewCameraImportedEventArgs(imageOrVideoPath, _inputFiles, false));
               
            }
            else if (_projectType == NewProjectType.FromExistingVideos)
            {
                // A video has no preview path, and its image count is marked unknown because
                // frames are not listed.
                NewCameraImported?.Invoke(this, new NewCameraImportedEventArgs(null, _inputFiles, true));
            }
            else if (_projectType == NewProjectType.FromExistingProject)
            {
                var imagesOfAllCam = GetCameraImagesOfProjectFile();
                // One camera with an empty image list rejects the whole project, so no event is
                // raised for any camera.
                if (imagesOfAllCam == null || imagesOfAllCam.Any(item => item.Length == 0))
                {
                    MessageReporter.ReportWarning(UiStrings.importProjectFileFailed, null);
                }
                else
                {
                    foreach (var imagesOfCamera in imagesOfAllCam)
                    {
                        // Element 0 exists, because empty arrays were rejected above.
                        var firstImagePath = imagesOfCamera[0];
                        var imageFilePaths = ConvertFilesArrayToSingleString(imagesOfCamera);
                        NewCameraImported?.Invoke(this, new NewCameraImportedEventArgs(firstImagePath, imageFilePaths, false));
                    }
                }
            }
            else
                throw new NotSupportedException("Only project from existing file(s) are supported.");

            
        }

        /// <summary>
        /// Returns one path array per camera. It first tries the instance reader. If that throws or
        /// returns null, it tries the static Rc1 reader. Both exceptions are swallowed, so a null
        /// result means neither reader succeeded.
        /// </summary>
        private string[][] GetCameraImagesOfProjectFile()
        {
            var filePaths = new ProjectFilePaths(_inputFiles);

            string[][] result = null;

            try
            {
                result = filePaths.GetAllImageFilePaths();
            }
            catch (Exception)
            {
                // ignored
            }

            if (result == null)
            {
                try
                {
                    result = ProjectFilePaths.GetAllImageFilePathsRc1(_inputFiles);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
          
            return result;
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
            var resources = new ComponentResourceManager(typeof(ImportCameraPanel));
            this._inputVideoFileDialog = new OpenFileDialog();
            this._inputImageFilesDialog = new OpenFileDialog();
            this._inputMercuryProject = new OpenFileDialog();
            this._inputTimestampFile = new OpenFileDialog();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._copyImagesChb = new CheckBox();
            this._browseImportedData = new IconButton();
            this._selectSpecificImagesChb = new CheckBox();
            this._inputImageFolderDialog = new FolderBrowserDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _inputVideoFileDialog
            // 
            this._inputVideoFileDialog.DefaultExt = "avi";
            resources.ApplyResources(this._inputVideoFileDialog, "_inputVideoFileDialog");
            // 
            // _inputImageFilesDialog
            // 
            resources.ApplyResources(this._inputImageFilesDialog, "_inputImageFilesDialog");
            this._inputImageFilesDialog.Multiselect = true;
            // 
            // _inputMercuryProject
            // 
            resources.ApplyResources(this._inputMercuryProject, "_inputMercuryProject");
            // 
            // _inputTimestampFile
            // 
            resources.ApplyResources(this._inputTimestampFile, "_inputTimestampFile");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._copyImagesChb, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._browseImportedData, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._selectSpecificImagesChb, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _copyImagesChb
            // 
            resources.ApplyResources(this._copyImagesChb, "_copyImagesChb");
            this._copyImagesChb.Name = "_copyImagesChb";
            this._copyImagesChb.UseVisualStyleBackColor = true;
            // 
            // _browseImportedData
            // 
            resources.ApplyResources(this._browseImportedData, "_browseImportedData");
            this._browseImportedData.Name = "_browseImportedData";
            this._browseImportedData.UseVisualStyleBackColor = true;
            // 
            // _selectSpecificImagesChb
            // 
            resources.ApplyResources(this._selectSpecificImagesChb, "_selectSpecificImagesChb");
            this._selectSpecificImagesChb.Name = "_selectSpecificImagesChb";
            this._selectSpecificImagesChb.UseVisualStyleBackColor = true;
            // 
            // ImportCameraPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ImportCameraPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private OpenFileDialog _inputVideoFileDialog;
        private OpenFileDialog _inputImageFilesDialog;
        private OpenFileDialog _inputMercuryProject;
        private OpenFileDialog _inputTimestampFile;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox _copyImagesChb;
        private IconButton _browseImportedData;
        private FolderBrowserDialog _inputImageFolderDialog;
        private CheckBox _selectSpecificImagesChb;
    }

    /// <summary>
    /// Event payload for one camera. ImagePath holds either the newline-joined image list or the
    /// video path, and PreviewFilePath is null for videos.
    /// </summary>
    class NewCameraImportedEventArgs : EventArgs
    {
        public NewCameraImportedEventArgs(string previewFilePath, string importedImageOrVideoFile, bool imageCountUnknown)
        {
            PreviewFilePath = previewFilePath;
            ImagePath = importedImageOrVideoFile;
            ImageCountUnknown = imageCountUnknown;
        }

        public string PreviewFilePath { get; }

        public string ImagePath { get; }

        public bool ImageCountUnknown { get; }
    }
}
