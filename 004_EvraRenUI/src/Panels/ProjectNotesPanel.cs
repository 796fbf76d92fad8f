/*
 * A Windows Forms panel holding a rich-text notes box whose height follows its content. Notes from
 * the presenter arrive through SetProjectNotes as RTF or plain text. Every text change sets a
 * dirty flag, and when the box loses focus, a set flag causes the RTF content to be sent to the
 * presenter once and the flag to be cleared. The presenter is supplied lazily by Reinitialize.
 */
using Forms = System.Windows.Forms; // this is here because of EvraRen.UI.Controls changes
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using System;
using System.ComponentModel;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using VoidType = System.Object;

namespace EvraRen.UI.Panels
{
    public partial class ProjectNotesPanel : Forms.UserControl, IProjectNotesView
    {
        private Lazy<ProjectNotesPresenter> _presenter;
        private ICursorManager _cursorManager;
        /// <summary>
        /// Shared by the TextChanged and LostFocus handlers; reads and writes are taken under
        /// _changeLock.
        /// </summary>
        private bool _notesChanged;
        private readonly object _changeLock = new object();

        public ProjectNotesPanel()
        {
            InitializeComponent();

            if (FormExtensions.IsInDesignMode())
                return;

            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        #region IProjectNotesView Members
        public void SetProjectNotes(string notes, bool rtfFormatted)
        {
            Link?.RunBlocking(() =>
            {
                // The flag chooses whether the string is loaded as RTF markup or as plain text.
                if (rtfFormatted)
                    _notesTxt.Rtf = notes;
                else
                    _notesTxt.Text = notes;
            });
        }
        #endregion

        private void RegisterUiEvents()
        {
            _notesTxt.ContentsResized += (s, e) =>
            {
                // Example: content height 100 with top and bottom margins of 3 gives 100 + 3 + 3 +
                // 5 = 111.
                Height = e.NewRectangle.Height + Margin.Top + Margin.Bottom + 5;
            };
            // Loading notes through SetProjectNotes also raises TextChanged, so loaded notes count
            // as changed until the next focus loss writes them back.
            _notesTxt.TextChanged += (s, e) => Link.RunEventHandler(() => { lock (_changeLock) { _notesChanged = true; } });
            _notesTxt.LostFocus += (s, e) => Link.RunEventHandler(() =>
            {
                lock (_changeLock)
                {
                    if (_notesChanged)
                    {
                        // The content is always sent as RTF, even if it was loaded as plain text.
                        _presenter.Value.UpdateProjectNotesFile(_notesTxt.Rtf);
                        _notesChanged = false;
                    }
                }
            });
        }

        #region IPanelView Members

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new Base.CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        [Browsable(false)]
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<ProjectNotesPresenter>();
        }

        public void ReleaseResources() { }

        #endregion
        #region IView Members

        bool Presenter.Base.IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion
    }
}
