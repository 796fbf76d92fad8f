/*
 * Lets the user browse graph presets and edit one preset's axis units, axis categories, name,
 * series list and annotation properties, and create, import or delete presets through a presenter.
 * Reinitialize must run before any handler that reads _presenter.Value, because the field is null
 * until then. Selecting a preset loads clones of its series and properties into the controls.
 * GetEditedPreset builds a fresh GraphPreset from the controls, and IsPresetChanged compares it
 * with the loaded preset. PromptToSaveChanges runs before switching, creating or importing a
 * preset and when the form closes, so pending edits go to the presenter first.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.UI.Base;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using System.Reflection;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;

namespace EvraRen.UI.Dialogs
{
    public partial class GraphConfiguratorDialog : Form, IGraphConfiguratorView
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Working copy of the selected preset's series, cloned in UpdateSelectedPreset and null
        /// until a preset is selected; add and delete change this list, not the preset.
        /// </summary>
        private List<GraphSeriesDefinition> _activeSelectedSeries;
        /// <summary>
        /// The preset as loaded; IsPresetChanged compares the edited controls against it.
        /// </summary>
        private GraphPreset _selectedPreset;
        /// <summary>
        /// Assigned by Reinitialize; the presenter is created on the first access to Value.
        /// </summary>
        private Lazy<GraphConfiguratorPresenter> _presenter;
        private ICursorManager _cursorManager;




        /// <summary>
        /// Handlers are wired after InitializeComponent so every control exists; the open-file
        /// dialog starts in the custom presets folder of the current mapper.
        /// </summary>
        public GraphConfiguratorDialog()
        {
            InitializeComponent();
            RegisterUiEvents();
            Icon = RegistrationManager.Instance.CurrentMapper.GraphIcon;
            AppFilePaths paths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            _openFileDialog.InitialDirectory = paths.GraphCustomPresetsFolder;
            _openFileDialog.DefaultExt = paths.GraphPresetFileExtension;
            // The filter puts "*." before the extension as AppFilePaths returns it.
            _openFileDialog.Filter = $"Graph Preset file |*.{paths.GraphPresetFileExtension}";

            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// The WinForms DialogResult is cast numerically, so the result depends on
        /// EnhancedDialogResult having matching underlying values.
        /// </summary>
        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)ShowDialog();
        }

        public void InitializeComboboxes()
        {

            Link.RunEventHandler(() =>
            {
                // Setting a unit DataSource raises SelectedValueChanged, and
                // AxisUnit_SelectedValueChanged then fills the matching category box.
                _xAxisUnit.DataSource = Enum.GetValues(typeof(GraphPhysicalUnit));
                _yAxisUnit.DataSource = Enum.GetValues(typeof(GraphPhysicalUnit));
            });
        }

        /// <summary>
        /// When the checkbox is checked, read-only presets are filtered into a new list; otherwise
        /// the presenter's list is bound directly. An empty result disables the edit section, and
        /// nothing in this method enables it again.
        /// </summary>
        public void PopulateGraphPresetList(IReadOnlyList<GraphPreset> presets)
        {

            _activeGraphs.DataSource = _hideReadOnlyGraphsChb.Checked ? presets.Where(item => !item.IsReadOnly).ToList() : presets;
            if (_activeGraphs.Items.Count == 0)
            {
                _editSectionTableLayout.Enabled = false;
            }
        }

        private void RegisterUiEvents()
        {
            // KeyPreview is set on the form, so Escape reaches this handler even while a child
            // control has focus; setting DialogResult closes the modal dialog.
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) { DialogResult = DialogResult.Cancel; } };
            _hideReadOnlyGraphsChb.CheckedChanged += (s, e) =>
            {
                // Refilters the presenter's current list each time the checkbox changes.
                PopulateGraphPresetList(_presenter.Value.GraphPresets);
            };

            _xAxisUnit.SelectedValueChanged += AxisUnit_SelectedValueChanged;
            _yAxisUnit.SelectedValueChanged += AxisUnit_SelectedValueChanged;
            _addSeriesBtn.Click += AddSeries_Click;
            _deleteSeriesBtn.Click += DeleteSeriesBtn_Click;
            _activeGraphs.SelectedIndexChanged += GraphPresetSelectionChanged;
            _graphName.TextChanged += ValidatePresetName;
            _deleteGraphBtn.Click += DeleteSelectedGraphPreset;
            _importGraphBtn.Click += ImportGraphPreset;
            _createNewGraphBtn.Click += CreateNewGraphPreset;
            FormClosing += GraphConfiguratorDialog_FormClosing;
        }

        /// <summary>
        /// The categories offered are the enum members whose flags are set in the unit's mask: if
        /// the mask has two flags set, the category box lists those two members. A member with
        /// value zero passes HasFlag for every mask, so it would be listed for every unit.
        /// </summary>
        private void AxisUnit_SelectedValueChanged(object sender, EventArgs e)
        {
            bool isXAxis = sender == _xAxisUnit;
            GraphPhysicalUnit selectedUnit = (GraphPhysicalUnit)((ComboBox)sender).SelectedItem;
            GraphDataCategoryType availableCategories = CategorizedGraphPhysicalUnit.PhysicalUnitToCategories[selectedUnit];
            var newCategories = Enum.GetValues(typeof(GraphDataCategoryType)).OfType<GraphDataCategoryType>().Where(item => availableCategories.HasFlag(item)).ToList();
            (isXAxis ? _xAxisCategory : _yAxisCategory).DataSource = newCategories;
        }

        private void AddSeries_Click(object sender, EventArgs e)
        {
            //Lets force the unique data suppliers to be added at this point so thy are easy to select
            var xValues = GetAvailableValues((GraphPhysicalUnit)_xAxisUnit.SelectedItem, (GraphDataCategoryType)_xAxisCategory.SelectedItem);
            // Candidates come from the current unit and category of each axis, plus a time
            // identifier added by GetAvailableValues.
            var yValues = GetAvailableValues((GraphPhysicalUnit)_yAxisUnit.SelectedItem, (GraphDataCategoryType)_yAxisCategory.SelectedItem);
            GraphSeriesDefinition newSeries;
            using (SelectSeriesDialog dialog = new SelectSeriesDialog(xValues, yValues))
            {
                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                newSeries = dialog.GetSeriesDefinition();
            }
            // A series that equals one already in the working list is dropped without notice.
            if (GetActiveSelectedSeries().Contains(newSeries))
            {
                return;
            }
            GetActiveSelectedSeries().Add(newSeries);
            // Binding a new list of clones refreshes the ListBox, and the ListBox never holds the
            // working list's own objects.
            _selectedSeries.DataSource = GetActiveSelectedSeries().Select(item => item.Clone()).ToList();
            // Units and categories stay locked while at least one series exists.
            IsUnitSelectorEnabled(false);
        }

        /// <summary>
        /// Appends a time identifier to the list the presenter returns, so the returned list is
        /// that same list object.
        /// </summary>
        private IReadOnlyList<GraphDataSeriesIdentifier> GetAvailableValues(GraphPhysicalUnit unit, GraphDataCategoryType category)
        {
            var catValues = _presenter.Value.GetAvailableValues(unit, category);
            GraphDataSeriesIdentifier TimeIdentifier = new GraphDataSeriesIdentifier(true);
            catValues.Add(TimeIdentifier);
            return catValues;

        }

        private void IsUnitSelectorEnabled(bool enalbed)
        {
            _xAxisUnit.Enabled = enalbed;
            _yAxisUnit.Enabled = enalbed;
            _xAxisCategory.Enabled = enalbed;
            _yAxisCategory.Enabled = enalbed;
        }

        /// <summary>
        /// The ListBox shows clones in the same order as the working list, so its index addresses
        /// the working list directly. When the last series is removed, the unit and category
        /// selectors are enabled again.
        /// </summary>
        private void DeleteSeriesBtn_Click(object sender, EventArgs e)
        {
            var selected = _selectedSeries.SelectedIndex;
            if (selected >= 0 && selected <= GetActiveSelectedSeries().Count)
            {
                GetActiveSelectedSeries().RemoveAt(selected);
                _selectedSeries.DataSource = GetActiveSelectedSeries().Select(item => item.Clone()).ToList();
                IsUnitSelectorEnabled(GetActiveSelectedSeries().Count == 0);
            }
        }

        private void CreateNewGraphPreset(object sender, EventArgs e)
        {
            // Pending edits are offered for saving before the new preset replaces the selection.
            PromptToSaveChanges();
            // When a preset is selected the user may copy it: Yes fills the new preset via
            // AssignFrom, and No, or no selection, gives a default preset.
            var dialogresult = _selectedPreset == null ? DialogResult.No : MessageBox.Show(UiStrings.copyGraphPreset, UiStrings.copyGraphPresetCaption, MessageBoxButtons.YesNo);
            GraphPreset newPreset = new GraphPreset();
            if (dialogresult == DialogResult.Yes)
            {
                newPreset.AssignFrom(_selectedPreset);
            }
            _presenter.Value.AddNewGraphPreset(newPreset);
            UpdateSelectedPreset(newPreset);
        }

        private void ImportGraphPreset(object sender, EventArgs e)
        {
            PromptToSaveChanges();
            // Cancelling the file dialog keeps the current selection.
            if (_openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            var preset = _presenter.Value.ImportGraphPreset(_openFileDialog.FileName);
            UpdateSelectedPreset(preset);
        }

        private void DeleteSelectedGraphPreset(object sender, EventArgs e)
        {
            // Read-only presets are never deleted here.
            if (_selectedPreset != null && !_selectedPreset.IsReadOnly)
            {
                var index = _activeGraphs.SelectedIndex;
                _presenter.Value.DeletePresetWithConfirmation(_selectedPreset);
                // After a deletion the same index points to the next preset; if the last one was
                // deleted, index equals Count and steps back one. Example: with three presets,
                // deleting index 2 leaves Count 2, so index 1 is selected. If none remain, index
                // becomes -1 and nothing is selected.
                if (index == _presenter.Value.GraphPresets.Count)
                {
                    index--;
                }
                UpdateSelectedPreset(index >= 0 ? _presenter.Value.GraphPresets[index] : null);
            }
        }

        private void GraphPresetSelectionChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // The prompt must run before UpdateSelectedPreset, because afterwards the controls
                // hold the new preset and the old edits are gone.
                PromptToSaveChanges();
                UpdateSelectedPreset(_activeGraphs.SelectedItem as GraphPreset);
            });
        }

        private void PromptToSaveChanges()
        {
            if (IsPresetChanged())
            {
                EnhancedDialogResult res = EnhancedDialogResult.Ok;
                // For a read-only preset only a warning is shown, and res stays Ok so the update
                // below still runs; otherwise a No answer discards the edits.
                if (_selectedPreset != null && _selectedPreset.IsReadOnly)
                {
                    _presenter.Value.MessageReporter.ReportWarning(UiStrings.graphConfiguratorReadOnlyPresetModificationCannotBeSaved, null);
                }
                else
                {
                    res = _presenter.Value.MessageReporter.ReportWarningYesNo(UiStrings.saveGraphConfiguratorChanges, null);
                }
                if (res == EnhancedDialogResult.Yes || res == EnhancedDialogResult.Ok)
                {
                    //calling update changes even if the preset is readonly makes sure we wont try to save it
                    _presenter.Value.UpdateAndSaveChangesIfEditable(_selectedPreset, GetEditedPreset());
                }
            }
        }
        private bool IsPresetChanged()
        {
            // False when nothing is selected. GetEditedPreset returns a new instance, so this
            // depends on GraphPreset.Equals comparing contents.
            return _selectedPreset != null && !GetEditedPreset().Equals(_selectedPreset);
        }
        private void UpdateSelectedPreset(GraphPreset preset)
        {

            // When Link is null nothing runs. The list is repopulated first so new or imported
            // presets are present before they are selected.
            Link?.RunBlocking(() =>
            {
                PopulateGraphPresetList(_presenter.Value.GraphPresets);
                _selectedPreset = preset;
                _activeGraphs.SelectedItem = _selectedPreset;
                if (_selectedPreset != null)
                {

                    // The working list is cloned from the preset, and the ListBox gets clones of
                    // the working list, so neither the preset nor the working list changes through
                    // the ListBox.
                    _activeSelectedSeries = _selectedPreset.SeriesDefinitions.Select(item => item.Clone()).ToList();
                    _selectedSeries.DataSource = GetActiveSelectedSeries().Select(item => item.Clone()).ToList();

                    _graphName.Text = _selectedPreset.Name;

                    // Units are set before categories because changing a unit refills its category
                    // box; in the reverse order the refill could replace the chosen category.
                    _xAxisUnit.SelectedItem = _selectedPreset.AxisXUnit;
                    _yAxisUnit.SelectedItem = _selectedPreset.AxisYUnit;
                    _xAxisCategory.SelectedItem = _selectedPreset.AxisXCategory;
                    _yAxisCategory.SelectedItem = _selectedPreset.AxisYCategory;

                    //dont disable reading options so userse could read presets properties
                    _graphPresetOptionsTableLayout.Enabled = !_selectedPreset.IsReadOnly;
                    _deleteGraphBtn.Enabled = !_selectedPreset.IsReadOnly;
                    // The grid edits a clone, so the preset's own Properties stay as they are
                    // until the presenter saves.
                    _graphAnnotationPg.SelectedObject = preset.Properties.Clone();
                    _graphAnnotationPg.CollapseAllGridItems();
                }
            });
        }
        /// <summary>
        /// Builds a new preset from the current control values; Properties is the grid's clone
        /// object itself.
        /// </summary>
        private GraphPreset GetEditedPreset()
        {
            GraphPreset editedPreset = new GraphPreset()
            {
                AxisXUnit = (GraphPhysicalUnit)_xAxisUnit.SelectedItem,
                AxisYUnit = (GraphPhysicalUnit)_yAxisUnit.SelectedItem,
                AxisXCategory = (GraphDataCategoryType)_xAxisCategory.SelectedItem,
                AxisYCategory = (GraphDataCategoryType)_yAxisCategory.SelectedItem,

                Name = _graphName.Text,
                Properties = (GraphProperties)_graphAnnotationPg.SelectedObject
            };

            try
            {
                // If the working list is null, AddRange throws; the error is logged and the preset
                // is returned with no series.
                editedPreset.SeriesDefinitions.AddRange(GetActiveSelectedSeries());
            }
            catch (Exception ex)
            {
                Log.Error("_activeSelectedSeries is NULL!", ex);
            }
            return editedPreset;

        }
        private void ValidatePresetName(object sender, EventArgs e)
        {
            // The name is checked after ReplaceInvalidCharacters has run on it; an invalid name
            // shows an error beside the name row.
            bool isValidName = _graphName.Text.ReplaceInvalidCharacters().IsFileSystemValidName();
            string error = isValidName ? string.Empty : string.Format(EvraRen.UI.Controls.Properties.UiControlsStrings.nameChangedErrorStr, _graphName.Text);
            _errorProvider.SetError(_presetNameFlowLayout, error);
            _activeGraphs.Enabled = isValidName;
            _createNewGraphBtn.Enabled = isValidName;
            _deleteGraphBtn.Enabled = isValidName;
            _importGraphBtn.Enabled = isValidName;
            _closeBtn.Enabled = isValidName;
            _addSeriesflowLayout.Enabled = isValidName;
            _graphAnnotations.Enabled = isValidName;
            // The unit selectors are enabled only when the name is valid and no series exists.
            IsUnitSelectorEnabled(isValidName && GetActiveSelectedSeries().Count == 0);
            // While the name is invalid, closing skips the save prompt in
            // GraphConfiguratorDialog_FormClosing.
            VetoWindowClose = !isValidName;
        }

        private void GraphConfiguratorDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This handler does not set e.Cancel, so a vetoed close still closes and only the save
            // prompt is skipped.
            if (VetoWindowClose)
            {
                return;
            }

            PromptToSaveChanges();
        }

        private void LogDebugMessage(string message,
    [CallerMemberName] string methodName = null,
    [CallerLineNumber] int lineNumber = 0)
        {
            // The caller's name and line are filled in by the compiler attributes.
            Log.Debug($"{message}, [{methodName}:{lineNumber}]");
        }
        /// <summary>
        /// Logs at debug level whether the working list is null, tagged with the caller, and
        /// returns it unchanged, so the result may be null.
        /// </summary>
        private List<GraphSeriesDefinition> GetActiveSelectedSeries(
    [CallerMemberName] string methodName = null,
    [CallerLineNumber] int lineNumber = 0)
        {
            if (_activeSelectedSeries == null)
            {
                Log.Debug($"_activeSelectedSeries is NULL! [{methodName}:{lineNumber}]");
            }
            else
            {
                Log.Debug($"_activeSelectedSeries is not NULL! [{methodName}:{lineNumber}]");
            }
            return _activeSelectedSeries;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }

        void IWindowView.Activate()
        {
            Activate();
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Replaces the lazy presenter, so the next Value access creates a presenter from this
            // factory.
            _presenter = factory.CreatePresenter<GraphConfiguratorPresenter>();
        }

        public void ReleaseResources()
        {
        }
        /// <summary>
        /// Maps the view's Enabled flag straight to the form's Enabled property.
        /// </summary>
        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }
    }
}
