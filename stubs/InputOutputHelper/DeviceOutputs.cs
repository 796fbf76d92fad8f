// Stand-in for InputOutputHelper (the maker's serial/TCP library): the two device links that the I/O services of
// part 009 use, written from their calls. RtssNg talks to the RTSS-NG video device over a serial port in ASCII lines;
// DoliSerialOutput writes values to a DOLI EDC controller's serial input.
using System;
using System.Globalization;
using System.Linq;

namespace InputOutputHelper
{
    /// <summary>
    /// The values the RTSS-NG device reads.
    /// </summary>
    public enum RtssNgValueType
    {
        L,
        Q,
        A,
        B
    }

    /// <summary>
    /// The RTSS-NG video device on a serial port. It sends lines ended by CR or LF: "START" and "STOP" ask for a test
    /// to start or stop, "VALUES" asks for the last values, answered by one line "L;Q;A;B" (invariant culture, a
    /// missing value leaves its field empty). Every line received is a request.
    /// </summary>
    public class RtssNg : IDisposable
    {
        private static readonly string[] LineEnds = { "\r\n", "\r", "\n" };

        private readonly ComPortAsciiWrapper _port = new ComPortAsciiWrapper(false);
        private readonly double?[] _lastValues = new double?[4];

        public RtssNg()
        {
            _port.MessageReceived += Port_MessageReceived;
        }

        public event EventHandler StartRequested;

        public event EventHandler StopRequested;

        public event EventHandler MessageReceived;

        public bool IsOpen => _port.IsOpen;

        public void Open(ComDataParameters connectionParameters)
        {
            _port.Open(connectionParameters, LineEnds);
        }

        public void CloseIfAny()
        {
            _port.CloseIfAny();
        }

        public void SetLastValueL(double? value) => SetLastValue(RtssNgValueType.L, value);

        public void SetLastValueQ(double? value) => SetLastValue(RtssNgValueType.Q, value);

        public void SetLastValueA(double? value) => SetLastValue(RtssNgValueType.A, value);

        public void SetLastValueB(double? value) => SetLastValue(RtssNgValueType.B, value);

        public void Dispose()
        {
            _port.MessageReceived -= Port_MessageReceived;
            _port.Dispose();
        }

        private void SetLastValue(RtssNgValueType type, double? value)
        {
            lock (_lastValues)
            {
                _lastValues[(int)type] = value;
            }
        }

        private void Port_MessageReceived(object sender, MsgReceivedEventArgs<string> e)
        {
            MessageReceived?.Invoke(this, EventArgs.Empty);
            switch (e.Message.Trim().ToUpperInvariant())
            {
                case "START":
                    StartRequested?.Invoke(this, EventArgs.Empty);
                    break;
                case "STOP":
                    StopRequested?.Invoke(this, EventArgs.Empty);
                    break;
                case "VALUES":
                    string line;
                    lock (_lastValues)
                    {
                        line = string.Join(";", _lastValues.Select(value => value?.ToString("R", CultureInfo.InvariantCulture) ?? string.Empty));
                    }
                    _port.SendMessage(line + "\r\n");
                    break;
            }
        }
    }

    /// <summary>
    /// Writes values to a DOLI EDC controller's serial input: each value as a whole number (the value times the float
    /// factor, rounded) in a signed 32-bit field, most significant byte first; a missing value is sent as 0.
    /// </summary>
    public class DoliSerialOutput
    {
        private readonly IBinaryPointToPointConnection _connection;

        public DoliSerialOutput(IBinaryPointToPointConnection connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public void SendValues(double?[] values, int floatFactor)
        {
            var data = new byte[values.Length * 4];
            for (int i = 0; i < values.Length; i++)
            {
                int field = values[i].HasValue ? checked((int)Math.Round(values[i].Value * floatFactor)) : 0;
                data[i * 4] = (byte)(field >> 24);
                data[i * 4 + 1] = (byte)(field >> 16);
                data[i * 4 + 2] = (byte)(field >> 8);
                data[i * 4 + 3] = (byte)field;
            }

            _connection.SendMessage(data, data.Length);
        }
    }
}
