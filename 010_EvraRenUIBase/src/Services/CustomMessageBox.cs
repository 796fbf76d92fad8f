using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Presenter.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Base.Services
{
    /// <summary>
    /// Modal message box built from a <see cref="MessageBoxInfo{TResult}"/>: icon and message, the optional "do not show
    /// again" check box and one button per answer.
    /// </summary>
    public sealed class CustomMessageBox : Form
    {
        private readonly CheckBox _doNotShowAgain;
        private object _result;

        private CustomMessageBox(string message, string caption, IconChar icon, string doNotShowAgainText, bool doNotShowAgainChecked)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            var iconHolder = new IconButton
            {
                IconChar = icon, IconSize = 32, Size = new Size(40, 40), TabStop = false, FlatStyle = FlatStyle.Flat, Name = "_icon"
            };
            iconHolder.FlatAppearance.BorderSize = 0;
            layout.Controls.Add(iconHolder, 0, 0);
            layout.Controls.Add(new Label { Text = message, AutoSize = true, MaximumSize = new Size(420, 0), Name = "_message", Anchor = AnchorStyles.Left }, 1, 0);

            _doNotShowAgain = new CheckBox
            {
                Text = doNotShowAgainText, Checked = doNotShowAgainChecked, AutoSize = true, Name = "_doNotShowAgain",
                Visible = doNotShowAgainText != null
            };
            layout.Controls.Add(_doNotShowAgain, 1, 1);

            Buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, Name = "_buttons" };
            layout.Controls.Add(Buttons, 0, 2);
            layout.SetColumnSpan(Buttons, 2);
            Controls.Add(layout);
        }

        private FlowLayoutPanel Buttons { get; }

        /// <summary>
        /// Shows the box and returns the answer of the button chosen with the check box state. Closing the box without a
        /// button answers as the CancelOnEsc button, or default(TResult) when there is none.
        /// </summary>
        public static CustomDialogResult<TResult> Show<TResult>(MessageBoxInfo<TResult> info)
        {
            using (var box = new CustomMessageBox(info.Message, info.Caption, info.Icon, info.DoNotShowAgainText, info.DoNotShowAgainChecked))
            {
                box._result = default(TResult);
                // Right to left: the buttons are added last first, so they read in the order given.
                for (int i = info.Buttons.Count - 1; i >= 0; i--)
                {
                    var buttonInfo = info.Buttons[i];
                    var button = new Button { Text = buttonInfo.Text, AutoSize = true, MinimumSize = new Size(80, 27), Name = "_button" + i };
                    button.Click += (s, e) =>
                    {
                        box._result = buttonInfo.Result;
                        box.DialogResult = DialogResult.OK;
                    };
                    box.Buttons.Controls.Add(button);

                    if (buttonInfo.Type == ActionButtonType.AcceptOnEnterDefault)
                    {
                        box.AcceptButton = button;
                    }
                    else if (buttonInfo.Type == ActionButtonType.CancelOnEsc)
                    {
                        box.CancelButton = button;
                        box._result = buttonInfo.Result;
                    }
                }

                ColorSetupFactory.SetFormColorSettings(box);
                box.ShowDialog();
                return new CustomDialogResult<TResult>((TResult)box._result, box._doNotShowAgain.Checked);
            }
        }
    }
}
