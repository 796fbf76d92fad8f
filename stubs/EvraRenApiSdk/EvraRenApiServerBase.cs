// Stand-in for EvraRenApiSdk.EvraRenApiServerBase (the maker's API server library, not served): a line-based command
// server. Over TCP it listens on the address and port of the InternetProtocolParameters given (loopback when no
// address is set) and serves each client on its own thread; over a serial port it reads and writes through
// InputOutputHelper's ComPortAsciiWrapper. A line is a command word and its arguments, separated by spaces (an
// argument with spaces in double quotes), ended by CR, LF or CRLF. Each command is checked against its refusal
// conditions by the derived class, then handed to the derived class's handler, and answered on the connection it
// came from: "OK" or "ERROR"; for GETVALS/GETLAST the values in the output format; for LISTPROJECTS/GETINFO/
// GETMOBILEINFO one line per item, then "OK".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using InputOutputHelper;

namespace EvraRenApiSdk
{
    public abstract class EvraRenApiServerBase : IDisposable
    {
        protected const string CommandNameCreateProject = ApiCommandIdentifiers.CreateProject;
        protected const string CommandNameLoadCoords = ApiCommandIdentifiers.LoadCoords;
        protected const string CommandNameSetOffset = ApiCommandIdentifiers.SetOffset;
        protected const string CommandNameLoadCalibration = ApiCommandIdentifiers.LoadCalibration;
        protected const string CommandNameLoadThermalCal = ApiCommandIdentifiers.LoadThermalCal;
        protected const string CommandNameImportProbes = ApiCommandIdentifiers.ImportProbes;

        private const string Ok = "OK";
        private const string Error = "ERROR";
        private static readonly string[] Terminators = { "\r", "\n", "\r\n" };

        private readonly bool _comNotTcp;
        private readonly Dictionary<string, Command> _commands;
        private readonly List<Client> _clients = new List<Client>();
        private TcpListener _listener;
        private ComPortAsciiWrapper _comPort;

        protected EvraRenApiServerBase(bool comNotTcp)
        {
            _comNotTcp = comNotTcp;
            _commands = CreateCommands();
        }

        /// <summary>Raised after each message sent to a client.</summary>
        public event EventHandler MessageSent;

        /// <summary>Raised when a connection breaks while it is read or written.</summary>
        public event EventHandler<ConnectionLostEventArgs> ConnectionLost;

        /// <summary>True from OpenConnection to CloseConnectionIfAny.</summary>
        public bool IsRunning => _listener != null || (_comPort != null && _comPort.IsOpen);

        /// <summary>The format in which values are sent.</summary>
        protected abstract OutputFormatParameters OutputFormat { get; }

        /// <summary>Starts listening (TCP) or opens the serial port.</summary>
        public void OpenConnection(DigitalConnectionParameters connectionParameters)
        {
            if (connectionParameters == null) throw new ArgumentNullException(nameof(connectionParameters));
            CloseConnectionIfAny();
            if (_comNotTcp)
            {
                var comPort = new ComPortAsciiWrapper(false);
                comPort.MessageReceived += OnMessageReceived;
                comPort.Open(connectionParameters, Terminators);
                _comPort = comPort;
                return;
            }

            var ip = connectionParameters as InternetProtocolParameters
                     ?? throw new ArgumentException("A TCP server needs internet protocol parameters.", nameof(connectionParameters));
            var listener = new TcpListener(ResolveAddress(ip.ServerAddress), ip.PortNumber);
            listener.Start();
            _listener = listener;
            new Thread(() => AcceptClients(listener)) { IsBackground = true, Name = "API server" }.Start();
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void CloseConnectionIfAny()
        {
            var listener = _listener;
            _listener = null;
            listener?.Stop();
            lock (_clients)
            {
                _clients.ForEach(client => client.Close());
                _clients.Clear();
            }

            if (_comPort != null)
            {
                _comPort.MessageReceived -= OnMessageReceived;
                _comPort.Dispose();
                _comPort = null;
            }
        }

        /// <summary>Sends the line to every connected client.</summary>
        public void SendMessage(string message)
        {
            List<Client> clients;
            lock (_clients)
            {
                clients = _clients.ToList();
            }

            clients.ForEach(client => Send(client, message));
            if (_comPort != null)
            {
                Send(_comPort, message);
            }
        }

        /// <summary>Sends the values, in the output format, to every connected client.</summary>
        public void SendValues(double?[] values)
        {
            SendMessage(FormatValues(values));
        }

        public virtual void Dispose()
        {
            CloseConnectionIfAny();
        }

        /// <summary>Runs the command of one received line and answers it on the connection it came from.</summary>
        protected virtual void OnMessageReceived(object sender, MsgReceivedEventArgs<string> e)
        {
            var arguments = SplitArguments(e.Message);
            if (arguments.Count == 0) return;
            string name = arguments[0].ToUpperInvariant();
            arguments.RemoveAt(0);

            if (!_commands.TryGetValue(name, out var command))
            {
                OnUnknownCommand(name);
                Send(sender, Error);
                return;
            }

            IEnumerable<string> answer;
            try
            {
                answer = CheckCommandValidity(name, command.Conditions) ? command.Run(arguments) : null;
            }
            catch (Exception)
            {
                // The server keeps serving; the client learns only that the command failed.
                answer = null;
            }

            foreach (var line in answer ?? new[] { Error })
            {
                Send(sender, line);
            }
        }

        /// <summary>False refuses the command (the derived class says why in its log).</summary>
        protected abstract bool CheckCommandValidity(string command, ApiCommandInvalidityConditions conditions);

        protected abstract string[] OnListProjectsCommand(string path);

        protected abstract bool OnCreateProjectCommand(double fps, string imageDirPath, string projectPath);

        protected abstract bool OnLoadCommand(string path);

        protected abstract bool OnLoadCoords(string path);

        protected abstract bool OnSetOffsetCommand(double? offsetMm);

        protected abstract bool OnLoadCalibrationCommand(int? sceneId, params string[] paths);

        protected abstract bool OnLoadThermalCalCommand(int? sceneId, string path);

        protected abstract bool OnImportProbesCommand(string path);

        protected abstract bool OnStartCommand(string mode);

        protected abstract bool OnRecomputeCommand();

        protected abstract bool OnStopCommand();

        protected abstract double?[] OnGetValsCommand();

        protected abstract double?[] OnGetLastCommand();

        protected abstract bool OnGetImageCommand(int? sceneOrCameraId, int? cameraId, string path);

        protected abstract bool OnGetVideoCommand(int? sceneOrCameraId, int? cameraId, string path);

        protected abstract bool OnExportCommand(string path);

        protected abstract bool OnDetectCommand();

        protected abstract bool OnClearCommand();

        protected abstract bool OnResetProbesCommand();

        protected abstract bool OnSetLengthCommand(int? sceneId, double? value, string probeId = "");

        protected abstract bool OnSetTotalLengthCommand(int? sceneId, double? value, string probeId = "");

        protected abstract bool OnSetWidthCommand(int? sceneId, double? value, string probeId = "");

        protected abstract bool OnSetShadingCommand();

        protected abstract bool OnSetImageParametersCommand(int? sceneOrCameraId, int? cameraId, string command, int? set);

        protected abstract bool OnSetCameraParametersCommand(int? sceneOrCameraId, int? cameraId, string command, decimal? set);

        protected abstract string[] OnGetInfoCommand();

        protected abstract string[] OnGetMobileInfoCommand();

        protected abstract bool OnSubscribeCommand(int? register);

        protected abstract void OnUnknownCommand(string command);

        private Dictionary<string, Command> CreateCommands()
        {
            const ApiCommandInvalidityConditions closed = ApiCommandInvalidityConditions.ProjectClosed;
            const ApiCommandInvalidityConditions noScenes = ApiCommandInvalidityConditions.NoScenesInProject;
            const ApiCommandInvalidityConditions noCameras = ApiCommandInvalidityConditions.ProjectWithoutCameras;
            const ApiCommandInvalidityConditions busy = ApiCommandInvalidityConditions.TestActuallyRunning | ApiCommandInvalidityConditions.PlaybackRunning;
            const ApiCommandInvalidityConditions limited = ApiCommandInvalidityConditions.FunctionalityLimited;
            const ApiCommandInvalidityConditions disabled = ApiCommandInvalidityConditions.FunctionalityDisabled;
            const ApiCommandInvalidityConditions feedback = ApiCommandInvalidityConditions.AutomaticFeedbackEnabled;

            return new Dictionary<string, Command>
            {
                [ApiCommandIdentifiers.ListProjects] = Lines(ApiCommandInvalidityConditions.None, a => OnListProjectsCommand(Path(a, 0))),
                [ApiCommandIdentifiers.CreateProject] = Done(limited | busy, a => OnCreateProjectCommand(Double(a, 0) ?? 0, Path(a, 1), Path(a, 2))),
                [ApiCommandIdentifiers.Load] = Done(busy, a => OnLoadCommand(Path(a, 0))),
                [ApiCommandIdentifiers.LoadCoords] = Done(limited | closed | busy, a => OnLoadCoords(Path(a, 0))),
                [ApiCommandIdentifiers.SetOffset] = Done(limited | closed | busy, a => OnSetOffsetCommand(Double(a, 0))),
                [ApiCommandIdentifiers.LoadCalibration] = Done(limited | closed | noScenes | busy, a => OnLoadCalibrationCommand(LeadingIds(a, 1, 1)[0], a.ToArray())),
                [ApiCommandIdentifiers.LoadThermalCal] = Done(limited | closed | noCameras | busy, a => OnLoadThermalCalCommand(LeadingIds(a, 1, 1)[0], Path(a, 0))),
                [ApiCommandIdentifiers.ImportProbes] = Done(limited | closed | noScenes | busy, a => OnImportProbesCommand(Path(a, 0))),
                [ApiCommandIdentifiers.Start] = Done(closed | noCameras | ApiCommandInvalidityConditions.ProjectNotMeasurement | noScenes | busy
                                                     | ApiCommandInvalidityConditions.RunTestEnabled | disabled, a => OnStartCommand(a.ElementAtOrDefault(0)?.ToUpperInvariant())),
                [ApiCommandIdentifiers.Recompute] = Done(closed | ApiCommandInvalidityConditions.ProjectEmpty | ApiCommandInvalidityConditions.ProjectNotMeasurement | noScenes | busy
                                                         | ApiCommandInvalidityConditions.RecomputeEnabled | disabled, a => OnRecomputeCommand()),
                [ApiCommandIdentifiers.Stop] = Done(closed | ApiCommandInvalidityConditions.TestNotRunning, a => OnStopCommand()),
                [ApiCommandIdentifiers.GetVals] = Values(closed | noScenes | feedback, a => OnGetValsCommand()),
                [ApiCommandIdentifiers.GetLast] = Values(closed | noScenes | feedback, a => OnGetLastCommand()),
                [ApiCommandIdentifiers.GetImage] = Done(closed | noCameras | noScenes | ApiCommandInvalidityConditions.PlaybackRunning, a => WithIds(a, ids => OnGetImageCommand(ids[0], ids[1], Path(a, 0)))),
                [ApiCommandIdentifiers.GetVideo] = Done(closed | noCameras | noScenes | busy, a => WithIds(a, ids => OnGetVideoCommand(ids[0], ids[1], Path(a, 0)))),
                [ApiCommandIdentifiers.Export] = Done(closed | ApiCommandInvalidityConditions.ProjectEmpty | busy, a => OnExportCommand(Path(a, 0))),
                [ApiCommandIdentifiers.Detect] = Done(closed | noCameras | noScenes | busy | disabled, a => OnDetectCommand()),
                [ApiCommandIdentifiers.Clear] = Done(closed | noScenes | busy | disabled, a => OnClearCommand()),
                [ApiCommandIdentifiers.ResetProbes] = Done(closed | noScenes | busy, a => OnResetProbesCommand()),
                [ApiCommandIdentifiers.SetLength] = Done(closed | noScenes | busy, a => WithProbeValue(a, OnSetLengthCommand)),
                [ApiCommandIdentifiers.SetTotalLength] = Done(closed | noScenes | busy, a => WithProbeValue(a, OnSetTotalLengthCommand)),
                [ApiCommandIdentifiers.SetWidth] = Done(closed | noScenes | busy, a => WithProbeValue(a, OnSetWidthCommand)),
                [ApiCommandIdentifiers.SetShading] = Done(closed | noCameras | ApiCommandInvalidityConditions.TestActuallyRunning, a => OnSetShadingCommand()),
                [ApiCommandIdentifiers.SetImageParameters] = Done(closed | noScenes | disabled,
                    a => WithIds(a, ids => OnSetImageParametersCommand(ids[0], ids[1], a.ElementAtOrDefault(0)?.ToUpperInvariant(), Int(a, 1)))),
                [ApiCommandIdentifiers.SetCameraParameters] = Done(closed | noCameras | noScenes | disabled,
                    a => WithIds(a, ids => OnSetCameraParametersCommand(ids[0], ids[1], a.ElementAtOrDefault(0)?.ToUpperInvariant(), Decimal(a, 1)))),
                [ApiCommandIdentifiers.GetInfo] = Lines(ApiCommandInvalidityConditions.None, a => OnGetInfoCommand()),
                [ApiCommandIdentifiers.GetMobileInfo] = Lines(disabled, a => OnGetMobileInfoCommand()),
                [ApiCommandIdentifiers.Subscribe] = Done(ApiCommandInvalidityConditions.None, a => OnSubscribeCommand(Int(a, 0))),
            };
        }

        private static Command Done(ApiCommandInvalidityConditions conditions, Func<List<string>, bool> run) =>
            new Command(conditions, a => new[] { run(a) ? Ok : Error });

        private Command Values(ApiCommandInvalidityConditions conditions, Func<List<string>, double?[]> run) =>
            new Command(conditions, a => run(a) is double?[] values ? new[] { FormatValues(values) } : null);

        private static Command Lines(ApiCommandInvalidityConditions conditions, Func<List<string>, string[]> run) =>
            new Command(conditions, a => run(a)?.Concat(new[] { Ok }));

        private string FormatValues(double?[] values) => new OutputDataFormatter(OutputFormat).Format(values, true);

        /// <summary>The ids (scene, camera) that stand before the other arguments, taken off them.</summary>
        private static bool WithIds(List<string> arguments, Func<int?[], bool> run) => run(LeadingIds(arguments, 2, 1));

        /// <summary>"[scene] value [probe]": a scene id only when a number follows it.</summary>
        private static bool WithProbeValue(List<string> arguments, Func<int?, double?, string, bool> run)
        {
            int? sceneId = arguments.Count >= 2 && Int(arguments, 0) != null && Double(arguments, 1) != null ? Int(arguments, 0) : null;
            int first = sceneId.HasValue ? 1 : 0;
            return run(sceneId, Double(arguments, first), arguments.ElementAtOrDefault(first + 1) ?? "");
        }

        /// <summary>Up to count whole numbers from the front, leaving at least keep arguments; null for each one absent.</summary>
        private static int?[] LeadingIds(List<string> arguments, int count, int keep)
        {
            var ids = new int?[count];
            for (int i = 0; i < count && arguments.Count > keep && Int(arguments, 0) != null; i++)
            {
                ids[i] = Int(arguments, 0);
                arguments.RemoveAt(0);
            }

            return ids;
        }

        private static string Path(List<string> arguments, int index) => arguments.ElementAtOrDefault(index) ?? "";

        private static int? Int(List<string> arguments, int index) =>
            int.TryParse(arguments.ElementAtOrDefault(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : (int?)null;

        private static double? Double(List<string> arguments, int index) =>
            double.TryParse(arguments.ElementAtOrDefault(index), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : (double?)null;

        private static decimal? Decimal(List<string> arguments, int index) =>
            decimal.TryParse(arguments.ElementAtOrDefault(index), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) ? value : (decimal?)null;

        /// <summary>Words separated by white space; a double-quoted part is one word without its quotes.</summary>
        private static List<string> SplitArguments(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, inWord = false;
            foreach (char c in line ?? "")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (inWord) words.Add(word.ToString());
                    word.Clear();
                    inWord = false;
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }

            if (inWord) words.Add(word.ToString());
            return words;
        }

        private static IPAddress ResolveAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address)) return IPAddress.Loopback;
            if (IPAddress.TryParse(address, out var ip)) return ip;
            return Dns.GetHostAddresses(address).First(item => item.AddressFamily == AddressFamily.InterNetwork);
        }

        private void AcceptClients(TcpListener listener)
        {
            while (true)
            {
                Client client;
                try
                {
                    client = new Client(listener.AcceptTcpClient());
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return; // the listener was stopped
                }

                lock (_clients)
                {
                    _clients.Add(client);
                }

                new Thread(() => Serve(client)) { IsBackground = true, Name = "API client" }.Start();
            }
        }

        private void Serve(Client client)
        {
            try
            {
                string line;
                while ((line = client.Reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        OnMessageReceived(client, new MsgReceivedEventArgs<string>(line));
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                if (!client.Closed) ConnectionLost?.Invoke(this, new ConnectionLostEventArgs(ex));
            }
            finally
            {
                lock (_clients)
                {
                    _clients.Remove(client);
                }

                client.Close();
            }
        }

        /// <summary>Writes the line to the client or serial port it is meant for (to all of them for any other sender).</summary>
        private void Send(object target, string message)
        {
            if (!(target is Client) && !(target is ComPortAsciiWrapper))
            {
                SendMessage(message);
                return;
            }

            try
            {
                string line = message.EndsWith("\n") || message.EndsWith("\r") ? message : message + "\r\n";
                if (target is Client client)
                {
                    client.Write(line);
                }
                else
                {
                    ((ComPortAsciiWrapper)target).SendMessage(line);
                }

                MessageSent?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException || ex is TimeoutException)
            {
                (target as Client)?.Close();
                ConnectionLost?.Invoke(this, new ConnectionLostEventArgs(ex));
            }
        }

        private class Command
        {
            public Command(ApiCommandInvalidityConditions conditions, Func<List<string>, IEnumerable<string>> run)
            {
                Conditions = conditions;
                Run = run;
            }

            public ApiCommandInvalidityConditions Conditions { get; }

            /// <summary>The lines of the answer, or null when the command failed.</summary>
            public Func<List<string>, IEnumerable<string>> Run { get; }
        }

        /// <summary>One TCP client: its lines in, its answers out.</summary>
        private class Client
        {
            private readonly TcpClient _tcpClient;
            private readonly StreamWriter _writer;

            public Client(TcpClient tcpClient)
            {
                _tcpClient = tcpClient;
                var stream = tcpClient.GetStream();
                Reader = new StreamReader(stream, Encoding.UTF8);
                _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            }

            public StreamReader Reader { get; }

            public bool Closed { get; private set; }

            public void Write(string text)
            {
                lock (_writer)
                {
                    _writer.Write(text);
                }
            }

            public void Close()
            {
                Closed = true;
                _tcpClient.Close();
            }
        }
    }
}
