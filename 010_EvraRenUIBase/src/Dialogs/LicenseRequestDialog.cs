/*
 * Collects customer details and a license designation, validates them, and turns them into a
 * LicenseRequest. The request is either saved to a file the user picks, or saved to a fixed path
 * and announced through a mailto link. The constructor fills the fields from the current license
 * before attaching change handlers. After that, each edit reruns ValidateForm silently to update
 * the error icons, while the two request buttons rerun it with a message box and stop on failure.
 * The designation combo box decides whether the trial note and the project id field are shown, and
 * that visibility decides whether the project id is checked and sent.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FontMercury.Sharp;
using log4net;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

#endregion

namespace EvraRen.UI.Base.Dialogs
{
    public partial class LicenseRequestDialog : Form
    {
        #region Fields

        /// <summary>
        /// Logger named after the dialog's own type, used for save and mail failures.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Source of the current license and its customer data, and of the mapper that supplies the
        /// icon, the file paths and the request mail address.
        /// </summary>
        private readonly RegistrationManager _registrationManager;
        #endregion Fields

        #region Constructors

        public LicenseRequestDialog(RegistrationManager registrationManager)
        {
            InitializeComponent();
            this.Icon = registrationManager.CurrentMapper.MainWindowIcon;
            _registrationManager = registrationManager;

            AppFilePaths appFilePaths = new AppFilePaths(registrationManager.CurrentMapper);
            _saveFileDialog.DefaultExt = appFilePaths.LicenseRequestFileExtension;
            // The default extension, the filter and the proposed file name all come from the same
            // AppFilePaths values; for instance a name req with extension lic gives the filter
            // *.lic and the proposed file req.lic.
            _saveFileDialog.Filter = "License Request File |*." + appFilePaths.LicenseRequestFileExtension;
            _saveFileDialog.FileName = appFilePaths.LicenseRequestFileName + "." + appFilePaths.LicenseRequestFileExtension;

            // Fields are filled before the TextChanged and SelectedIndexChanged handlers below are
            // attached, so prefilled values do not trigger validation or error icons when the
            // dialog opens.
            PopulatesDesignationTypes();
            PupulateCustomerInfo();
            _contactEmail.Text = registrationManager.CurrentMapper.LicenseRequestMailAddress;
            // An empty ContextMenu replaces the default right-click edit menu of this read-only
            // address box.
            _contactEmail.ContextMenu = new ContextMenu();

            _requestByMail.Click += new System.EventHandler(this.SendRequestByMail_Click);
            _requestToFile.Click += SaveRequestToFile;
            _close.Click += CloseForm;
            _licenseDesignation.SelectedIndexChanged += LicenseDesignation_SelectedIndexChanged;

            // Live edits validate with showMessageBoxOnError false, so the error icons update as
            // the user types but no message box appears.
            _customerName.TextChanged += (s, e) => ValidateForm(false);
            _companyName.TextChanged += (s, e) => ValidateForm(false);
            _phoneCode.TextChanged += (s, e) => ValidateForm(false);
            _phoneNumber.TextChanged += (s, e) => ValidateForm(false);
            _mail.TextChanged += (s, e) => ValidateForm(false);
            _projectId.TextChanged += (s, e) => ValidateForm(false);
            _agreeCheckBox.CheckedChanged += (s, e) => ValidateForm(false);

            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void PupulateCustomerInfo()
        {
            var license = _registrationManager.CurrentLicense;

            // Without a current license or its customer info, every field keeps its designer
            // default.
            if (license?.CustomerInfo != null)
            {
                var customerInfo = license.CustomerInfo;

                _customerName.Text = customerInfo.CustomerName;
                _companyName.Text = customerInfo.CompanyName;
                _phoneCode.Text = customerInfo.PhoneCode;
                _phoneNumber.Text = customerInfo.PhoneNumber;
                _mail.Text = customerInfo.Email;
                // A missing project id leaves the box empty, and empty text fails the uint check
                // whenever the designation shows the field.
                _projectId.Text = license.ProjectId.HasValue ? license.ProjectId.ToString() : null;
                _notes.Text = customerInfo.Notes;
            }
        }

        private void PopulatesDesignationTypes()
        {
            // Binds the combo box to every enum value; when there is no current license, the bound
            // list's first value stays selected.
            _licenseDesignation.DataSource = Enum.GetValues(typeof(LicenseDesignation));

            if (_registrationManager.CurrentLicense != null)
            {
                _licenseDesignation.SelectedItem = _registrationManager.CurrentLicense.LicenseDesignation;
            }

            // The SelectedIndexChanged handler is not attached yet, so the initial visibility of
            // the trial label and the project id controls is set here, using the same rules as
            // LicenseDesignation_SelectedIndexChanged.
            var selectedType = (LicenseDesignation)_licenseDesignation.SelectedItem;

            _trialLabel.Visible = selectedType == LicenseDesignation.Trial;

            bool isProjectIdVisible = (selectedType == LicenseDesignation.PartialProject ||
                                       selectedType == LicenseDesignation.FullProject);

            _projectIdLbl.Visible =_projectId.Visible = isProjectIdVisible;
        }
        #endregion Constructors

        #region Methods

        void SetError(Control control, string msg)
        {
            string error = msg;

            // An empty message clears the icon next to the control; a non-empty one shows it.
            _errorProvider.SetError(control, error);
        }

        private bool ValidateForm(bool showMessageBoxOnError = true)
        {
            var customerInfo = GetCustomerInfo();

            // Every check runs before the result is computed, so all invalid fields get their icon
            // at once rather than only the first one.
            this.SetError(_customerName, customerInfo.IsCustomerNameValid() ? "" : UIBaseResources.fillRequiredField);
            this.SetError(_companyName, customerInfo.IsCompanyNameValid() ? "" : UIBaseResources.fillRequiredField);
            this.SetError(_phoneNumber, customerInfo.IsPhoneNumberValid() ? "" : UIBaseResources.fillRequiredField);
            this.SetError(_mail, customerInfo.IsEmailValid() ? "" : UIBaseResources.fillEmailAddr);
            this.SetError(_agreeCheckBox, _agreeCheckBox.Checked ? "" : UIBaseResources.agreeWithDataCollecting);
            // The text must parse as an unsigned 32-bit integer: 42 passes, while empty text, -1
            // or 4294967296 fail.
            bool isProjectIdOK = uint.TryParse(_projectId.Text, out _);

            // A hidden project id is neither marked nor required.
            if (_projectId.Visible)
            {
                this.SetError(_projectId, isProjectIdOK ? "" : UIBaseResources.fillProjectId);
            }

            // CustomerInfo.IsValid decides the customer part on its own; the project id counts
            // only when it is visible, and the consent box must be ticked.
            bool isValid =
                customerInfo.IsValid() &&
                (_projectId.Visible && isProjectIdOK || !_projectId.Visible) &&
                _agreeCheckBox.Checked;

            if (!isValid && showMessageBoxOnError)
            {
                MessageBox.Show(UIBaseResources.licenseRequestNotCompletelyFilled);
            }

            return isValid;
        }

        private CustomerInfo GetCustomerInfo()
        {
            return new CustomerInfo
            {
                CustomerName = this._customerName.Text,
                CompanyName = this._companyName.Text,
                PhoneCode = this._phoneCode.Text,
                PhoneNumber = this._phoneNumber.Text,
                Email = this._mail.Text,
                Notes = _notes.Text
            };
        }

        private LicenseRequest GetLicenseRequest()
        {
            var customerInfo = GetCustomerInfo();
            var designation = (LicenseDesignation)_licenseDesignation.SelectedItem;
            var computerHwInfo = new ComputerHardwareInfo();

            // This is the version of the assembly that contains this dialog.
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // The project id is sent only while its field is visible; otherwise the request gets a
            // null id even if the hidden box still holds text.
            var licenseRequest = new LicenseRequest(designation,
                                                    customerInfo,
                                                    computerHwInfo,
                                                    version,
                                                    _projectId.Visible ?
                                                    _projectId.Text.ConvertTo<uint>() : new uint?());
            return licenseRequest;
        }

        private void LicenseDesignation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // hide and show appropriate controls
            LicenseDesignation type = (LicenseDesignation)_licenseDesignation.SelectedItem;
            _trialLabel.Visible = type == LicenseDesignation.Trial;

            bool isProjectIdVisible = (type == LicenseDesignation.PartialProject ||
                                       type == LicenseDesignation.FullProject);

            _projectIdLbl.Visible = _projectId.Visible = isProjectIdVisible;
        }

        private void SendRequestByMail_Click(object sender, EventArgs e)
        {
            // A failed validation has already shown its message box, so the click just ends here.
            if (!ValidateForm())
            {
                return;
            }

            var licenseRequest = GetLicenseRequest();
            StartMailTo(licenseRequest);
        }

        private void CopyToClipboard(LicenseRequest request)
        {
            string text = ObjectSerializer<LicenseRequest>.Serialize(request);
            Clipboard.SetText(text);
        }

        private void StartMailTo(LicenseRequest reqest)
        {
            var appVersion = reqest.AppVersion.Major.ToString() + "." + reqest.AppVersion.Minor.ToString();
            // Escaping keeps characters such as & or spaces in the company name from breaking the
            // mailto query; A&B becomes A%26B.
            var company = Uri.EscapeDataString(reqest.CustomerInfo.CompanyName ?? string.Empty);
            AppFilePaths appFilePaths = new AppFilePaths(_registrationManager.CurrentMapper);
            // The request is written to the fixed request file path before the mail link opens, so
            // the mail body can name that file for the user to attach.
            SaveRequestLicenseFile(reqest, appFilePaths.LicenseRequestFile);

            try
            {
                string fileName = appFilePaths.LicenseRequestFile.ToString();
                // Process.Start hands the mailto URI to the system's default mail handler; any
                // exception it throws is shown to the user and logged instead of propagating.
                Process.Start("mailto:" + _registrationManager.CurrentMapper.LicenseRequestMailAddress + "?Subject=License Request " + appVersion + " [" + company +
                                       "]&Body=" + UIBaseResources.sendRequestByMailBody + " " + fileName);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(UIBaseResources.sendRequestByMailFailed + " " + ex.Message);
                Log.Error("Send request file by e-mail failed!", ex);
            }
        }

        private void SaveRequestToFile(object sender, EventArgs e)
        {
            if (!ValidateForm())
            {
                return;
            }

            var licenseRequest = GetLicenseRequest();

            // Cancelling the save dialog discards the built request and writes nothing.
            if (_saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.SaveRequestLicenseFile(licenseRequest, _saveFileDialog.FileName);
            }
        }

        private void SaveRequestLicenseFile(LicenseRequest request, string fileName)
        {
            try
            {
                // Write errors are shown to the user and logged here, so callers never receive the
                // exception.
                ObjectSerializer<LicenseRequest>.Serialize(fileName, request, false);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(UIBaseResources.savingError + " " + ex.Message);
                Log.Error("Save request license file failed!", ex);
            }
        }

        private void CloseForm(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion Methods

        private void _customerName_BackColorChanged(object sender, EventArgs e)
        {

        }
    }
}
