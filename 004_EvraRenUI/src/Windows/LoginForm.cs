/*
 * Asks for a password and closes with OK only when it matches the hash stored in the system
 * settings. The OK button is the accept button but has no DialogResult, so Enter or a click runs
 * CheckPassword. On an empty or wrong password the form stays open and shows an error mark. Cancel
 * closes the form with Cancel and leaves PasswordValid false.
 */
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Windows
{
    /// <summary>
    /// Asks for the application password (the one set in the system settings) at start and before the restricted
    /// access is lifted.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly TextBox _passwordTxt;
        private readonly ErrorProvider _errorProvider;

        public LoginForm()
        {
            _passwordTxt = new TextBox { Name = "_passwordTxt", UseSystemPasswordChar = true, Width = 260 };
            _errorProvider = new ErrorProvider(this) { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            var okBtn = new Button { Name = "_okBtn", Text = UiStrings.okStr };
            // Cancel closes the form through its DialogResult, without any check.
            var cancelBtn = new Button { Text = UiStrings.cancelStr, DialogResult = DialogResult.Cancel };

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, Padding = new Padding(10) };
            layout.Controls.Add(new Label { Text = UiStrings.loginPrompt, AutoSize = true });
            layout.Controls.Add(_passwordTxt);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(cancelBtn);
            buttons.Controls.Add(okBtn);
            layout.Controls.Add(buttons);
            Controls.Add(layout);

            Text = UiStrings.loginTitle;
            ClientSize = new Size(310, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = okBtn;
            CancelButton = cancelBtn;

            okBtn.Click += (s, e) => CheckPassword();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Whether the password entered matches the one set; false while none was accepted.
        /// </summary>
        public bool PasswordValid { get; private set; }

        private void CheckPassword()
        {
            // An empty entry is rejected before the settings are read, and PasswordValid keeps its
            // previous value.
            if (string.IsNullOrEmpty(_passwordTxt.Text))
            {
                _errorProvider.SetError(_passwordTxt, UiStrings.passwordEmpty);
                return;
            }

            var hashedPassword = SettingsLocator.Instance.GetSettings<SystemSettings>().ApplicationParameters.HashedPassword;
            // Each checked attempt sets PasswordValid to the outcome of the hash comparison.
            PasswordValid = PasswordHash.ValidatePassword(_passwordTxt.Text, hashedPassword);
            if (!PasswordValid)
            {
                _errorProvider.SetError(_passwordTxt, UiStrings.invalidPassword);
                // Selecting the text lets the user type the next try over it.
                _passwordTxt.SelectAll();
                return;
            }

            // Setting DialogResult closes a form shown with ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}
