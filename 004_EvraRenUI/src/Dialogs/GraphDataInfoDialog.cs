using System.Drawing;
using System.Windows.Forms;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Explains the colours with which the results display marks its values: probe values, measured values,
    /// custom series and filtered values.
    /// </summary>
    public class GraphDataInfoDialog : Form
    {
        public GraphDataInfoDialog()
        {
            // Two columns: a colour swatch, then its text.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10), AutoSize = true };
            AddRow(layout, Color.LimeGreen, UiStrings.primitiveValuesInfo);
            AddRow(layout, Color.Orange, UiStrings.measuredValuesInfo);
            AddRow(layout, Color.Red, UiStrings.expressionValuesInfo);
            AddRow(layout, Color.DeepSkyBlue, UiStrings.filteredValuesInfo);
            var okBtn = new Button { Text = UiStrings.okStr, DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            layout.Controls.Add(okBtn);
            layout.SetColumnSpan(okBtn, 2);
            Controls.Add(layout);

            Text = UiStrings.graphDataInfoTitle;
            // The form sizes itself to the layout, so longer texts widen it.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // OK is both the accept and the cancel button, so Enter and Esc both close the dialog.
            AcceptButton = CancelButton = okBtn;

            if (FormExtensions.IsInDesignMode()) return;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private static void AddRow(TableLayoutPanel layout, Color color, string text)
        {
            // The swatch has a top margin of 5 against 3 on the other sides, which moves it down
            // beside its label.
            layout.Controls.Add(new Panel { BackColor = color, Size = new Size(16, 16), Margin = new Padding(3, 5, 3, 3) });
            layout.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
        }
    }
}
