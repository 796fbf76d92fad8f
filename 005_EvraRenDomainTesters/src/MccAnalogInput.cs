/*
 * Reads sensor values from an MCC data acquisition board through the MccDaq library. The
 * constructor opens the board by device number and runs InitializeMccAnalogInput, which finds the
 * board's analog channels, records their resolution and range, checks the configured channels
 * against them and derives RangeInfo. Any failure during that step is rethrown as a
 * FaultException<TestingMachineFault>. ReadAnalogData then samples each configured channel in
 * turn: GetValueFromAnalog skips unused channels, GetVoltage reads one raw sample and converts it
 * to volts, and MapAnalogValueToDigital scales the voltage using RangeInfo.
 */
using System;
using System.ServiceModel;
using MccDaq;
using EvraRen.Domain.Testers.Properties;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    ///     Implementation thats ready to use functions from the MCC DAQ Library.
    ///     Works like a WCF service: http://msdn.microsoft.com/en-us/library/ms730294.aspx
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class MccAnalogInput : AnalogInputBase, ITestingMachine
    {
        private readonly MccBoard _daqBoard;
        private readonly bool _isConnected;
        /// <summary>
        /// _adResolution and _range are filled by reference during initialization and then govern
        /// every sample: the resolution picks the 16- or 32-bit read path, and the range is passed
        /// to each read and conversion.
        /// </summary>
        private int _adResolution;
        private Range _range;
        /// <summary>
        /// Derived once from _range at the end of initialization and handed to
        /// MapAnalogValueToDigital for every channel.
        /// </summary>
        protected RangeInfo RangeInfo;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MccAnalogInput" /> class.
        /// </summary>
        /// <param name="pars">The parameters.</param>
        /// <exception cref="MccException"></exception>
        public MccAnalogInput(AnalogInputParameters pars)
            : base(pars)
        {
            _daqBoard = new MccBoard(pars.DeviceNumber);
            try
            {
                InitializeMccAnalogInput();
                _isConnected = true;
            }
            catch (AnalogChannelOutOfRangeException ex)
            {
                // An out-of-range channel gets a message naming the invalid channel, and any other
                // failure gets the general suggestion text. In both cases the fault detail carries
                // the localized message plus an invariant-culture version, and the exception text
                // becomes the fault reason.
                var faultMessage = TesterTypes.mccAnalogInput + " " + TesterTypes.initFailed + " " + TesterTypes.invalidAnalogInputChannel;
                var faultReason = TesterTypes.ResourceManager.GetString("mccAnalogInput", System.Globalization.CultureInfo.InvariantCulture) + " " +
                                  TesterTypes.ResourceManager.GetString("initFailed", System.Globalization.CultureInfo.InvariantCulture);
                throw new FaultException<TestingMachineFault>(new TestingMachineFault(faultMessage, faultReason), ex.ToString());
            }
            catch (Exception ex)
            {
                var faultMessage = TesterTypes.mccAnalogInput + " " + TesterTypes.initFailed + " " + TesterTypes.mccAnalogInputSuggestion;
                var faultReason = TesterTypes.ResourceManager.GetString("mccAnalogInput", System.Globalization.CultureInfo.InvariantCulture) + " " +
                                  TesterTypes.ResourceManager.GetString("initFailed", System.Globalization.CultureInfo.InvariantCulture);
                throw new FaultException<TestingMachineFault>(new TestingMachineFault(faultMessage, faultReason), ex.ToString());
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the testing machine is connected.
        /// </summary>
        /// <returns><c>true</c> if the machine is connected, otherwise <c>false</c>.</returns>
        public bool GetIsConnected()
        {
            // The constructor either sets this to true or throws, so any instance that finished
            // construction reports true.
            return _isConnected;
        }

        /// <summary>
        ///     Initializes the instance of <see cref="MccAnalogInput" />.
        /// </summary>
        protected virtual void InitializeMccAnalogInput()
        {
            int firstChannel = 0;
            TriggerType triggerType = default(TriggerType);
            // The call fills resolution, range, first channel number and trigger type by reference
            // and returns how many channels it found.
            var AnalogChannelAmount = new MccAnalogLib().FindAnalogChansOfType(_daqBoard, 2, ref _adResolution, ref _range, ref firstChannel, ref triggerType);

            // A board with no channels is only logged here; execution continues and the range
            // check below receives firstChannel alone as its bound.
            if (AnalogChannelAmount == 0)
            {
                Console.Error.WriteLine("MCC board does not have any analog input channels or is not connected!");
            }
            // The bound is one past the last available channel: with first channel 0 and 8
            // channels found it is 8, so channels 0 to 7 lie below it.
            CheckChannelRange(Params, firstChannel + AnalogChannelAmount);
            RangeInfo = MccAnalogLib.GetRangeInfo(_range);
        }

        /// <summary>
        ///     Reads the actual data from the analog input.
        /// </summary>
        /// <returns>The <see cref="SensorData" /> containing the sensor values.</returns>
        protected override SensorData ReadAnalogData()
        {
            // Each channel is sampled by its own call in the order listed, so the values come from
            // slightly different instants. A channel that is unused or fails to read yields null
            // for its property, while the rest are still filled.
            return new SensorData
            {
                ForceN = GetValueFromAnalog(Params.LoadChannel, RangeInfo),
                ExtensionMm = GetValueFromAnalog(Params.ExtensionChannel, RangeInfo),
                PositionMm = GetValueFromAnalog(Params.PositionChannel, RangeInfo),
                Sensor3 = GetValueFromAnalog(Params.Sensor3Channel, RangeInfo),
                Sensor4 = GetValueFromAnalog(Params.Sensor4Channel, RangeInfo),
                Sensor5 = GetValueFromAnalog(Params.Sensor5Channel, RangeInfo),
                Sensor6 = GetValueFromAnalog(Params.Sensor6Channel, RangeInfo),
                Sensor7 = GetValueFromAnalog(Params.Sensor7Channel, RangeInfo)
            };
        }

        private double? GetValueFromAnalog(AnalogInputChannel channel, RangeInfo info)
        {
            // A negative channel number marks a sensor with no channel configured; it gets null
            // without touching the board.
            if (channel.ChannelNumber < 0)
            {
                return null;
            }
            double? voltage = GetVoltage(channel.ChannelNumber);
            if (voltage == null)
            {
                return null;
            }
            return MapAnalogValueToDigital(voltage.Value, channel, info);
        }

        /// <summary>
        ///     Gets the raw voltage of a given channel directly from the DAQ board.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns></returns>
        protected virtual double? GetVoltage(int channelNumber)
        {
            double voltageAmount;
            try
            {
                // Resolutions above 16 bits need the 32-bit read and conversion, because a ushort
                // sample holds at most 16 bits. For example, a resolution of 16 takes the AIn path
                // and a resolution of 24 takes the AIn32 path.
                if (_adResolution > 16)
                {
                    CheckError(_daqBoard.AIn32(channelNumber, _range, out uint data, 0));
                    CheckError(_daqBoard.ToEngUnits32(_range, data, out voltageAmount));
                }
                else
                {
                    CheckError(_daqBoard.AIn(channelNumber, _range, out ushort data));
                    CheckError(_daqBoard.ToEngUnits(_range, data, out float voltageAmountF));
                    // The float from the 16-bit conversion is widened to double, so both paths
                    // return the same type.
                    voltageAmount = voltageAmountF;
                }
            }
            catch (MccException e)
            {
                // A read error is logged and turned into null, so one failing channel does not
                // stop ReadAnalogData from reading the others.
                Console.Error.WriteLine("MccAnalogInput value readout failed! " + e);
                return null;
            }
            return voltageAmount;
        }

        /// <summary>
        /// Turns any non-success status from a board call into an MccException carrying the board's
        /// message, which GetVoltage catches.
        /// </summary>
        private void CheckError(ErrorInfo ulStat)
        {
            if (ulStat.Value != ErrorInfo.ErrorCode.NoErrors)
            {
                throw new MccException(ulStat.Message);
            }
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected override void DisposeManagedResources()
        {
        }
    }
}
