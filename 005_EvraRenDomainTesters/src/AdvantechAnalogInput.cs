/*
 * Reads the eight analog inputs of an Advantech acquisition device through a controller from the
 * injected factory, and turns each channel voltage into a value for the shared tare and reading
 * logic in AnalogInputBase. The constructor calls Initialize, which creates and initializes the
 * controller, validates the channel numbers and caches one RangeInfo per sensor. Any failure there
 * disposes the object and is reported as a WCF fault. ReadAnalogData later uses the cached ranges
 * and the live controller, so it relies on Initialize having succeeded.
 */
using System;
using System.ServiceModel;
using System.Text;
using static EvraRen.Utilities.CommonUtilities;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Testers.Advantech;
using EvraRen.Domain.Testers.Properties;

namespace EvraRen.Domain.Testers
{
    // Advantech variant using factory/abstractions
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public class AdvantechAnalogInput : AnalogInputBase, ITestingMachine
    {
        /// <summary>
        /// Supplies the controller; Use200HzFilter decides, at initialization, which controller
        /// Create returns.
        /// </summary>
        private readonly IAiCtrlFactory _factory;
        /// <summary>
        /// Live device controller; null before Initialize runs and after disposal, which
        /// GetIsConnected checks.
        /// </summary>
        private IAdvantechAiCtrl _ctrl;

        public AdvantechAnalogInput(AnalogInputParameters pars, IAiCtrlFactory factory)
            : base(pars)
        {
            if (factory == null) throw new ArgumentNullException("factory");
            _factory = factory;
            // Runs after the base constructor has stored pars in Params, which ReadAnalogData
            // reads on every call.
            Initialize(pars);
        }

        /// <summary>
        /// Range per sensor slot: 0 position, 1 load, 2 extension, 3 to 7 for Sensor3 to Sensor7;
        /// ReadAnalogData must use the same slot for each sensor.
        /// </summary>
        private readonly RangeInfo[] _rangeInfo = new RangeInfo[8];

        private void Initialize(AnalogInputParameters pars)
        {
            try
            {
                _ctrl = _factory.Create(pars.Use200HzFilter);
                _ctrl.Initialize(pars.DeviceNumber, pars.ProfileFilePath);
                // Validation waits until the controller is initialized because the allowed range
                // depends on its ChannelCount, e.g. with 8 channels only -1 and 0 to 7 pass.
                CheckChannelRange(pars, _ctrl.ChannelCount);

                _rangeInfo[1] = _ctrl.GetRangeInfo(pars.LoadChannel);
                _rangeInfo[0] = _ctrl.GetRangeInfo(pars.PositionChannel);
                _rangeInfo[2] = _ctrl.GetRangeInfo(pars.ExtensionChannel);

                _rangeInfo[3] = _ctrl.GetRangeInfo(pars.Sensor3Channel);
                _rangeInfo[4] = _ctrl.GetRangeInfo(pars.Sensor4Channel);
                _rangeInfo[5] = _ctrl.GetRangeInfo(pars.Sensor5Channel);
                _rangeInfo[6] = _ctrl.GetRangeInfo(pars.Sensor6Channel);
                _rangeInfo[7] = _ctrl.GetRangeInfo(pars.Sensor7Channel);
            }
            catch (Testers.AnalogChannelOutOfRangeException ex)
            {
                // Dispose runs before the fault is thrown, whichever step failed; the null check
                // in DisposeManagedResources covers the case where Create itself threw.
                Dispose();
                // User message in the current UI culture, ending with the invalid-channel text;
                // faultMsg is built from the same resources in the invariant culture, and
                // ex.ToString() becomes the fault reason.
                string errMsg = Testers.Properties.TesterTypes.advantechAnalogInput + " "
                    + Testers.Properties.TesterTypes.initFailed + " "
                    + Testers.Properties.TesterTypes.invalidAnalogInputChannel;
                // TesterTypes_en
                string faultMsg = Testers.Properties.TesterTypes.ResourceManager.GetString("advantechAnalogInput",
                    System.Globalization.CultureInfo.InvariantCulture) + " "
                    + Testers.Properties.TesterTypes.ResourceManager.GetString("initFailed",
                    System.Globalization.CultureInfo.InvariantCulture);

                throw new FaultException<TestingMachineFault>(new TestingMachineFault(errMsg, faultMsg), ex.ToString());
            }
            catch (Exception ex)
            {
                // Any other failure, including one from Create or the controller's Initialize,
                // gives the same fault shape but ends with the suggestion text instead of the
                // channel text.
                Dispose();
                string errMsg = Testers.Properties.TesterTypes.advantechAnalogInput + " "
                    + Testers.Properties.TesterTypes.initFailed + " "
                    + Testers.Properties.TesterTypes.advantechAnalogInputSuggestion;
                // TesterTypes_en
                string faultMsg = Testers.Properties.TesterTypes.ResourceManager.GetString("advantechAnalogInput",
                    System.Globalization.CultureInfo.InvariantCulture) + " "
                    + Testers.Properties.TesterTypes.ResourceManager.GetString("initFailed",
                    System.Globalization.CultureInfo.InvariantCulture);

                throw new FaultException<TestingMachineFault>(new TestingMachineFault(errMsg, faultMsg), ex.ToString());
            }
        }

        public bool GetIsConnected()
        {
            // True only when a controller exists and reports itself initialized; after disposal
            // this is false.
            return _ctrl != null && _ctrl.Initialized;
        }

        protected override SensorData ReadAnalogData()
        {
            return new SensorData()
            {
                ForceN = GetValueFromAnalog(Params.LoadChannel, _rangeInfo[1]),
                ExtensionMm = GetValueFromAnalog(Params.ExtensionChannel, _rangeInfo[2]),
                PositionMm = GetValueFromAnalog(Params.PositionChannel, _rangeInfo[0]),

                Sensor3 = GetValueFromAnalog(Params.Sensor3Channel, _rangeInfo[3]),
                Sensor4 = GetValueFromAnalog(Params.Sensor4Channel, _rangeInfo[4]),
                Sensor5 = GetValueFromAnalog(Params.Sensor5Channel, _rangeInfo[5]),
                Sensor6 = GetValueFromAnalog(Params.Sensor6Channel, _rangeInfo[6]),
                Sensor7 = GetValueFromAnalog(Params.Sensor7Channel, _rangeInfo[7])
            };
        }

        private double? GetValueFromAnalog(AnalogInputChannel channel, RangeInfo info)
        {
            // Without cached range info the sensor yields null rather than a number.
            if (info == null) return null;
            double? voltage = _ctrl.GetVoltage(channel.ChannelNumber);
            // A missing voltage also yields null, and GetLastSensorData passes such a null through
            // instead of subtracting a tare.
            if (!voltage.HasValue) return null;
            return MapAnalogValueToDigital(voltage.Value, channel, info);
        }

        protected override void DisposeManagedResources()
        {
            if (_ctrl != null)
            {
                // Cleanup runs first, Dispose only if the controller implements IDisposable, then
                // the field is cleared so a second disposal skips this block.
                _ctrl.Cleanup();
                if (_ctrl is IDisposable disposableCtrl)
                {
                    disposableCtrl.Dispose();
                }
                _ctrl = null;
            }
        }
    }
}
