/*
 * Drives three machine input classes against a DeviceLoopback that plays the device. Each test
 * checks what the class sends when it opens, feeds it a reading, and checks the resulting sensor
 * values and tare. The analog input is built on a separate task because its constructor is still
 * running when the test reads its request and writes the identity answer. Only after that answer
 * does the test take the task's result.
 */
using System.Text;
using System.Threading.Tasks;
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class MachineReadingsTest
    {
        [Test]
        public void AnalogReadingsMapOntoTheChannelRangesAndTare()
        {
            // The load channel is unused in its range sense until tare; both channels receive the
            // same raw value in the reading below.
            var inputs = new AnalogInputParameters
            {
                LoadChannel = new AnalogInputChannel { ChannelNumber = 0, MinInputValue = 0, MaxInputValue = 1000 },
                // An inverted range maps a rising voltage onto a falling value.
                PositionChannel = new AnalogInputChannel { ChannelNumber = 1, MinInputValue = 50, MaxInputValue = -50 }
            };
            using (var device = new DeviceLoopback())
            {
                Task<TensoampAnalogInput> create = Task.Run(() => new TensoampAnalogInput(device.Parameters, inputs, 1000));
                // The constructor's first request must arrive before the identity answer is
                // written; otherwise create.Result would wait.
                CollectionAssert.AreEqual(new byte[] { 0x69, 0x0a }, device.Read());
                device.Write(Ascii("ITensoamp\n"));
                using (TensoampAnalogInput input = create.Result)
                {
                    // Each used channel is configured as an analog input, then both are started.
                    CollectionAssert.AreEqual(new byte[]
                    {
                        0x66, 1, 2, 0, 0, 0, 0, 0, 0, 0x0a,
                        0x66, 0, 2, 0, 0, 0, 0, 0, 0, 0x0a,
                        0x6d, 0x03, 0, 0, 0x03, 0xe8, 0x52, 0x0a
                    }, device.Read());

                    // Both channels carry the same raw value. The asserted 750 and -25 each lie
                    // three quarters of the way through their channel's range: 0 + 0.75 * 1000 and
                    // 50 + 0.75 * (-100).
                    device.Write(0x52, 0, 0x40, 0x00, 0x00, 1, 0x40, 0x00, 0x00, 0x0a);
                    // Reading lets the reading arrive and be parsed before the sensor data is
                    // fetched.
                    device.Read();
                    SensorData data = input.GetLastSensorData();
                    Assert.AreEqual(750, data.ForceN.Value, 1e-9);
                    Assert.AreEqual(-25, data.PositionMm.Value, 1e-9);
                    // No extension channel is configured, so extension stays null.
                    Assert.IsNull(data.ExtensionMm);

                    input.TareSensor(SensorType.ForceN);
                    Assert.AreEqual(0, input.GetLastSensorData().ForceN.Value, 1e-9);
                }
            }
        }

        [Test]
        public void DigitalInputReadsTheFirstNumberOfEachFieldAndTares()
        {
            // The format splits messages on CR LF and fields on semicolons.
            var format = new DigitalInputFormat { MessageDelimiter = MessageDelimiterType.CRLF, ValueDelimiter = ValueDelimiterType.Semicolon };
            using (var device = new DeviceLoopback())
            using (var input = new DigitalInput(device.Parameters, format))
            {
                // Each field yields its first number: 12.5 from "F=12.5 N" and 3.25 from "3,25"
                // with a decimal comma. The field "none" has no number and gives no value.
                device.Write(Ascii("F=12.5 N;3,25;none\r\n"));
                device.Read();
                SensorData data = input.GetLastSensorData();
                Assert.AreEqual(12.5, data.ForceN);
                Assert.AreEqual(3.25, data.PositionMm);
                Assert.IsNull(data.ExtensionMm);
                Assert.IsNull(data.Sensor3);

                // Tare takes the current readings as zero. The next 13 then gives 13 - 12.5 = 0.5,
                // and an unchanged 3,25 gives 0.
                input.TareAll();
                device.Write(Ascii("13;3,25\r\n"));
                device.Read();
                data = input.GetLastSensorData();
                Assert.AreEqual(0.5, data.ForceN);
                Assert.AreEqual(0, data.PositionMm);
            }
        }

        [Test]
        public void SobriEcuSetsUpItsReportsReadsThemAndPreloads()
        {
            using (var device = new DeviceLoopback())
            using (var rig = new SobriEcuTestRig(device.Parameters, 100))
            {
                // On opening, the rig sends one report setup, seven report lines and one further
                // command, each ending in CR LF.
                Assert.AreEqual("rsp 123 10\r\nrs 123 1 l1 4\r\nrs 123 2 e1 4\r\nrs 123 3 x1 4\r\nrs 123 4 x2 4\r\n" +
                                "rs 123 5 a1 4\r\nrs 123 6 a2 4\r\nme 123 m1 0\r\n", Ascii(device.Read()));

                // The first field after "gre" is not among the sensor values. The seven that
                // follow fill force through Sensor6, leaving Sensor7 null.
                device.Write(Ascii("<gre\t1000\t0.5\t3.25\t1\t0\t2.5\t-1>\r\n"));
                device.Read();
                SensorData data = rig.GetLastSensorData();
                CollectionAssert.AreEqual(new double?[] { 0.5, 3.25, null, 1, 0, 2.5, -1, null },
                    new[] { data.ForceN, data.PositionMm, data.ExtensionMm, data.Sensor3, data.Sensor4, data.Sensor5, data.Sensor6, data.Sensor7 });

                // Below the destination load the motor moves up until the load is above it; no position limit.
                rig.Preload(new TestingMachinePreloadParams { DestinationLoad = 10, Speed = 2 });
                Assert.AreEqual("lsp 123 1 l1 3 10 0 - 3 - 0 - 1 m1\r\nmm 123 m1 e1 10000 2\r\n", Ascii(device.Read()));
            }
        }

        private static byte[] Ascii(string text) => Encoding.ASCII.GetBytes(text);

        private static string Ascii(byte[] data) => Encoding.ASCII.GetString(data);
    }
}
