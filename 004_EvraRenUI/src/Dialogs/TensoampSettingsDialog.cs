/*
 * A modal form wrapping a TensoampSettingsPanel: the constructor loads the given channel
 * configurations into the panel, and GetChannelConfigurations reads the edited ones back after the
 * form closes.
 */
using System.Windows.Forms;
using EvraRen.Domain.Testers;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Dialogs
{
    public partial class TensoampSettingsDialog : Form
    {
        public TensoampSettingsDialog(
            TensoampChannelConfigs channelConfigs)
        {
            InitializeComponent();
            _tensoampSettingsPanel.SetChannelConfigurations(channelConfigs);
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public TensoampChannelConfigs GetChannelConfigurations()
        {
            return _tensoampSettingsPanel.GetChannelConfigurations();
        }
    }
}
