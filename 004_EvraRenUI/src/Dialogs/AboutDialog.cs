/*
 * Shows product, version and license details for the registration manager's current mapper and
 * license, and toggles the update button and label by comparing the executing assembly's version
 * with the newest version held in hidden system settings. The constructor fills the static labels,
 * subscribes to the shared version checker and then runs the license and update refreshes once.
 * Each version-check event repeats the update refresh on the UI thread. In the DataSheetTest
 * designation the module list becomes editable, and the apply button packs the checked rows into
 * flags, saves them and shows the restart notice.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using DigitalImageCorrelation;
using EvraRen.LicenseManager;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Services;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Dialogs
{
    internal partial class AboutDialog : Form
    {
        private readonly bool _updatesEnabled;

        public AboutDialog(RegistrationManager registrationManager)
        {
            InitializeComponent();
            Icon = registrationManager.CurrentMapper.MainWindowIcon;
            _productName.Text = registrationManager.CurrentMapper.ProductName + " x64";
            _pictureBox.Image = registrationManager.CurrentMapper.LargeLogo;
            _vendorLabel.Text = registrationManager.CurrentMapper.ProductVendor;
            _oemLabel.Visible = registrationManager.CurrentMapper.IsOemSoftware &&
                                registrationManager.CurrentMapper.OemLabelVisible;
            // When the custom text is empty, the label keeps the text set from the form's
            // resources.
            if (registrationManager.CurrentMapper.OemLabelCustomText != string.Empty)
                _oemLabel.Text = registrationManager.CurrentMapper.OemLabelCustomText;
            string assemblyPath = Assembly.GetEntryAssembly()?.Location;
            if (!string.IsNullOrEmpty(assemblyPath))
            {
                string copyright = FileVersionInfo.GetVersionInfo(assemblyPath).LegalCopyright;
                _copyrightLabel.Text = copyright.Replace("(c)", "©");
            }

            _copyrightLabel.Visible = registrationManager.CurrentMapper.CopyrightLabelVisible;

            // With no version page configured, both update controls are hidden here, and both
            // update handlers below return early so they stay hidden.
            _updatesEnabled = !string.IsNullOrWhiteSpace(registrationManager.CurrentMapper.ProductVersionPage);
            if (!_updatesEnabled)
                _updateBtn.Visible = _updateAvailableLbl.Visible = false;

            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            OnlineVersionChecker versionChecker = OnlineVersionChecker.Instance;
            versionChecker.VersionCheckFinished += VersionChecker_VersionCheckFinished;
            // The checker comes from a static Instance, so it would keep calling this form after
            // it closes unless the handler is removed here.
            FormClosing += (s, e) => { versionChecker.VersionCheckFinished -= VersionChecker_VersionCheckFinished; };
            _version.Text = string.Format("Version {0}.{1}", version.Major, version.Minor);
            _buildNumber.Text = string.Format("Build Number {0}", version.Build);
            _dicRevision.Text = string.Format("DIC Revision {0}",
                DigitalImageCorrelation.DigitalImageCorrelation.GetVersion().Major);

            _homePage.Text = registrationManager.CurrentMapper.ProductHomePage;
            _homePage.LinkClicked += (s, e) => { Process.Start(registrationManager.CurrentMapper.ProductHomePage); };
            _updateBtn.Click += (s, e) => { Process.Start(registrationManager.CurrentMapper.ProductDownloadsPage); };
            _applyChangesBtn.Click += (s, e) =>
            {
                // Each checked row index i becomes the bit 1 << i, so checked rows 0 and 2 give 1
                // | 4 = 5; the button is visible only for DataSheetTest, where rows are every
                // module except NONE in enum order.
                LicenseModuleType moduleTypes = 0;
                foreach (int moduleTypeIndex in _modulesLicenses.CheckedIndices)
                    moduleTypes |= (LicenseModuleType)(1 << moduleTypeIndex);
                registrationManager.ChangeLicenseModulesAndSave(moduleTypes);
                _pleaseRestartLbl.Visible = true;
            };
            UpdateLicenseInfoInUi(registrationManager.CurrentLicense);
            UpdateNewVersionInfoInUi(version);
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void VersionChecker_VersionCheckFinished(object sender, VersionCheckEventArgs e)
        {
            if (!_updatesEnabled)
                return;
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // The check can finish on another thread, so the refresh is marshalled onto the thread
            // that owns the form.
            if (InvokeRequired)
                Invoke(new Action(() => { UpdateNewVersionInfoInUi(version); }));
            else
                UpdateNewVersionInfoInUi(version);
        }

        private void UpdateNewVersionInfoInUi(Version currentVersion)
        {
            if (!_updatesEnabled)
                return;
            var hiddenSettings = SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo;
            // Checks major first, then minor within the same major; for example, with newest 4.0
            // and current 3.9 the first test is already true and both controls become visible.
            bool updateExists = hiddenSettings.NewestMajorVersion > currentVersion.Major ||
                                (hiddenSettings.NewestMajorVersion == currentVersion.Major &&
                                 hiddenSettings.NewestMinorVersion > currentVersion.Minor) ||
                                (hiddenSettings.NewestBuild > currentVersion.Build ||
                                 (hiddenSettings.NewestBuild == currentVersion.Build &&
                                  hiddenSettings.NewestRevision > currentVersion.Revision));
            _updateBtn.Visible = updateExists;
            _updateAvailableLbl.Visible = updateExists;
        }

        private void UpdateLicenseInfoInUi(LicenseInfo licenseInfo)
        {
            bool hasCustomerInfo = licenseInfo.CustomerInfo != null;
            _companyLbl.Visible = _company.Visible = hasCustomerInfo;
            _company.Text = hasCustomerInfo ? licenseInfo.CustomerInfo.CompanyName : string.Empty;
            _serialNumber.Text = licenseInfo.SerialNumber.ToString();
            // A missing project id sets the text to null, leaving the box empty.
            _projectId.Text = licenseInfo.ProjectId.HasValue ? licenseInfo.ProjectId.ToString() : null;
            _applyChangesBtn.Visible = licenseInfo.LicenseDesignation == LicenseDesignation.DataSheetTest;
            UpdateLicenseTypes(licenseInfo.ModuleLicenseTypes, licenseInfo.AdditionalFeatures,
                licenseInfo.LicenseDesignation, licenseInfo.BoundHwType);
        }

        private void UpdateLicenseTypes(LicenseModuleType modules, LicensedFeature[] additionalFeatures,
            LicenseDesignation designation, LicenseBoundHardwareType boundHardware)
        {
            _modulesLicenses.Items.Clear();
            // DataSheetTest lists every module except NONE, ticked per the licensed flags, and
            // allows selection so the user can change the ticks before applying.
            if (designation == LicenseDesignation.DataSheetTest)
            {
                foreach (LicenseModuleType module in Enum.GetValues(typeof(LicenseModuleType)))
                {
                    if (module == LicenseModuleType.NONE)
                        continue;
                    int itemIndex = _modulesLicenses.Items.Add(module);
                    _modulesLicenses.SetItemChecked(itemIndex, modules.HasFlag(module));
                }

                _modulesLicenses.SelectionMode = SelectionMode.One;
            }
            else
            {
                foreach (LicenseModuleType module in Enum.GetValues(typeof(LicenseModuleType)))
                {
                    // Only licensed modules are listed, all ticked and read-only; NONE is added
                    // only when modules itself is NONE, so it never appears beside real modules.
                    if (!modules.HasFlag(module))
                        continue;
                    if (module == LicenseModuleType.NONE && modules != LicenseModuleType.NONE)
                        continue;
                    int itemIndex = _modulesLicenses.Items.Add(module);
                    _modulesLicenses.SetItemChecked(itemIndex, true);
                }

                _modulesLicenses.SelectionMode = SelectionMode.None;
            }

            // Binds the feature array directly and disables the box when the array is empty.
            _additionalFeatures.DataSource = additionalFeatures;
            _additionalFeatures.Enabled = additionalFeatures.Length != 0;
            _additionalFeatures.UpdateDropDownWidth();

            // Both drop-down lists get every enum value and select the license's value, so the
            // user sees the current value among all possible ones.
            _licenseDesignation.Items.Clear();
            foreach (object designationValue in Enum.GetValues(typeof(LicenseDesignation)))
                _licenseDesignation.Items.Add(designationValue);
            _licenseDesignation.SelectedItem = designation;
            _boundHardware.Items.Clear();
            foreach (object boundHardwareValue in Enum.GetValues(typeof(LicenseBoundHardwareType)))
                _boundHardware.Items.Add(boundHardwareValue);
            _boundHardware.SelectedItem = boundHardware;
        }
    }
}
