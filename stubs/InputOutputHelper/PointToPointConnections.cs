// Stand-in for InputOutputHelper (the maker's serial/TCP library): serial port wrappers over
// System.IO.Ports.SerialPort (or a serial link carried over TCP), read on a background thread, and the connection
// interfaces the parts use.
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace InputOutputHelper
{
    /// <summary>
    /// A connection that sends and receives single bytes.
    /// </summary>
    public interface IBinaryPointToPointConnection : IDisposable
    {
        event EventHandler<MsgReceivedEventArgs<byte>> ByteReceived;

        bool IsOpen { get; }

        void Open(ComDataParameters connectionParameters);

        void SendMessage(byte[] data, int count);

        void CloseIfAny();
    }

    /// <summary>
    /// A connection that sends text messages.
    /// </summary>
    public interface IAsciiPointToPointConnection : IDisposable
    {
        bool IsOpen { get; }

        void Open(DigitalConnectionParameters connectionParameters, string[] messageDelimiters);

        void SendMessage(string message);

        void CloseIfAny();
    }

    /// <summary>
    /// A serial port whose received bytes are handed to <see cref="OnBytesReceived"/> on a background thread. A port
    /// named "socket://host:port" is a serial link carried over TCP (as by a serial device server).
    /// </summary>
    public class ComPortWrapper : IDisposable
    {
        private const string SocketPortPrefix = "socket://";
        private const int ReadPollMs = 100;

        private SerialPort _port;
        private TcpClient _socket;
        private Stream _stream;
        private ComDataParameters _lastParameters;

        public static string[] GetAvailablePorts()
        {
            return SerialPort.GetPortNames();
        }

        public int WriteTimeoutMs { get; set; } = SerialPort.InfiniteTimeout;

        public bool IsOpen => _port != null ? _port.IsOpen : _socket != null && _socket.Connected;

        public bool RtsEnabled => _port != null && _port.IsOpen && _port.RtsEnable;

        public void ActivateRts()
        {
            GetOpenSerialPort().RtsEnable = true;
        }

        public void DeactivateRts()
        {
            GetOpenSerialPort().RtsEnable = false;
        }

        /// <summary>
        /// Opens the port again with the parameters it was last opened with.
        /// </summary>
        public void Reopen()
        {
            if (_lastParameters == null)
            {
                throw new InvalidOperationException("The port has never been opened.");
            }
            OpenPort(_lastParameters);
        }

        public void CloseIfAny()
        {
            Interlocked.Exchange(ref _port, null)?.Close();
            Interlocked.Exchange(ref _socket, null)?.Close();
            _stream = null;
        }

        public void Dispose()
        {
            CloseIfAny();
        }

        protected void OpenPort(ComDataParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }
            CloseIfAny();
            Stream stream;
            if (parameters.PortName.StartsWith(SocketPortPrefix, StringComparison.OrdinalIgnoreCase))
            {
                string[] hostAndPort = parameters.PortName.Substring(SocketPortPrefix.Length).Split(':');
                var socket = new TcpClient(hostAndPort[0], int.Parse(hostAndPort[1]));
                stream = socket.GetStream();
                stream.WriteTimeout = WriteTimeoutMs;
                _socket = socket;
            }
            else
            {
                var port = new SerialPort(parameters.PortName)
                {
                    Handshake = (Handshake)parameters.Handshake,
                    Parity = (Parity)parameters.Parity,
                    WriteTimeout = WriteTimeoutMs,
                    ReadTimeout = ReadPollMs
                };
                port.Open();
                stream = port.BaseStream;
                _port = port;
            }
            _stream = stream;
            _lastParameters = parameters;
            new Thread(() => ReadUntilClosed(stream)) { IsBackground = true, Name = "Read " + parameters.PortName }.Start();
        }

        protected void Write(byte[] data, int count)
        {
            Stream stream = _stream;
            if (stream == null || !IsOpen)
            {
                throw new InvalidOperationException("The port is not open.");
            }
            stream.Write(data, 0, count);
        }

        protected virtual void OnBytesReceived(byte[] buffer, int count)
        {
        }

        private SerialPort GetOpenSerialPort()
        {
            SerialPort port = _port;
            if (port == null || !port.IsOpen)
            {
                throw new InvalidOperationException("No serial port is open.");
            }
            return port;
        }

        private void ReadUntilClosed(Stream stream)
        {
            var buffer = new byte[4096];
            while (true)
            {
                int count;
                try
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    // The port was closed or lost.
                    return;
                }
                if (count == 0 && _socket != null)
                {
                    // The other end closed the link.
                    return;
                }
                if (count > 0)
                {
                    OnBytesReceived(buffer, count);
                }
            }
        }
    }

    /// <summary>
    /// A serial port that sends and receives ASCII text; the received text is cut into messages at the delimiters
    /// given to Open (each chunk read is one message where none are given).
    /// </summary>
    public class ComPortAsciiWrapper : ComPortWrapper, IAsciiPointToPointConnection
    {
        private readonly bool _keepDelimiters;
        private readonly StringBuilder _received = new StringBuilder();
        private readonly object _responseLock = new object();
        private string[] _delimiters = new string[0];
        private string _awaitedPrefix;
        private TaskCompletionSource<string> _response;

        /// <param name="keepDelimiters">Whether a received message keeps the delimiter that ended it.</param>
        public ComPortAsciiWrapper(bool keepDelimiters)
        {
            _keepDelimiters = keepDelimiters;
        }

        public event EventHandler<MsgReceivedEventArgs<string>> MessageReceived;

        public void Open(DigitalConnectionParameters connectionParameters, string[] messageDelimiters)
        {
            _delimiters = messageDelimiters?.Where(item => !string.IsNullOrEmpty(item)).ToArray() ?? new string[0];
            _received.Clear();
            OpenPort((ComDataParameters)connectionParameters);
        }

        public void SendMessage(string message)
        {
            byte[] data = Encoding.ASCII.GetBytes(message);
            Write(data, data.Length);
        }

        /// <summary>
        /// Sends the message and waits for the first received message that starts with the prefix; null when none
        /// comes within the timeout.
        /// </summary>
        public string GetResponseForMessage(string message, string responsePrefix, int timeoutMs)
        {
            var response = new TaskCompletionSource<string>();
            lock (_responseLock)
            {
                _awaitedPrefix = responsePrefix;
                _response = response;
            }
            try
            {
                SendMessage(message);
                return response.Task.Wait(timeoutMs) ? response.Task.Result : null;
            }
            finally
            {
                lock (_responseLock)
                {
                    _response = null;
                }
            }
        }

        protected override void OnBytesReceived(byte[] buffer, int count)
        {
            _received.Append(Encoding.ASCII.GetString(buffer, 0, count));
            if (_delimiters.Length == 0)
            {
                OnMessage(_received.ToString());
                _received.Clear();
                return;
            }
            while (TakeMessage(out string message))
            {
                OnMessage(message);
            }
        }

        private bool TakeMessage(out string message)
        {
            string text = _received.ToString();
            int end = -1;
            string delimiter = null;
            foreach (string candidate in _delimiters)
            {
                int index = text.IndexOf(candidate, StringComparison.Ordinal);
                if (index >= 0 && (end < 0 || index < end || (index == end && candidate.Length > delimiter.Length)))
                {
                    end = index;
                    delimiter = candidate;
                }
            }
            message = null;
            if (end < 0)
            {
                return false;
            }
            _received.Remove(0, end + delimiter.Length);
            // Consecutive delimiters give no empty messages.
            message = end == 0 ? null : text.Substring(0, end) + (_keepDelimiters ? delimiter : string.Empty);
            return message != null || TakeMessage(out message);
        }

        private void OnMessage(string message)
        {
            lock (_responseLock)
            {
                if (_response != null && message.StartsWith(_awaitedPrefix, StringComparison.Ordinal))
                {
                    _response.TrySetResult(message);
                    _response = null;
                }
            }
            MessageReceived?.Invoke(this, new MsgReceivedEventArgs<string>(message));
        }
    }

    /// <summary>
    /// A serial port that sends byte arrays and reports each received byte.
    /// </summary>
    public class ComPortBinaryWrapper : ComPortWrapper, IBinaryPointToPointConnection
    {
        public event EventHandler<MsgReceivedEventArgs<byte>> ByteReceived;

        public void Open(ComDataParameters connectionParameters)
        {
            OpenPort(connectionParameters);
        }

        public void SendMessage(byte[] data, int count)
        {
            Write(data, count);
        }

        protected override void OnBytesReceived(byte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                ByteReceived?.Invoke(this, new MsgReceivedEventArgs<byte>(buffer[i]));
            }
        }
    }
}
