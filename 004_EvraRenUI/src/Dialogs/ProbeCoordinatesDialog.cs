/*
 * A modal WinForms dialog where the user edits a grid of named probe points, each row holding a
 * name and optional X, Y and Z values. Loading and saving go through a presenter: load passes the
 * chosen file name to it, and save first collects the rows with GetCoordinateData.
 * JoinCoordinateData and AddPointProbes put data into the grid. The _oldNames list is kept
 * row-aligned with the grid by the RowsAdded and RowsRemoved handlers, and the name-column handler
 * uses it to undo an edit that would duplicate an existing name. Reinitialize must run before the
 * load or save buttons are used, because that is where the presenter is supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls.ColorSetup;
using System.Windows.Forms;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Dialog used for adding coordinate probes by user
    /// </summary>
    public partial class ProbeCoordinatesDialog : Form, IProbeCoordinatesView
    {
        /// <summary>
        /// Assigned only in Reinitialize; Value is first read inside the load and save click
        /// handlers.
        /// </summary>
        private Lazy<ProbeCoordinatesPresenter> _presenter;
        /// <summary>
        /// Holds one entry per data row, at the same index as the row, with that row's last
        /// accepted name; the name-column handler uses it to restore a row's name when a duplicate
        /// is entered.
        /// </summary>
        private readonly List<string> _oldNames = new List<string>();
        private ICursorManager _cursorManager;

        public ProbeCoordinatesDialog()
        {
            InitializeComponent();

            // Typing the coordinate columns as double makes the grid parse typed text into
            // doubles, raises DataError when parsing fails, and lets GetCoordinateData unbox the
            // cell values.
            _coordinateGridView.Columns[1].ValueType = typeof(double);
            _coordinateGridView.Columns[2].ValueType = typeof(double);
            _coordinateGridView.Columns[3].ValueType = typeof(double);

            RegisterUiEvents();

            SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void RegisterUiEvents()
        {
            // Every handler runs through Link.RunEventHandler, so Link must be set before the user
            // can interact with the dialog.
            _loadBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_openDataDialog.ShowDialog(this) == DialogResult.OK)
                {
                    _presenter.Value.LoadCoordinateDataFromFile(_openDataDialog.FileName, false);
                }
            });

            _saveBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_saveDataDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // GetCoordinateData cancels any unfinished cell edit, so a value still being
                    // typed is not saved.
                    NameCoordinatesPair[] data = GetCoordinateData();
                    _presenter.Value.SaveCoordinateDataToFile(_saveDataDialog.FileName, data);
                }
            });

            _coordinateGridView.CellValueChanged += (s, e) => Link.RunEventHandler(() =>
            {
                // Reacts only to the name column; the header row index of -1 is skipped.
                if (e.RowIndex >= 0 && e.ColumnIndex == 0)
                {
                    DataGridViewCell cell = _coordinateGridView.Rows[e.RowIndex].Cells[0];
                    string name = cell.Value?.ToString() ?? string.Empty;
                    // A blank name stays in the cell but is not recorded, so _oldNames keeps the
                    // row's previous name.
                    if (string.IsNullOrWhiteSpace(name)) return;
                    // The check includes this row's own previous name. For example, with rows "A"
                    // and "B", typing "A" into row 1 restores "B".
                    if (_oldNames.Any(item => item == name))
                    {
                        cell.Value = _oldNames[e.RowIndex];
                        return;
                    }
                    _oldNames[e.RowIndex] = name;
                }
            });

            _coordinateGridView.DataError += (s, e) => Link.RunEventHandler(() =>
            {
                // For example, typing "abc" in the X column cancels the edit and clears the cell
                // to an empty string, which GetCoordinateData reads as a missing coordinate.
                if (e.Context.HasFlag(DataGridViewDataErrorContexts.Parsing))
                {
                    _coordinateGridView.CancelEdit();
                    _coordinateGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                    e.ThrowException = false;
                }
                else
                {
                    // Any error that is not a parsing error is rethrown.
                    e.ThrowException = true;
                }
            });

            _coordinateGridView.RowsAdded += (s, e) => Link.RunEventHandler(() =>
            {
                for (int i = 0; i < e.RowCount; ++i)
                {
                    _oldNames.Add(string.Empty);
                }
            });

            _coordinateGridView.RowsRemoved += (s, e) => Link.RunEventHandler(() =>
            {
                // Entries after the removed one shift down, so the same index is removed RowCount
                // times. For example, removing 2 rows at index 3 removes _oldNames[3] twice. The
                // new-row placeholder has no entry (Mono removes it when it rebinds the grid).
                for (int i = 0; i < e.RowCount && e.RowIndex < _oldNames.Count; ++i)
                {
                    _oldNames.RemoveAt(e.RowIndex);
                }
            });
        }

        private void SetGuiBasedOnLicense(ILicenseMapper mapper)
        {
            Icon = mapper.CoordinateSystemWinIcon;
        }

        /// <summary>Cursor manager for indicating long operations with different cursor</summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<ProbeCoordinatesPresenter>();
        }

        public void ReleaseResources() { }

        public EnhancedDialogResult ShowModal()
        {
            // The result comes from the button's DialogResult (OK for define, Cancel for cancel)
            // and is cast directly to the enhanced result type.
            return (EnhancedDialogResult)ShowDialog();
        }

        /// <summary>
        /// Adds point coordinates by name to coordinate grid
        /// </summary>
        public void AddPointProbes(IReadOnlyList<string> names)
        {
            // Names are written from row 0, so they land in the rows just added only when the grid
            // has no data rows yet.
            int rowCount = names.Count;

            // Adding the rows raises RowsAdded, which appends one _oldNames entry per row, so
            // index i exists below.
            _coordinateGridView.Rows.Add(rowCount);
            for (int i = 0; i < rowCount; ++i)
            {
                _coordinateGridView.Rows[i].Cells[0].Value = names[i];
                _oldNames[i] = names[i];
            }
        }

        /// <summary>
        /// Joins already present data with given data
        /// </summary>
        public void JoinCoordinateData(NameCoordinatesPair[] data)
        {
            foreach (NameCoordinatesPair pair in data)
            {
                int targetIndex = -1;
                // RowCount - 1 skips the empty new-row placeholder at the bottom of the grid.
                for (int i = 0; i < _coordinateGridView.RowCount - 1; ++i)
                {
                    string name = _coordinateGridView.Rows[i].Cells[0].Value?.ToString() ?? string.Empty;
                    if (pair.Name == name)
                    {
                        targetIndex = i;
                        break;
                    }
                }

                if (targetIndex == -1)
                {
                    // The new row goes just above the placeholder. For example, with RowCount 3
                    // (two data rows plus the placeholder), the row is added at index 2 and the
                    // placeholder moves to index 3.
                    targetIndex = _coordinateGridView.RowCount - 1;

                    _coordinateGridView.Rows.Add();
                    _coordinateGridView.Rows[targetIndex].Cells[0].Value = pair.Name;
                    _oldNames[targetIndex] = pair.Name;
                }

                // An unmatched name still gets its own row, but invalid coordinates leave that
                // row's values as they were.
                if (!pair.Coordinates.IsValid) continue;

                DataGridViewRow row = _coordinateGridView.Rows[targetIndex];
                row.Cells[1].Value = pair.Coordinates.X;
                row.Cells[2].Value = pair.Coordinates.Y;
                row.Cells[3].Value = pair.Coordinates.Z;
            }
        }

        /// <summary>
        /// Returns data from gui
        /// </summary>
        public NameCoordinatesPair[] GetCoordinateData()
        {
            // Discards a value still being edited so that only committed cell values are read.
            _coordinateGridView.CancelEdit();
            List<NameCoordinatesPair> probes = new List<NameCoordinatesPair>();
            for (int i = 0; i < _coordinateGridView.RowCount - 1; ++i)
            {
                DataGridViewRow row = _coordinateGridView.Rows[i];

                object namePossible = row.Cells[0].Value;
                object xPossible = row.Cells[1].Value;
                object yPossible = row.Cells[2].Value;
                object zPossible = row.Cells[3].Value;

                string name = namePossible?.ToString() ?? string.Empty;
                // An empty cell, including one cleared by the DataError handler, becomes null; any
                // other value is unboxed as a double.
                double? x = string.IsNullOrEmpty(xPossible?.ToString()) ? null : (double?) xPossible;
                double? y = string.IsNullOrEmpty(yPossible?.ToString()) ? null : (double?) yPossible;
                double? z = string.IsNullOrEmpty(zPossible?.ToString()) ? null : (double?) zPossible;

                NameCoordinatesPair pair = new NameCoordinatesPair(name, new DoublePoint(x, y, z));
                probes.Add(pair);
            }
            return probes.ToArray();
        }

        /// <summary>
        /// The explicit interface members forward to the Form's own Close, Hide, Activate and
        /// Enabled.
        /// </summary>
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

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, when one exists, before the base form
            // is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
