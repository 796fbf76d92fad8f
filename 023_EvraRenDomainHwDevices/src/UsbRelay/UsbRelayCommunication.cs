using System;
using System.Text;
using System.Threading.Tasks;
using InputOutputHelper;
using EvraRen.Utilities;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Sends one command at a time and blocks until the matching parsed response or the timeout.
    /// </summary>
    internal class UsbRelayCommunication
    {
        private int TimeoutMs { get; }
        private readonly IUsbRelayParser _parser;
        private IBinaryPointToPointConnection _ioWrapper;
        private UsbRelayDeviceInfo DeviceInfo { get; set; }

        private TaskCompletionSource<UsbParserResult> _parserResponseTaskSource;



        public UsbRelayCommunication(IUsbRelayParser parser, int timeoutMs)
        {
            _parser = parser;
            TimeoutMs = timeoutMs;
        }

        public void OpenDevice(ComDataParameters connectionParams)
        {
            ReleaseDeviceIfAny();
            _ioWrapper = new ComPortBinaryWrapper();
            _ioWrapper.Open(connectionParams);
            // Subscribed after Open, so bytes received during Open are not parsed.
            _ioWrapper.ByteReceived += IoWrapper_MessageReceived;
            try
            {
                string devInfo = GetDeviceInfo();
                DeviceInfo = UsbRelayDeviceInfo.Create(devInfo);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Open USB relay failed.", ex);
            }
            finally
            {
                // Runs whether or not an exception was thrown, so the port never stays open
                // without device info.
                if (DeviceInfo == null)
                {
                    ReleaseDeviceIfAny();
                }
            }

        }

        public void ReleaseDeviceIfAny()
        {
            if (_ioWrapper != null)
            {
                _ioWrapper.Dispose();
                _ioWrapper = null;
            }
            // The parser is cleared so that a partial frame does not carry over to the next
            // connection.
            _parser.Reset();
            DeviceInfo = null;
        }

        public void SetStateToAllOutputs(bool active)
        {
            var cmd = new UsbRelaySetOutputStateCmd(DeviceInfo.NumberOfOutputs, active);
            SendCommand(cmd);
        }

        public bool GetStateOfAllOutputs()
        {
            var cmd = new UsbRelayGetOutputStateCmd();
            var result = SendCommand(cmd);
            var res = true;
            // to state per bit
            var aggregatedOutputStateVector = 0;
            for (var i = 0; i < result.Response.Length; i++)
            {
                // Response bytes are little-endian: byte i holds outputs 8i to 8i+7.
                aggregatedOutputStateVector += result.Response[i] << (i * 8);
            }
            // only look up existing outputs
            for (var i = 0; i < DeviceInfo.NumberOfOutputs; i++)
            {
                // Returns true only if every existing output is on; no outputs at all gives true.
                res &= ((aggregatedOutputStateVector >> i) & 0x01) == 1;
            }
            return res;
        }

        private string GetDeviceInfo()
        {
            var cmd = new UsbRelayDeviceInfoCmd();
            var result = SendCommand(cmd);
            return Encoding.Default.GetString(result.Response);
        }

        private UsbParserResult SendCommand(IUsbRelayCommand cmd)
        {
            // Busy-waits while another command is in flight; the check and the assignment are not
            // atomic.
            while (_parserResponseTaskSource != null)
            {
                System.Threading.Thread.Sleep(20);
            }
            _parserResponseTaskSource = new TaskCompletionSource<UsbParserResult>();

            try
            {
                SendCommand(cmd.GetRawData());
                var result = WaitForResponse();
                if (!cmd.CompareSignature(result))
                {
                    throw new CommunicationException(CommunicationException.ErrorType.ResponseError, "Response signature mismatch.");
                }
                return result;
            }
            finally
            {
                // Cleared even on timeout, so a late reply finds no source and is dropped.
                _parserResponseTaskSource = null;
            }
        }

        private UsbParserResult WaitForResponse()
        {
            // Wait for response or timeout
            if (_parserResponseTaskSource.Task.Wait(TimeoutMs))
            {
                var result = _parserResponseTaskSource.Task.Result;
                // at least something went wrong
                if (!string.IsNullOrEmpty(result.Error))
                {
                    throw new CommunicationException(CommunicationException.ErrorType.ResponseError, result.Error);
                }
                return result;
            }
            throw new CommunicationException(CommunicationException.ErrorType.ResponseTimeout);
        }

        private void SendCommand(byte[] cmdData)
        {
            try
            {
                _ioWrapper.SendMessage(cmdData, cmdData.Length);
            }
            catch (Exception ex)
            {
                throw new CommunicationException(CommunicationException.ErrorType.SendCommandError, ex.Message);
            }
        }

        private void IoWrapper_MessageReceived(object sender, MsgReceivedEventArgs<byte> e)
        {
            var result = _parser.ParseData(e.Message);
            switch (result.State)
            {
                case UsbParserResult.ParserState.Finished:
                case UsbParserResult.ParserState.Error:
                    // Only finished and error results complete the wait; a result arriving when no
                    // command is waiting is discarded.
                    _parserResponseTaskSource?.TrySetResult(result);
                    break;
            }
        }
        public bool IsOpen => _ioWrapper != null && _ioWrapper.IsOpen;
    }
}
