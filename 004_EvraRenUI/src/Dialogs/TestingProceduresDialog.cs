/*
 * Lets the user pick, create, import and delete testing procedures held by a
 * TestingProcedureManager, while the embedded panel edits the one that is active.
 * UpdateActiveProcedure is the one path that makes a procedure active: it tells the manager,
 * rebinds the list and reloads the panel. Creating, importing, picking from the list and closing
 * first check the edited name, then offer to save the panel's changes over the active procedure.
 * Deleting needs neither step. The dialog cannot close while the name is invalid.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Testers;
using EvraRen.LicenseManager;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    public partial class TestingProceduresDialog : Form
    {
        private readonly TestingProcedureManager _proceduresManager;
        /// <summary>
        /// True only inside UpdateActiveProcedure, so the SelectedIndexChanged events raised by
        /// rebinding DataSource and setting SelectedItem are ignored instead of prompting and
        /// reloading again.
        /// </summary>
        private bool _updateInProgress;
        public TestingProceduresDialog(TestingProcedureManager procedureManager, AppFilePaths appFilePaths)
        {
            InitializeComponent();
            // In design mode construction stops after layout, leaving the manager unset and no
            // events wired.
            if (this.IsInDesignMode())
            {
                return;
            }
            Icon = RegistrationManager.Instance.CurrentMapper.MainWindowIcon;
            _openFileDialog.InitialDirectory = appFilePaths.TestingProceduresFolder;
            _openFileDialog.DefaultExt = appFilePaths.TestingProcedureFileExtension;
            _openFileDialog.Filter = $@"Procedure file |*.{appFilePaths.TestingProcedureFileExtension}";
            _proceduresManager = procedureManager;
            // Runs before RegisterUiEvents, so filling the list at startup triggers none of this
            // dialog's handlers.
            UpdateActiveProcedure(_proceduresManager.ActiveProcedure);
            RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            _createBtn.Click += CreateBtn_Click;
            _importBtn.Click += ImportBtn_Click;
            _deleteBtn.Click += DeleteBtn_Click;
            _proceduresList.SelectedIndexChanged += ProceduresList_SelectedIndexChanged;
            _testingMachineSettingsPanel.ProcedureNameChanged += ProcedureName_TextChanged;
            FormClosing += TestingProceduresDialog_FormClosing;
        }

        private void UpdateActiveProcedure(TestingProcedure activeProcedure)
        {
            _updateInProgress = true;
            // The manager is updated first so that the list binding and the panel load both see
            // the new active procedure.
            _proceduresManager.ActiveProcedure = activeProcedure;
            _proceduresList.DataSource = _proceduresManager.Presets;
            _proceduresList.SelectedItem = activeProcedure;
            _testingMachineSettingsPanel.LoadProcedureSettings(activeProcedure);
            _updateInProgress = false;
        }

        /// <summary>
        /// Uniqueness is checked before file-system validity. Each failure shows its own message on
        /// the panel and returns false; passing both reports success to the panel.
        /// </summary>
        private bool ValidateProcedureName()
        {
            string procedureName = _testingMachineSettingsPanel.ProcedureName;
            if (!_proceduresManager.HasUniqueName(procedureName, _proceduresManager.ActiveProcedure))
            {
                _testingMachineSettingsPanel.ProcedureNameValidationFailed(UiStrings.procedureNameAlreadyExists);
                return false;
            }
            if (!procedureName.IsFileSystemValidName())
            {
                string newName = string.Format(EvraRen.UI.Controls.Properties.UiControlsStrings.nameChangedErrorStr, procedureName);
                _testingMachineSettingsPanel.ProcedureNameValidationFailed(newName);
                return false;
            }
            _testingMachineSettingsPanel.ProcedureNameValidationSucceeded();
            return true;
        }

        private void PromptToSaveChanges()
        {
            var editedProcedure = _testingMachineSettingsPanel.GetEditedProcedure();
            // Saving happens only when the panel's edited copy differs from the active procedure
            // and the user answers Yes. On No the edits are lost, because every caller then loads
            // another procedure into the panel.
            if (!editedProcedure.Equals(_proceduresManager.ActiveProcedure)
                && MessageBox.Show(UiStrings.saveProcedureSettings,
                    UiStrings.saveProcedureCaption, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                _proceduresManager.UpdateAndSaveTestingProcedure(_proceduresManager.ActiveProcedure, editedProcedure);
            }
        }

        private void CreateBtn_Click(object sender, EventArgs e)
        {
            // An invalid pending name blocks leaving the current procedure.
            if (!ValidateProcedureName())
            {
                return;
            }
            PromptToSaveChanges();
            TestingProcedure procedure;
            // Yes clones the active procedure as the starting point; No starts from a default
            // TestingProcedure.
            if (MessageBox.Show(UiStrings.copyProcedureSettings,
                    UiStrings.copyProcedureCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                procedure = (TestingProcedure)_proceduresManager.ActiveProcedure.Clone();
            }
            else
            {
                procedure = new TestingProcedure();
            }
            _proceduresManager.AddTestingProcedure(procedure);
            UpdateActiveProcedure(procedure);
        }

        private void ImportBtn_Click(object sender, EventArgs e)
        {
            if (!ValidateProcedureName())
            {
                return;
            }
            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var procedure = _proceduresManager.LoadFromFile(_openFileDialog.FileName);
                // A failed load returns before the save prompt, so the current edits stay in the
                // panel, unsaved.
                if (procedure == null)
                {
                    MessageBox.Show(UiStrings.importTestingProcedureFailed);
                    return;
                }
                PromptToSaveChanges();
                _proceduresManager.AddTestingProcedure(procedure);
                UpdateActiveProcedure(procedure);
            }
        }

        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            // At least one procedure always remains, so there is always one to make active.
            if (_proceduresManager.Presets.Count <= 1)
            {
                return;
            }
            if (MessageBox.Show(string.Format(UiStrings.deleteTestingProcedure, _proceduresManager.ActiveProcedure.Name + " ?"),
                    UiStrings.deleteTestingProcedureCaption, MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }
            TestingProcedure item = _proceduresManager.ActiveProcedure;
            int index = _proceduresList.Items.IndexOf(item);
            _testingMachineSettingsPanel.ProcedureName = item.Name;
            _proceduresManager.DeleteTestingProcedure(item);

            // Picks the neighbour of the deleted item. With A, B, C and C at index 2 deleted,
            // Count drops to 2, so index becomes 1 and B is made active. Deleting A keeps index 0,
            // which now holds B.
            if(index == _proceduresManager.Presets.Count)
            {
                index = _proceduresManager.Presets.Count - 1;
            }
            UpdateActiveProcedure(_proceduresManager.Presets[index]);
        }

        private void ProceduresList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updateInProgress)
            {
                return;
            }
            if (_proceduresList.SelectedIndex != -1)
            {
                var procedure = _proceduresList.SelectedItem as TestingProcedure;
                if (procedure != null)
                {
                    PromptToSaveChanges();
                    UpdateActiveProcedure(procedure);
                }
            }
        }

        private void ProcedureName_TextChanged(object sender, EventArgs e)
        {
            // The list stays disabled while the name is invalid, so the user cannot switch
            // procedures with a bad name pending.
            _proceduresList.Enabled = ValidateProcedureName();
        }

        private void TestingProceduresDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled while the name fails validation; otherwise the user gets a last
            // chance to save.
            if (!ValidateProcedureName())
            {
                e.Cancel = true;
                return;
            }
            PromptToSaveChanges();
        }
    }
}
