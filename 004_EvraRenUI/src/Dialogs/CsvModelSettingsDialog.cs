using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Shows the first lines of a CSV model file and asks which columns hold the X, Y and Z positions (three
    /// columns from the first one on) and which one holds the values.
    /// </summary>
    public class CsvModelSettingsDialog : Form
    {
        private const int PreviewLineCount = 20;
        private readonly DataGridView _preview;
        private readonly NumericUpDown _positionColumnNum;
        private readonly NumericUpDown _valuesColumnNum;

        public CsvModelSettingsDialog()
        {
            _preview = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                ColumnHeadersVisible = false
            };
            _positionColumnNum = new NumericUpDown { Minimum = 0, Maximum = 1000 };
            _valuesColumnNum = new NumericUpDown { Minimum = -1, Maximum = 1000, Value = 3 };
            var settings = new TableLayoutPanel { Dock = DockStyle.Bottom, ColumnCount = 2, AutoSize = true };
            settings.Controls.Add(new Label { Text = UiStrings.positionColumnStart, AutoSize = true, Anchor = AnchorStyles.Left });
            settings.Controls.Add(_positionColumnNum);
            settings.Controls.Add(new Label { Text = UiStrings.valuesColumn, AutoSize = true, Anchor = AnchorStyles.Left });
            settings.Controls.Add(_valuesColumnNum);
            var okBtn = new Button { Text = UiStrings.okStr, DialogResult = DialogResult.OK };
            var cancelBtn = new Button { Text = UiStrings.cancelStr, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(cancelBtn);
            buttons.Controls.Add(okBtn);
            Controls.Add(_preview);
            Controls.Add(settings);
            Controls.Add(buttons);

            Text = UiStrings.csvModelSettingsTitle;
            ClientSize = new Size(560, 400);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            AcceptButton = okBtn;
            CancelButton = cancelBtn;

            if (FormExtensions.IsInDesignMode()) return;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Index of the X column; Y and Z follow it.
        /// </summary>
        public int PositionColumnStartIndex => (int)_positionColumnNum.Value;

        /// <summary>
        /// Index of the value column, or -1 for a model without values.
        /// </summary>
        public int ValuesColumnIndex => (int)_valuesColumnNum.Value;

        /// <summary>
        /// Shows the file's first lines, split into their columns, the header first.
        /// </summary>
        public void InitCsvPreview(string filePath)
        {
            _preview.Rows.Clear();
            _preview.Columns.Clear();
            using (var parser = new CsvStreamStringImporter(filePath, new CsvFormatter()))
            {
                string[] line;
                for (int i = 0; i < PreviewLineCount && (line = parser.ParseLineTrimmed()) != null; i++)
                {
                    while (_preview.Columns.Count < line.Length)
                        _preview.Columns.Add(_preview.Columns.Count.ToString(), _preview.Columns.Count.ToString());
                    _preview.Rows.Add(line.Cast<object>().ToArray());
                }
            }

            _preview.ColumnHeadersVisible = _preview.Columns.Count > 0;
        }
    }
}
