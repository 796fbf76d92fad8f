/*
 * Lists pairs of temperature change and extension in a read-only grid and lets the user save the
 * calibration to a file. The presenter pushes rows through AddCalibrationData, SetCalibrationData
 * and ClearCalibrationData, each run through Link.RunBlocking. The save button turns on once a row
 * is added and off when ClearCalibrationData empties the grid. Saving asks for a file name and
 * passes it to the presenter created in Reinitialize.
 */
using System;
using System.ComponentModel;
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
    /// The thermal calibration of a thermal calibration project: the extension measured at each temperature change,
    /// and the saving of the calibration built from them.
    /// </summary>
    public class ThermalCalibrationPanel : UserControl, IThermalCalibrationView
    {
        private Lazy<ThermalCalibrationPresenter> _presenter;
        private ICursorManager _cursorManager;
        private readonly DataGridView _grid;
        private readonly Button _saveBtn;
        private readonly SaveFileDialog _saveFileDialog;

        public ThermalCalibrationPanel()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            // Only the column names are set here; rows arrive as strings that are already
            // formatted.
            _grid.Columns.Add("temperature", UiStrings.temperatureChangeCelsius);
            _grid.Columns.Add("extension", UiStrings.extensionPercent);
            // Stays disabled until AddRow adds the first row.
            _saveBtn = new Button { Text = UiStrings.saveCalibration, AutoSize = true, Dock = DockStyle.Bottom, Enabled = false };
            _saveFileDialog = new SaveFileDialog { Filter = UiStrings.calibrationFileFilter, DefaultExt = "xml" };
            Controls.Add(_grid);
            Controls.Add(_saveBtn);
            Height = 220;

            // In the designer there is no Link or presenter, so event wiring and colors are
            // skipped.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            // Link and the presenter are read when the button is clicked, so both need to be set
            // by then.
            _saveBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    _presenter.Value.SaveCalibrationToFile(_saveFileDialog.FileName);
            });
            ColorSetupFactory.SetControlColorSettings(this);
        }

        #region IThermalCalibrationView Members

        public void AddCalibrationData(ThermalCalibrationUnit thermalCalibrationUnit)
        {
            Link?.RunBlocking(() => AddRow(thermalCalibrationUnit));
        }

        public void SetCalibrationData(ThermalCalibrationUnit[] thermalCalibrationUnits)
        {
            Link?.RunBlocking(() =>
            {
                // Replaces rather than appends: SetCalibrationData with three units leaves exactly
                // three rows.
                _grid.Rows.Clear();
                // With an empty array the grid ends empty and the save button keeps its previous
                // state. Only AddRow enables the button and only ClearCalibrationData disables it.
                thermalCalibrationUnits.ForEach(AddRow);
            });
        }

        public void ClearCalibrationData()
        {
            Link?.RunBlocking(() =>
            {
                _grid.Rows.Clear();
                _saveBtn.Enabled = false;
            });
        }

        private void AddRow(ThermalCalibrationUnit unit)
        {
            // Values are formatted for the UI here, so the grid holds strings rather than numbers.
            _grid.Rows.Add(unit.TemperatureChangeCelsius.ToStringInUi(), unit.ExtensionPercent.ToStringInUi());
            _saveBtn.Enabled = true;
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
            _presenter = factory.CreatePresenter<ThermalCalibrationPresenter>();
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
