/*
 * Two-list picker that moves export values between an available list and a selected list through
 * buttons and double-clicks. SetAvailableValues loads the choices, EnableMultiSelect chooses
 * between one-item and multi-item mode, and GetSelectedValues returns the chosen values in their
 * order. In multi mode the selected list can be reordered with the up and down buttons.
 * SetMessageReporter has to be called before a single-mode warning can be shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Panels
{
    public partial class SelectExportedDataPanel : UserControl
    {
        #region Fields

        /// <summary>
        /// Only used for the single-mode warning; null until SetMessageReporter is called.
        /// </summary>
        private IMessageReporter _messageReporter;
        /// <summary>
        /// False by default, which limits the selected list to one item.
        /// </summary>
        private bool _multiSelectEnabled;

        #endregion

        #region Constructors

        public SelectExportedDataPanel()
        {
            InitializeComponent();

            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        #endregion

        #region Methods

        public void SetMessageReporter(IMessageReporter messageReporter)
        {
            _messageReporter = messageReporter;
        }

        /// <summary>
        /// The up and down buttons appear only in multi mode, where the order of several selected
        /// values matters.
        /// </summary>
        public void EnableMultiSelect(bool enabled)
        {
            _multiSelectEnabled = enabled;
            _availableValues.SelectionMode = enabled ? SelectionMode.MultiExtended : SelectionMode.One;
            _selectedValues.SelectionMode = enabled ? SelectionMode.MultiExtended : SelectionMode.One;

            _upButton.Visible = enabled;
            _downButton.Visible = enabled;
        }

        /// <summary>
        /// Clearing both lists drops any earlier selection.
        /// </summary>
        public void SetAvailableValues(IReadOnlyList<string> availableValues)
        {
            _availableValues.Items.Clear();
            _selectedValues.Items.Clear();

            foreach (var value in availableValues)
            {
                _availableValues.Items.Add(value);
            }

            // With exactly one value, it is preselected so the export needs no user action. It
            // is moved out of the available list.
            if (availableValues.Count == 1)
            {
                _selectedValues.Items.Add(availableValues[0]);
                _availableValues.Items.RemoveAt(0);
            }
        }

        /// <summary>
        /// Returns a new list in the selected list's display order.
        /// </summary>
        public IReadOnlyList<string> GetSelectedValues()
        {
            return _selectedValues.Items.Cast<string>().ToList();
        }

        private void RegisterUiEvents()
        {
            _selectButton.Click += SelectButton_Click;
            _unselectButton.Click += UnselectButton_Click;

            _upButton.Click += UpButton_Click;
            _downButton.Click += DownButton_Click;

            _selectedValues.MouseDoubleClick += SelectedValues_MouseDoubleClick;
            _availableValues.MouseDoubleClick += AvailableValues_MouseDoubleClick;

            _addAllAvailable.Click += AddAllAvailable_Click;
            _removeAllSelected.Click += RemoveAllSelected_Click;
        }

        private void AvailableValues_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            SelectValues();
        }

        private void SelectedValues_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            UnselectValues();
        }

        private void SelectButton_Click(object sender, System.EventArgs e)
        {
            SelectValues();
        }

        private void UnselectButton_Click(object sender, System.EventArgs e)
        {
            UnselectValues();
        }

        private void UpButton_Click(object sender, System.EventArgs e)
        {
            // Walks selected indices in ascending order and swaps each item with the one above,
            // moving its selection with it; indices 2 and 3 move up to 1 and 2 together. If index
            // 0 is selected, the method returns before moving anything.
            foreach (var index in _selectedValues.SelectedIndices.Cast<int>())
            {
                if (index == 0)
                {
                    return;
                }

                var item = _selectedValues.Items[index - 1];
                _selectedValues.Items[index - 1] = _selectedValues.Items[index];
                _selectedValues.Items[index] = item;

                _selectedValues.SetSelected(index - 1, true);
                _selectedValues.SetSelected(index, false);
            }
        }

        private void DownButton_Click(object sender, System.EventArgs e)
        {
            // Walks in descending order so the lowest item moves first and is not swapped back by
            // the next one; if the last index is selected, nothing moves.
            foreach (var index in _selectedValues.SelectedIndices.Cast<int>().Reverse())
            {
                if (index == _selectedValues.Items.Count - 1)
                {
                    return;
                }

                var item = _selectedValues.Items[index + 1];
                _selectedValues.Items[index + 1] = _selectedValues.Items[index];
                _selectedValues.Items[index] = item;

                _selectedValues.SetSelected(index + 1, true);
                _selectedValues.SetSelected(index, false);
            }
        }

        /// <summary>
        /// Selects every item and reuses UnselectValues to move them all back.
        /// </summary>
        private void RemoveAllSelected_Click(object sender, System.EventArgs e)
        {
            for (var i = 0; i < _selectedValues.Items.Count; i++)
            {
                _selectedValues.SetSelected(i, true);
            }

            UnselectValues();
        }

        /// <summary>
        /// Selects every item and reuses SelectValues, so the single-mode check still applies.
        /// </summary>
        private void AddAllAvailable_Click(object sender, System.EventArgs e)
        {
            for (var i = 0; i < _availableValues.Items.Count; i++)
            {
                _availableValues.SetSelected(i, true);
            }

            SelectValues();
        }

        private void SelectValues()
        {
            // In single mode, a second value is refused with a warning; the current one must be
            // removed first.
            if ((!_multiSelectEnabled) && (_selectedValues.Items.Count > 0))
            {
                _messageReporter.ReportWarning(UiStrings.exportSingleItemSelectionWarning, null);
                return;
            }

            // Copies all chosen items first, since removing items shifts the indices.
            foreach (var index in _availableValues.SelectedIndices.Cast<int>())
            {
                _selectedValues.Items.Add(_availableValues.Items[index]);
            }

            // Removes from the highest index down, so indices 1 and 3 are removed as 3 then 1 and
            // neither shifts.
            foreach (var index in _availableValues.SelectedIndices.Cast<int>().Reverse())
            {
                _availableValues.Items.RemoveAt(index);
            }
        }

        private void UnselectValues()
        {
            // Indices outside the list are skipped; items moved back land in the available list,
            // which is sorted.
            foreach (var index in _selectedValues.SelectedIndices.Cast<int>())
            {
                if (index < 0)
                {
                    continue;
                }

                if (index >= _selectedValues.Items.Count)
                {
                    continue;
                }

                _availableValues.Items.Add(_selectedValues.Items[index]);
            }

            // Removes in descending order so earlier removals do not shift the indices still to be
            // removed.
            foreach (var index in _selectedValues.SelectedIndices.Cast<int>().Reverse())
            {
                if (index < 0)
                {
                    continue;
                }

                if (index >= _selectedValues.Items.Count)
                {
                    continue;
                }

                _selectedValues.Items.RemoveAt(index);
            }
        }

        #endregion
    }
}
