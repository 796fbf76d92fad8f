using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Hosts the dockable windows of a scene (cameras, 3D graph, merged view) inside the scene window: one
    /// document is shown at a time, filling the container, and a strip of tabs above it switches between them.
    /// With one document the strip is hidden unless tabs are always shown.
    /// </summary>
    public class DockContainer : UserControl
    {
        private readonly List<DockableForm> _documents = new List<DockableForm>();
        private readonly ToolStrip _tabStrip;
        private readonly Panel _documentArea;
        private bool _alwaysShowTabs = true;
        private bool _resizeEnabled = true;

        public DockContainer()
        {
            _documentArea = new Panel { Dock = DockStyle.Fill };
            _tabStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
            Controls.Add(_documentArea);
            Controls.Add(_tabStrip);
        }

        /// <summary>
        /// The documents in the order they were shown.
        /// </summary>
        public IEnumerable<DockableForm> Documents => _documents.ToArray();

        /// <summary>
        /// The document shown, or null when there is none.
        /// </summary>
        public DockableForm ActiveDocument { get; private set; }

        public DocumentStyle DocumentStyle { get; set; } = DocumentStyle.DockingSdi;

        public Size DefaultFloatWindowSize { get; set; } = new Size(300, 300);

        public double DockBottomPortion { get; set; } = 0.25;

        public double DockLeftPortion { get; set; } = 0.25;

        public double DockRightPortion { get; set; } = 0.25;

        public double DockTopPortion { get; set; } = 0.25;

        public bool ShowAutoHideContentOnHover { get; set; } = true;

        /// <summary>
        /// Whether each tab shows its document's icon.
        /// </summary>
        public bool ShowDocumentIcon { get; set; }

        /// <summary>
        /// Whether the tab strip is shown for a single document too.
        /// </summary>
        public void SetAlwaysShowTabs(bool value)
        {
            _alwaysShowTabs = value;
            UpdateTabs();
        }

        /// <summary>
        /// With resizing disabled the documents keep their present size when the container changes its size.
        /// </summary>
        public void SetResizeEnabled(bool value)
        {
            _resizeEnabled = value;
            foreach (var document in _documents)
            {
                document.Dock = value ? DockStyle.Fill : DockStyle.None;
            }
        }

        internal void AddDocument(DockableForm document)
        {
            if (!_documents.Contains(document))
            {
                document.TopLevel = false;
                document.FormBorderStyle = FormBorderStyle.None;
                document.Dock = _resizeEnabled ? DockStyle.Fill : DockStyle.None;
                document.FormClosed += Document_FormClosed;
                document.TextChanged += Document_TextChanged;
                _documents.Add(document);
                _documentArea.Controls.Add(document);
            }

            document.Visible = true;
            ActivateDocument(document);
        }

        internal void ActivateDocument(DockableForm document)
        {
            ActiveDocument = document;
            foreach (var other in _documents.Where(item => item != document))
            {
                other.Visible = false;
            }

            document.Visible = true;
            document.BringToFront();
            UpdateTabs();
        }

        private void Document_FormClosed(object sender, FormClosedEventArgs e)
        {
            var document = (DockableForm)sender;
            document.FormClosed -= Document_FormClosed;
            document.TextChanged -= Document_TextChanged;
            _documents.Remove(document);
            _documentArea.Controls.Remove(document);

            if (ActiveDocument == document)
            {
                ActiveDocument = null;
                if (_documents.Count > 0)
                {
                    ActivateDocument(_documents[0]);
                    return;
                }
            }

            UpdateTabs();
        }

        private void Document_TextChanged(object sender, EventArgs e)
        {
            UpdateTabs();
        }

        private void UpdateTabs()
        {
            _tabStrip.Items.Clear();
            foreach (var document in _documents)
            {
                var tab = new ToolStripButton(document.Text)
                {
                    Checked = document == ActiveDocument,
                    Image = ShowDocumentIcon ? document.Icon?.ToBitmap() : null
                };
                var target = document;
                tab.Click += (s, e) => ActivateDocument(target);
                _tabStrip.Items.Add(tab);
            }

            _tabStrip.Visible = _documents.Count > 1 || (_alwaysShowTabs && _documents.Count == 1);
        }
    }
}
