/*
 * Shows one settings object at a time in a tabbed dialog. Each public constructor stores the
 * object it is given, binds it to that tab's property display and hides the other two tabs. The
 * button handlers then change the stored object in place through AssignFrom, using either a
 * freshly built instance or the defaults kept in Base.Properties.Settings.Default. After each
 * change they rebind the display and show a message. A handler whose settings field was never set
 * throws InvalidOperationException, since each constructor fills only one of the three fields.
 */
using System;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Dialogs
{
    public partial class SettingsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Exactly one of these three fields is set, by whichever public constructor ran; the other
        /// two stay null.
        /// </summary>
        private readonly ComputationSettings? _computationSettings;
        private readonly PresentationSettings? _presentationSettings;
        private readonly SystemSettings? _systemSettings;

        /// <summary>
        /// Shared setup that every public constructor chains to: it builds the controls, wires all
        /// seven button handlers whichever tab will be visible, then applies the form colour
        /// scheme.
        /// </summary>
        private SettingsDialog()
        {
            InitializeComponent();

            _systemSettingsFactoryResetBtn.Click += SystemSettingsFactoryResetBtn_Click;

            _presentationSettingsFactoryResetBtn.Click += PresentationSettingsFactoryResetBtn_Click;
            _presentationSettingsSaveAsDefaultsBtn.Click += PresentationSettingsSaveAsDefaultsBtn_Click;
            _presentationSettingsLoadDefaultsBtn.Click += PresentationSettingsLoadDefaultsBtn_Click;

            _computationSettingsFactoryResetBtn.Click += ComputationSettingsFactoryResetBtn_Click;
            _computationSettingsSaveAsDefaultsBtn.Click += ComputationSettingsSaveAsDefaultsBtn_Click;
            _computationSettingsLoadDefaultsBtn.Click += ComputationSettingsLoadDefaultsBtn_Click;
            
            UI.Controls.ColorSetup.ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Unlike the other two constructors, this one also saves Base.Properties.Settings.Default
        /// whenever the form closes.
        /// </summary>
        public SettingsDialog(SystemSettings systemSettings) : this()
        {
            _systemSettings = systemSettings;
            _systemSettingsDisplay.PropertyObject = systemSettings;

            _settingsTabControl.HideTabPageByName(_presentationSettingsTab.Name);
            _settingsTabControl.HideTabPageByName(_computationSettingsTab.Name);

            FormClosing += (_, _) =>
            {
                Base.Properties.Settings.Default.Save();
            };
        }

        public SettingsDialog(PresentationSettings presentationSettings) : this()
        {
            _presentationSettings = presentationSettings ?? throw new ArgumentNullException();
            _presentationSettingsDisplay.PropertyObject = presentationSettings;

            _settingsTabControl.HideTabPageByName(_systemSettingsTab.Name);
            _settingsTabControl.HideTabPageByName(_computationSettingsTab.Name);
        }

        public SettingsDialog(ComputationSettings computationSettings) : this()
        {
            _computationSettings = computationSettings ?? throw new ArgumentNullException();
            _computationSettingsDisplay.PropertyObject = computationSettings;

            _settingsTabControl.HideTabPageByName(_systemSettingsTab.Name);
            _settingsTabControl.HideTabPageByName(_presentationSettingsTab.Name);
        }

        private void SystemSettingsFactoryResetBtn_Click(object? sender, EventArgs e)
        {
            if (_systemSettings is null)
            {
                throw new InvalidOperationException("SystemSettings have not been set.");
            }

            // The replacement starts from a new SystemSettings but carries over the current hashed
            // password and a clone of HiddenSystemInfo, so a factory reset keeps those two values.
            // AssignLicenseSpecificParameters then runs on the temporary object before it is
            // copied in.
            var temp = new SystemSettings
            {
                ApplicationParameters =
                {
                    HashedPassword = _systemSettings.ApplicationParameters.HashedPassword
                },
                HiddenSystemInfo = (HiddenSystemInfo)_systemSettings.HiddenSystemInfo.Clone()
            };
            temp.AssignLicenseSpecificParameters();

            // The field is readonly, so the reset goes through AssignFrom on the very instance the
            // caller passed to the constructor.
            _systemSettings.AssignFrom(temp);
            // Rebinds the display to the object whose values have just changed.
            _systemSettingsDisplay.PropertyObject = _systemSettings;
            System.Windows.Forms.MessageBox.Show(UiStrings.systemSettingsResetStr);
        }

        private void PresentationSettingsFactoryResetBtn_Click(object? sender, EventArgs e)
        {
            if (_presentationSettings is null)
            {
                throw new InvalidOperationException("PresentationSettings have not been set.");
            }

            // Here a factory reset copies from a freshly constructed instance with nothing carried
            // over, unlike the system reset.
            _presentationSettings.AssignFrom(new PresentationSettings());
            _presentationSettingsDisplay.PropertyObject = _presentationSettings;
            System.Windows.Forms.MessageBox.Show(UiStrings.presentationSettingsResetStr);
        }

        private void PresentationSettingsSaveAsDefaultsBtn_Click(object? sender, EventArgs e)
        {
            if (_presentationSettings is null)
            {
                throw new InvalidOperationException("PresentationSettings have not been set.");
            }

            // Stores a clone rather than the live object, and Save writes the defaults out at once
            // instead of waiting for the form to close.
            Base.Properties.Settings.Default.DefaultPresentationParameters = (PresentationSettings)_presentationSettings.Clone();
            Base.Properties.Settings.Default.Save();
            System.Windows.Forms.MessageBox.Show(UiStrings.projectSettingsSaveStr);
        }

        private void PresentationSettingsLoadDefaultsBtn_Click(object? sender, EventArgs e)
        {
            if (_presentationSettings is null)
            {
                throw new InvalidOperationException("PresentationSettings have not been set.");
            }

            // The stored defaults are cloned before being copied into the edited object.
            _presentationSettings.AssignFrom(
                (PresentationSettings)Base.Properties.Settings.Default.DefaultPresentationParameters.Clone());
            _presentationSettingsDisplay.PropertyObject = _presentationSettings;
            System.Windows.Forms.MessageBox.Show(UiStrings.projectSettingsLoadStr);
        }

        private void ComputationSettingsFactoryResetBtn_Click(object? sender, EventArgs e)
        {
            if (_computationSettings is null)
            {
                throw new InvalidOperationException("ComputationSettings have not been set.");
            }

            // Same as the presentation reset: a plain copy from a new ComputationSettings.
            _computationSettings.AssignFrom(new ComputationSettings());
            _computationSettingsDisplay.PropertyObject = _computationSettings;
            System.Windows.Forms.MessageBox.Show(UiStrings.computationSettingsResetStr);
        }

        private void ComputationSettingsSaveAsDefaultsBtn_Click(object? sender, EventArgs arg)
        {
            if (_computationSettings is null)
            {
                throw new InvalidOperationException("ComputationSettings have not been set.");
            }

            // Mirrors the presentation save, including the shared projectSettingsSaveStr message.
            Base.Properties.Settings.Default.DefaultComputationParameters = (ComputationSettings)_computationSettings.Clone();
            Base.Properties.Settings.Default.Save();
            System.Windows.Forms.MessageBox.Show(UiStrings.projectSettingsSaveStr);
        }

        private void ComputationSettingsLoadDefaultsBtn_Click(object? sender, EventArgs e)
        {
            if (_computationSettings is null)
            {
                throw new InvalidOperationException("ComputationSettings have not been set.");
            }

            // Mirrors the presentation load: the stored computation defaults are cloned, copied
            // into the live object, and then the display is rebound.
            _computationSettings.AssignFrom(
                (ComputationSettings)Base.Properties.Settings.Default.DefaultComputationParameters.Clone());
            _computationSettingsDisplay.PropertyObject = _computationSettings;
            System.Windows.Forms.MessageBox.Show(UiStrings.projectSettingsLoadStr);
        }
    }
}
