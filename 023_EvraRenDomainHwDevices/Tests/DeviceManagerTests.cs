using System;
using System.Collections.Concurrent;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices.LaserPointer;
using EvraRen.Domain.HwDevices.UsbRelay;
using EvraRen.Utilities.DomainTools;
using InputOutputHelper;
using NUnit.Framework;

namespace EvraRen.Domain.HwDevices.Tests
{
    [TestFixture]
    public class DeviceManagerTests
    {
        [SetUp]
        public void RegisterSettings()
        {
            SettingsLocator.Instance.RegisterSettings(new SystemSettings { UsbRelayParameters = { SwitchStateDelayMs = 0 } });
        }

        /// <summary>
        /// Job: the device manager, built as the domain builds it from the sync box, relay and laser pointer
        /// managers, hands each test phase to every device: the relay is on while the test runs, the pointer off;
        /// the sync box reads its phase step at the start. Devices are found by type, and disposing releases them.
        /// </summary>
        [Test]
        public void DevicesFollowTheTestPhases()
        {
            var boxRequests = new BlockingCollection<string>();
            using (var box = SerialLinkDevice.Ascii(line =>
                   {
                       boxRequests.Add(line);
                       return line == "GetPhaseStep" ? "GetPhaseStep\t72\n" : null;
                   }))
            using (var relayDevice = new RelayDevice())
            {
                var syncBox = new DigitalSyncBox(new SyncBoxParameters());
                Assert.IsTrue(syncBox.Reconnect(new ComDataParameters { PortName = box.PortName }));
                var relay = new UsbRelay.UsbRelay();
                relay.Open(new ComDataParameters { PortName = relayDevice.PortName }, 1000);
                var laser = new FakeLaserPointer();
                var manager = new DeviceManager(new DigitalSyncBoxManager(syncBox), new UsbRelayManager(relay),
                    new LaserPointerManager(laser));

                manager.PrepareDevicesToStartTest();
                manager.OnTestPaused();
                manager.OnResumePausedTest();
                manager.OnTestStopRequest();
                manager.OnTestStopped();

                Assert.That(relayDevice.SwitchLog, Is.EqualTo(new[] { "on", "off", "on", "off" }));
                Assert.That(laser.Log, Is.EqualTo(new[] { "off", "on", "off", "on" }));
                Assert.That(boxRequests, Is.EqualTo(new[] { "GetPhaseStep" }));

                Assert.That(manager.FindDeviceOfType<DigitalSyncBox>(), Is.SameAs(syncBox));
                Assert.That(manager.FindDeviceOfType<IUsbRelay>(), Is.SameAs(relay));
                Assert.That(manager.FindDeviceOfType<ILaserPointer>(), Is.SameAs(laser));
                Assert.Throws<ArgumentException>(() => manager.FindDeviceOfType<IHwDevice>());

                manager.Dispose();
                Assert.IsFalse(syncBox.IsConnected);
                Assert.IsFalse(relay.IsOpen);
                // The relay switches its outputs off before it lets the port go.
                Assert.That(relayDevice.SwitchLog, Is.EqualTo(new[] { "on", "off", "on", "off", "off" }));
                Assert.That(laser.Log[laser.Log.Count - 1], Is.EqualTo("disposed"));
            }
        }
    }
}
