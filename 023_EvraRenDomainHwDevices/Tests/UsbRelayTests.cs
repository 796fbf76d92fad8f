using System;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices.UsbRelay;
using EvraRen.Utilities.DomainTools;
using InputOutputHelper;
using NUnit.Framework;

namespace EvraRen.Domain.HwDevices.Tests
{
    [TestFixture]
    public class UsbRelayTests
    {
        [SetUp]
        public void RegisterSettings()
        {
            SettingsLocator.Instance.RegisterSettings(new SystemSettings { UsbRelayParameters = { SwitchStateDelayMs = 0 } });
        }

        /// <summary>
        /// Job: opening the relay reads its output count from the device info; it then sets all outputs with one
        /// frame (relay number, bit 7 for on), reads back whether all are on, and switches them off before it
        /// lets the port go.
        /// </summary>
        [Test]
        public void RelaySetsAllOutputs()
        {
            using (var device = new RelayDevice())
            {
                var relay = new UsbRelay.UsbRelay();
                relay.Open(new ComDataParameters { PortName = device.PortName }, 1000);
                Assert.IsTrue(relay.IsOpen);

                relay.SetStateToAllOutputs(true);
                Assert.That(device.LastSetCommand, Is.EqualTo(new byte[] { 0x81, 0x82, 0x83 }));
                Assert.IsTrue(relay.GetStateOfAllOutputs());

                relay.SetStateToAllOutputs(false);
                Assert.That(device.LastSetCommand, Is.EqualTo(new byte[] { 0x01, 0x02, 0x03 }));
                Assert.IsFalse(relay.GetStateOfAllOutputs());

                relay.SetStateToAllOutputs(true);
                relay.Dispose();
                Assert.IsFalse(relay.IsOpen);
                Assert.That(device.SwitchLog, Is.EqualTo(new[] { "on", "off", "on", "off" }));
            }
        }

        /// <summary>
        /// A refusal of the device comes back with the description of its acknowledgement; a device that does not
        /// answer fails the open, which leaves the port closed; the manager leaves a relay that is not open alone.
        /// </summary>
        [Test]
        public void RelayReportsRefusalAndSilence()
        {
            using (var device = new RelayDevice(setOutputsAck: 3))
            {
                var relay = new UsbRelay.UsbRelay();
                relay.Open(new ComDataParameters { PortName = device.PortName }, 1000);
                var refusal = Assert.Throws<CommunicationException>(() => relay.SetStateToAllOutputs(true));
                StringAssert.Contains("Invalid data length or data contains invalid value.", refusal.Message);
            }

            using (var silent = new SerialLinkDevice(message => null))
            {
                var relay = new UsbRelay.UsbRelay();
                var failure = Assert.Throws<InvalidOperationException>(() =>
                    relay.Open(new ComDataParameters { PortName = silent.PortName }, 200));
                Assert.IsInstanceOf<CommunicationException>(failure.InnerException);
                Assert.IsFalse(relay.IsOpen);

                var manager = new UsbRelayManager(relay);
                Assert.DoesNotThrow(manager.PrepareToStartTest);
                Assert.DoesNotThrow(manager.OnTestStopped);
            }
        }
    }
}
