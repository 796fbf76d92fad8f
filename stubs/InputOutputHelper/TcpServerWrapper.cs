// Stand-in for InputOutputHelper (the maker's serial/TCP library): a TCP server that sends each text message to all
// clients connected to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace InputOutputHelper
{
    public class TcpServerWrapper : IAsciiPointToPointConnection
    {
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;

        public bool IsOpen => _listener != null;

        /// <summary>
        /// Listens on the address and port of the <see cref="InternetProtocolParameters"/> (any address where none is
        /// given).
        /// </summary>
        public void Open(DigitalConnectionParameters connectionParameters, string[] messageDelimiters)
        {
            var parameters = (InternetProtocolParameters)connectionParameters;
            CloseIfAny();
            var listener = new TcpListener(ResolveAddress(parameters.ServerAddress), parameters.PortNumber);
            listener.Start();
            _listener = listener;
            AcceptNextClient(listener);
        }

        public void SendMessage(string message)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The server is not open.");
            }
            byte[] data = Encoding.ASCII.GetBytes(message);
            lock (_clients)
            {
                foreach (TcpClient client in _clients.ToList())
                {
                    try
                    {
                        client.GetStream().Write(data, 0, data.Length);
                    }
                    catch (Exception)
                    {
                        // The client has gone.
                        client.Close();
                        _clients.Remove(client);
                    }
                }
            }
        }

        public void CloseIfAny()
        {
            _listener?.Stop();
            _listener = null;
            lock (_clients)
            {
                _clients.ForEach(client => client.Close());
                _clients.Clear();
            }
        }

        public void Dispose()
        {
            CloseIfAny();
        }

        private void AcceptNextClient(TcpListener listener)
        {
            listener.BeginAcceptTcpClient(result =>
            {
                TcpClient client;
                try
                {
                    client = listener.EndAcceptTcpClient(result);
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                lock (_clients)
                {
                    _clients.Add(client);
                }
                AcceptNextClient(listener);
            }, null);
        }

        private static IPAddress ResolveAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return IPAddress.Any;
            }
            return IPAddress.TryParse(address, out IPAddress ip)
                ? ip
                : Dns.GetHostAddresses(address).First(item => item.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
