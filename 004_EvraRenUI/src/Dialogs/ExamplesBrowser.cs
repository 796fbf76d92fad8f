/*
 * Lets the user browse example projects from a remote source and a local folder in a tree, and
 * download, revert, delete and open them. The constructor builds an ExampleBrowserAggregator on a
 * background worker while a modal progress dialog is shown; when the worker completes, that dialog
 * is closed with the result OK and the tree is rebuilt from the aggregator's category hierarchy.
 * Category nodes carry their ExampleCategory in Tag, while project nodes have no Tag and map to a
 * file through their Index in the parent category's ProjectFileNamesExt. Downloads run inside a
 * modal ProgressDialog that the aggregator's events fill in and close, and a downloaded images
 * archive is then unpacked by a second worker. Open sets DialogResult to OK, after which the
 * caller reads SelectedExampleLocalPath.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

using log4net;

using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.ExampleBrowser;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
   public partial class ExamplesBrowser : Form
   {
      private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Shared settings object: the source setters write straight into it, so edits made here are
      /// visible to whoever passed it in.
      /// </summary>
      readonly ExamplesSettings _examplesSettings;
      readonly IMessageReporter _messageReporter;
      readonly AppFilePaths _filePaths;

      /// <summary>
      /// Replaced by a new instance on every initialization, including each refresh.
      /// </summary>
      private ExampleBrowserAggregator _exampleBrowser;
      /// <summary>
      /// Set only while a download's modal dialog exists; the download event handlers write their
      /// progress into it.
      /// </summary>
      private ProgressDialog _progressDialog;
      /// <summary>
      /// Shared by initialization, image extraction and ShowInitWarning; it is disposed and nulled
      /// once each modal run ends.
      /// </summary>
      private SimpleProgressDialog _simpleProgressDialog;
      /// <summary>
      /// The selected project node, or null when nothing or only a category is selected.
      /// </summary>
      private TreeNode _selectedExample;
      private bool _isFormClosing;

      /// <summary>
      /// Shared by category nodes and downloaded project nodes.
      /// </summary>
      private readonly Font _boldFont;
      private readonly int _versionMajor;

      /// <summary>
      /// Blocks until the background initialization ends, because the progress dialog it opens is
      /// modal.
      /// </summary>
      public ExamplesBrowser(
         ExamplesSettings examplesSettings, 
         ILicenseMapper licenseMapper,
         IMessageReporter messageReporter, 
         AppFilePaths filePaths)
      {
         // The license mapper is used only for the window icon and is not kept.
         if (licenseMapper == null)
         {
            throw new ArgumentNullException("licenseMapper");
         }
         _examplesSettings = examplesSettings ?? throw new ArgumentNullException("examplesSettings");
         
         _messageReporter = messageReporter ?? throw new ArgumentNullException("messageReporter");
         _filePaths = filePaths ?? throw new ArgumentNullException("filePaths");

         InitializeComponent();
         InitializePanelWidth();

         // Returning here keeps the designer from creating the aggregator and touching the network
         // or disk; the bold font and version stay unset in that case.
         if (FormExtensions.IsInDesignMode())
         {
            return;
         }

         Icon = licenseMapper.MainWindowIcon;

         _boldFont = new Font(_exampleList.Font, FontStyle.Bold);
         _versionMajor = Assembly.GetExecutingAssembly().GetName().Version.Major;

         // Handlers must be attached before InitializeBrowserWithProgress starts the worker, or
         // its completion would neither close the progress dialog nor fill the tree.
         RegisterUiEvents();

         InitializeSources();
         InitializeBrowserWithProgress();

         ColorSetupFactory.SetFormColorSettings(this);

         splitContainer1.SplitterDistance += 10;
      }

      private void InitializeSources()
      {
         // Both boxes show the effective values: the stored setting when it is non-empty,
         // otherwise the default.
         _remoteSource.Text = RemoteSource;
         _localSource.Text = LocalExamplesFolder;
      }

      private void InitializePanelWidth()
      {

      }

      private void RegisterUiEvents()
      {
         _exampleList.AfterSelect += ExampleList_AfterSelect;
         _exampleList.MouseUp += ExampleList_MouseUp;
         _downloadBtn.Click += DownloadBtn_Click;
         _refreshBtn.Click += RefreshBtn_Click;
         _openSelectedBtn.Click += OpenSelectedBtn_Click;
         _deleteSelected.Click += DeleteSelected_Click;
         _exampleList.NodeMouseDoubleClick += ExampleList_NodeMouseDoubleClick;
         _extractFileBgrWorker.DoWork += ExtractFileBgrWorker_DoWork;
         _extractFileBgrWorker.RunWorkerCompleted += ExtractFileBgrWorker_RunWorkerCompleted;
         _initializeBgrWorker.DoWork += InitializeBgrWorker_DoWork;
         _initializeBgrWorker.RunWorkerCompleted += BgrWorker_RunWorkerCompleted;
         _exampleList.DrawNode += ExampleList_DrawNode;
         _chooseLocalSource.Click += ChooseLocalSource_Click;
         _resetSourceToDefault.Click += ResetSourceToDefault_Click;
         FormClosing += ExamplesDownloader_FormClosing;
      }

      /// <summary>
      /// Starts the worker, then blocks in the modal dialog until BgrWorker_RunWorkerCompleted sets
      /// its result to OK; ProgressDialog_FormClosing lets that close through. The dialog is shown
      /// only while its result is still None, so it is skipped when the result was already set.
      /// </summary>
      private void InitializeBrowserWithProgress()
      {
         if (!_initializeBgrWorker.IsBusy)
         {
            _simpleProgressDialog = new SimpleProgressDialog
            {
               Title = UiStrings.exampleBrowserInitalizing
            };
            _simpleProgressDialog.FormClosing += ProgressDialog_FormClosing;

            _initializeBgrWorker.RunWorkerAsync();

            if (_simpleProgressDialog.DialogResult == DialogResult.None)
            {
               _simpleProgressDialog.StartProgress();
               _simpleProgressDialog.ShowDialog();
            }

            _simpleProgressDialog.Dispose();
            _simpleProgressDialog = null;
         }
      }

      /// <summary>
      /// Runs on the initialization worker thread. Both the folder check and the URI parse report
      /// their own warnings, so a bad folder and a bad URL can yield two messages; the aggregator
      /// is built first, so it exists even when the folder step fails and Initialize is never
      /// called.
      /// </summary>
      private void InitializeExampleBrowser()
      {
         _exampleBrowser = new ExampleBrowserAggregator(_versionMajor, _filePaths);

         var dirsOk = PrepareDirectoryStructure();
         var remoteUri = GetRemoteUri();

         if (dirsOk)
         {
            try
            {
               // Called even when GetRemoteUri returned null after an invalid URL.
               _exampleBrowser.Initialize(remoteUri, LocalExamplesFolder);
            }
            catch (ExampleLocalBrowserException ex)
            {
               ShowInitWarning(UiStrings.exampleLocalBrowserInitError + "\n\n" + ex.Message);
               Log.Warn("Initialize LocalExampleBrowser failed! " + ex);
            }
            catch (ExampleRemoteBrowserException ex)
            {
               ShowInitWarning(UiStrings.examplesFailedToConnect + "\n\n" + ex.Message);
               Log.Warn("Initialize RemoteExampleBrowser failed! " + ex);
               // A remote failure keeps the local side: only the remote part is released, and the
               // event wiring below still runs.
               ReleaseRemoteBrowser();
            }

            if (_exampleBrowser != null)
            {
               // Subscribed after Initialize, so these handlers only ever see downloads started
               // from DownloadSelectedExample.
               _exampleBrowser.DownloadFileStarting += RemoteBrowser_DownloadFileStarting;
               _exampleBrowser.DownloadAllFilesFinished += RemoteBrowser_DownloadAllFilesFinished;
               _exampleBrowser.DownloadFileFinished += RemoteBrowser_DownloadFileFinished;
               _exampleBrowser.DownloadProgressChanged += RemoteBrowser_DownloadProgressChanged;

               //browsing works but download page does not contain examples (blocked download from subnet or Company server)
               if (_exampleBrowser.RootExampleCategory.Subcategories == null)
               {
                  ShowInitWarning(UiStrings.examplesFailedToConnect + "\n\nPage does not contain EvraRen examples!");
                  Log.Warn("Initialize RemoteExampleBrowser failed! Page does not contain EvraRen examples!");
                  ReleaseRemoteBrowser();
                  _exampleBrowser.RefreshLocalBrowser();
               }
            }
         }
      }

      /// <summary>
      /// Returns false only on IOException; any other exception is left to propagate out of the
      /// worker.
      /// </summary>
      private bool PrepareDirectoryStructure()
      {
         var localExamplesDirOk = false;
         var localDir = LocalExamplesFolder;

         try
         {
            FileManager.CreateFolderIfNotExists(localDir);
            localExamplesDirOk = true;
         }
         catch (IOException ex)
         {
            ShowInitWarning("Failed to create local folder: " + localDir + "\n\n" + ex.Message);
         }

         return localExamplesDirOk;
      }

      /// <summary>
      /// An unparsable URL is reported and turned into null instead of an exception.
      /// </summary>
      private Uri GetRemoteUri()
      {
         try
         {
            return new Uri(RemoteSource);
         }
         catch (UriFormatException ex)
         {
            ShowInitWarning(UiStrings.notValidRemoteSource + "\n\n" + ex.Message);
            return null;
         }
      }

      /// <summary>
      /// May run on the worker thread, so the work is marshalled through the dialog; the progress
      /// dialog is hidden first so the warning is not covered by it. A dialog is created when none
      /// exists, so callers outside a progress run still get the warning.
      /// </summary>
      private void ShowInitWarning(string message)
      {
         if (_simpleProgressDialog == null)
         {
            _simpleProgressDialog = new SimpleProgressDialog();
         }

         _simpleProgressDialog.InvokeIfRequired(() => 
         {
            _simpleProgressDialog.Visible = false;
            _messageReporter.ReportWarning(message, message);
         }, false);
      }

      /// <summary>
      /// The root category itself gets no node: its subcategories become the top-level nodes. A
      /// category with null Subcategories is a leaf, and gets one empty, untagged node per project
      /// file; UpdateNodeAppearance later gives these their text. If the root is itself a leaf,
      /// these project nodes land at the top level without a parent.
      /// </summary>
      private void AddNewNode(TreeNodeCollection treeNode, ExampleCategory category)
      {
         if (category.Subcategories == null)
         {
            for (int i = 0; i < category.ProjectFileNamesExt.Count; i++)
            {
               var item = new TreeNode();
               treeNode.Add(item);
            }
            return;
         }

         foreach (var item in category.Subcategories)
         {
            var newNode = new TreeNode(item.Name)
            {
               Tag = item
            };
            treeNode.Add(newNode);

            AddNewNode(newNode.Nodes, item);
         }
      }

      /// <summary>
      /// Text is rebuilt from GetExampleName on every pass, so the out-of-date and modified
      /// suffixes are not appended twice when this runs again after a download or extraction.
      /// </summary>
      private void UpdateNodeAppearance(TreeNodeCollection treeNodes)
      {
         foreach (var node in treeNodes)
         {
            if (node is TreeNode item)
            {
               //Category node
               if (item.Tag is ExampleCategory)
               {
                  item.NodeFont = _boldFont;
                  UpdateNodeAppearance(item.Nodes);
               }
               //Project node - parent node exists and node is child
               else if (!(item.Tag is ExampleCategory) && item.Parent != null)
               {
                  var parentTreeNode = (ExampleCategory)item.Parent.Tag;
                  // The node's position among its siblings is its index into the parent category's
                  // file list; the order set by AddNewNode must stay in step with that list.
                  var projectFileNameExt = parentTreeNode.ProjectFileNamesExt[item.Index];

                  item.Text = parentTreeNode.GetExampleName(item.Index);

                  var isUpToDate = _exampleBrowser.IsExampleUpToDate(parentTreeNode.Name, parentTreeNode.RelativePath, projectFileNameExt);
                  if (!isUpToDate)
                  {
                     item.Text += " (" + UiStrings.outOfDate + ")";
                  }
                  var isDownloaded = _exampleBrowser.IsExampleDownloaded(parentTreeNode.RelativePath, projectFileNameExt);
                  var alreadyOpened = _exampleBrowser.ExampleAlreadyOpened(parentTreeNode.RelativePath, projectFileNameExt);
                  SetTreeNodeAppearance(item, isUpToDate, isDownloaded, alreadyOpened);
               }
               else
               //remote page does not contain examples
               {
                  item.ImageIndex = 2;
                  item.SelectedImageIndex = 2;
                  UpdateNodeAppearance(item.Nodes);
               }

            }
         }
      }

      private void SetTreeNodeAppearance(TreeNode node, bool isUpToDate, bool isDownloaded, bool alreadyOpened)
      {
         // Index 1 marks a downloaded example and 0 one not yet downloaded, as in the order of the
         // image list; downloaded projects are also bold, others fall back to the tree's font.
         node.ImageIndex = isDownloaded ? 1 : 0;
         node.SelectedImageIndex = isDownloaded ? 1 : 0;
         node.ForeColor = isUpToDate ? Color.Black : Color.Red;
         node.NodeFont = isDownloaded ? _boldFont : null;

         if (alreadyOpened)
         {
            node.Text += " (" + UiStrings.modified + ")";
         }
      }

      /// <summary>
      /// Rebuilds the whole tree, so node references held elsewhere, such as _selectedExample,
      /// point at removed nodes; callers clear the selection first.
      /// </summary>
      private void UpdateExampleList()
      {
         _exampleList.Nodes.Clear();
         if (_exampleBrowser.RootExampleCategory != null)
         {
            AddNewNode(_exampleList.Nodes, _exampleBrowser.RootExampleCategory);
            UpdateNodeAppearance(_exampleList.Nodes);
         }

         _exampleList.ExpandAll();
         if (_exampleList.Nodes.Count > 0)
         {
            _exampleList.Nodes[0].EnsureVisible();
         }
      }

      /// <summary>
      /// Only an untagged node counts as a project, so selecting a category clears the selection
      /// and the details pane. The name shown is the node text, including any suffixes such as out
      /// of date.
      /// </summary>
      private void UpdateSelectedNode(TreeNode selectedNode)
      {
         _messageReporter.RunBlockingWithReporting(() =>
         {
            string exampleName = string.Empty;
            _selectedExample = null;

            if (selectedNode != null && selectedNode.Tag == null) // project file selected
            {
               exampleName = selectedNode.Text;
               _selectedExample = selectedNode;
            }

            _selectedExampleName.Text = exampleName;
            UpdateExampleDescription();
            UpdateDownloadButtonText();
         });
      }

      /// <summary>
      /// A null description or RTF text the control rejects with ArgumentException both leave the
      /// box empty.
      /// </summary>
      private void UpdateExampleDescription()
      {
         string rtfDescription = null;

         if (_selectedExample != null)
         {
            var categoryRelPath = SelectedCategory.RelativePath;
            var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[_selectedExample.Index];
            rtfDescription = _exampleBrowser.GetRtfDescription(categoryRelPath, projectFileNameExt);
         }

         try
         {
            _descriptionRTF.Rtf = rtfDescription ?? string.Empty;
         }
         catch (ArgumentException)
         {
            _descriptionRTF.Rtf = string.Empty;
         }
      }

      /// <summary>
      /// The button reads revert for an example already on disk and download otherwise; both go
      /// through the same DownloadSelectedExample path.
      /// </summary>
      private void UpdateDownloadButtonText()
      {
         if (_selectedExample != null)
         {
            var categoryRelPath = SelectedCategory.RelativePath;
            var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[_selectedExample.Index];

            if (_exampleBrowser.IsExampleDownloaded(categoryRelPath, projectFileNameExt))
            {
               _downloadBtn.Text = UiStrings.revertProject;
               return;
            }
         }

         _downloadBtn.Text = UiStrings.download;
      }

      /// <summary>
      /// Returns true only when the download ran to the end without cancel or exception. Checks run
      /// in order: remote ready, a selection exists, the example exists remotely; each failure
      /// warns and returns false.
      /// </summary>
      private bool DownloadSelectedExample()
      {
         if (!CheckRemoteBrowserReadyState())
         {
            return false;
         }

         if (_selectedExample == null)
         {
            _messageReporter.ReportWarning(UiStrings.exampleNotSelect, null);
            return false;
         }

         var index = _selectedExample.Index;
         var categoryRelPath = SelectedCategory.RelativePath;
         var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[index];
         var projectName = SelectedCategory.GetExampleName(index);

         var localCategoryPath = Path.Combine(LocalExamplesFolder, categoryRelPath);

         if (!_exampleBrowser.CheckIfExampleExists(categoryRelPath, projectFileNameExt))
         {
            _messageReporter.ReportWarning(UiStrings.exampleNotAvailable, null);
            return false;
         }

         try
         {
            using (_progressDialog = new ProgressDialog())
            {
               _progressDialog.MainLabel.Text = UiStrings.downloading + " \"" + projectName + "\" " + UiStrings.example + "...";
               _progressDialog.ProgressBarLbl.Text = UiStrings.exampleDownloadInit + "...";
               _progressDialog.ProgressBarTotalLbl.Text = UiStrings.downloaded + " 0 " + UiStrings.downloadedFiles;

               // Starts the transfer; the events handled by the RemoteBrowser_ methods fill in
               // this dialog while it is shown and close it with OK once all files are done.
               _exampleBrowser.DownloadExampleFromCategory(SelectedCategory, projectFileNameExt, localCategoryPath);

               var dialogResult = _progressDialog.ShowDialog();
               // A Cancel result stops the transfer; RemoteBrowser_DownloadAllFilesFinished then
               // sees it as cancelled and deletes what was written.
               if (dialogResult == DialogResult.Cancel)
               {
                  _exampleBrowser.CancelDownloading();
                  return false;
               }
            }

            // Checked after the dialog is gone, so extraction gets its own modal progress dialog.
            if (_exampleBrowser.IsImagesArchiveDownloaded(categoryRelPath, Path.GetFileNameWithoutExtension(projectFileNameExt)))
            {
               ExtractImagesArchive();
            }
         }
         catch (Exception ex)
         {
            _messageReporter.ReportWarning(UiStrings.exampleDownloadError + ": " + ex.Message, null);
            Log.Error("Download example error.", ex);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Same modal pattern as InitializeBrowserWithProgress, closed by
      /// ExtractFileBgrWorker_RunWorkerCompleted; it runs only when no extraction is already busy.
      /// </summary>
      private void ExtractImagesArchive()
      {
         if (!_extractFileBgrWorker.IsBusy)
         {
            _simpleProgressDialog = new SimpleProgressDialog
            {
               Title = UiStrings.extractingImages
            };
            _simpleProgressDialog.FormClosing += ProgressDialog_FormClosing;

            _extractFileBgrWorker.RunWorkerAsync();

            if (_simpleProgressDialog.DialogResult == DialogResult.None)
            {
               _simpleProgressDialog.ShowDialog();
            }

            _simpleProgressDialog.Dispose();
            _simpleProgressDialog = null;
         }
      }

      /// <summary>
      /// A missing local copy is offered for download, and the form closes only if that download
      /// succeeds or the copy was already there.
      /// </summary>
      private void OpenSelectedExample()
      {
         bool canOpen = false;
         if (_selectedExample == null)
         {
            _messageReporter.ReportWarning(UiStrings.exampleNotSelect, null);
         }
         else
         {
            var categoryRelPath = SelectedCategory.RelativePath;
            var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[_selectedExample.Index];

            if (!_exampleBrowser.IsExampleDownloaded(categoryRelPath, projectFileNameExt))
            {
               if (_messageReporter.AskYesNoQuestion(UiStrings.exampleIsNotDownloaded).Result == EnhancedDialogResult.Yes)
               {
                  if (DownloadSelectedExample())
                  {
                     canOpen = true;
                  }
               }
            }
            else
            {
               canOpen = true;
            }
         }

         if (canOpen)
         {
            // The open button carries no DialogResult (Mono would close the form by it before this
            // handler runs), so the browser closes here only with an example to open.
            DialogResult = DialogResult.OK;
         }
      }

      private bool CheckRemoteBrowserReadyState()
      {
         var isReadyState = _exampleBrowser.CheckRemoteBrowserReadyState();

         if (!isReadyState)
         {
            _messageReporter.ReportWarning(UiStrings.examplesFailedToConnect, null);
         }

         return isReadyState;
      }

      private void ReleaseRemoteBrowser()
      {
         _exampleBrowser.ReleaseRemoteBrowser();
      }

      /// <summary>
      /// Disposes the aggregator created during initialization together with the form's components
      /// and bold font.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            components?.Dispose();
            _boldFont.Dispose();
            _exampleBrowser.Dispose();
         }

         base.Dispose(disposing);
      }

      #region UI controller

      /// <summary>
      /// Null when no project is selected or the project node has no category parent, so callers
      /// that dereference it first check _selectedExample.
      /// </summary>
      private ExampleCategory SelectedCategory
      {
         get
         {
            return (_selectedExample?.Parent?.Tag) as ExampleCategory;
         }
      }

      /// <summary>
      /// For example a folder C:\Ex, relative path Basic and file a.prj give C:\Ex\Basic\a.prj;
      /// null without a selection.
      /// </summary>
      public string SelectedExampleLocalPath
      {
         get
         {
            if (_selectedExample != null)
            {
               var categoryRelPath = SelectedCategory.RelativePath;
               var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[_selectedExample.Index];
               return Path.Combine(LocalExamplesFolder, categoryRelPath, projectFileNameExt);
            }
            return null;
         }
      }

      /// <summary>
      /// An empty stored path falls back to the default folder, so saving an empty text restores
      /// the default on the next read.
      /// </summary>
      private string LocalExamplesFolder
      {
         get
         {
            if (!string.IsNullOrEmpty(_examplesSettings.ExamplesLocalPath))
            {
               return _examplesSettings.ExamplesLocalPath;
            }
            else
            {
               return _filePaths.ExamplesDefaultFolder;
            }
         }
         set
         {
            _examplesSettings.ExamplesLocalPath = value;
         }
      }

      /// <summary>
      /// A stored URL wins when non-empty; otherwise the URL of the current registration mapper is
      /// used.
      /// </summary>
      private string RemoteSource
      {
         get
         {
            var companyUrl = RegistrationManager.Instance.CurrentMapper.ExamplesUrl;

            if (!string.IsNullOrEmpty(_examplesSettings.Url))
            {
               return _examplesSettings.Url;
            }
            else
            {
               return companyUrl;
            }
         }
         set
         {
            _examplesSettings.Url = value;
         }
      }

      #endregion UI

      #region UI events

      private void ExamplesDownloader_FormClosing(object sender, FormClosingEventArgs e)
      {
         _isFormClosing = true;
         ReleaseRemoteBrowser();
         _boldFont.Dispose();
      }

      /// <summary>
      /// Assigned to both simple progress dialogs. The compound assignment can only clear Cancel:
      /// with the result OK it becomes false, otherwise it keeps whatever value it already had.
      /// </summary>
      private static void ProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
      {
         // The progress dialog refuses the user's closing, and Mono reports the close that setting its result
         // makes as the user's: the browser's own close (by the result OK) goes through.
         e.Cancel &= ((Form)sender).DialogResult != DialogResult.OK;
      }

      private void ExampleList_AfterSelect(object sender, TreeViewEventArgs e)
      {
         UpdateSelectedNode(e.Node);
      }

      /// <summary>
      /// If a mouse-up leaves the remembered project node unselected, the selection is cleared so
      /// the buttons do not act on a stale node.
      /// </summary>
      private void ExampleList_MouseUp(object sender, MouseEventArgs e)
      {
         if (_selectedExample != null && !_selectedExample.IsSelected)
         {
            UpdateSelectedNode(null);
         }
      }

      private void DownloadBtn_Click(object sender, EventArgs e)
      {
         if (_selectedExample == null)
         {
            _messageReporter.ReportWarning(UiStrings.exampleNotSelect, null);
            return;
         }

         // The selection is checked before the blocking wrapper, so a missing selection only shows
         // a warning.
         _messageReporter.RunBlockingWithReporting(() => 
         {
            DownloadSelectedExample();
         });
      }

      /// <summary>
      /// Text box values become the stored settings first, so the new initialization reads them
      /// through LocalExamplesFolder and RemoteSource.
      /// </summary>
      private void RefreshBtn_Click(object sender, EventArgs e)
      {
         LocalExamplesFolder = _localSource.Text;
         RemoteSource = _remoteSource.Text;

         ReleaseRemoteBrowser();
         InitializeBrowserWithProgress();

         ColorSetupFactory.SetFormColorSettings(this);
      }

      /// <summary>
      /// One context menu serves both source boxes; SourceControl tells which box opened it, and
      /// only that source is reset and saved.
      /// </summary>
      private void ResetSourceToDefault_Click(object sender, EventArgs e)
      {
         if (_sourcesContextMenu.SourceControl == _localSource)
         {
            LocalExamplesFolder = _filePaths.ExamplesDefaultFolder;
            _localSource.Text = LocalExamplesFolder;
         }
         else
         if (_sourcesContextMenu.SourceControl == _remoteSource)
         {
            RemoteSource = RegistrationManager.Instance.CurrentMapper.ExamplesUrl;
            _remoteSource.Text = RemoteSource;
         }
      }

      /// <summary>
      /// Preselects the current folder only when it exists. The choice updates only the text box;
      /// it reaches the settings when Refresh is pressed.
      /// </summary>
      private void ChooseLocalSource_Click(object sender, EventArgs e)
      {
         if (Directory.Exists(_localSource.Text))
         {
            _localSourceFolderBrowser.SelectedPath = _localSource.Text;
         }
         if (_localSourceFolderBrowser.ShowDialog() == DialogResult.OK)
         {
            _localSource.Text = _localSourceFolderBrowser.SelectedPath;
         }
      }

      private void OpenSelectedBtn_Click(object sender, EventArgs e)
      {
         OpenSelectedExample();
      }


      /// <summary>
      /// Only an example that is on disk can be deleted, and only after the user confirms.
      /// </summary>
      private void DeleteSelected_Click(object sender, EventArgs e)
      {
         if (_selectedExample == null)
         {
            _messageReporter.ReportWarning(UiStrings.exampleNotSelect, null);
            return;
         }

         var relPath = SelectedCategory.RelativePath;
         var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[_selectedExample.Index];

         if (_exampleBrowser.IsExampleDownloaded(relPath, projectFileNameExt))
         {
            if (_messageReporter.AskYesNoQuestion(UiStrings.deleteExampleQuestion).Result == EnhancedDialogResult.Yes)
            {
               DeleteExampleAndUpdeteList(relPath, projectFileNameExt);
            }
         }
         else
         {
            _messageReporter.ReportWarning(UiStrings.exampleCanNotBeDeleted, null);
         }
      }

      /// <summary>
      /// The local state is refreshed and the tree rebuilt even when deletion failed, so the list
      /// shows what actually remains on disk.
      /// </summary>
      private void DeleteExampleAndUpdeteList(string categoryRelPath, string projectFileNameExt)
      {
         try
         {
            _exampleBrowser.DeleteLocalExample(categoryRelPath, projectFileNameExt);
         }
         catch (Exception ex)
         {
            _messageReporter.ReportWarning(UiStrings.exampleDeleteError + " " + ex.Message, null);
         }
         _exampleBrowser.RefreshLocalBrowser();

         UpdateSelectedNode(null);
         UpdateExampleList();
      }

      /// <summary>
      /// Goes through the open button so a double click behaves exactly like pressing Open on the
      /// node selected by the first click.
      /// </summary>
      private void ExampleList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
      {
         _openSelectedBtn.PerformClick();
      }

      #endregion UI events

      #region Background executable methods

      /// <summary>
      /// Runs on the worker thread; warnings from it reach the user through ShowInitWarning.
      /// </summary>
      private void InitializeBgrWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         InitializeExampleBrowser();
      }

      /// <summary>
      /// Setting OK on the progress dialog both ends its modal loop and gets past
      /// ProgressDialog_FormClosing; the selection is cleared before the tree is rebuilt because
      /// the old nodes are discarded.
      /// </summary>
      private void BgrWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         _simpleProgressDialog?.InvokeIfRequired(() => _simpleProgressDialog.DialogResult = DialogResult.OK, true);

         UpdateSelectedNode(null);
         UpdateExampleList();
      }

      private void ExtractFileBgrWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         _simpleProgressDialog?.InvokeIfRequired(() => _simpleProgressDialog.DialogResult = DialogResult.OK, true);

         UpdateNodeAppearance(_exampleList.Nodes);
      }

      /// <summary>
      /// Handles every project file of the selected category, not only the selected one. Each
      /// archive is unpacked into its project data folder and then removed; a failed extraction is
      /// reported and the delete is still tried.
      /// </summary>
      private void ExtractFileBgrWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         var category = SelectedCategory;

         if (category != null)
         {
            foreach (var projectFileNameExt in category.ProjectFileNamesExt)
            {
               var projectDataFolderName = ProjectFilePaths.GetProjectDataDirName(Path.GetFileNameWithoutExtension(projectFileNameExt));

               var archivePath = Path.Combine(LocalExamplesFolder, category.RelativePath, projectDataFolderName, _filePaths.ExampleImagesArchiveName);
               var extractDir = Path.Combine(LocalExamplesFolder, category.RelativePath, projectDataFolderName);

               if (File.Exists(archivePath))
               {
                  try
                  {
                     FileManager.ExtractFileToDirectory(archivePath, extractDir);
                  }
                  catch (IOException ex)
                  {
                     _messageReporter.ReportError(ex.Message, "Extract example images archive failed.", ex);
                  }

                  try
                  {
                     FileManager.DeleteFile(archivePath);
                  }
                  catch (IOException ex)
                  {
                     _messageReporter.ReportWarning(ex.Message, "Failed to delete archive.");
                  }
               }
            }
         }
      }

      private void RemoteBrowser_DownloadFileStarting(object sender, DownloadFileStartingEventArgs e)
      {
         _progressDialog.ProgressBarLbl.Text = UiStrings.exampleDownloadFile + " " + e.FileName;
      }

      private void RemoteBrowser_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
      {
         // The reported percentage goes to the per-file bar unchanged.
         _progressDialog.ProgressBar.Value = e.ProgressPercentage;
      }

      private void RemoteBrowser_DownloadFileFinished(object sender, DownloadFileFinishedEventArgs e)
      {
         var downloadedStateLabelText = UiStrings.downloaded + string.Format(" {0}/{1} ", e.DownloadedFileCount, e.TotalToDownloadFile) + UiStrings.downloadedFiles;
         _progressDialog.ProgressBarTotalLbl.Text = downloadedStateLabelText;
         // For example 3 of 8 files gives 3 / 8.0 * 100 = 37.5, truncated to 37.
         _progressDialog.ProgressBarTotal.Value = (int)(e.DownloadedFileCount / (double)e.TotalToDownloadFile * 100.0);
      }

      /// <summary>
      /// Closing with OK ends the modal ShowDialog in DownloadSelectedExample; the selection is
      /// still the downloaded example because that dialog is modal, so a cancelled run deletes that
      /// example's partial files.
      /// </summary>
      private void RemoteBrowser_DownloadAllFilesFinished(object sender, QueueDownloadedEventArgs e)
      {
         _progressDialog.DialogResult = DialogResult.OK;
         _progressDialog.Close();

         if (e.Cancelled)
         {
            var relPath = SelectedCategory.RelativePath;
            var projectFileNameExt = SelectedCategory.ProjectFileNamesExt[_selectedExample.Index];
            _exampleBrowser.DeleteLocalExample(relPath, projectFileNameExt);
         }

         _exampleBrowser.RefreshLocalBrowser();

         UpdateNodeAppearance(_exampleList.Nodes);
         UpdateExampleDescription();
         UpdateDownloadButtonText();
      }

      #endregion Background executable methods

      #region Example list node drawing

      /// <summary>
      /// Draws only the text: the row is filled with the themed background, and text starts at the
      /// bounds' X. For example level 2 with indent 19, a 16-pixel image, X = 60 and a 300-pixel
      /// client width give a margin of 60 + 38 + 16 = 114 and a text width of 300 - 114 - 2 = 184.
      /// </summary>
      private void ExampleList_DrawNode(object sender, DrawTreeNodeEventArgs e)
      {
         Rectangle nodeBounds = e.Bounds;
         Font nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;
         int treeViewIndentSize = e.Node.Level * e.Node.TreeView.Indent;

         int nodeImageWidth = 0;
         // The image width is counted only when the node's index falls inside the image list.
         if (e.Node.ImageIndex >= 0 && e.Node.ImageIndex < e.Node.TreeView.ImageList?.Images.Count)
         {
            nodeImageWidth = e.Node.TreeView.ImageList.ImageSize.Width;
         }

         // Erase everything
         e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.TreeViewNodesBackColor)), nodeBounds);
         Color textColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.TreeViewNodesForeColor);

         // Top-level category nodes are drawn red unless selected, where the selected foreground
         // takes over.
         if (e.Node.Level == 0)
         {
            if (e.Node.Tag is ExampleCategory)
            {
               textColor = Color.Red;
            }
         }

         int textMarginLeft = nodeBounds.X + treeViewIndentSize + nodeImageWidth;
         Rectangle textRect = new Rectangle(nodeBounds.X, nodeBounds.Y, e.Node.TreeView.ClientSize.Width - textMarginLeft - 2, nodeBounds.Height);
         if (e.Node.IsSelected)
         {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.TreeViewSelectedNodeBackground)), textRect);
            textColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.TreeViewSelectedNodeForeground);
         }

         TextRenderer.DrawText(
             e.Graphics,
             e.Node.Text,
             nodeFont,
             textRect,
             textColor,
             TextFormatFlags.VerticalCenter);
      }

      #endregion
   }
}
