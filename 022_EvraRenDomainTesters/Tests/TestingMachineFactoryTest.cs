/*
 * Checks that each factory method turns an unreachable device into a FaultException carrying a
 * TestingMachineFault, compared by its localized message. It also checks that a machine created by
 * the factory makes a second creation fail until Shutdown. Serial devices are made unreachable by
 * a port name with nothing behind it. AssertInitFails bundles the throw check with the message
 * comparison.
 */
using System;
using System.ServiceModel;
using InputOutputHelper;
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class TestingMachineFactoryTest
    {
        [Test]
        public void EachMachineReportsItsInitFailureWithNoDeviceAttached()
        {
            var factory = new TestingMachineFactory();
            // A port name no device answers on, so every serial-based machine given it fails
            // during initialization.
            var noPort = new ComDataParameters { PortName = "/dev/ttyNoTestingMachine" };
            var inputs = new AnalogInputParameters();

            // This machine takes default DoliEdcParameters and a name instead of a port, yet is
            // expected to fail in the same way.
            AssertInitFails("DOLI ECU Initialization failed", () => factory.CreateEdcTestingMachine(new DoliEdcParameters(), "EvraRen"));
            AssertInitFails("SobriEcu Initialization failed", () => factory.CreateSobriEcuTestingMachine(noPort, 100));
            AssertInitFails("DIn Initialization failed", () => factory.CreateDigitalInput(noPort, new DigitalInputFormat()));
            // No board gives no channels, so the load channel 0 of the default parameters is out of range.
            AssertInitFails("MCC analog input Initialization failed Invalid input channel number", () => factory.CreateMccAnalogInput(inputs));
            AssertInitFails("Advantech analog input Initialization failed Check that the Advantech device is connected and its device number is right",
                () => factory.CreateAdvantechAnalogInput(inputs));
            // Both Tensoamp variants expect the same message; the bridge variant adds default
            // TensoampChannelConfigs.
            AssertInitFails("Tensoamp Initialization failed Let bridge sensor bridge relax", () => factory.CreateTensoampAnalogInput(noPort, inputs, 100));
            AssertInitFails("Tensoamp Initialization failed Let bridge sensor bridge relax",
                () => factory.CreateTensoampAnalogBridge(noPort, inputs, 100, new TensoampChannelConfigs()));
        }

        [Test]
        public void CreatedMachineIsHostedUntilShutdown()
        {
            using (var device = new DeviceLoopback())
            {
                var factory = new TestingMachineFactory();
                // Called outside Assert.Throws, so this creation over the loopback parameters must
                // succeed for the test to go on.
                factory.CreateDigitalInput(device.Parameters, new DigitalInputFormat());

                // A second machine is refused only while the first one's service host is open.
                Assert.Throws<InvalidOperationException>(() => factory.CreateDigitalInput(device.Parameters, new DigitalInputFormat()));

                factory.Shutdown();
                Assert.IsTrue(factory.ShutdownRequested);
                // After Shutdown, creation is no longer refused with InvalidOperationException.
                // The call reaches device initialization and fails there on the unused port.
                AssertInitFails("DIn Initialization failed",
                    () => factory.CreateDigitalInput(new ComDataParameters { PortName = "/dev/ttyNoTestingMachine" }, new DigitalInputFormat()));
            }
        }

        private static void AssertInitFails(string expectedMessage, TestDelegate create)
        {
            // Assert.Throws demands exactly this exception type, not a subtype, and returns it so
            // its Detail can be read.
            var fault = Assert.Throws<FaultException<TestingMachineFault>>(create);
            Assert.AreEqual(expectedMessage, fault.Detail.LocalizedMessage);
        }
    }
}
