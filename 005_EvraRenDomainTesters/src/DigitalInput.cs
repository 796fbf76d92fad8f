/*
 * Reads delimited sensor readings from a serial port and exposes them as tared sensor data to
 * service clients. Initialize opens the port and subscribes ComPort_MessageReceived. Each incoming
 * message replaces OriginalData with up to eight parsed values. TareSensor and TareAll copy the
 * current readings into TareData. GetLastSensorData subtracts TareData from OriginalData, so a
 * tare only takes effect once a message has arrived. DisposeManagedResources releases the port,
 * after which GetIsConnected reports false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Text.RegularExpressions;
using InputOutputHelper;
using EvraRen.Domain.Testers.Properties;
using EvraRen.Utilities;


namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// One service instance is shared by every client call, so all clients see the same port,
    /// readings and tare offsets, and fault messages include exception details.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single, 
        IncludeExceptionDetailInFaults = true)]
    public class DigitalInput: TestingMachineBase, ITestingMachine
    {
        /// <summary>
        /// Set by Initialize and reset to null on dispose; null means disconnected.
        /// </summary>
        private ComPortAsciiWrapper _comPort;
        /// <summary>
        /// Raw readings from the most recent message, replaced wholesale on every message rather
        /// than merged.
        /// </summary>
        protected SensorData OriginalData;
        /// <summary>
        /// Per-sensor offsets captured by TareSensor; an unset offset counts as zero in
        /// GetLastSensorData.
        /// </summary>
        protected SensorData TareData;
        /// <summary>
        /// Matches an optional minus sign, digits, and an optional fraction after a dot or comma,
        /// so "-3,25 kN" yields "-3,25".
        /// </summary>
        private static readonly Regex DoubleRegex = new Regex(@"-?\d+(?:[\.\,]\d+)?");

        public DigitalInput(ComDataParameters pars, DigitalInputFormat format)
        {
            // Format must be assigned before Initialize, because Initialize reads the message
            // delimiter from it.
            Format = format;
            Initialize(pars);
        }

        /// <summary>
        /// Format of data on COM port for concrete device
        /// </summary>
        protected DigitalInputFormat Format { get; }

        /// <summary>
        /// Initializes and opens special com port for DigitalInput
        /// </summary>
        /// <param name="pars"></param>
        protected virtual void Initialize(ComDataParameters pars)
        {
            _comPort = new ComPortAsciiWrapper(false);
            _comPort.MessageReceived += ComPort_MessageReceived;
            try
            {
                // The message delimiter decides where one reading ends, so each MessageReceived
                // event carries exactly one line of values.
                _comPort.Open((DigitalConnectionParameters) pars, new[] {Format.MessageDelimiterString});
            }
            catch (Exception ex)
            {                
				// A failed open is turned into a typed service fault carrying a display text and
				// an invariant-culture text, with the original exception text as the reason.
				string msg = TesterTypes.digitalInput + " " + TesterTypes.initFailed;
                string localizedMsg = TesterTypes.ResourceManager.GetString("digitalInput", CultureInfo.InvariantCulture) + " " +
                    TesterTypes.ResourceManager.GetString("initFailed", CultureInfo.InvariantCulture);
                throw new FaultException<TestingMachineFault>(new TestingMachineFault(msg, localizedMsg), ex.ToString());
            }
        }

        protected void ComPort_MessageReceived(object sender, MsgReceivedEventArgs<string> e)
        {
            // Values map to sensors by position: the first is force, the second position, the
            // third extension, then sensors 3 to 7. A message with three fields leaves Sensor3 to
            // Sensor7 null.
            var stringValues = e.Message.Split(Format.ValueDelimiterChar);
            OriginalData = new SensorData
            {
                ForceN = GetValueOrNullFromStringArray(0, stringValues),
                PositionMm = GetValueOrNullFromStringArray(1, stringValues),
                ExtensionMm = GetValueOrNullFromStringArray(2, stringValues),
                Sensor3 = GetValueOrNullFromStringArray(3, stringValues),
                Sensor4 = GetValueOrNullFromStringArray(4, stringValues),
                Sensor5 = GetValueOrNullFromStringArray(5, stringValues),
                Sensor6 = GetValueOrNullFromStringArray(6, stringValues),
                Sensor7 = GetValueOrNullFromStringArray(7, stringValues)
            };
        }

        private static double? GetValueOrNullFromStringArray(int index, IReadOnlyList<string> values)
        {
            // Fields missing from a short message give null instead of an index error.
            if (index >= values.Count)
                return null;

            // Format of value sent via COM port is unknown (decimal separator etc.)
            // We extract the first number from the value
            var regExpVal = DoubleRegex.Match(values[index]);
            if (regExpVal.Success)
                return regExpVal.Value.ConvertToNullable<double>();
            
            // A field with no number is logged and becomes null, so one bad field does not discard
            // the rest of the message.
            Console.Error.WriteLine("DigitalInput: Received data [{0}] on COM port has invalid format", values[index]);
            return null;
        }

        protected override void DisposeManagedResources()
        {
            if (_comPort != null)
            {
                _comPort.Dispose();
                _comPort = null;
            }
        }

        public bool GetIsConnected()
        {
            return _comPort != null && _comPort.IsOpen;
        }

        public void TareAll()
        {
            // Tares each of the eight sensors one after another against the same OriginalData
            // snapshot.
            TareSensor(SensorType.ForceN);
            TareSensor(SensorType.PositionMm);
            TareSensor(SensorType.ExtensionMm);
            TareSensor(SensorType.Sensor3);
            TareSensor(SensorType.Sensor4);
            TareSensor(SensorType.Sensor5);
            TareSensor(SensorType.Sensor6);
            TareSensor(SensorType.Sensor7);
        }

        public void TareSensor(SensorType sensorType)
        {
            switch (sensorType)
            {
                case SensorType.ForceN:
                    // Stores the current raw reading as the offset. If the reading is null, the
                    // offset becomes null, which later counts as zero.
                    TareData.ForceN = OriginalData.ForceN;
                    return;
                case SensorType.PositionMm:
                    TareData.PositionMm = OriginalData.PositionMm;
                    return;
                case SensorType.ExtensionMm:
                    TareData.ExtensionMm = OriginalData.ExtensionMm;
                    return;
                case SensorType.Sensor3:
                    TareData.Sensor3 = OriginalData.Sensor3;
                    return;
                case SensorType.Sensor4:
                    TareData.Sensor4 = OriginalData.Sensor4;
                    return;
                case SensorType.Sensor5:
                    TareData.Sensor5 = OriginalData.Sensor5;
                    return;
                case SensorType.Sensor6:
                    TareData.Sensor6 = OriginalData.Sensor6;
                    return;
                case SensorType.Sensor7:
                    TareData.Sensor7 = OriginalData.Sensor7;
                    return;
                default:
                    // Only the eight listed sensor types can be tared.
                    throw new NotSupportedException();
            }
        }

        public SensorData GetLastSensorData()
        {
            var result = default(SensorData);

            // Nullable arithmetic keeps a missing reading null, while a missing tare subtracts 0.
            // For example, a raw 105.2 with tare 5.2 gives 100.0, and with no tare gives 105.2.
            result.ForceN = OriginalData.ForceN - TareData.ForceN.GetValueOrDefault();
            result.PositionMm = OriginalData.PositionMm - TareData.PositionMm.GetValueOrDefault();
            result.ExtensionMm = OriginalData.ExtensionMm - TareData.ExtensionMm.GetValueOrDefault();
            result.Sensor3 = OriginalData.Sensor3 - TareData.Sensor3.GetValueOrDefault();
            result.Sensor4 = OriginalData.Sensor4 - TareData.Sensor4.GetValueOrDefault();
            result.Sensor5 = OriginalData.Sensor5 - TareData.Sensor5.GetValueOrDefault();
            result.Sensor6 = OriginalData.Sensor6 - TareData.Sensor6.GetValueOrDefault();
            result.Sensor7 = OriginalData.Sensor7 - TareData.Sensor7.GetValueOrDefault();

            return result;
        }
    }
}
