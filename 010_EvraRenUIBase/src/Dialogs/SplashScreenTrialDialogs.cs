/*
 * Startup dialog that shows the license state for the current app type, including remaining days
 * and a warning about an expired or invalid license. It also lets the user import a license file
 * or open the license request dialog. UpdateUiControls runs at construction and again after each
 * import, so the title, days box and Continue button follow the license held by the
 * RegistrationManager. The dialog closes with OK through Continue, which is enabled only for a
 * valid license, or after an import that succeeds with days remaining.
 */
using EvraRen.Domain.Cameras;
using System;
using System.Windows.Forms;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.UI.Base.Properties;
using log4net;
using System.Reflection;
using FontMercury.Sharp;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Base.Dialogs
{
    public partial class SplashScreenTrialDialog : Form
    {
        private readonly RegistrationManager _registrationManager;
        /// <summary>
        /// Kept so UpdateUiControls can be run again after an import.
        /// </summary>
        private AppTypesEnum.AppType _appType;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SplashScreenTrialDialog(RegistrationManager registrationManager, AppTypesEnum.AppType appType)
        {
            InitializeComponent();
            
            UI.Controls.WindowLayoutEngine.PlaceWindowToCenter(this);

            _appType = appType;
            Icon = registrationManager.CurrentMapper.MainWindowIcon;
            _registrationManager = registrationManager;
            _pictureBox.Image = registrationManager.CurrentMapper.LargeLogo;

            _licenseRequestBtn.Click += LicenseRequestBtn_Click;
            _insertLicenseFile.Click += InsertLicenseFile_Click;
            _continue.Click += Continue_Click;
            UpdateUiControls(appType);

            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// A license counts as valid only when one exists and IsLicenseValid agrees. Any
        /// designation other than Trial gets the limited title. An invalid license shows the
        /// expired text when zero days remain and the invalid text otherwise, so an invalid license
        /// with 5 days left reads as invalid. With no license the title is the bare app description
        /// and the days box is left unchanged.
        /// </summary>
        private void UpdateUiControls(AppTypesEnum.AppType appType)
        {
            bool validLicense = _registrationManager.CurrentLicense != null && _registrationManager.CurrentLicense.IsLicenseValid();

            //Update the Title according to the App Type that we work on;
            Text = appType.GetDescription();
            _continue.Enabled = validLicense;

            if (_registrationManager.CurrentLicense != null)
            {
                string licenseType = _registrationManager.CurrentLicense.LicenseDesignation == LicenseDesignation.Trial ? UIBaseResources.trialVersionStr : UIBaseResources.limitedLicenseStr;
                Text = Text + " - " + licenseType;
                int daysLeft = _registrationManager.CurrentLicense.RemainingDays;
                _textboxDaysLeft.Text = daysLeft.ToString();
                if (!validLicense)
                {
                    string message = daysLeft == 0 ? UIBaseResources.licenseExpired : UIBaseResources.licenseInvalid;
                    MessageBox.Show(this, message,
                       UIBaseResources.warningStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            if (validLicense)
            {
                _continue.Select();
            }
        }

        /// <summary>
        /// Cancelling the file dialog does nothing. After an import the controls refresh first,
        /// which can raise their own warning before the result message. A successful import with
        /// zero days left only warns and keeps the dialog open; with days left, setting
        /// DialogResult closes it as OK. Any exception, including one from the refresh, is logged
        /// and reported as a corrupted file.
        /// </summary>
        private void InsertLicenseFile_Click(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    bool success = _registrationManager.ImportLicenseFile(_openFileDialog.FileName);
                    UpdateUiControls(_appType);
                    if (success && _registrationManager.CurrentLicense.RemainingDays == 0)
                    {
                        MessageBox.Show(this, UIBaseResources.licenseExpired,
                        UIBaseResources.warningStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    }
                    else if (success)
                    {
                        MessageBox.Show(this, UIBaseResources.licenseRegistrationStr + " " + UIBaseResources.succeededStr + ".",
                            UIBaseResources.licenseStr + " " +  UIBaseResources.successStr,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        MessageBox.Show(this, UIBaseResources.licenseRegistrationStr + " " + UIBaseResources.failedStr + ".",
                            UIBaseResources.licenseStr + " " + UIBaseResources.errorStr,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to import license file.", ex);
                    MessageBox.Show(this, UIBaseResources.curruptedLicenseFile,
                        UIBaseResources.warningStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void LicenseRequestBtn_Click(object sender, EventArgs e)
        {
            using (var licenseRequestDialog = new LicenseRequestDialog(_registrationManager))
            {
                licenseRequestDialog.ShowDialog();
            }
        }

        private void Continue_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
