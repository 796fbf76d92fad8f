/*
 * Dialog for creating or editing a value filter: a name, a selector function, a window size and a
 * set of graph data series chosen from an available list. The constructor fills the function combo
 * and the available list, then the Filter setter can load an existing filter by moving its series
 * into the selected list. Moving series between the two lists goes through SelectValues and
 * DeselectValues, each followed by UpdateControlsAvailability. The Filter getter rebuilds a new
 * ValueFilter from the current control values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls.Properties;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    public partial class ValueFilterSettingsDialog : Form
    {
        /// <summary>
        /// Original series offered by the caller; DeselectValues only returns an item to the
        /// available list if it is in this array.
        /// </summary>
        private readonly GraphDataSeriesIdentifier[] _availableSeries;
        /// <summary>
        /// Names that the filter name must not equal; a mutable copy so the Filter setter can drop
        /// the edited filter's own name.
        /// </summary>
        private readonly List<string> _takenNames;

        public ValueFilterSettingsDialog(string[] takenNames,
                                         GraphDataSeriesIdentifier[] availableSeries)
        {
            InitializeComponent();

            // In design mode the fields stay null and no events are wired.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            _takenNames = takenNames.ToList();

            _availableSeries = availableSeries;

            Enum[] functions = FlagEnumHelpers.EnumerateFlags(GraphDataSelectorType.FilteredValueWindowed, true).ToArray();
            _functionCmb.DataSource = functions;

            _availableSeries.ForEach(item => _availableValuesList.Items.Add(item));

            RegisterUiEvents();
            UpdateControlsAvailability();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public ValueFilter Filter
        {
            get => new ValueFilter(_nameTxt.Text,
                                   (GraphDataSelectorType)_functionCmb.SelectedItem,
                                   (double)_windowSizeNum.Value,
                                   _selectedValuesList.Items.OfType<GraphDataSeriesIdentifier>().ToArray());

            // Appends the filter's series to the selected list, so it is meant to be called once
            // after construction.
            set
            {
                // Removing the filter's current name lets an unchanged name pass
                // ValidateFilterName when editing.
                if (_takenNames.Contains(value.Name))
                {
                    _takenNames.Remove(value.Name);
                }
                _nameTxt.Text = value.Name;
                _functionCmb.SelectedItem = value.Function;
                _windowSizeNum.SetValueSafely((decimal)value.FilteredTimeWindowSize);
                foreach (GraphDataSeriesIdentifier item in value.SeriesIdentifiers)
                {
                    _selectedValuesList.Items.Add(item);
                    // A series not in the available list is still added to the selected list.
                    if (_availableValuesList.Items.Contains(item))
                    {
                        _availableValuesList.Items.Remove(item);
                    }
                }
                UpdateControlsAvailability();
            }
        }

        private void RegisterUiEvents()
        {
            _nameTxt.TextChanged += (s, e) => ValidateFilterName();
            _availableValuesList.SelectedIndexChanged += (s, e) => UpdateControlsAvailability();
            _selectedValuesList.SelectedIndexChanged += (s, e) => UpdateControlsAvailability();
            _availableValuesList.MouseDoubleClick += (s, e) => SelectValues();
            _selectedValuesList.MouseDoubleClick += (s, e) => DeselectValues();
            _selectBtn.Click += (s, e) => SelectValues();
            _deselectBtn.Click += (s, e) => DeselectValues();
            _addAllBtn.Click += AddAllBtn_Click;
            _removeAllBtn.Click += RemoveAllBtn_Click;

            _acceptBtn.Click += AcceptBtn_Click;
        }

        private void SelectValues()
        {
            // Indices are processed highest first so RemoveAt does not shift items still to be
            // moved; with indices 1 and 3 selected, removing 1 first would move the item at 3 to
            // 2.
            foreach (int selectedIndex in _availableValuesList.SelectedIndices.Cast<int>().Reverse())
            {
                if (selectedIndex >= 0 && selectedIndex < _availableValuesList.Items.Count)
                {
                    _selectedValuesList.Items.Add(_availableValuesList.Items[selectedIndex]);
                    _availableValuesList.Items.RemoveAt(selectedIndex);
                }
            }
            UpdateControlsAvailability();
        }

        private void DeselectValues()
        {
            foreach (int selectedIndex in _selectedValuesList.SelectedIndices.Cast<int>().Reverse())
            {
                if (selectedIndex >= 0 && selectedIndex < _selectedValuesList.Items.Count)
                {
                    GraphDataSeriesIdentifier item = (GraphDataSeriesIdentifier)_selectedValuesList.Items[selectedIndex];
                    // Items that came only from the Filter setter and are not offered by the
                    // caller are dropped instead of going back to the available list.
                    if (_availableSeries.Contains(item))
                    {
                        _availableValuesList.Items.Add(item);
                    }
                    _selectedValuesList.Items.RemoveAt(selectedIndex);
                }
            }
            UpdateControlsAvailability();
        }

        /// <summary>
        /// Checks run in order empty, taken (case-sensitive exact match), then file system
        /// validity; the first failure sets the error and returns false, and success clears the
        /// error with an empty string.
        /// </summary>
        private bool ValidateFilterName()
        {
            var filterName = _nameTxt.Text;
            if (string.IsNullOrWhiteSpace(filterName))
            {
                _errorProvider.SetError(_nameTxt, UiStrings.nameEmptyError);
                return false;
            }
            if (_takenNames.Any(name => name == filterName))
            {
                _errorProvider.SetError(_nameTxt, string.Format(UiStrings.nameAlreadyTakenError, filterName));
                return false;
            }
            if (!filterName.IsFileSystemValidName())
            {
                _errorProvider.SetError(_nameTxt, string.Format(UiControlsStrings.nameChangedErrorStr, filterName));
                return false;
            }
            _errorProvider.SetError(_nameTxt, string.Empty);
            return true;
        }

        private void UpdateControlsAvailability()
        {
            // SelectedItem is null when nothing is selected, which disables the single-move
            // buttons.
            _selectBtn.Enabled = _availableValuesList.SelectedItem != null;
            _deselectBtn.Enabled = _selectedValuesList.SelectedItem != null;
            _addAllBtn.Enabled = _availableValuesList.Items.Count > 0;
            _removeAllBtn.Enabled = _selectedValuesList.Items.Count > 0;
        }

        private void AddAllBtn_Click(object sender, EventArgs e)
        {
            // Selecting every item lets SelectValues do the move; this relies on the list's
            // multi-select mode.
            for (int i = 0; i < _availableValuesList.Items.Count; i++)
            {
                _availableValuesList.SetSelected(i, true);
            }
            SelectValues();
        }

        private void RemoveAllBtn_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < _selectedValuesList.Items.Count; i++)
            {
                _selectedValuesList.SetSelected(i, true);
            }
            DeselectValues();
        }

        private void AcceptBtn_Click(object sender, EventArgs e)
        {
            // The accept button has no DialogResult of its own, so the dialog closes only here
            // when the name is valid; otherwise the error stays visible and the dialog stays open.
            if (ValidateFilterName())
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
