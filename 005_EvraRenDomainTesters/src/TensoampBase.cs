/*
 * Drives a strain-gauge amplifier device as an analog tester. The constructor opens the device and
 * subscribes to its value and error events. Start builds a bit mask of the configured channels
 * that are in range. Each value event converts a voltage to an engineering value and stores it in
 * a cached snapshot, which ReadAnalogData returns without querying the device. Device errors are
 * forwarded to subscribed clients as log messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using InputOutputHelper;
using EvraRen.Domain.Testers.Properties;

namespace EvraRen.Domain.Testers
{
    public class TensoampBase: AnalogInputBase, ITestingMachine
    {
        /// <summary>
        /// Snapshot updated one channel at a time by value events; readers get whatever values have
        /// arrived most recently.
        /// </summary>
        private SensorData _lastSensorData;
        protected TensoampControl TensoampCtrl;
        
        protected TensoampBase(
            ComDataParameters connectionParams, 
            AnalogInputParameters channelPars): 
                base(channelPars)
        {
            if (connectionParams == null)
                throw new ArgumentNullException(nameof(connectionParams));

            if (channelPars == null)
                throw new ArgumentNullException(nameof(channelPars));
            
            try
            {
                TensoampCtrl = new TensoampControl();
                // The device is opened before its events are subscribed, and any failure in either
                // step becomes a service fault.
                TensoampCtrl.OpenDevice(connectionParams);
                TensoampCtrl.ErrorReceived += TensoampCtrl_ErrorReceived;
                TensoampCtrl.ValueReceived += TensoampCtrl_ValueReceived;
            }
            catch (Exception ex)
            {
				string msg = "Tensoamp " + TesterTypes.initFailed + " " + TesterTypes.tensoampSuggestion;
                string localizedMsg = "Tensoamp " + TesterTypes.ResourceManager.GetString("initFailed", CultureInfo.InvariantCulture);
                throw new FaultException<TestingMachineFault>(new TestingMachineFault(msg, localizedMsg), ex.ToString());
            }            
        }

        public bool GetIsConnected()
        {
            return TensoampCtrl.IsDeviceOpen;
        }
         
        protected override SensorData ReadAnalogData()
        {
            return _lastSensorData;
        }

        public void Start(int samplingRateHz)
        {
            // Each active channel sets its own bit, so channels 0 and 2 give 1 + 4 = 5. The result
            // is cast to a byte mask.
            byte chMask = (byte) GetActiveChannels().Sum(ch => 1 << ch.ChannelNumber);
            TensoampCtrl.Start(samplingRateHz, chMask);
        }

        public void Stop()
        {
            TensoampCtrl.Stop();
        }
        
        private void TensoampCtrl_ValueReceived(object sender, TensoampValueReceivedEventArgs e)
        {
            var channels = Params.GetChannels().ToList();
            // The match is by the channel's configured number, but the sensor slot used below is
            // the channel's position in the configured list.
            var chIndex = channels.FindIndex(ch => ch.ChannelNumber == e.Channel);
            // The channel's own configuration and the device's fixed input range turn the received
            // voltage into a value.
            var digVal = MapAnalogValueToDigital(e.Voltage, channels[chIndex], TensoampControl.InputRange);            

            // The list position becomes the sensor type. If the list is [channel 2, channel 0], a
            // value from channel 0 lands in (SensorType)1.
            _lastSensorData = _lastSensorData.CloneWithChangedValue((SensorType) chIndex, digVal);
        }

        private void TensoampCtrl_ErrorReceived(object sender, MsgReceivedEventArgs<IReadOnlyList<string>> e)
        {            
            // Multi-line device errors are joined into one newline-separated text before being
            // sent to subscribers.
            string formattedMsg = string.Join("\n", e.Message);
			this.OnLocalizedUserMessage(formattedMsg);
        }

        protected IEnumerable<AnalogInputChannel> GetActiveChannels()
        {
            // Skips channels with negative numbers or numbers beyond the device's channel count,
            // so Start never sets a bit for a nonexistent input.
            return Params.GetChannels().Where(ch => ch.ChannelNumber >= 0 && ch.ChannelNumber < TensoampControl.ChannelCount);
        }
		
        protected override void DisposeManagedResources()
        {
            if (TensoampCtrl != null)
            {
                // Acquisition is stopped only while the device is open; the events are then
                // detached before disposal, so no handler runs on a disposed object.
                if (TensoampCtrl.IsDeviceOpen)
                    TensoampCtrl.Stop();

                TensoampCtrl.ErrorReceived -= TensoampCtrl_ErrorReceived;
                TensoampCtrl.ValueReceived -= TensoampCtrl_ValueReceived;
                TensoampCtrl.Dispose();
                TensoampCtrl = null;
            }
        }
    }
}
