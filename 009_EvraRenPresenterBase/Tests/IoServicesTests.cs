/*
 * Drives one IoServicesPanelPresenter through the life of four I/O services on a project with a
 * probe and an area: the API server, the digital output, the DigiGauge analog output and the DOLI
 * serial output. The panel stub keeps the last service list the presenter pushed, and the test
 * reads it to check states and find services. Loopback gives each TCP service a free port, and
 * DeviceLoopback plays the serial devices. A live test then computes frames, and each output's
 * bytes are checked against the frame times and formatter output. The services are stopped and
 * deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Testers.Tests;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Panels;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using InputOutputHelper;
using NUnit.Framework;

namespace EvraRen.Presenter.Base.Tests
{
    /// <summary>
    /// The services panel adds, starts, stops and deletes I/O services; the API server answers over loopback;
    /// the digital, analog (DigiGauge) and DOLI outputs send what their formatters make of the computed values.
    /// </summary>
    [TestFixture]
    public class IoServicesTests : UiFixture
    {
        /// <summary>
        /// Panel view that keeps only the last list the presenter pushed. The other two callbacks
        /// do nothing, so the test reads service states straight from Services.
        /// </summary>
        private sealed class ServicesPanel : View, IOServicesPanelView
        {
            public IReadOnlyList<IService> Services = new IService[0];

            /// <summary>
            /// Copies the list, so later changes inside the presenter do not show up until the next
            /// UpdateUiServiceList.
            /// </summary>
            public void UpdateUiServiceList(IReadOnlyList<IService> services) => Services = services.ToArray();

            public void InvalidateUiServiceList() { }

            public void UpdateStartStopButton() { }
        }

        private static InternetProtocolParameters Loopback()
        {
            // Port 0 makes the system choose a free port. The listener is stopped once the port is
            // read, so the service under test can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new InternetProtocolParameters { ServerAddress = "127.0.0.1", PortNumber = port };
        }

        private static T Add<T>(T parameters) where T : ServiceParametersBase
        {
            // Values looks up the stored output values by this id, so the id is set before the
            // parameters go to AddAndStartNewService.
            parameters.ServiceId = UniqueIdService.Instance.SystemIdProvider.GetId(SystemUniqueIdType.Service);
            return parameters;
        }

        private static T Values<T>(ServiceParametersBase parameters) where T : ServiceValuesBase =>
            (T)SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.GetOutputValues(parameters.ServiceId);

        private static string[] Lines(TcpClient client, int count)
        {
            var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
            // The 10000 ms read timeout makes a missing answer fail the test instead of blocking
            // it forever.
            client.GetStream().ReadTimeout = 10000;
            // ReadLine strips the line ending, so callers that compare with formatter output add
            // it back.
            return Enumerable.Range(0, count).Select(i => reader.ReadLine()).ToArray();
        }

        [Test]
        public void ServicesAreAddedStartedSendAndAreStoppedAndDeleted()
        {
            StartUi(10, SaveImages(Speckle(), Speckle(1), Speckle(2)));
            ProjectUiServices project = OpenProjectWithProbeAndArea();
            project.TestManager.ComputationFailedAsync += (s, e) => Console.WriteLine("FAILED " + e.Exception);
            var panel = new ServicesPanel();
            var presenter = Presenter<IoServicesPanelPresenter>(panel);

            // The API server over TCP: its version, and a start that the licence refuses.
            var api = Add(new ApiServiceParameters { ConnectionParameters = Loopback() });
            presenter.AddAndStartNewService(api);
            Assert.That(presenter.IsApiServiceAlreadyPresent);
            var apiAddress = (InternetProtocolParameters)api.ConnectionParameters;
            using (var client = new TcpClient("127.0.0.1", apiAddress.PortNumber))
            {
                // Both commands go out in one write. The three lines read back are expected in
                // this order.
                byte[] command = Encoding.ASCII.GetBytes("GETINFO\r\nSTART MANUAL\r\n");
                client.GetStream().Write(command, 0, command.Length);
                Assert.That(Lines(client, 3), Is.EqualTo(new[] { "APIVERSION=1.0.0.0", "OK", "ERROR" }));
            }

            // The digital output, a TCP server: all values of each computed frame.
            var digital = Add(new DigitalOutputServiceParameters { ConnectionParameters = Loopback() });
            presenter.AddAndStartNewService(digital);
            // SendAll makes the digital output send every enabled value of each frame. The check
            // at the end formats the same full set of values.
            Values<GenericServiceValues>(digital).SendAll = true;
            var digitalClient = new TcpClient("127.0.0.1", ((InternetProtocolParameters)digital.ConnectionParameters).PortNumber);

            // The DigiGauge analog output and the DOLI output on serial links that the test plays; both send the frame time.
            GraphDataSeriesIdentifier time = project.ProjectStorage.GetReferenceGraphData().GetAllEnabledGraphDataUnits().OfType<MeasuredGraphDataUnit>().First().SeriesIdentifier;
            using (var gauge = new DeviceLoopback())
            using (var doli = new DeviceLoopback())
            {
                var analog = Add(new AnalogOutputServiceParameters { AnalogOutputDevice = AnalogOutputDevice.DigiGauge, DigiGaugeConnectionParams = gauge.Parameters });
                // While the analog output starts, it talks to the device, so the device side must
                // already be running before AddAndStartNewService is called. It reads the two
                // bytes sent and answers with 0x49, the ASCII text DigiGauge and a newline.
                Task answer = Task.Run(() =>
                {
                    Assert.That(gauge.Read(), Is.EqualTo(new byte[] { 0x69, 0x0a }));
                    gauge.Write(new byte[] { 0x49 }.Concat(Encoding.ASCII.GetBytes("DigiGauge")).Concat(new byte[] { 0x0a }).ToArray());
                });
                presenter.AddAndStartNewService(analog);
                // Wait rethrows a failed assertion from the task, wrapped in an
                // AggregateException, so a wrong handshake fails the test here.
                answer.Wait();
                AnalogOutputValue channel = Values<AnalogOutputServiceValues>(analog).A;
                channel.Value = time;
                // With a range of -1 to 9, a time value t maps to (t + 1) / 10 of the full 16-bit
                // scale, as checked below.
                channel.MinOutputValueAbsolute = -1;
                channel.MaxOutputValueAbsolute = 9;
                var doliParameters = Add(new DoliSerialServiceParameters { ComPortParameters = doli.Parameters });
                presenter.AddAndStartNewService(doliParameters);
                Values<DoliSerialServiceValues>(doliParameters).A = time;
                // Pushes the current list to the panel stub. The state check below reads from that
                // list.
                presenter.UpdateServiceList();
                Assert.That(panel.Services.Select(item => item.ServiceState), Is.All.EqualTo(ServiceState.Running));

                // A live test computes frames (started as the licence-guarded path does).
                DomainTestManager domainTests = App.ProjectManager.DomainProject.TestManager;
                // Started through the domain test manager, because the UI path needs a licence.
                // WaitFor subscribes before it starts, so the state change cannot be missed.
                WaitFor(project.TestManager, DomainTestState.TestInitialized, () => domainTests.StartLiveTest(false, false));
                // One line is read while the test runs, so it belongs to some computed frame,
                // though which one is not known. That is why the check below looks for it among
                // all frames.
                string line = Lines(digitalClient, 1)[0] + "\r\n";
                WaitFor(project.TestManager, DomainTestState.TestStopped, () => domainTests.StopLiveTest(false, false));
                byte[] gaugeBytes = gauge.Read();
                byte[] doliBytes = doli.Read();

                var storage = project.ProjectStorage;
                // Only frames with computed data in the first scene can have been sent. Their
                // times are the candidates the byte checks match against.
                var frames = Enumerable.Range(0, storage.FrameStorage.Count).Where(i => storage.SceneStorages[0].ComputedData[i] != null).ToArray();
                double[] times = frames.Select(i => storage.FrameStorage.GetMeasuredData(i).FrameRelativeTimeSeconds).ToArray();
                Assert.That(frames.Select(i => new OutputDataFormatter(digital.OutputFormat)
                    .Format(storage.GetGraphData(i).GetAllEnabledGraphDataUnits().Select(item => item.DataValue).ToArray(), true)), Has.Member(line));
                // DigiGauge: the output opened on channel A with a buffer of one frame, then samples of the time mapped on
                // -1..9 s, and flushed at the end.
                Assert.That(gaugeBytes.Take(7), Is.EqualTo(new byte[] { 0x6d, 1, 0x31, 0x30, 0x30, 0x30, 0x0a }));
                // These two bytes follow the seven-byte opening. The eight-byte timestamp starts
                // at byte 9.
                Assert.That(gaugeBytes.Skip(7).Take(2), Is.EqualTo(new byte[] { 0x73, 1 }));
                // Reversing the bytes lets BitConverter read them most significant first on a
                // little-endian machine. The value is the frame time in whole microseconds, so 0.1
                // s gives 100000.
                ulong timestamp = BitConverter.ToUInt64(gaugeBytes.Skip(9).Take(8).Reverse().ToArray(), 0);
                // Single also proves that exactly one frame time matches the timestamp.
                double sampleTime = times.Single(item => (ulong)(item * 1000000d) == timestamp);
                // The 16-bit sample is big-endian in bytes 17 and 18. For t = 0.1 s: (0.1 + 1) /
                // 10 × 65535 = 7208.85, which truncates to 7208.
                Assert.That(gaugeBytes[17] << 8 | gaugeBytes[18], Is.EqualTo((int)((sampleTime + 1) / 10 * ushort.MaxValue)));
                // The last three bytes close the stream: 0x78, the letter F and a newline.
                Assert.That(gaugeBytes.Skip(gaugeBytes.Length - 3), Is.EqualTo(new byte[] { 0x78, (byte)'F', 0x0a }));
                // DOLI: the four values A-D as whole hundredths, A the time, the unset ones 0.
                Assert.That(doliBytes.Length % 16, Is.EqualTo(0));
                // The first record's first value is channel A in hundredths, so a time of 0.2 s is
                // sent as 20.
                Assert.That(times.Select(item => (int)Math.Round(item * 100)), Has.Member(doliBytes[0] << 24 | doliBytes[1] << 16 | doliBytes[2] << 8 | doliBytes[3]));
                Assert.That(doliBytes.Skip(4).Take(12), Is.All.EqualTo(0));
            }

            // Stopped and deleted through the panel.
            IService digitalService = panel.Services.Single(item => item.ServiceParameters == digital);
            presenter.StopService(digitalService);
            Assert.That(digitalService.ServiceState, Is.EqualTo(ServiceState.Stopped));
            Assert.That(digitalService.IsRunning, Is.False);
            // The delete loop walks over a copy, because each delete may push a new list to the
            // panel.
            panel.Services.ToList().ForEach(presenter.DeleteService);
            Assert.That(panel.Services, Is.Empty);
            // Deleting the API service also clears the flag that allows only one API server.
            Assert.That(presenter.IsApiServiceAlreadyPresent, Is.False);
            digitalClient.Close();
        }
    }
}
