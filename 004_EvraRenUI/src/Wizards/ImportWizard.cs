/*
 * Lets the user pick a CSV file of measured data and the settings used to read it. The constructor
 * fills the controls from the MeasuredDataImportParameters it is given, and the change handlers
 * then write each edit straight back into that same object. Choosing a file or changing the
 * separator rebuilds a read-only preview of the file. The finish page will not commit while no
 * file has been chosen.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using System;
using System.Windows.Forms;

namespace EvraRen.UI.Wizards
{
    public partial class ImportWizard : Form
    {
        /// <summary>
        /// The caller's object, held by reference, so the caller sees every change the handlers
        /// make after the wizard closes.
        /// </summary>
        private readonly MeasuredDataImportParameters _parameters;

        public ImportWizard(MeasuredDataImportParameters parameters)
        {
            InitializeComponent();
            WindowLayoutEngine.PlaceWindowToCenter(this);

            _parameters = parameters;

            // Set before RegisterUiEvents, so this first value does not fire
            // MeasuredValuesCol_ValueChanged and is not written back.
            _measuredValuesCol.Value = _parameters.CsvMeasuredValuesColumn;

            PopulateComboBoxesValues();

            _csvFieldSeparator.DataSource = System.Enum.GetValues(typeof(CsvFieldSeparator));
            // SelectedItem is set after DataSource because assigning a data source replaces the
            // list and resets the selection.
            _csvFieldSeparator.SelectedItem = parameters.CsvFieldSeparator;

            // Handlers are attached only after all controls hold their starting values, so setting
            // up the combo boxes neither writes back to the parameters nor refreshes the preview.
            RegisterUiEvents();

            //Set UI colors
            ColorSetupFactory.SetFormColorSettings(this);
            _wizardControl.SetColorSettings(System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                 System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                 System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultBackground),
                 ColorSetupFactory.CurrentColorSettings.LabelFontFamily,
                 System.Drawing.Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ControlDefaultForeground),
                 ColorSetupFactory.CurrentColorSettings.LabelFontFamily);
        }


        /// <summary>
        /// Read from the open dialog, not from the text box, so it stays empty until the dialog has
        /// closed with OK, and typing in the text box does not change it.
        /// </summary>
        public string MeasuredDataCsvFile
        {
            get
            {
                return _inputMeasuredData.FileName;
            }
        }

        private void RegisterUiEvents()
        {
            _browseUserMeasuredData.Click += BrowseMeasuredData_Click;

            _externallyMeasuredDataPage.Commit += ExternallyMeasuredDataPage_Commit;
            _measuredValuesCol.ValueChanged += MeasuredValuesCol_ValueChanged;
            _selectedMeasuredType.SelectedValueChanged += SelectedMeasuredType_SelectedValueChanged;
            _csvFieldSeparator.SelectedValueChanged += CsvFieldSeparator_SelectedValueChanged;
        }

        private void PopulateComboBoxesValues()
        {
            // Measured data type
            var measuredTypesToDisplay = new System.Collections.Generic.List<MeasuredQuantityType>(); // Enum to interpret the input user data and export to project
            // Lists every MeasuredQuantityType except the two testing-machine types, which the
            // combo box never offers.
            foreach (MeasuredQuantityType val in System.Enum.GetValues(typeof(MeasuredQuantityType)))
            {
                switch (val)
                {

                    case MeasuredQuantityType.TestingMachineStressMPa:
                    case MeasuredQuantityType.TestingMachineExtensionPercentage:
                        break; // Don't add to display list

                    default:
                        measuredTypesToDisplay.Add(val); // Add to display list
                        break;
                }
            }
            _selectedMeasuredType.DataSource = measuredTypesToDisplay; 
            _selectedMeasuredType.SelectedItem = _parameters.SelectedMeasuredType;

        }

        /// <summary>
        /// The preview text is cleared first, so it stays empty when no file has been chosen.
        /// </summary>
        private void RefreshCsvFilePreview()
        {
            _csvFilePreview.Clear();

            if (string.IsNullOrEmpty(_inputMeasuredData.FileName) == false)
            {
                var formatter = new CsvFormatter();
                // Reads the separator from _parameters rather than the combo box, which is why the
                // separator handler stores its value before calling here.
                formatter.SetFieldSeparator(_parameters.CsvFieldSeparator);
                using (var importer = new CsvStreamStringImporter(_inputMeasuredData.FileName, formatter))
                {
                    // Shows the text GetPreview returns when passed 3. The importer is disposed as
                    // soon as the preview has been read.
                    _csvFilePreview.Text = importer.GetPreview(3);
                }
            }

            // Scroll to the top of the file preview
            _csvFilePreview.SelectionStart = 0;
            // Moving the caret to position 0 and scrolling to it shows the start of the preview
            // rather than its end.
            _csvFilePreview.ScrollToCaret();
        }

        private void BrowseMeasuredData_Click(object sender, EventArgs e)
        {
            if (_inputMeasuredData.ShowDialog() == DialogResult.OK)
            {
                _inputMeasuredDataFile.Text = _inputMeasuredData.FileName;
                RefreshCsvFilePreview();
            }
        }

        #region Control States

        private void MeasuredValuesCol_ValueChanged(object sender, EventArgs e)
        {
            // The control's decimal value is cast to int, which drops any fraction, so 2.7 is
            // stored as 2.
            _parameters.CsvMeasuredValuesColumn = (int)_measuredValuesCol.Value;
        }

        private void SelectedMeasuredType_SelectedValueChanged(object sender, EventArgs e)
        {
            _parameters.SelectedMeasuredType = (MeasuredQuantityType)_selectedMeasuredType.SelectedItem; 
        }

        private void CsvFieldSeparator_SelectedValueChanged(object sender, EventArgs e)
        {
            // The parameter must be updated before RefreshCsvFilePreview, because the preview
            // reads the separator from _parameters.
            _parameters.CsvFieldSeparator = (CsvFieldSeparator)_csvFieldSeparator.SelectedItem;
            RefreshCsvFilePreview();
        }
        #endregion

        private void ExternallyMeasuredDataPage_Commit(object sender, AeroWizard.WizardPageConfirmEventArgs e)
        {
            if (string.IsNullOrEmpty(MeasuredDataCsvFile) == true)
        {
            // Cancelling the commit keeps the wizard on this page until a file has been chosen
            // through the browse dialog.
            e.Cancel = true;
        }
    }
    }
}
