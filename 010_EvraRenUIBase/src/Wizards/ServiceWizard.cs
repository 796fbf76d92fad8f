/*
 * Guides the user through up to three pages to build or edit a pipeline service parameters object.
 * The first page's commit reads the selected radio button and creates the matching parameters
 * object. For digital output and the API it leaves the connection page active instead, and that
 * page's commit creates the object with a TCP or COM connection. The last page binds the object to
 * a property grid, validates it on commit and gives it a service id. ServiceParameters must
 * therefore be set before the last page initializes, either by an earlier commit or by the
 * constructor.
 */
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.IO;
using InputOutputHelper;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.UI.Base.Properties;

namespace EvraRen.UI.Base.Wizards
{
    /// <summary>
    /// Wizard helping to configure pipeline service params
    /// </summary>
    public partial class ServiceWizard : Form
    {
        /// <summary>
        /// Holds the eight service radio buttons; both commit handlers read its SelectedItem to
        /// learn which service was chosen.
        /// </summary>
        private readonly RadioButtonGroup _serviceRadioButtonGroup;

        public ServiceWizard()
        {
            InitializeComponent();
            WindowLayoutEngine.PlaceWindowToCenter(this);

            _serviceRadioButtonGroup = new RadioButtonGroup(_analogOutputBtn, _digitalOutputBtn, _hpVideoBtn, _mercuryAPI, _doliSerial, _testingMachineOutput, _mercuryAPIAdapter, _mercuryAPIMobile);

            RegisterUiEvents();
            ColorSetupFactory.SetFormColorSettings(this);
            _wizard.SetColorSettings(
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily,
                Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultForeground),
                ColorSetupFactory.CurrentColorSettings.LabelFontFamily);
        }

        /// <summary>
        /// Used for editing an existing object, usually together with EditationModeOnly, so the
        /// grid shows the given parameters without a first-page commit replacing them.
        /// </summary>
        public ServiceWizard(ServiceParametersBase serviceParams)
            : this()
        {
            ServiceParameters = serviceParams;
        }

        private void RegisterUiEvents()
        {
            _chooseServicePage.Commit += ChooseServicePage_Commit;
            _serviceParametersPage.Initialize += ServiceParametersPage_Initialize;
            _serviceParametersPage.Commit += ServiceParametersPage_Commit;
            _apiConnectionPage.Commit += ApiConnectionPage_Commit;
        }

        public ServiceParametersBase ServiceParameters { get; private set; }

        public string Title { set { _wizard.Title = value; } }

        public void EditationModeOnly()
        {
            // With both earlier pages suppressed the parameters page is the first one shown, so
            // going back is disabled too.
            _chooseServicePage.Suppress = true;
            _apiConnectionPage.Suppress = true;

            _serviceParametersPage.AllowBack = false;
            _serviceParametersPage.Text = UIBaseResources.edit + " " + UIBaseResources.serviceParameters;
        }

        public void DisableApiServiceOption()
        {
            _mercuryAPI.Enabled = false;
        }

        public void DisableApiAdapterServiceOption()
        {
            _mercuryAPIAdapter.Enabled = false;
        }

        public void DisableApiMobileServiceOption()
        {
            _mercuryAPIMobile.Enabled = false;
        }

        private void ChooseServicePage_Commit(object sender, AeroWizard.WizardPageConfirmEventArgs e)
        {
            var serviceRadioBtn = _serviceRadioButtonGroup.SelectedItem;

            // The case labels compare the control's Name, which the designer sets to the same text
            // as the field name that nameof yields.
            switch (serviceRadioBtn.Name)
            {
                case nameof(_analogOutputBtn):
                    ServiceParameters = new AnalogOutputServiceParameters();
                    _apiConnectionPage.Suppress = true;
                    break;
                // Here no object is created yet; ApiConnectionPage_Commit builds it once the
                // transport is known. Suppress is reset to false because an earlier choice, before
                // the user went back, may have set it.
                case nameof(_digitalOutputBtn):
                    _apiConnectionPage.Suppress = false;
                    break;
                case nameof(_hpVideoBtn):
                    ServiceParameters = new RtssNgServiceParameters();
                    _apiConnectionPage.Suppress = true;
                    break;
                case nameof(_doliSerial):
                    ServiceParameters = new DoliSerialServiceParameters();
                    _apiConnectionPage.Suppress = true;
                    break;
                case nameof(_testingMachineOutput):
                    ServiceParameters = new TestingMachineOutputServiceParameters();
                    _apiConnectionPage.Suppress = true;
                    break;
                case nameof(_mercuryAPIAdapter):
                    ServiceParameters = new ApiAdapterServiceParameters();
                    _apiConnectionPage.Suppress = true;
                    break;
                case nameof(_mercuryAPIMobile):
                    ServiceParameters = new ApiMobileServiceParameters();
                    _apiConnectionPage.Suppress = true;
                    break;
                case nameof(_mercuryAPI):
                    _apiConnectionPage.Suppress = false;
                    break;
            }

            // The parameters page title is built from the chosen button's caption, e.g. caption
            // plus the localized parameters word.
            _serviceParametersPage.Text = serviceRadioBtn.Text + " " + UIBaseResources.serviceParameters;
        }

        private void ApiConnectionPage_Commit(object sender, AeroWizard.WizardPageConfirmEventArgs e)
        {
            var serviceRadioBtn = _serviceRadioButtonGroup.SelectedItem;

            DigitalConnectionParameters commParams;
            // Any state other than TCP checked, including neither button checked, yields COM
            // parameters.
            if (_tcpBtn.Checked)
                commParams = new InternetProtocolParameters();
            else
                commParams = new ComDataParameters();

            // These are reference comparisons; other services never reach this page because their
            // first-page commit suppresses it.
            if (serviceRadioBtn == _mercuryAPI)
            {
                ServiceParameters = new ApiServiceParameters {ConnectionParameters = commParams};
            }
            else if (serviceRadioBtn == _digitalOutputBtn)
            {
                ServiceParameters = new DigitalOutputServiceParameters {ConnectionParameters = commParams};
            }
        }

        private void ServiceParametersPage_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            // Runs each time the page is entered, so the grid edits the current ServiceParameters
            // object in place.
            _servicePropertyGrid.SelectedObject = ServiceParameters;
            _servicePropertyGrid.ExpandAllGridItems();
        }

        private void ServiceParametersPage_Commit(object sender, AeroWizard.WizardPageConfirmEventArgs e)
        {
            ServiceParametersBase serviceParameters = (ServiceParametersBase)_servicePropertyGrid.SelectedObject;
            if (!serviceParameters.Validate())
            {
                MessageBox.Show(UIBaseResources.missingOrWrongServiceParams, UIBaseResources.wrongServiceParametersCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Cancelling the commit keeps the wizard on this page until the parameters
                // validate.
                e.Cancel = true;
            }
            else
            {
                // A fresh id is requested only after validation passes, and again on every
                // successful commit.
                serviceParameters.ServiceId = UniqueIdService.Instance.SystemIdProvider.GetId(SystemUniqueIdType.Service);
            }
        }
    }
}
