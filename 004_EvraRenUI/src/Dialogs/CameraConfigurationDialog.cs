/*
 * Asks the user for a camera's recording resolution and frame rate through the camera
 * configuration view. The caller fills in the model and serial number labels and the starting
 * values through ModalData, then calls ShowModal and reads ModalData back after OK. The layout is
 * built in code, with no designer file.
 */
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Asks for the resolution and frame rate with which a camera that is being connected records.
    /// </summary>
    public class CameraConfigurationDialog : Form, ICameraConfigurationView
    {
        private readonly Label _modelLbl;
        private readonly Label _serialNumberLbl;
        private readonly NumericUpDown _widthNum;
        private readonly NumericUpDown _heightNum;
        private readonly NumericUpDown _fpsNum;
        private ICursorManager _cursorManager;

        public CameraConfigurationDialog()
        {
            _modelLbl = new Label { AutoSize = true };
            _serialNumberLbl = new Label { AutoSize = true };
            // Width and height accept 1 to 100000 whole pixels and start at 1. The frame rate
            // accepts 0 to 1000000 with two decimals, so a fractional rate such as 29.97 can be
            // entered.
            _widthNum = new NumericUpDown { Maximum = 100000, Minimum = 1, Value = 1 };
            _heightNum = new NumericUpDown { Maximum = 100000, Minimum = 1, Value = 1 };
            _fpsNum = new NumericUpDown { Maximum = 1000000, Minimum = 0, DecimalPlaces = 2 };
            var okBtn = new Button { Text = UiStrings.okStr, DialogResult = DialogResult.OK };
            var cancelBtn = new Button { Text = UiStrings.cancelStr, DialogResult = DialogResult.Cancel };

            // The two columns pair each caption with its control. AddRow adds a label and then a
            // control, and the panel places them left to right before wrapping to the next row.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            AddRow(layout, UiStrings.modelStr, _modelLbl);
            AddRow(layout, UiStrings.serialNumberStr, _serialNumberLbl);
            AddRow(layout, UiStrings.widthPx, _widthNum);
            AddRow(layout, UiStrings.heightPx, _heightNum);
            AddRow(layout, UiStrings.fpsStr, _fpsNum);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(cancelBtn);
            buttons.Controls.Add(okBtn);
            layout.Controls.Add(buttons);
            // The button row spans both columns, so it sits alone under the field rows.
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);

            Text = UiStrings.cameraConfigurationTitle;
            ClientSize = new Size(320, 210);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = okBtn;
            CancelButton = cancelBtn;

            // In design mode the constructor stops here and the color settings are not applied.
            if (FormExtensions.IsInDesignMode()) return;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Always adds exactly two controls, so every row stays a caption and its control. Adding a
        /// single control anywhere would shift every later pair.
        /// </summary>
        private static void AddRow(TableLayoutPanel layout, string caption, Control control)
        {
            layout.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }

        #region ICameraConfigurationView Members

        public void SetModel(string model) => _modelLbl.Text = model;

        public void SetSerialNumber(string serialNumber) => _serialNumberLbl.Text = serialNumber;

        /// <summary>
        /// The resolution shown for editing, and after OK the one edited.
        /// </summary>
        public CameraResolutionParameters ModalData
        {
            // Every read builds a new object from the controls. Width and height are cast from
            // decimal to int, which truncates; the frame rate stays decimal.
            get => new CameraResolutionParameters((int)_widthNum.Value, (int)_heightNum.Value, _fpsNum.Value);
            set
            {
                // Null leaves the controls at their present values.
                if (value == null)
                    return;
                _widthNum.SetValueSafely(value.Width);
                _heightNum.SetValueSafely(value.Height);
                _fpsNum.SetValueSafely(value.Fps);
            }
        }

        /// <summary>
        /// The OK and Cancel buttons set DialogResult, which closes the modal dialog. The cast maps
        /// that result onto EnhancedDialogResult by its numeric value.
        /// </summary>
        public EnhancedDialogResult ShowModal() => (EnhancedDialogResult)ShowDialog();

        #endregion

        #region IView Members

        /// <summary>
        /// Created on the first read and reused for every later one.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ??= new CursorManager(this);

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// The dialog has no presenter-made parts to rebuild and holds nothing to release, so both
        /// methods do nothing.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// Forwards to the Form's own Enabled, so disabling the view blocks all input.
        /// </summary>
        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        void IWindowView.Close() => Close();

        void IWindowView.Hide() => Hide();

        void IWindowView.Activate() => Activate();

        #endregion
    }
}
