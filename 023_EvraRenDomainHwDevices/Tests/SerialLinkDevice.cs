using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EvraRen.Domain.HwDevices.Tests
{
    /// <summary>
    /// The device end of a serial link carried over TCP on this machine (InputOutputHelper opens a port named
    /// "socket://host:port" as such a link; Mono's serial port cannot open a pseudo-terminal here). The bytes
    /// received are gathered until <c>answer</c> returns the device's reply (empty for none) to the message so far.
    /// </summary>
    internal class SerialLinkDevice : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<List<byte>, byte[]> _answer;
        private Stream _stream;

        public SerialLinkDevice(Func<List<byte>, byte[]> answer)
        {
            _answer = answer;
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string PortName => "socket://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// A device speaking lines of text: <paramref name="answer"/> gets each line without its end and returns the
        /// reply (null for none).
        /// </summary>
        public static SerialLinkDevice Ascii(Func<string, string> answer)
        {
            return new SerialLinkDevice(message => message[message.Count - 1] != '\n'
                ? null
                : Encoding.ASCII.GetBytes(answer(Encoding.ASCII.GetString(message.ToArray()).TrimEnd('\n')) ?? ""));
        }

        public void Send(string text)
        {
            SpinWait.SpinUntil(() => _stream != null, 2000);
            byte[] data = Encoding.ASCII.GetBytes(text);
            _stream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            _listener.Stop();
            _stream?.Dispose();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                using (client)
                {
                    _stream = client.GetStream();
                    var message = new List<byte>();
                    try
                    {
                        int received;
                        while ((received = _stream.ReadByte()) >= 0)
                        {
                            message.Add((byte)received);
                            byte[] reply = _answer(message);
                            if (reply != null)
                            {
                                message.Clear();
                                _stream.Write(reply, 0, reply.Length);
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// A USB relay with three outputs at the device end of a serial link, speaking the relay's frames
    /// (PRE FRM lenHi lenLo ADR cmd ...): answers the info, set-outputs and get-outputs commands.
    /// </summary>
    internal sealed class RelayDevice : SerialLinkDevice
    {
        private readonly Relay _relay;

        public RelayDevice(byte setOutputsAck = 0)
            : this(new Relay { SetOutputsAck = setOutputsAck })
        {
        }

        private RelayDevice(Relay relay)
            : base(relay.Answer)
        {
            _relay = relay;
        }

        /// <summary>
        /// "on" or "off" for each set-outputs command received.
        /// </summary>
        public string[] SwitchLog
        {
            get
            {
                lock (_relay)
                {
                    return _relay.SetCommands.ConvertAll(data => Array.TrueForAll(data, b => b >= 0x80) ? "on" : "off").ToArray();
                }
            }
        }

        /// <summary>
        /// The data bytes of the last set-outputs command, e.g. 0x81 0x82 0x83 for all three on.
        /// </summary>
        public byte[] LastSetCommand
        {
            get
            {
                lock (_relay)
                {
                    return _relay.SetCommands[_relay.SetCommands.Count - 1];
                }
            }
        }

        private sealed class Relay
        {
            public readonly List<byte[]> SetCommands = new List<byte[]>();
            public byte SetOutputsAck;
            private byte _outputs;

            public byte[] Answer(List<byte> frame)
            {
                // The frame is complete when it holds the length field's count after the four header bytes.
                if (frame.Count < 4 || frame.Count < (frame[2] << 8) + frame[3] + 4)
                    return null;

                byte command = frame[5];
                byte[] data = frame.GetRange(7, frame.Count - 9).ToArray();
                switch (command)
                {
                    case 0xF3:
                        return Reply(command, 0, Encoding.ASCII.GetBytes("USB RLY3 0/3;"));
                    case 0x20:
                        lock (this)
                        {
                            SetCommands.Add(data);
                        }
                        foreach (byte output in data)
                        {
                            int bit = 1 << ((output & 0x7F) - 1);
                            _outputs = (byte)(output >= 0x80 ? _outputs | bit : _outputs & ~bit);
                        }
                        return Reply(command, SetOutputsAck, new byte[0]);
                    case 0x30:
                        return Reply(command, 0, new[] { _outputs });
                    default:
                        return Reply(command, 2, new byte[0]);
                }
            }

            private static byte[] Reply(byte command, byte ack, byte[] data)
            {
                var reply = new List<byte> { 0x2A, 0x61, 0, (byte)(data.Length + 5), 0xFE, command, ack };
                reply.AddRange(data);
                byte sum = 0;
                reply.ForEach(b => sum += b);
                reply.Add((byte)(0xFF - sum));
                reply.Add(0x0D);
                return reply.ToArray();
            }
        }
    }
}
