using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Lets the user pick the values of a new graph series: one for the x axis and one for the y axis.
    /// </summary>
    public class SelectSeriesDialog : Form
    {
        private readonly ListBox _xValues;
        private readonly ListBox _yValues;
        private readonly Button _okBtn;

        public SelectSeriesDialog(IReadOnlyList<GraphDataSeriesIdentifier> xValues, IReadOnlyList<GraphDataSeriesIdentifier> yValues)
        {
            _xValues = CreateList(xValues);
            _yValues = CreateList(yValues);
            // OK starts disabled, and UpdateOkButton enables it only while both lists have a
            // selection. So the OK result comes with an x and a y value chosen.
            _okBtn = new Button { Text = UiStrings.okStr, DialogResult = DialogResult.OK, Enabled = false, Anchor = AnchorStyles.Right };
            var cancelBtn = new Button { Text = UiStrings.cancelStr, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = UiStrings.xAxisValues, AutoSize = true }, 0, 0);
            layout.Controls.Add(new Label { Text = UiStrings.yAxisValues, AutoSize = true }, 1, 0);
            layout.Controls.Add(_xValues, 0, 1);
            layout.Controls.Add(_yValues, 1, 1);
            // Right-to-left flow with Cancel added first puts Cancel at the right edge and OK just
            // left of it.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancelBtn);
            buttons.Controls.Add(_okBtn);
            layout.Controls.Add(buttons, 0, 2);
            // The button row spans both list columns so the buttons align to the dialog's right
            // edge.
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);

            Text = UiStrings.selectSeriesTitle;
            ClientSize = new Size(520, 360);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            AcceptButton = _okBtn;
            CancelButton = cancelBtn;

            _xValues.SelectedIndexChanged += (s, e) => UpdateOkButton();
            _yValues.SelectedIndexChanged += (s, e) => UpdateOkButton();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// The series of the selected x and y values.
        /// </summary>
        public GraphSeriesDefinition GetSeriesDefinition()
        {
            // Both casts return the items given to the constructor. With no selection in a list,
            // SelectedItem is null, so read this after an OK result.
            return new GraphSeriesDefinition((GraphDataSeriesIdentifier)_xValues.SelectedItem,
                                             (GraphDataSeriesIdentifier)_yValues.SelectedItem);
        }

        private static ListBox CreateList(IEnumerable<GraphDataSeriesIdentifier> values)
        {
            // Without IntegralHeight = false the list would shrink to whole rows and leave a gap
            // in its docked cell.
            var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            // The identifiers themselves are the items. The list shows their ToString, and the
            // selection casts straight back in GetSeriesDefinition.
            list.Items.AddRange(values.Cast<object>().ToArray());
            return list;
        }

        private void UpdateOkButton()
        {
            _okBtn.Enabled = _xValues.SelectedItem != null && _yValues.SelectedItem != null;
        }
    }
}
