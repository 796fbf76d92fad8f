using System;
using System.Reflection;
using InputOutputHelper;
using log4net;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Talks over a serial port using tab-separated, newline-terminated ASCII messages; frequency
    /// and phase step arrive in tenths.
    /// </summary>
    public class DigitalSyncBox : IDigitalSyncBox
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string MessageDelimiter = "\n";
        private const string ValueDelimiter = "\t";

        private const string InputSignalFrequencyChanged = "InputFrequencyChanged";
        private const string GetCameraFpsCmd = "GetCameraFps";
        private const string GetPhaseStepCmd = "GetPhaseStep";

        private ComPortAsciiWrapper _ioWrapper;
        private double? _lastInputSignalFreqHz;
        private double? _lastPhaseStepDeg;

        public DigitalSyncBox(SyncBoxParameters syncBoxPars)
        {
            SyncParameters = syncBoxPars;
        }

        public bool Reconnect(ComDataParameters connPars)
        {
            if (connPars == null)
                throw new ArgumentNullException();
            if (string.IsNullOrWhiteSpace(connPars.PortName))
                throw new ArgumentException(nameof(connPars));

            // Any earlier port is closed and unsubscribed first so its events cannot reach this
            // instance twice.
            ClosePortIfAny();

            _ioWrapper = new ComPortAsciiWrapper(false);
            // Subscribed before Open so that messages arriving right after opening are not lost.
            _ioWrapper.MessageReceived += Port_MessageReceived;
            try
            {
                _ioWrapper.Open(connPars, new[] { MessageDelimiter });
            }
            catch (Exception e)
            {
                Log.Error("DigitalSyncBox reconnect failed!", e);
                // On failure the connected flag is cleared and ConnectionChanged is raised before
                // ErrorOccured.
                Disconnect();
                ErrorOccured?.Invoke(this, new DigitalSyncBoxErrorEventArgs(e.Message));
                return false;
            }

            // Set only after a successful open; Disconnect clears it.
            SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.SyncBoxConnected = true;
            ConnectionChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void Disconnect()
        {
            SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.SyncBoxConnected = false;
            ClosePortIfAny();
            ConnectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void PerpareForStart()
        {
            // The phase step is requested anew at every start, while the frequency is the last
            // value pushed by the box; that value can be null.
            _lastPhaseStepDeg = RequestCurrentPhaseStepDeg();
            InputFrequencyDetected?.Invoke(this, new DigitalSyncBoxInputFreqArgs(_lastInputSignalFreqHz));
        }

        public double? GetNextRelativeSampleTimeSecIncrement()
        {
            double? period = LastlyDetectedInputSignalPeriodSec;
            if (!period.HasValue || !_lastPhaseStepDeg.HasValue)
                return null;

            // Gives the time for one phase step: at 50 Hz and 7.2 degrees, 0.02 * 7.2 / 360 =
            // 0.0004 s.
            return period * _lastPhaseStepDeg / 360;
        }

        public SyncBoxParameters SyncParameters { get; }

        /// <summary>
        /// Zero, negative or unknown frequencies all read as null.
        /// </summary>
        public double? LastInputSignalFreq => _lastInputSignalFreqHz > 0 ? _lastInputSignalFreqHz : null;

        public bool IsConnected => _ioWrapper != null && _ioWrapper.IsOpen;

        private double? LastlyDetectedInputSignalPeriodSec
        {
            get
            {
                double oneSecSignalPeriod = 1;

                // Comparing null with 0 is false, so an unknown frequency gives null instead of a
                // division.
                return _lastInputSignalFreqHz > 0 ? oneSecSignalPeriod / _lastInputSignalFreqHz : null;
            }
        }

        private double? RequestCurrentPhaseStepDeg()
        {
            double? phaseStepDeg = null;

            string response = GetResponse(GetPhaseStepCmd);
            if (response != null)
            {
                // The response echoes the command name followed by a tab, and both are cut off
                // before the value is parsed.
                string phaseStepVal = response.Substring(GetPhaseStepCmd.Length + ValueDelimiter.Length);
                phaseStepDeg = StringConversions.ConvertToDefault<int>(phaseStepVal, out bool isPhaseStepDetected);
                /// <see cref="SyncBoxParameters.PhaseStepProductSpecification"/> - Resolution 0.1
                if (isPhaseStepDetected)
                {
                    // Parsed as an int in tenths of a degree: 72 becomes 7.2.
                    phaseStepDeg = phaseStepDeg / 10;
                }
                else
                {
                    Log.Warn($"SyncBox returned: {response} which is not a valid signal frequency string.");
                }
            }
            else
            {
                Log.Warn($"Current Phase Step was not received from SyncBox.");
            }
            return phaseStepDeg;
        }

        private string FormatMessage(string cmd, int value) => $"{cmd}{ValueDelimiter}{value}{MessageDelimiter}";

        private string FormatMessage(string cmd) => $"{cmd}{MessageDelimiter}";

        private void SendMessage(string msg)
        {
            // While disconnected, messages are dropped without an error.
            if (!IsConnected)
                return;

            try
            {
                _ioWrapper.SendMessage(msg);
            }
            catch (Exception e)
            {
                ErrorOccured?.Invoke(this, new DigitalSyncBoxErrorEventArgs(e.Message));
                Disconnect();
                Log.Error("SyncBox send message failed.", e);
            }
        }

        private string GetResponse(string cmd, string responsePrefix)
        {
            if (!IsConnected)
                return null;

            try
            {
                // Blocks for at most 1000 ms waiting for a line that starts with the prefix.
                return _ioWrapper.GetResponseForMessage(cmd, responsePrefix, 1000);
            }
            catch (Exception e)
            {
                ErrorOccured?.Invoke(this, new DigitalSyncBoxErrorEventArgs(e.Message));
                // Any failure also disconnects, so later requests return null until Reconnect.
                Disconnect();
                Log.Error("SyncBox get response failed.", e);
            }
            return null;
        }

        private void SendFormattedMessage(string cmd, int value) => SendMessage(FormatMessage(cmd, value));

        private string GetResponse(string cmd) => GetResponse(FormatMessage(cmd), cmd);

        private void Port_MessageReceived(object sender, MsgReceivedEventArgs<string> e)
        {
            // The box asks for the camera rate and gets it back in tenths: 29.97 fps is sent as
            // 299, truncated.
            if (e.Message.StartsWith(GetCameraFpsCmd))
            {
                SendFormattedMessage(GetCameraFpsCmd, (int)(SyncParameters.MaxCameraFps*10));
            }
            else if (e.Message.StartsWith(InputSignalFrequencyChanged))
            {
                string inputVal = e.Message.Substring(InputSignalFrequencyChanged.Length + ValueDelimiter.Length);
                // A failed parse leaves the frequency null; subscribers are notified either way.
                _lastInputSignalFreqHz = StringConversions.ConvertToDefault<int>(inputVal, out bool isInputFreqDetected);
                if (!isInputFreqDetected)
                {
                    _lastInputSignalFreqHz = null;
                    Log.Warn($"SyncBox returned: {e.Message} which is not a valid signal frequency string.");
                }
                else
                {
                    /// <see cref="SyncBoxParameters.MaxInputFrequencyProductSpecification"/> - Resolution 0.1
                    _lastInputSignalFreqHz = _lastInputSignalFreqHz / 10;
                }

                InputFrequencyDetected?.Invoke(this, new DigitalSyncBoxInputFreqArgs(_lastInputSignalFreqHz));
            }
        }

        public event EventHandler ConnectionChanged;
        public event EventHandler<DigitalSyncBoxInputFreqArgs> InputFrequencyDetected;
        public event EventHandler<DigitalSyncBoxErrorEventArgs> ErrorOccured;

        private void ClosePortIfAny()
        {
            if (_ioWrapper != null)
            {
                _ioWrapper.MessageReceived -= Port_MessageReceived;
                _ioWrapper.Dispose();
                _ioWrapper = null;
            }
        }

        public void Dispose()
        {
            ClosePortIfAny();
        }
    }
}
