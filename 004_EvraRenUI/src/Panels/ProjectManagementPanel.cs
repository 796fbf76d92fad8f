using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Base;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Panels
{
    public class ProjectManagementPanel : UserControl, IProjectManagementPanelView
    {
        private readonly TreeNodeCollection _projectNodes;
        private readonly ProjectTreeView _projectsListBox;
        
        private TreeNode _activeProjectNode;
        private TreeNodeCollection _batchNodes;
        private Lazy<ProjectManagementPresenter> _presenter;

        private ICursorManager _cursorManager;

        private readonly string _storageInfoBatchesFormat = UiStrings.batchesStr + ": {0}"; 
        private readonly string _storageInfoFramesFormat = UiStrings.framesStr + ": {0}";

        private int _activeProjectIndex = -1;
        
        public ProjectManagementPanel()
        {
            InitializeComponent();
            
            if (this.IsInDesignMode())
                return;
            
            _projectsListBox = new ProjectTreeView { Dock = DockStyle.Fill };
            _projectNodes = _projectsListBox.Nodes;
            _treeViewPanel.Controls.Add(_projectsListBox, 0, 0);
            
            SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
            SetVisibilityOfIndividualButtons();
            RegisterUiEvents();

            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;
            ColorSetupFactory.SetControlColorSettings(this);
        }

        private int ActiveProjectIndex
        {
            get => _activeProjectIndex; 
            set
            {
                bool isValueOutOfRange = value < 0 || value > _projectNodes.Count;
                _activeProjectIndex = isValueOutOfRange ? -1 : value;
                if (isValueOutOfRange)
                    return;
                    
                _activeProjectNode = _projectNodes[_activeProjectIndex];
                _batchNodes = _projectNodes[_activeProjectIndex].Nodes;
            }
        }

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        bool IView.Enabled { get => Enabled; set => Enabled = value; }
        public bool VetoWindowClose { get; set; }
        
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<ProjectManagementPresenter>();
        }

        public void ReleaseResources()
        {
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }

        #region Registration

        private void RegisterUiEvents()
        {
            _projectsListBox.NodeMouseClick += Projects_NodeClick;
            _projectsListBox.AfterLabelEdit += Projects_AfterLabelEdit;
            _showInFolderBtn.Click += ShowInFolderBtn_Click;
            _copyProjectBtn.Click += CopyProjectBtn_Click;
            _renameProjectBtn.Click += RenameProjectBtn_Click;
            _deleteProjectBtn.Click += DeleteProjectBtn_Click;
        }

        #endregion

        #region GUI modi setup

        private void SetGuiBasedOnLicense(ILicenseMapper mapper)
        {
            _projectLayout.Visible = mapper.GetFeatureBool(LicensedFeature.MULTIBATCH);
        }

        private void SetVisibilityOfIndividualButtons()
        {
            bool hideAllButtons = RegistrationManager.Instance.IsUiAccessRestricted && 
                                  Settings.Default.SystemParameters.RestrictedAccessParameters.HideProjectManagementPanel;
            SuspendLayout();
            _copyProjectBtn.Visible = !hideAllButtons;
            _renameProjectBtn.Visible = !hideAllButtons; 
            _deleteProjectBtn.Visible = !hideAllButtons;
            ResumeLayout();
        }

        #endregion

        #region Apply changes and events

        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
            SetVisibilityOfIndividualButtons();
        }

        private bool RenameActiveProject()
        {
            bool success = true;
            Link.RunEventHandler(() =>
            {
                success = _presenter.Value.RenameActiveProject(_activeProjectNode.Text);
            });
            
            if (success) 
                UpdateProjectFilePath();
            return success;
        }

        private void UpdateProjectFilePath()
        {
            string oldProjectFilePath = (string)_activeProjectNode.Tag;
            string oldExtension = Path.GetExtension(oldProjectFilePath);
            int lastPathSeparatorIndex = oldProjectFilePath.LastIndexOf("\\", StringComparison.Ordinal);
            _activeProjectNode.Tag = oldProjectFilePath.Substring(0, lastPathSeparatorIndex + 1) + _activeProjectNode.Text + oldExtension;
        }

        private void ChangeActiveProject()
        {
            if (ActiveProjectIndex != -1)
            {
                Link.RunEventHandler(() =>
                {
                    string selectProject = (string)_activeProjectNode.Tag;
                    _presenter.Value.ChangeActiveProject(selectProject, true);
                });
            }
        }

        private void EnableProjectLabelEdit()
        {
            _projectsListBox.LabelEdit = true;
            _projectsListBox.SelectedNode = _activeProjectNode;
            _activeProjectNode.BeginEdit();
        }

        private void CheckActiveProjectNode()
        {
            if (ActiveProjectIndex == -1)
                return;
            
            Link?.RunBlocking(() =>
            {
                _activeProjectNode.StateImageIndex = 0;
                _activeProjectNode.EnsureVisible();
                _activeProjectNode.ExpandAll();
            });
        }

        private void UncheckActiveProjectNode()
        {
            if (_activeProjectNode != null)
            {
                _activeProjectNode.StateImageIndex = 1;
                _activeProjectNode.Collapse();
            }
        }

        private void AddProjectDescription(FrameStorageDataInfo? info)
        {
            if (ActiveProjectIndex == -1)
                return;
            
            _batchNodes.Clear();
            if (info.HasValue)
            {
                _batchNodes.Add(string.Format(_storageInfoFramesFormat, info.Value.FrameCount));
                _batchNodes.Add(string.Format(_storageInfoBatchesFormat, info.Value.BatchCount));
            }
            _projectsListBox.SizeToFit();
        }

        private void SetActiveProjectIndex(int index)
        {
            Link?.RunBlocking(() =>
            {
                UncheckActiveProjectNode();
                ActiveProjectIndex = index;
                AddProjectDescription(_presenter.Value.GetProjectDataInfo());
                CheckActiveProjectNode();
            });
        }

        public void ClearProjectList()
        {
            Link?.RunBlocking(() =>
            {
                _projectNodes.Clear();
                ActiveProjectIndex = -1;
            });
        }

        public void AddProjectNames(IReadOnlyList<string> projectFilePaths)
        {
            // in case the order and names of the projects are the same, do not actualize the project list
            if (projectFilePaths.SequenceEqual(_projectNodes.Cast<TreeNode>().Select(item => (string)item.Tag)))
                return;
            
            Link?.RunBlocking(() =>
            {
                ClearProjectList();
                foreach (string projPath in projectFilePaths)
                {
                    var projectNode = new TreeNode(Path.GetFileNameWithoutExtension(projPath))
                    {
                        Tag = projPath,
                        StateImageIndex = 1
                    };
                    _projectNodes.Add(projectNode);
                }
            });
        }

        public void SetActiveProject(string name)
        {
            TreeNode activeProjectNode = _projectNodes.Cast<TreeNode>().FirstOrDefault(item => item.Text == name);
            if (activeProjectNode != null)
            {
                int activeIndex = _projectNodes.IndexOf(activeProjectNode);
                SetActiveProjectIndex(activeIndex);
            }
        }
        #endregion

        #region UI event handlers

        private void ShowInFolderBtn_Click(object sender, EventArgs e)
        {
            if (_projectNodes.Count == 0)
                return;

            string activeProject = _presenter.Value.FilePaths.ProjectFilePath;
            Process.Start("explorer.exe", "/select,\"" + activeProject + "\"");
        }

        private void CopyProjectBtn_Click(object sender, EventArgs e)
        {
            if (_projectNodes.Count == 0)
                return;
            
            _presenter.Value.CopyProject();
        }

        private void RenameProjectBtn_Click(object sender, EventArgs e)
        {
            if (_projectNodes.Count > 0)
                EnableProjectLabelEdit();
        }

        private void DeleteProjectBtn_Click(object sender, EventArgs e)
        {
            if (_projectNodes.Count == 0)
                return;
            
            DialogResult result = MessageBox.Show(string.Format(UiStrings.deleteQuestionStr, _activeProjectNode.Text),
                UiStrings.deleteProjectStr, MessageBoxButtons.YesNo);
            if (result == DialogResult.No)
                return;
            
            Link.RunEventHandler(() =>
            {
                _projectNodes.RemoveAt(ActiveProjectIndex);
                _presenter.Value.DeleteCurrentProject();
                if (_projectNodes.Count != 0)
                {
                    int newProjectIndex = ActiveProjectIndex == _projectNodes.Count
                        ? ActiveProjectIndex - 1
                        : ActiveProjectIndex;
                    string newProject = (string)_projectNodes[newProjectIndex].Tag;
                    _presenter.Value.ChangeActiveProject(newProject, false);
                }
                else
                {
                    _presenter.Value.CloseCurrentProject();
                }
            });
        }

        private void Projects_NodeClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Level == 0 && e.Node.Index != ActiveProjectIndex && !_projectsListBox.LabelEdit)
            {
                SetActiveProjectIndex(e.Node.Index);
                ChangeActiveProject();
            }
        }

        private void Projects_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            _projectsListBox.LabelEdit = false;
            string newProjectName = e.Label ?? _activeProjectNode.Text;

            // proj name is the same as earlier
            if (newProjectName == _activeProjectNode.Text)
                return;

            if (CopyProjectDialog.IsProjectPathValidAndNotify(newProjectName, _presenter.Value.FilePaths.ProjectDirPath))
            {
                string oldName = _activeProjectNode.Text;
                _activeProjectNode.Text = newProjectName;
                if (!RenameActiveProject())
                    _activeProjectNode.Text = oldName;
            }
            
            e.CancelEdit = true;
        }

        #endregion

        # region Designer generated code
        
        private System.ComponentModel.IContainer components;
        private IconButton _deleteProjectBtn;
        private System.Windows.Forms.TableLayoutPanel _treeViewPanel;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel _projectLayout;
        private IconButton _copyProjectBtn;
        private IconButton _renameProjectBtn;
        private IconButton _showInFolderBtn;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [GeneratedCode("WinFormsDesigner", "1.0.0.0")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectManagementPanel));
            _treeViewPanel = new System.Windows.Forms.TableLayoutPanel();
            _projectLayout = new System.Windows.Forms.TableLayoutPanel();
            _copyProjectBtn = new IconButton();
            _renameProjectBtn = new IconButton();
            _showInFolderBtn = new IconButton();
            _deleteProjectBtn = new IconButton();
            _toolTip = new System.Windows.Forms.ToolTip(components);
            _treeViewPanel.SuspendLayout();
            _projectLayout.SuspendLayout();
            SuspendLayout();
            // 
            // _treeViewPanel
            // 
            resources.ApplyResources(_treeViewPanel, "_treeViewPanel");
            _treeViewPanel.Controls.Add(_projectLayout, 1, 1);
            _treeViewPanel.Name = "_treeViewPanel";
            // 
            // _projectLayout
            // 
            resources.ApplyResources(_projectLayout, "_projectLayout");
            _projectLayout.Controls.Add(_copyProjectBtn, 0, 0);
            _projectLayout.Controls.Add(_renameProjectBtn, 1, 0);
            _projectLayout.Controls.Add(_showInFolderBtn, 2, 0);
            _projectLayout.Controls.Add(_deleteProjectBtn, 3, 0);
            _projectLayout.Name = "_projectLayout";
            // 
            // _copyProjectBtn
            // 
            resources.ApplyResources(_copyProjectBtn, "_copyProjectBtn");
            _copyProjectBtn.IconChar = ((FontMercury.Sharp.IconChar)(59795));
            _copyProjectBtn.IconColor = System.Drawing.Color.Black;
            _copyProjectBtn.IconFont = ((IconFont)(0));
            _copyProjectBtn.IconSize = 20;
            _copyProjectBtn.Name = "_copyProjectBtn";
            _toolTip.SetToolTip(_copyProjectBtn, resources.GetString("_copyProjectBtn.ToolTip"));
            _copyProjectBtn.UseVisualStyleBackColor = true;
            // 
            // _renameProjectBtn
            // 
            resources.ApplyResources(_renameProjectBtn, "_renameProjectBtn");
            _renameProjectBtn.IconChar = ((FontMercury.Sharp.IconChar)(59720));
            _renameProjectBtn.IconColor = System.Drawing.Color.Black;
            _renameProjectBtn.IconFont = ((IconFont)(0));
            _renameProjectBtn.IconSize = 20;
            _renameProjectBtn.Name = "_renameProjectBtn";
            _toolTip.SetToolTip(_renameProjectBtn, resources.GetString("_renameProjectBtn.ToolTip"));
            _renameProjectBtn.UseVisualStyleBackColor = true;
            // 
            // _showInFolderBtn
            // 
            resources.ApplyResources(_showInFolderBtn, "_showInFolderBtn");
            _showInFolderBtn.IconChar = ((FontMercury.Sharp.IconChar)(59677));
            _showInFolderBtn.IconColor = System.Drawing.Color.Black;
            _showInFolderBtn.IconFont = ((IconFont)(0));
            _showInFolderBtn.IconSize = 24;
            _showInFolderBtn.Name = "_showInFolderBtn";
            _toolTip.SetToolTip(_showInFolderBtn, resources.GetString("_showInFolderBtn.ToolTip"));
            _showInFolderBtn.UseVisualStyleBackColor = true;
            // 
            // _deleteProjectBtn
            // 
            resources.ApplyResources(_deleteProjectBtn, "_deleteProjectBtn");
            _deleteProjectBtn.IconChar = ((FontMercury.Sharp.IconChar)(59709));
            _deleteProjectBtn.IconColor = System.Drawing.Color.Black;
            _deleteProjectBtn.IconFont = ((IconFont)(0));
            _deleteProjectBtn.IconSize = 26;
            _deleteProjectBtn.Name = "_deleteProjectBtn";
            _toolTip.SetToolTip(_deleteProjectBtn, resources.GetString("_deleteProjectBtn.ToolTip"));
            _deleteProjectBtn.UseVisualStyleBackColor = true;
            // 
            // ProjectManagementPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_treeViewPanel);
            Name = "ProjectManagementPanel";
            _treeViewPanel.ResumeLayout(false);
            _projectLayout.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
