/*
 * Lists measured projects as root tree nodes, each with child lines for geometry and section
 * count, and selects one by click or by previous/next buttons. The selected project has
 * StateImageIndex 0 and the others have 1; the panel reads these marks back to find the current
 * position. A user change goes to the presenter first, and the marks change only when the
 * presenter accepts it. The view methods ShowProjectInfo and SelectProject rebuild or re-mark the
 * tree through the UI link's blocking call.
 */
using EvraRen.Presenter.Base;
using EvraRen.Presenter.FlcAnalysis.Panels;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.FlcAnalysis.Panels
{
    public class MeasurementsPanel : UserControl, IMeasurementsView
    {
        /// <summary>
        /// Set by Reinitialize. ToggleNode reads it, so Reinitialize must run before any node can
        /// be toggled.
        /// </summary>
        private Lazy<MeasurementsPresenter> _presenter;
        private ICursorManager _cursorManager;
        private IContainer components;
        private ProjectTreeView _projectTreeView;
        private TableLayoutPanel tableLayoutPanel1;
        private Button _previousBtn;
        private Button _nextBtn;
        private ToolTip _toolTip;

        public MeasurementsPanel()
        {
            InitializeComponent();
            // In design mode the panel is only laid out, and the handlers that need Link and the
            // presenter are not wired.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }
            RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            _projectTreeView.NodeMouseClick += (s, e) => ToggleNode(e.Node);
            _previousBtn.Click += (s, e) => SelectPreviousProject();
            _nextBtn.Click += (s, e) => SelectNextProject();
        }

        /// <summary>
        /// Index of the first root node marked 0, or -1 when there is none. For example, marks
        /// 1,0,1 give 1.
        /// </summary>
        private int SelectedNodeIndex
        {
            get
            {
                for (int i = 0; i < _projectTreeView.Nodes.Count; ++i)
                {
                    if (_projectTreeView.Nodes[i].StateImageIndex == 0)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        #region IMeasurementsView interface

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            // The factory's existing presenter is reused; a new one is created only when none
            // exists.
            _presenter = factory.GetPresenter<MeasurementsPresenter>() ?? factory.CreatePresenter<MeasurementsPresenter>();
        }

        public void ReleaseResources()
        {
        }

        #endregion IMeasurementsView interface

        #region IMeasurementsView members

        public void ShowProjectInfo(IEnumerable<FlcMeasurementData> projects, string selectedProjectName)
        {
            // Because the call uses Link?., it does nothing while Link is unset.
            Link?.RunBlocking(() =>
            {
                _projectTreeView.Nodes.Clear();
                foreach (var entry in projects)
                {
                    var projectNode = new TreeNode(entry.ProjectName)
                    {
                        StateImageIndex = entry.ProjectName == selectedProjectName ? 0 : 1
                    };
                    // The two info child nodes are at level 1, so ToggleNode ignores clicks on
                    // them.
                    projectNode.Nodes.Add($"{Properties.Resources.geometryMm}: {entry.GeometryMm}");
                    projectNode.Nodes.Add($"{Properties.Resources.sections}: {entry.SectionCount}");
                    _projectTreeView.Nodes.Add(projectNode);
                    // Nodes are expanded, and ShowPlusMinus is off, so the info lines stay in
                    // view.
                    projectNode.EnsureVisible();
                    projectNode.ExpandAll();
                }
                // The navigation buttons work only when at least one project is listed.
                _previousBtn.Enabled = _nextBtn.Enabled = _projectTreeView.Nodes.Count > 0;
            });
        }

        public void SelectProject(string projectName)
        {
            Link?.RunBlocking(() =>
            {
                foreach (TreeNode node in _projectTreeView.Nodes)
                {
                    // Only the marks change and the presenter is not called. A name that is not
                    // listed deselects every node.
                    node.StateImageIndex = node.Text == projectName ? 0 : 1;
                }
            });
        }

        public void SelectPreviousProject()
        {
            // With no nodes there is nothing to step to, and this check also prevents a modulo by
            // zero below.
            if (_projectTreeView.Nodes.Count == 0)
            {
                return;
            }
            Link.RunEventHandler(() =>
            {
                if (SelectedNodeIndex >= 0)
                {
                    // Adding Count-1 instead of subtracting 1 keeps the index non-negative. With 3
                    // nodes and index 0 selected, (0+3-1)%3 = 2, the last node.
                    int prevIndex = (SelectedNodeIndex + _projectTreeView.Nodes.Count - 1) % _projectTreeView.Nodes.Count;
                    ToggleNode(_projectTreeView.Nodes[prevIndex]);
                }
                else
                {
                    // With nothing selected, Previous starts at the last project.
                    ToggleNode(_projectTreeView.Nodes[_projectTreeView.Nodes.Count - 1]);
                }
            });
        }

        public void SelectNextProject()
        {
            if (_projectTreeView.Nodes.Count == 0)
            {
                return;
            }
            Link.RunEventHandler(() =>
            {
                if (SelectedNodeIndex >= 0)
                {
                    // The index wraps past the end: with 3 nodes and index 2, (2+1)%3 = 0. With
                    // one selected node the next index is that node, so ToggleNode closes it.
                    int nextIndex = (SelectedNodeIndex + 1) % _projectTreeView.Nodes.Count;
                    ToggleNode(_projectTreeView.Nodes[nextIndex]);
                }
                else
                {
                    ToggleNode(_projectTreeView.Nodes[0]);
                }
            });
        }

        private void ToggleNode(TreeNode node)
        {
            if (node.Level != 0)
            {
                return;
            }
            Link.RunEventHandler(() =>
            {
                if (node.StateImageIndex == 0)
                {
                    // special case: close the "current project", i.e. deselect the current node
                    _presenter.Value.CloseSelectedProject();
                    node.StateImageIndex = 1;
                }
                else
                {
                    // The presenter decides whether the switch happens; when it returns false,
                    // every mark stays as it was.
                    bool wasSelected = _presenter.Value.ChangeSelectedProject(node.Text);
                    if (!wasSelected)
                    {
                        return;
                    }
                    node.StateImageIndex = 0;
                    // Clearing every other mark keeps at most one node in state 0.
                    foreach (TreeNode otherNode in _projectTreeView.Nodes)
                    {
                        if (otherNode != node)
                        {
                            otherNode.StateImageIndex = 1;
                        }
                    }
                }
            });
        }

        #endregion IMeasurementsView members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree spans both columns of row 0 and the buttons share row 1.
        /// Texts, sizes and tooltips come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MeasurementsPanel));
            _projectTreeView = new ProjectTreeView();
            tableLayoutPanel1 = new TableLayoutPanel();
            _previousBtn = new Button();
            _nextBtn = new Button();
            _toolTip = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _projectTreeView
            // 
            tableLayoutPanel1.SetColumnSpan(_projectTreeView, 2);
            resources.ApplyResources(_projectTreeView, "_projectTreeView");
            _projectTreeView.Name = "_projectTreeView";
            _projectTreeView.ShowLines = false;
            _projectTreeView.ShowPlusMinus = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_projectTreeView, 0, 0);
            tableLayoutPanel1.Controls.Add(_previousBtn, 0, 1);
            tableLayoutPanel1.Controls.Add(_nextBtn, 1, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _previousBtn
            // 
            resources.ApplyResources(_previousBtn, "_previousBtn");
            _previousBtn.Name = "_previousBtn";
            _toolTip.SetToolTip(_previousBtn, resources.GetString("_previousBtn.ToolTip"));
            _previousBtn.UseVisualStyleBackColor = true;
            // 
            // _nextBtn
            // 
            resources.ApplyResources(_nextBtn, "_nextBtn");
            _nextBtn.Name = "_nextBtn";
            _toolTip.SetToolTip(_nextBtn, resources.GetString("_nextBtn.ToolTip"));
            _nextBtn.UseVisualStyleBackColor = true;
            // 
            // MeasurementsPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "MeasurementsPanel";
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
