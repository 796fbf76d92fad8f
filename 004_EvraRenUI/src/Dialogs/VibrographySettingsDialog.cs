using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Dialog for displaying vibrography computation settings.
    /// </summary>
    public partial class VibrographySettingsDialog : Form, IVibrographySettingsView
    {
        private ICursorManager _cursorManager;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public VibrographySettingsDialog()
        {
            InitializeComponent();
            // The lists are bound before the handlers are registered, so selection changes caused
            // by binding do not run SetVisibility.
            InitComboboxes();
            InitTooltips();
            RegisterUiEvents();

            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Gets or sets the modal data.
        /// </summary>
        public VibrographyParameters ModalData { get; set; }

        #region IModalDialog implementation

        /// <summary>
        /// Show as a modal dialog with information returned by value.
        /// </summary>
        /// <returns>Result of the dialog</returns>
        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)ShowDialog();
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes the comboboxes.
        /// </summary>
        void InitComboboxes()
        {
            _methodCmb.DataSource = Enum.GetValues(typeof(VibrographyComputationMethod));
            _windowTypeCmb.DataSource = Enum.GetValues(typeof(VibrographyWindowFunctionType));
        }

        /// <summary>
        /// Initializes the tooltips.
        /// </summary>
        void InitTooltips()
        {
            var p = new PresentationSettings().VibrographyParameters;

            // The description keys must match the property names exactly, or the tooltip gets a
            // wrong or empty description.
            _toolTip.SetToolTip(_methodCmb, p.GetPropertyDescription("Method"));
            _toolTip.SetToolTip(_windowTypeCmb, p.GetPropertyDescription("WindowType"));
            _toolTip.SetToolTip(_dataStepNum, p.GetPropertyDescription("DataStep"));
            _toolTip.SetToolTip(_windowSizeNum, p.GetPropertyDescription("WindowSize"));
            _toolTip.SetToolTip(_firstBandNum, p.OctaveAnalysisParameters.GetPropertyDescription("FirstNominalCenter"));
            _toolTip.SetToolTip(_lastBandNum, p.OctaveAnalysisParameters.GetPropertyDescription("MaxAllowedCenter"));
            _toolTip.SetToolTip(_octaveFractionNum, p.OctaveAnalysisParameters.GetPropertyDescription("OctaveFraction"));
        }

        /// <summary>
        /// Registers the UI events.
        /// </summary>
        void RegisterUiEvents()
        {
            _methodCmb.SelectedIndexChanged += (s, e) => SetVisibility(Method);

            _windowSizeNum.ValueChanged += (s, e) =>
                {
                    // Window size is kept even. The spinner steps by 2, so only a typed or loaded
                    // odd value lands here, e.g. 7 becomes 6. Setting Value raises this handler
                    // again, but 6 is even, so it stops after one pass. The minimum of 0 keeps the
                    // result from going negative.
                    if ((int)_windowSizeNum.Value % 2 == 1)
                    {
                        _windowSizeNum.Value = _windowSizeNum.Value - 1;
                    }
                };

            // The first band may never exceed the last. Each handler clamps only its own control,
            // so editing one bound never moves the other. When both bounds are raised in code,
            // raising the first before the last pulls it down to the old last.
            _firstBandNum.ValueChanged += (s, e) =>
                {
                    if (_firstBandNum.Value > _lastBandNum.Value)
                    {
                        _firstBandNum.Value = _lastBandNum.Value;
                    }
                };

            _lastBandNum.ValueChanged += (s, e) =>
                {
                    if (_lastBandNum.Value < _firstBandNum.Value)
                    {
                        _lastBandNum.Value = _firstBandNum.Value;
                    }
                };
        }

        /// <summary>
        /// Sets the visibility of controls corresponding to mutually exclusive items.
        /// </summary>
        void SetVisibility(VibrographyComputationMethod method)
        {
            switch (method)
            {
                case VibrographyComputationMethod.SingleSpectrum:
                {
                    // Step and window size are only disabled, so the values they hold are still
                    // read back.
                    _dataStepNum.Enabled = false;
                    _windowSizeNum.Enabled = false;
                    break;
                }
                case VibrographyComputationMethod.WelchsMethod:
                {
                    _dataStepNum.Enabled = true;
                    _windowSizeNum.Enabled = true;
                    break;
                }
                default:
                {
                    // Any method other than Fft and Moving throws here. A new enum member needs
                    // its own case, or both the Method setter and changing the selection will
                    // fail.
                    throw new InvalidOperationException(nameof(VibrographySettingsDialog) + " - " +
                                                        nameof(VibrographyComputationMethod));
                }
            }
        }

        #endregion

        #region IView Members

        /// <summary>
        /// Gets the cursor manager.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        /// <summary>
        /// Gets or sets the Id of the presenter.
        /// </summary>
        public WindowId Id { get; set; }

        /// <summary>
        /// Soft link thats used to make closing windows / removal of windows easier.
        /// </summary>
        public IUserInterfaceLink Link { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether window can be closed ..
        /// </summary>
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Reinitialize dialog (create new presenter etc.)
        /// </summary>
        /// <param name="factory">Presenter factory.</param>
        public void Reinitialize(IPresenterFactory factory)
        {
            factory.CreatePresenter<VibrographySettingsPresenter>();
        }

        /// <summary>
        /// Release view'es resources.
        /// </summary>
        public void ReleaseResources()
        {
        }

        #endregion

        #region IVibrographySettingsView Members

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>The method.</value>
        public VibrographyComputationMethod Method
        {
            // This unboxes the selected item, so it throws while nothing is selected.
            get => (VibrographyComputationMethod)_methodCmb.SelectedItem;
            set
            {
                _methodCmb.SelectedItem = value;

                // A value missing from the bound list leaves nothing selected. The first item is
                // then used, and visibility follows what is actually selected rather than the
                // requested value.
                if (_methodCmb.SelectedItem == null)
                    _methodCmb.SelectedIndex = 0;

                SetVisibility(Method);
            }
        }

        /// <summary>
        /// Gets or sets the type of the window.
        /// </summary>
        /// <value>The type of the window.</value>
        public VibrographyWindowFunctionType WindowType
        {
            get => (VibrographyWindowFunctionType)_windowTypeCmb.SelectedItem;
            set => _windowTypeCmb.SelectedItem = value;
        }

        /// <summary>
        /// Gets or sets the data step.
        /// </summary>
        /// <value>The data step.</value>
        public int DataStep
        {
            get => (int)_dataStepNum.Value;
            set => _dataStepNum.SetValueSafely(value);
        }

        /// <summary>
        /// Gets or sets the window size.
        /// </summary>
        /// <value>The window size.</value>
        public int WindowSize
        {
            get => (int)_windowSizeNum.Value;
            set => _windowSizeNum.SetValueSafely(value);
        }

        /// <summary>
        /// Gets or sets the first nominal frequency, Hz.
        /// </summary>
        /// <value>The first nominal frequency.</value>
        public double FirstBandFrequency
        {
            get => (double)_firstBandNum.Value;
            // Converting NaN, infinity or a magnitude beyond the decimal range to decimal throws
            // OverflowException.
            set => _firstBandNum.SetValueSafely((decimal)value);
        }

        /// <summary>
        /// Gets or sets the last allowed nominal frequency, Hz.
        /// </summary>
        /// <value>The last allowed nominal frequency.</value>
        public double LastBandFrequency
        {
            get => (double)_lastBandNum.Value;
            set => _lastBandNum.SetValueSafely((decimal)value);
        }

        /// <summary>
        /// Gets or sets the octave fraction number.
        /// </summary>
        /// <value>The octave fraction number.</value>
        public int OctaveFractionNumber
        {
            get => (int)_octaveFractionNum.Value;
            set => _octaveFractionNum.SetValueSafely(value);
        }

        #endregion

    }
}
