// Stand-in for AeroWizard's WizardControl (the AeroWizard library, not served): a control that fills its form with a header
// (the wizard's Title and the current page's Text), the current page, and the Back, Next/Finish and Cancel buttons. It starts
// on the first page that is not suppressed when it is first shown; Next commits the page and goes on to its NextPage (or the
// following page), Finish commits it and closes the form with DialogResult.OK, Back rolls the page back and returns to the page
// shown before it, Cancel closes the form with DialogResult.Cancel.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AeroWizard
{
    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel _header = new Panel { Dock = DockStyle.Top, Height = 60, Padding = new Padding(12, 6, 12, 6) };
        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 18 };
        private readonly Label _pageTitle = new Label { Dock = DockStyle.Fill };
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 6, 12, 6) };
        private readonly FlowLayoutPanel _commands = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8)
        };
        private readonly Button _backButton = new Button { Text = "< Back", AutoSize = true };
        private readonly Button _nextButton = new Button { Text = "Next >", AutoSize = true };
        private readonly Button _cancelButton = new Button { Text = "Cancel", AutoSize = true };
        private readonly Stack<WizardPage> _history = new Stack<WizardPage>();
        private WizardPage _current;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            Dock = DockStyle.Fill;
            _pageTitle.Font = new Font(Font.FontFamily, Font.Size * 1.5f);
            _header.Controls.Add(_pageTitle);
            _header.Controls.Add(_title);
            _commands.Controls.AddRange(new Control[] { _cancelButton, _nextButton, _backButton });
            Controls.Add(_content);
            Controls.Add(_header);
            Controls.Add(_commands);

            _backButton.Click += (s, e) => Back();
            _nextButton.Click += (s, e) => Next();
            _cancelButton.Click += (s, e) => CloseForm(DialogResult.Cancel);
        }

        public Collection<WizardPage> Pages { get; }

        /// <summary>The wizard's title, shown above the page's heading.</summary>
        public string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        /// <summary>Colours the header, page and button areas, the text, and the fonts of the headings and of the rest.</summary>
        public void SetColorSettings(Color headerBackColor, Color contentBackColor, Color commandAreaBackColor,
            string titleFontFamily, Color foreColor, string fontFamily)
        {
            _header.BackColor = headerBackColor;
            _content.BackColor = contentBackColor;
            _commands.BackColor = commandAreaBackColor;
            ForeColor = foreColor;
            _title.Font = new Font(titleFontFamily, _title.Font.Size);
            _pageTitle.Font = new Font(titleFontFamily, _pageTitle.Font.Size);
            _commands.Font = new Font(fontFamily, _commands.Font.Size);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (_current == null && Pages.Count > 0)
            {
                ShowPage(Pages[0].Suppress ? NextOf(Pages[0]) ?? Pages[0] : Pages[0]);
            }
        }

        internal void UpdateButtons()
        {
            if (_current == null)
            {
                return;
            }

            _pageTitle.Text = _current.Text;
            _backButton.Enabled = _history.Count > 0 && _current.AllowBack;
            _nextButton.Text = IsLastStep() ? "Finish" : "Next >";
        }

        private bool IsLastStep() => _current.IsFinishPage || NextOf(_current) == null;

        private void Next()
        {
            if (!_current.RaiseCommit())
            {
                return;
            }

            if (IsLastStep())
            {
                CloseForm(DialogResult.OK);
                return;
            }

            _history.Push(_current);
            ShowPage(NextOf(_current));
        }

        private void Back()
        {
            if (!_current.RaiseRollback())
            {
                return;
            }

            var previous = _history.Pop();
            while (previous.Suppress && _history.Count > 0)
            {
                previous = _history.Pop();
            }
            ShowPage(previous);
        }

        private void ShowPage(WizardPage page)
        {
            if (_current != null)
            {
                _current.Visible = false;
            }
            _current = page;
            page.RaiseInitialize();
            page.Visible = true;
            UpdateButtons();
            page.SelectNextControl(null, true, true, true, false);
        }

        /// <summary>The page that Next goes to from the page given, passing over suppressed pages; null at the end.</summary>
        private WizardPage NextOf(WizardPage page)
        {
            var next = Following(page);
            while (next != null && next.Suppress)
            {
                next = Following(next);
            }
            return next;
        }

        private WizardPage Following(WizardPage page)
        {
            if (page.NextPage != null)
            {
                return page.NextPage;
            }
            int index = Pages.IndexOf(page);
            return index >= 0 && index + 1 < Pages.Count ? Pages[index + 1] : null;
        }

        private void CloseForm(DialogResult result)
        {
            var form = FindForm();
            if (form == null)
            {
                return;
            }
            form.DialogResult = result;
            if (!form.Modal)
            {
                form.Close();
            }
        }

        private sealed class WizardPageCollection : Collection<WizardPage>
        {
            private readonly WizardControl _owner;

            public WizardPageCollection(WizardControl owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, WizardPage page)
            {
                base.InsertItem(index, page);
                page.Owner = _owner;
                page.Visible = false;
                page.Dock = DockStyle.Fill;
                _owner._content.Controls.Add(page);
            }
        }
    }
}
