/*
 * Lets the user change the application password and returns the new password's hash to the caller.
 * The constructor reads the stored hash from the system settings, and each password box re-checks
 * itself as its text changes, showing or clearing a mismatch mark beside the box. The OK button
 * runs every check again and, only if all pass, puts the hash of the new password in ModalData and
 * closes the dialog with OK.
 */
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.DataTypes.Settings;

namespace EvraRen.UI.Dialogs
{
    public partial class ChangePasswordDialog : Form, IChangePasswordView
    {
        private readonly string _currentPasswordHash;

        private ICursorManager _cursorManager;

        public ChangePasswordDialog()
        {
            InitializeComponent();

            var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            _currentPasswordHash = settings.ApplicationParameters.HashedPassword;
            // If the stored hash accepts an empty password, no password is set yet, so the
            // current-password box is disabled and its check always passes.
            _currentPasswordTxt.Enabled = !PasswordHash.ValidatePassword(string.Empty, _currentPasswordHash);
            RegisterUiEvents();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        #region Ui Events

        private void RegisterUiEvents()
        {
            _currentPasswordTxt.TextChanged += (s,e) => EvaluateCurrentPassword();
            // The repeat box is re-checked here too, because a match depends on both boxes.
            _newPasswordTxt.TextChanged += (s,e) =>
            {
                EvaluateNewPassword();
                EvaluateReNewPassword();
            };
            _reNewPasswordTxt.TextChanged += (s,e) => EvaluateReNewPassword();
            _okBtn.Click += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    var isValid = true;
                    // The non-short-circuiting & runs all three checks, so every box's error mark
                    // is refreshed even when an earlier check fails.
                    isValid &= EvaluateCurrentPassword() & EvaluateNewPassword() & EvaluateReNewPassword();
                    if (isValid)
                    {
                        ModalData = PasswordHash.CreateHash(_newPasswordTxt.Text);
                        // Setting DialogResult on a form shown modally closes it, and ShowModal
                        // returns that result.
                        DialogResult = DialogResult.OK;
                    }
                });
            };
        }

        /// <summary>
        /// Returns true without checking while the box is disabled, since there is no current
        /// password to confirm.
        /// </summary>
        private bool EvaluateCurrentPassword()
        {
            if (!_currentPasswordTxt.Enabled)
                return true;

            var isValid = PasswordHash.ValidatePassword(_currentPasswordTxt.Text, _currentPasswordHash);
            _errorProvider.SetError(_currentPasswordTxt, isValid? string.Empty: UiStrings.passwordDoesNotMatch);
            return isValid;
        }

        private bool EvaluateNewPassword()
        {
            return true;
        }

        private bool EvaluateReNewPassword()
        {
            // Two empty boxes count as a match.
            var isValid = _newPasswordTxt.Text == _reNewPasswordTxt.Text;
            _errorProvider.SetError(_reNewPasswordTxt, isValid ? string.Empty : UiStrings.passwordDoesNotMatch);
            return isValid;
        }

        #endregion

        #region IChangePasswordView implementation

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public string ModalData { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {

        }

        public void ReleaseResources()
        {
 
        }

        public EnhancedDialogResult ShowModal() => (EnhancedDialogResult)ShowDialog();


        #region IWindowView Members
        void IWindowView.Close() => Close();
        void IWindowView.Hide() => Hide();
        void IWindowView.Activate() => Activate();

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
        #endregion
        #endregion
    }
}
