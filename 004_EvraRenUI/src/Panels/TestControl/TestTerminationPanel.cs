/*
 * Edits one channel's supervision settings. LoadSettings fills the four combo boxes with the
 * SensorType and SupervisionMode enum values and copies a TestingMachineChannelSupervision into
 * the controls. GetSettings reads the controls back into a new object. The two checkbox handlers
 * keep each group box's Enabled state in step with its checkbox. LoadSettings must run before
 * GetSettings, because until then the combo boxes have no items, SelectedItem is null, and the
 * enum casts would throw.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels.TestControl
{
    public partial class TestTerminationPanel : UserControl
    {
        public TestTerminationPanel()
        {
            InitializeComponent();
            _enableChannelSupervision.CheckedChanged += new EventHandler(EnableChannelSupervision_CheckedChanged);
            _enableAdditionalCond.CheckedChanged += new EventHandler(EnableAdditionalCond_CheckedChanged);
        }

        public void LoadSettings(TestingMachineChannelSupervision pars)
        {
            _enableChannelSupervision.Checked = pars.Enabled;
            // Set directly as well as through the handler, since assigning Checked its current
            // value raises no CheckedChanged.
            _chnlSupervisionParams.Enabled = pars.Enabled;

            _supervisionSensor.DataSource = Enum.GetValues(typeof(SensorType));
            _terminationCondition.DataSource = Enum.GetValues(typeof(SupervisionMode));

            _additionalSupervisionSensor.DataSource = Enum.GetValues(typeof(SensorType));
            _additionalTerminationCondition.DataSource = Enum.GetValues(typeof(SupervisionMode));

            // The data sources are bound first, so these enum values can be matched against
            // existing items.
            _terminationCondition.SelectedItem = pars.TerminationCondition.Mode;
            _supervisionSensor.SelectedItem = pars.TerminationCondition.SensorType;
            _supervisionLimit.SetValueSafely((decimal)pars.TerminationCondition.Limit);

            _enableAdditionalCond.Checked = pars.AdditionalCondEnabled;
            _additionalSupervisionCondition.Enabled = pars.AdditionalCondEnabled;

            _additionalTerminationCondition.SelectedItem = pars.AdditionalCondition.Mode;
            _additionalSupervisionSensor.SelectedItem = pars.AdditionalCondition.SensorType;
            _additionalSupervisionLimit.SetValueSafely((decimal)pars.AdditionalCondition.Limit);
        }

        public TestingMachineChannelSupervision GetSettings()
        {
            // The nested "= { }" initializers set properties on the condition objects the
            // constructor already holds rather than assigning new ones. Values are read even from
            // disabled groups, so their settings are kept.
            return new TestingMachineChannelSupervision
            {
                Enabled = _enableChannelSupervision.Checked,
                TerminationCondition =
                {
                    SensorType = (SensorType)_supervisionSensor.SelectedItem,
                    Mode = (SupervisionMode)_terminationCondition.SelectedItem,
                    Limit = (double)_supervisionLimit.Value,
                },

                AdditionalCondEnabled = _enableAdditionalCond.Checked,
                AdditionalCondition =
                {
                        SensorType = (SensorType)_additionalSupervisionSensor.SelectedItem,
                        Mode = (SupervisionMode)_additionalTerminationCondition.SelectedItem,
                        Limit = (double)_additionalSupervisionLimit.Value,
                    },
            };
        }

        #region Event handlers

        /// <summary>
        /// Disabling the outer group also disables the additional-condition checkbox and group
        /// inside it, whatever their own state.
        /// </summary>
        void EnableChannelSupervision_CheckedChanged(object sender, EventArgs e)
        {
            _chnlSupervisionParams.Enabled = _enableChannelSupervision.Checked;
        }

        void EnableAdditionalCond_CheckedChanged(object sender, EventArgs e)
        {
            _additionalSupervisionCondition.Enabled = _enableAdditionalCond.Checked;
        }
        #endregion

    }
}
