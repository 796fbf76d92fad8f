/*
 * Collects a measured length and a real length in two numeric boxes and exchanges them with the
 * caller as ScaleFactorData through ModalData. The OK button is enabled only while both boxes hold
 * non-blank text. This is checked on every text change and again when Reinitialize runs. Entering
 * either box selects all its text, so typing replaces the value.
 */
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    public partial class ScaleFactorCalculationDialog : Form, IScaleFactorCalculationView
    {
        private ICursorManager _cursorManager;

        public ScaleFactorCalculationDialog()
        {
            InitializeComponent();

            // In the designer only the layout is built; no handlers or colours are attached.
            if (FormExtensions.IsInDesignMode())
                return;

            _measuredLength.TextChanged += (s, e) => UpdateUiState();
            _realLength.TextChanged += (s, e) => UpdateUiState();
            _measuredLength.Enter += (s,e) =>  FocusMeasuredLength();
            _realLength.Enter += (s, e) => FocucRealLength();

            ColorSetupFactory.SetFormColorSettings(this);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScaleFactorData ModalData
        {
            // Each get builds a new ScaleFactorData from the boxes' current Value, converting
            // decimal to double.
            get { return new ScaleFactorData
            {
                measuredLength = (double)_measuredLength.Value,
                realLength = (double)_realLength.Value
            }; }
            set
            {
                // The explicit double-to-decimal cast throws OverflowException for NaN, infinity,
                // or values outside decimal's range.
                _measuredLength.SetValueSafely((decimal)value.measuredLength);
                _realLength.SetValueSafely((decimal)value.realLength);
            }
        }

        /// <summary>
        /// OK is enabled while both boxes have text.
        /// </summary>
        private void UpdateUiState()
        {
            _okButton.Enabled = !string.IsNullOrWhiteSpace(_measuredLength.Text) && !string.IsNullOrWhiteSpace(_realLength.Text);
        }

        private void FocusMeasuredLength()
        {
            _measuredLength.Focus();
            _measuredLength.Select();
            // Selecting from 0 to the text length highlights the whole number. For the default
            // value 5, with three decimal places shown, the text is "5.000" and all five
            // characters are selected.
            _measuredLength.Select(0, _measuredLength.Text.Length);
        }

        private void FocucRealLength()
        {
            _realLength.Focus();
            _realLength.Select();
            _realLength.Select(0, _realLength.Text.Length);
        }

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Re-evaluates the OK button so it matches values set through ModalData before the
            // dialog is shown.
            UpdateUiState();
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// ShowDialog's DialogResult is cast directly to EnhancedDialogResult.
        /// </summary>
        public EnhancedDialogResult ShowModal() => (EnhancedDialogResult)ShowDialog();

        #region IWindowView Members

        void IWindowView.Close() => Close();

        void IWindowView.Hide() => Hide();

        void IWindowView.Activate() => Activate();

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
        #endregion
    }
}
