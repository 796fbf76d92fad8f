/*
 * Shows four channel panels on tabs and two DAC voltage boxes, and maps them to and from a
 * TensoampChannelConfigs. Channel settings pass through each panel's ChannelConfig property, and
 * DAC values are kept in millivolts but shown in volts.
 */
using EvraRen.Domain.Testers;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Panels
{
    public partial class TensoampSettingsPanel : UserControl
    {
        public TensoampSettingsPanel()
        {
            InitializeComponent();

            ColorSetupFactory.SetControlColorSettings(this);
        }

        public void SetChannelConfigurations(TensoampChannelConfigs configs)
        {
            // Millivolts become volts, so 1800 becomes 1.8; the M suffix keeps the division in
            // decimal so the fraction is not lost.
            _dac1V.Value = configs.Dac1mV / 1000M;
            _dac2V.Value = configs.Dac2mV / 1000M;
            _channel1Settings.ChannelConfig = configs.Channel1;
            _channel2Settings.ChannelConfig = configs.Channel2;
            _channel3Settings.ChannelConfig = configs.Channel3;
            _channel4Settings.ChannelConfig = configs.Channel4;
        }

        public TensoampChannelConfigs GetChannelConfigurations()
        {
            // Volts go back to millivolts (1.8 becomes 1800) and are cast to ushort.
            return new TensoampChannelConfigs
            {
                Channel1 = _channel1Settings.ChannelConfig,
                Channel2 = _channel2Settings.ChannelConfig,
                Channel3 = _channel3Settings.ChannelConfig,
                Channel4 = _channel4Settings.ChannelConfig,
                Dac1mV = (ushort)(_dac1V.Value * 1000),
                Dac2mV = (ushort)(_dac2V.Value * 1000),
            };
        }
    }
}
