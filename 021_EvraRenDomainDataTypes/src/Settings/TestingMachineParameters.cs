/*
 * Holds the configuration for the testing machine and its data inputs: which machine is active,
 * which sensors are used, parameter groups for DOLI EDC, manual control, analog input and a
 * COM-port digital input with its format, and the sampling rate. The constructor fills every group
 * with a fresh default object and selects no machine. Nested groups are shown as expandable
 * objects, and most are hidden and tied to licensed features. The class carries no data contract
 * attributes or serialization hooks.
 */
using System.ComponentModel;
using InputOutputHelper;
using EvraRen.Domain.Testers;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    public class TestingMachineParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// The field initializer sets 100 Hz before the constructor body runs, so this default does
        /// not pass through the setter's check.
        /// </summary>
        private int _samplingRateHz = 100;

        public TestingMachineParameters()
        {
            // None selects no machine, so IsControllableTestingMachineActive starts false.
            ActiveTestingMachine = TestingMachineType.None;
            ActiveSensors = new ActiveSensors();
            DoliEdcParameters = new DoliEdcParameters();
            ManualControlParameters = new ManualControlParameters();
            AnalogInputParameters = new AnalogInputParameters();
            DigitalInputComPortParameters = new ComDataParameters();
            DigitalInputFormat = new DigitalInputFormat();
        }

        [LocalizedDisplayName(ResourceType.Settings, "activeTestingMachine")]
        [LocalizedDescription(ResourceType.Settings, "activeTestingMachineDesc")]
        public TestingMachineType ActiveTestingMachine { get; set; }

        /// <summary>
        /// Unlike the device groups below, this group has no Browsable(false) or LicenseBound
        /// attribute and is always listed.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "activeSensors")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ActiveSensors ActiveSensors { get; set; }

        /// <summary>
        /// Hidden at first and tied to the DigitalInput feature, as is ManualControlParameters. The
        /// analog input, COM port and input format groups below are tied to AnalogInput instead.
        /// </summary>
        [Browsable(false)]
        [LicenseBound(LicensedFeature.DigitalInput)]
        [LocalizedDisplayName(ResourceType.Settings, "doliEdc")]
        [LocalizedDescription(ResourceType.Settings, "doliEdcDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public DoliEdcParameters DoliEdcParameters { get; set; }

        [Browsable(false)]
        [LicenseBound(LicensedFeature.DigitalInput)]
        [LocalizedDisplayName(ResourceType.Settings, "manualControl")]
        [LocalizedDescription(ResourceType.Settings, "manualControlDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ManualControlParameters ManualControlParameters { get; set; }

        [Browsable(false)]
        [LicenseBound(LicensedFeature.AnalogInput)]
        [LocalizedDisplayName(ResourceType.Settings, "analogInputParams")]
        [LocalizedDescription(ResourceType.Settings, "analogInputParamsDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputParameters AnalogInputParameters { get; set; }

        [Browsable(false)]
        [LicenseBound(LicensedFeature.AnalogInput)]
        [LocalizedDisplayName(ResourceType.Settings, "testGmbhComPort")]
        [LocalizedDescription(ResourceType.Settings, "testGmbhComPortDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ComDataParameters DigitalInputComPortParameters { get; set; }

        [Browsable(false)]
        [LicenseBound(LicensedFeature.AnalogInput)]
        [LocalizedDisplayName(ResourceType.Settings, "digitalInputFormat")]
        [LocalizedDescription(ResourceType.Settings, "digitalInputFormatDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public DigitalInputFormat DigitalInputFormat { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "samplingRateHz")]
        [LocalizedDescription(ResourceType.Settings, "samplingRateHzDesc")]
        public int SamplingRateHz
        {
            get => _samplingRateHz;
            set
            {
                // Zero and negative rates are rejected with a plain ArgumentException carrying a
                // fixed message; the stored rate is left unchanged.
                if (value <= 0)
                {
                    throw new System.ArgumentException("Value must be greater than zero");
                }
                _samplingRateHz = value;
            }
        }

        #region Convenience properties
        /// <summary>
        /// True only for the DOLI EDC machine, not for other active machine types.
        /// </summary>
        [Browsable(false)]
        public bool IsControllableTestingMachineActive => ActiveTestingMachine == TestingMachineType.DoliEdc;
        #endregion Convenience properties
    }
}
