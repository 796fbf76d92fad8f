using System;
using InputOutputHelper;
using NUnit.Framework;

namespace EvraRen.Domain.HwDevices.Tests
{
    using LaserPointer = EvraRen.Domain.HwDevices.LaserPointer.LaserPointer;
    using LaserPointerManager = EvraRen.Domain.HwDevices.LaserPointer.LaserPointerManager;

    [TestFixture]
    public class LaserPointerTests
    {
        /// <summary>
        /// Job: the pointer switches only over an open port and reopens a closed one when asked; a port that cannot
        /// be reopened is only reported by the result. (Its RTS line itself cannot be switched here: Mono's serial
        /// port opens no pseudo-terminal, and the serial link over TCP has no RTS line.)
        /// </summary>
        [Test]
        public void PointerReopensItsPort()
        {
            var device = new SerialLinkDevice(message => new byte[0]);
            var port = new ComPortAsciiWrapper(false) { WriteTimeoutMs = 100 };
            port.Open(new ComDataParameters { PortName = device.PortName }, null);
            var laser = new LaserPointer(port);

            port.CloseIfAny();
            Assert.Throws<InvalidOperationException>(laser.TurnOn);
            Assert.IsTrue(laser.EnsureConnected());
            Assert.IsTrue(port.IsOpen);

            device.Dispose();
            port.CloseIfAny();
            Assert.IsFalse(laser.EnsureConnected());
            laser.Dispose();
        }

        /// <summary>
        /// The manager leaves a pointer that cannot connect alone in every phase.
        /// </summary>
        [Test]
        public void ManagerLeavesAnUnconnectedPointerAlone()
        {
            var laser = new FakeLaserPointer { Connected = false };
            var manager = new LaserPointerManager(laser);
            manager.PrepareToStartTest();
            manager.OnTestPaused();
            manager.OnResumePausedTest();
            manager.OnTestStopped();
            Assert.That(laser.Log, Is.Empty);
        }
    }
}
