/*
 * A result row with a title line and an edit button, and beneath it a read-only box showing a
 * number or an error, plus show/hide and settings buttons. The edit button swaps the title line
 * for a text box seeded with OriginalName. Enter or losing focus commits and raises AliasChanged
 * with the typed text, and Escape cancels. The control never sets Title itself, so a new alias
 * appears only when the owner assigns it. ShownChanged and SettingsClick hand subscriptions
 * straight to the inner controls.
 */
using FontMercury.Sharp;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls.Properties;
using EvraRen.Utilities;
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    public partial class ScrollableResultItem : UserControl
    {
        /// <summary>
        /// True from the edit click until commit or cancel; it is cleared before the edit box
        /// hides, so the LostFocus raised when focus moves away does not commit a second time.
        /// </summary>
        bool _editing;

        #region properties

        public string Title
        {
            get => this._title.Text;
            // Both setters rebuild the edit tooltip, so after both are assigned it reflects both
            // values whatever their order.
            set { this._title.Text = value; UpdateEditTooltip(); }
        }

        public string OriginalName
        {
            get => this._originalName;
            set { this._originalName = value; UpdateEditTooltip(); }
        }

        public bool Shown
        {
            get => _shownChb.Checked;
            set => _shownChb.Checked = value;
        }

        public event EventHandler<AliasChangedEventArgs> AliasChanged;

        /// <summary>
        /// Handlers are attached to the inner checkbox itself, so they receive its sender rather
        /// than this item.
        /// </summary>
        public event EventHandler ShownChanged
        {
            add => this._shownChb.CheckedChanged += value;
            remove => this._shownChb.CheckedChanged -= value;
        }

        public event EventHandler SettingsClick
        {
            add => this._settingsBtn.Click += value;
            remove => this._settingsBtn.Click -= value;
        }
        #endregion

        public ScrollableResultItem()
        {
            InitializeComponent();

            this._editBtn.Click += EditBtn_Click;
            this._editBox.KeyDown += EditBox_KeyDown;
            this._editBox.LostFocus += EditBox_LostFocus;

            // Colors are applied once InitializeComponent has created every child control.
            ColorSetupFactory.SetControlColorSettings(this);
        }

        readonly ContextMenu _dummyContextMenu = new ContextMenu();
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // To disable the context menu
            this._textBox.ContextMenu = this._dummyContextMenu;
        }

        // State

        public void SetBoxColor(System.Drawing.Color value)
        {
            this._textBox.BackColor = value;
            this._textBox.ForeColor = System.Drawing.Color.Black;
        }

        public void SetButtonsEnabled(bool enabled)
        {
            this._editBtn.Enabled = enabled;
            this._shownChb.Enabled = enabled;
            this._settingsBtn.Enabled = enabled;
        }

        public void SetSettingsVisible(bool visible)
        {
            this._settingsBtn.Visible = visible;
        }

        public void SetValue(double? value)
        {
            // Four decimals in the current culture, e.g. 2.5 shows as 2.5000, and null leaves the
            // box empty; clearing the tooltip drops any message left by SetError.
            this._textBox.Text = value?.ToString("F4") ?? string.Empty;
            this._toolTip.SetToolTip(this._textBox, string.Empty);
        }

        public void SetError(string errorMessage)
        {
            this._textBox.Text = UiControlsStrings.errorStr.ToUpper();
            this._toolTip.SetToolTip(this._textBox, errorMessage);
        }

        public void SetSettingsTooltip(string[] ioServiceNames, string[] visualAlarmThresholds)
        {
            // Both arrays must be non-null. Each section is a header followed by one entry per
            // line, each indented by one space through the newline-plus-space separator; e.g.
            // names A and B give the header, then " A" and " B" on their own lines. An empty array
            // is replaced by a single fallback message.
            string text =
                (ioServiceNames.Length == 0)
                ? UiControlsStrings.noOutputServiceSelected
                : string.Join("\n ",
                    new[] { UiControlsStrings.associatedIoServices }
                    .Concat(ioServiceNames)
                    .ConcatOne(string.Empty));
            text += "\n";
            text +=
                (visualAlarmThresholds.Length == 0)
                ? UiControlsStrings.noVisualAlarmConfigured
                : string.Join("\n ",
                    new[] { UiControlsStrings.associatedVisualAlarm }.Concat(visualAlarmThresholds));
            _toolTip.SetToolTip(this._settingsBtn, text);
        }

        #region Handle edit title

        private void EditBtn_Click(object sender, EventArgs e)
        {
            SetEditBoxVisible(true);
            // Editing starts from OriginalName, not from the alias currently shown in Title.
            this._editBox.Text = this.OriginalName;
            this._editBox.Focus();
            _editing = true;
        }

        private void EditBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                CommitEdit();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Cancelling discards the typed text and raises no AliasChanged.
                _editing = false;
                SetEditBoxVisible(false);
                this._title.Focus();
            }
        }

        private void EditBox_LostFocus(object sender, EventArgs e)
        {
            if (_editing) CommitEdit();
        }

        private void CommitEdit()
        {
            _editing = false;

            SetEditBoxVisible(false);
            this._title.Focus();
            // The text is passed as typed, untrimmed, and an empty string is passed too.
            AliasChanged?.Invoke(this, new AliasChangedEventArgs(this._editBox.Text));
        }

        private void SetEditBoxVisible(bool visible)
        {
            // Title and edit button sit in row 0 and the edit box spans row 1, so this swaps the
            // visible line; suspending layout reflows the table once for all three changes.
            SuspendLayout();
            this._title.Visible = !visible;
            this._editBtn.Visible = !visible;
            this._editBox.Visible = visible;
            ResumeLayout();
        }

        private void UpdateEditTooltip()
        {
            string text;
            // Equal names mean no alias; otherwise the tooltip shows the trimmed alias with the
            // original name.
            if (Title == this.OriginalName)
            {
                text = UiControlsStrings.noAliasAssigned;
            }
            else
            {
                text = string.Format(UiControlsStrings.aliasIsStr, Title.Trim(), this.OriginalName);
            }
            _toolTip.SetToolTip(this._editBtn, text);
        }

        #endregion
    }

    public class AliasChangedEventArgs : EventArgs
    {
        public AliasChangedEventArgs(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; }
    }
}
