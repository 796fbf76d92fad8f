using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    /// <summary>
    /// The extensometer calibration of an extensometer calibration project: per scene and axis, the measured
    /// displacement of each batch next to the reference displacement that the user enters, and the saving of the
    /// calibration built from them.
    /// </summary>
    public class ExtensometerCalibrationPanel : UserControl, IExtensometerCalibrationView
    {
        private Lazy<ExtensometerCalibrationPresenter> _presenter;
        private ICursorManager _cursorManager;
        private readonly ComboBox _sceneCmb;
        private readonly ComboBox _axisCmb;
        private readonly DataGridView _grid;
        private readonly Button _saveBtn;
        private readonly Button _saveToAllBtn;
        private readonly SaveFileDialog _saveFileDialog;
        /// <summary>
        /// Set while RunUpdate fills the controls. The selection and cell events raised by these
        /// programmatic changes are then not sent back to the presenter.
        /// </summary>
        private bool _updateInProgress;

        public ExtensometerCalibrationPanel()
        {
            _sceneCmb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
            _axisCmb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            _grid.Columns.Add("batch", UiStrings.batchStr);
            _grid.Columns.Add("measured", UiStrings.measuredDisplacementMm);
            _grid.Columns.Add("deviation", UiStrings.standardDeviationMm);
            // Column index 3 is the reference column. The validation, the change handler and
            // ReadReference address it by that index, so keep the column order.
            _grid.Columns.Add("reference", UiStrings.referenceDisplacementMm);
            // Only the reference column stays editable. Batch, measured value and deviation come
            // from the presenter.
            for (int i = 0; i < 3; i++)
            {
                _grid.Columns[i].ReadOnly = true;
            }

            _saveBtn = new Button { Text = UiStrings.saveCalibration, AutoSize = true, Enabled = false };
            _saveToAllBtn = new Button { Text = UiStrings.saveCalibrationToAllProjects, AutoSize = true, Enabled = false };
            _saveFileDialog = new SaveFileDialog { Filter = UiStrings.calibrationFileFilter, DefaultExt = "xml" };

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[]
            {
                new Label { Text = UiStrings.sceneStr, AutoSize = true, Anchor = AnchorStyles.Left }, _sceneCmb,
                new Label { Text = UiStrings.axisStr, AutoSize = true, Anchor = AnchorStyles.Left }, _axisCmb
            });
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bottom.Controls.AddRange(new Control[] { _saveBtn, _saveToAllBtn });
            Controls.Add(_grid);
            Controls.Add(top);
            Controls.Add(bottom);
            Height = 260;

            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        private void RegisterUiEvents()
        {
            _sceneCmb.SelectedIndexChanged += (s, e) =>
            {
                // Clearing the items sets the index to -1, which is ignored.
                if (!_updateInProgress && _sceneCmb.SelectedIndex >= 0)
                    Link.RunEventHandler(() => _presenter.Value.SetSelectedSceneIndex(_sceneCmb.SelectedIndex));
            };
            _axisCmb.SelectedIndexChanged += (s, e) =>
            {
                if (!_updateInProgress && _axisCmb.SelectedIndex >= 0)
                    Link.RunEventHandler(() => _presenter.Value.SetSelectedAxisIndex(_axisCmb.SelectedIndex));
            };
            _grid.SelectionChanged += (s, e) =>
            {
                // CurrentRow is null when the grid is empty.
                if (!_updateInProgress && _grid.CurrentRow != null)
                    Link.RunEventHandler(() => _presenter.Value.SeekIfPossible(_grid.CurrentRow.Index));
            };
            _grid.CellValidating += (s, e) =>
            {
                // An empty cell is a batch without a reference value; anything else must be a number.
                if (e.ColumnIndex == 3 && !string.IsNullOrWhiteSpace(e.FormattedValue?.ToString()) &&
                    !double.TryParse(e.FormattedValue.ToString(), out _))
                {
                    // Cancel keeps the focus in the cell until the text parses or is cleared.
                    e.Cancel = true;
                }
            };
            _grid.CellValueChanged += (s, e) =>
            {
                // A row index below 0 is the header row.
                if (_updateInProgress || e.ColumnIndex != 3 || e.RowIndex < 0)
                    return;
                // An empty cell is sent as null, which means no reference value for that batch.
                Link.RunEventHandler(() => _presenter.Value.UpdateCalibrationDisplacement(e.RowIndex, ReadReference(e.RowIndex)));
            };
            _saveBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // The check runs before the file dialog opens, so an invalid calibration never
                // reaches the file dialog.
                if (!_presenter.Value.CheckCurrentCalibrationValidity())
                    return;
                _saveFileDialog.FileName = _presenter.Value.SuggestedCalibrationFileName;
                if (_saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    _presenter.Value.SaveCalibrationToFile(_saveFileDialog.FileName);
            });
            _saveToAllBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // With &&, the permission is asked only for a valid calibration.
                if (_presenter.Value.CheckCurrentCalibrationValidity() && _presenter.Value.CheckPermissionToSaveCalibrationToAllProjects())
                    _presenter.Value.SaveCalibrationToAllProjects();
            });
        }

        private double? ReadReference(int rowIndex)
        {
            var text = _grid.Rows[rowIndex].Cells[3].Value?.ToString();
            // Empty or unparseable text gives null. It parses with the current culture, the same
            // culture the validation uses.
            return double.TryParse(text, out double value) ? value : (double?)null;
        }

        private void AddRow(MeasuredDisplacementInfo info, double? reference)
        {
            // The batch number is the row's own index, counted from 0: the first batch shows 0.
            _grid.Rows.Add(_grid.Rows.Count, info.AverageDisplacementMm?.ToStringInUi(), info.StandardDeviation?.ToStringInUi(),
                           reference?.ToStringInUi());
            // The tag keeps the unformatted average, possibly null, so MeasuredDisplacements needs
            // no parsing of the displayed text.
            _grid.Rows[_grid.Rows.Count - 1].Tag = info.AverageDisplacementMm;
        }

        private void RunUpdate(Action action)
        {
            // Nothing happens without a link. The finally block resets the flag even if the action
            // throws, so later user events still reach the presenter.
            Link?.RunBlocking(() =>
            {
                _updateInProgress = true;
                try
                {
                    action();
                }
                finally
                {
                    _updateInProgress = false;
                }
            });
        }

        #region IExtensometerCalibrationView Members

        /// <summary>
        /// One entry per row, in row order, null where a batch has no average.
        /// </summary>
        public double?[] MeasuredDisplacements => _grid.Rows.Cast<DataGridViewRow>().Select(row => (double?)row.Tag).ToArray();

        /// <summary>
        /// The items are added as X, Y, Z. The index cast relies on those enum values being 0, 1
        /// and 2 in that order.
        /// </summary>
        public MeasurementCalibrationAxis CalibrationAxis =>
            _axisCmb.SelectedIndex < 0 ? MeasurementCalibrationAxis.Undefined : (MeasurementCalibrationAxis)_axisCmb.SelectedIndex;

        public void EnableCalibrationSaving()
        {
            Link?.RunBlocking(() => _saveBtn.Enabled = _saveToAllBtn.Enabled = true);
        }

        public void ReinitSceneComboBox(int sceneCount)
        {
            RunUpdate(() =>
            {
                _sceneCmb.Items.Clear();
                _sceneCmb.Items.AddRange(Enumerable.Range(0, sceneCount).Cast<object>().ToArray());
                // This selection runs inside RunUpdate, so it does not call SetSelectedSceneIndex.
                if (sceneCount > 0)
                    _sceneCmb.SelectedIndex = 0;
            });
        }

        public void ResetAxisComboBox(bool zAxisAvailable, int selectedAxisIndex)
        {
            RunUpdate(() =>
            {
                _axisCmb.Items.Clear();
                _axisCmb.Items.Add(MeasurementCalibrationAxis.X);
                _axisCmb.Items.Add(MeasurementCalibrationAxis.Y);
                if (zAxisAvailable)
                    _axisCmb.Items.Add(MeasurementCalibrationAxis.Z);
                // Clamped to the items present. With Z unavailable, a requested index of 2 becomes
                // 1 (Y).
                _axisCmb.SelectedIndex = Math.Min(selectedAxisIndex, _axisCmb.Items.Count - 1);
            });
        }

        public void AddCalibrationData(MeasuredDisplacementInfo measuredDisplacementInfo)
        {
            // The first batch is the reference state, with a reference displacement of 0; later batches wait for
            // the user's value, as the presenter stores them.
            RunUpdate(() => AddRow(measuredDisplacementInfo, _grid.Rows.Count == 0 ? 0.0 : (double?)null));
        }

        public void SetCalibrationData(MeasuredDisplacementInfo[] measuredDisplacementInfos, double?[] calibrationDisplacements)
        {
            RunUpdate(() =>
            {
                _grid.Rows.Clear();
                for (int i = 0; i < measuredDisplacementInfos.Length; i++)
                    AddRow(measuredDisplacementInfos[i], i < calibrationDisplacements.Length ? calibrationDisplacements[i] : null);
            });
        }

        public void ClearCalibrationData()
        {
            RunUpdate(() =>
            {
                _grid.Rows.Clear();
                _saveBtn.Enabled = _saveToAllBtn.Enabled = false;
            });
        }

        public void SelectCalibrationDataIfAble(int rowIndex)
        {
            RunUpdate(() =>
            {
                // A disabled panel or an index past the end leaves the selection as it is.
                if (!Enabled || _grid.Rows.Count == 0 || rowIndex >= _grid.Rows.Count)
                    return;
                _grid.ClearSelection();
                // An index of -1 only clears the selection.
                if (rowIndex >= 0)
                {
                    _grid.Rows[rowIndex].Selected = true;
                    // Scrolls the selected row to the top of the view.
                    _grid.FirstDisplayedScrollingRowIndex = rowIndex;
                }
            });
        }

        #endregion

        #region IPanelView Members

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WindowId Id { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IUserInterfaceLink Link { get; set; }

        [Browsable(false)]
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<ExtensometerCalibrationPresenter>();
        }

        public void ReleaseResources() { }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion
    }
}
