using System.Collections.Concurrent;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;
using InputOutputHelper;
using NUnit.Framework;

namespace EvraRen.Domain.HwDevices.Tests
{
    [TestFixture]
    public class DigitalSyncBoxTests
    {
        private const double Tolerance = 1e-12;

        private BlockingCollection<string> _boxRequests;
        private BlockingCollection<double?> _frequencies;

        [SetUp]
        public void RegisterSettings()
        {
            SettingsLocator.Instance.RegisterSettings(new SystemSettings());
            _boxRequests = new BlockingCollection<string>();
            _frequencies = new BlockingCollection<double?>();
        }

        /// <summary>
        /// Job: the box pushes its input frequency and asks for the camera rate, both in tenths; at the start the
        /// manager has it read the phase step (tenths of a degree). Each frame then adds one phase step of the input
        /// period to the sample time, summed over the frame ids by the integrator: 50 Hz and 7.2° give 0.4 ms a frame.
        /// </summary>
        [Test]
        public void SyncBoxGivesSampleTimeIncrements()
        {
            using (var box = SerialLinkDevice.Ascii(Answer))
            {
                var syncBox = Connect(box, 29.97);
                Assert.IsTrue(SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.SyncBoxConnected);

                box.Send("InputFrequencyChanged\t500\n");
                Assert.That(NextFrequency(), Is.EqualTo(50));
                box.Send("GetCameraFps\n");
                Assert.That(NextRequest(), Is.EqualTo("GetCameraFps\t299"));

                var manager = new DigitalSyncBoxManager(syncBox);
                manager.PrepareToStartTest();
                Assert.That(NextRequest(), Is.EqualTo("GetPhaseStep"));
                Assert.That(NextFrequency(), Is.EqualTo(50));

                var integrator = new IndexedIncrementValueIntegrator();
                integrator.Init(10, 0);
                Assert.That(integrator.GetNextValue(13, syncBox.GetNextRelativeSampleTimeSecIncrement), Is.EqualTo(0.0012).Within(Tolerance));
                Assert.That(integrator.GetNextValue(14, syncBox.GetNextRelativeSampleTimeSecIncrement), Is.EqualTo(0.0016).Within(Tolerance));

                manager.Dispose();
                Assert.IsFalse(syncBox.IsConnected);
            }
        }

        /// <summary>
        /// A frequency the box cannot read gives no sample time, nor does a start while the port is closed (the phase
        /// step stays unread); a port that does not open is reported and leaves the box disconnected.
        /// </summary>
        [Test]
        public void SyncBoxWithoutFrequencyOrPortGivesNoSampleTime()
        {
            using (var box = SerialLinkDevice.Ascii(Answer))
            {
                var syncBox = Connect(box, 30);
                box.Send("InputFrequencyChanged\t500\n");
                Assert.That(NextFrequency(), Is.EqualTo(50));
                syncBox.Disconnect();
                new DigitalSyncBoxManager(syncBox).PrepareToStartTest();
                Assert.IsNull(syncBox.GetNextRelativeSampleTimeSecIncrement());

                Assert.IsTrue(syncBox.Reconnect(new ComDataParameters { PortName = box.PortName }));
                syncBox.PerpareForStart();
                Assert.That(NextFrequency(), Is.EqualTo(50));
                box.Send("InputFrequencyChanged\t?\n");
                Assert.That(NextFrequency(), Is.Null);
                Assert.IsNull(syncBox.LastInputSignalFreq);
                Assert.IsNull(new IndexedIncrementValueIntegrator().GetNextValue(1, syncBox.GetNextRelativeSampleTimeSecIncrement));

                string error = null;
                syncBox.ErrorOccured += (sender, e) => error = e.ErrorMessage;
                var gone = new SerialLinkDevice(message => null);
                string goneDevicePort = gone.PortName;
                gone.Dispose();
                Assert.IsFalse(syncBox.Reconnect(new ComDataParameters { PortName = goneDevicePort }));
                Assert.IsNotNull(error);
                Assert.IsFalse(syncBox.IsConnected);
                Assert.IsFalse(SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.SyncBoxConnected);
            }
        }

        private string Answer(string line)
        {
            _boxRequests.Add(line);
            return line == "GetPhaseStep" ? "GetPhaseStep\t72\n" : null;
        }

        private DigitalSyncBox Connect(SerialLinkDevice box, double maxCameraFps)
        {
            var syncBox = new DigitalSyncBox(new SyncBoxParameters { MaxCameraFps = maxCameraFps });
            syncBox.InputFrequencyDetected += (sender, e) => _frequencies.Add(e.DetectedInputSignalFreqHz);
            Assert.IsTrue(syncBox.Reconnect(new ComDataParameters { PortName = box.PortName }));
            return syncBox;
        }

        private double? NextFrequency()
        {
            Assert.IsTrue(_frequencies.TryTake(out double? frequency, 2000), "no frequency came");
            return frequency;
        }

        private string NextRequest()
        {
            Assert.IsTrue(_boxRequests.TryTake(out string request, 2000), "the box got no request");
            return request;
        }
    }
}
