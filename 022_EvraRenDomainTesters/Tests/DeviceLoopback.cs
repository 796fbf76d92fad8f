using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using InputOutputHelper;

namespace EvraRen.Domain.Testers.Tests
{
    /// <summary>
    /// A serial link over a loopback socket: the code under test opens it as its port, the test plays the device.
    /// </summary>
    internal sealed class DeviceLoopback : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Task<TcpClient> _device;

        public DeviceLoopback()
        {
            _listener.Start();
            _device = _listener.AcceptTcpClientAsync();
        }

        public ComDataParameters Parameters => new ComDataParameters { PortName = "socket://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port };

        private NetworkStream Stream
        {
            get
            {
                if (!_device.Wait(5000))
                {
                    throw new TimeoutException("Nothing opened the port.");
                }
                return _device.Result.GetStream();
            }
        }

        public void Write(params byte[] data)
        {
            Stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Reads what the code under test sent until nothing more comes for the given time.
        /// </summary>
        public byte[] Read(int quietMs = 300)
        {
            NetworkStream stream = Stream;
            var received = new List<byte>();
            var buffer = new byte[256];
            stream.ReadTimeout = quietMs;
            try
            {
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    received.AddRange(new ArraySegment<byte>(buffer, 0, count));
                }
            }
            catch (IOException)
            {
                // Quiet for the given time.
            }
            return received.ToArray();
        }

        public void Dispose()
        {
            if (_device.Wait(0))
            {
                _device.Result.Close();
            }
            _listener.Stop();
        }
    }
}
