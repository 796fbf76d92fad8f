/*
 * Edits the settings of one strain-amplifier channel. Three drop-downs are filled from the
 * GaugeType, BridgeConfiguration and ExcitationSource enums, and three numeric boxes hold gauge
 * factor, range and bridge sensitivity. ChannelConfig converts between these controls and a
 * TensoampChannelConfig. Event handlers keep the controls consistent: GaugeType.General locks
 * gauge factor, bridge configuration and range and lets the user type the sensitivity, while any
 * other gauge locks the sensitivity and recomputes it from gauge factor and range.
 */
using EvraRen.Domain.Testers;
using System;
using System.Windows.Forms;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    public partial class TensoampChannelSettingsPanel : UserControl
    {
        public TensoampChannelSettingsPanel()
        {
            InitializeComponent();

            _gaugeType.DataSource = Enum.GetValues(typeof(GaugeType));
            _bridgeConfigType.DataSource = Enum.GetValues(typeof(BridgeConfiguration));
            _excitationVoltageType.DataSource = Enum.GetValues(typeof(ExcitationSource));

            // The drop-downs were filled before any handler was attached, so OnGaugeTypeChange is
            // called directly to set the enabled states and the sensitivity for the initially
            // selected gauge.
            RegisterUiEvents();
            OnGaugeTypeChange();

            ColorSetupFactory.SetControlColorSettings(this);
        }

        public TensoampChannelConfig ChannelConfig
        {
            get
            {
                return new TensoampChannelConfig
                {
                    GaugeType = SelectedGauge,
                    GaugeFactor = (double)(_gaugeFactor.Value),
                    EquivalentRange = (double)(_range.Value),
                    BridgeConfiguration = BridgeConfig,
                    ExcitationSource = ExcitationSource,
                    InputSensitivityNv = BridgeSensitivityNv,
                };
            }
            // Order matters: setting the gauge runs OnGaugeTypeChange, and setting gauge factor
            // and range runs UpdateBridgeSensitivity, so the stored sensitivity is written last
            // and is the value that remains.
            set
            {
                SelectedGauge = value.GaugeType;
                _gaugeFactor.Value = (decimal)value.GaugeFactor;
                _range.Value = (decimal)value.EquivalentRange;
                BridgeConfig = value.BridgeConfiguration;
                ExcitationSource = value.ExcitationSource;
                BridgeSensitivityNv = value.InputSensitivityNv;
            }
        }

        public GaugeType SelectedGauge
        {
            get { return (GaugeType)(_gaugeType.SelectedItem); }
            set { _gaugeType.SelectedItem = value; }
        }

        public BridgeConfiguration BridgeConfig
        {
            get { return (BridgeConfiguration)(_bridgeConfigType.SelectedItem); }
            set { _bridgeConfigType.SelectedItem = value; }
        }

        public ExcitationSource ExcitationSource
        {
            get { return (ExcitationSource)(_excitationVoltageType.SelectedItem); }
            set { _excitationVoltageType.SelectedItem = value; }
        }

        public int BridgeSensitivityNv
        {
            get
            {
                // The box shows millivolts and 1 mV is 1,000,000 nV, so 2.5 becomes 2,500,000. The
                // product can exceed int, so it is clamped to the int range before the cast.
                var val = _bridgeSensitivityMV.Value * 1000000;
                return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, val));
            }
            set { _bridgeSensitivityMV.Value = value / 1000000.0M; }
        }

        private void RegisterUiEvents()
        {
            _gaugeType.SelectedIndexChanged += GaugeType_SelectedIndexChanged;
            _gaugeFactor.ValueChanged += (s, e) => { UpdateBridgeSensitivity(); };
            _range.ValueChanged += (s, e) => { UpdateBridgeSensitivity(); };
        }

        private void UpdateBridgeSensitivity()
        {
            // For example, a micro-strain range of 4000 with gauge factor 1 gives 2.5 × 4000 × 1 /
            // 1000 = 10 mV, and a percentage range of 2 is scaled to 20000, giving 50 mV with
            // gauge factor 1.
            if (SelectedGauge != GaugeType.General)
            {
                // For a percentage gauge the range is scaled by 10000 (1 % = 10000 µε) before use.
                var factor = ((GaugeType)_gaugeType.SelectedItem) == GaugeType.StrainGaugePercentage ? 10000 : 1;
                var range = _range.Value * factor;
                _bridgeSensitivityMV.SetValueSafely(2.5M * range * _gaugeFactor.Value / 1000);
            }
        }

        private void GaugeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnGaugeTypeChange();
        }

        private void OnGaugeTypeChange()
        {
            // Setting the gauge factor to 1 fires UpdateBridgeSensitivity, which returns early for
            // General, so the sensitivity typed by the user is kept.
            bool disableValues = SelectedGauge == GaugeType.General;

            if (disableValues)
            {
                _bridgeConfigType.SelectedItem = BridgeConfiguration.FullBridge;
                _gaugeFactor.Value = 1;
            }

            _gaugeFactor.Enabled = !disableValues;
            _bridgeConfigType.Enabled = !disableValues;
            _range.Enabled = !disableValues;
            // Sensitivity is editable exactly when the other three controls are locked.
            _bridgeSensitivityMV.Enabled = disableValues;

            UpdateBridgeSensitivity();
        }
    }
}
