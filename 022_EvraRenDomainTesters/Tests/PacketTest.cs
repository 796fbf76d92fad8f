/*
 * Checks the packet layer of the device libraries through a DeviceLoopback that plays the device.
 * A helper opens each library on a separate task and answers its identity request. The tests then
 * compare the commands sent byte for byte and feed back readings and acknowledges. Among these are
 * packets whose data bytes equal the end-of-packet marker, which must not split them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class PacketTest
    {
        private const byte EndOfPacket = 0x0a;

        [Test]
        public void TensoampCommandsAndReadingsTravelAsPackets()
        {
            using (var device = new DeviceLoopback())
            using (var tensoamp = new TensoampControl())
            {
                // Events are collected into lists so the test can check their order and content
                // after all packets are read.
                var readings = new List<TensoampValueReceivedEventArgs>();
                var errors = new List<string>();
                tensoamp.ValueReceived += (sender, e) => readings.Add(e);
                tensoamp.ErrorReceived += (sender, e) => errors.AddRange(e.Message);
                // The Tensoamp control opens only after the identity answer that Open writes.
                Open(tensoamp, device, "Tensoamp 1.2");

                tensoamp.ConfigureChannelToBridge(2, new TensoampChannelConfig
                {
                    ExcitationSource = ExcitationSource.Dac2,
                    BridgeConfiguration = BridgeConfiguration.HalfBridge,
                    InputSensitivityNv = 0x01020304
                });
                CollectionAssert.AreEqual(new byte[] { 0x66, 2, 1, 1, 16, 1, 2, 3, 4, EndOfPacket }, device.Read());
                tensoamp.Start(1000, 0x05);
                CollectionAssert.AreEqual(new byte[] { 0x6d, 0x05, 0, 0, 0x03, 0xe8, 0x52, EndOfPacket }, device.Read());

                // Three 24-bit readings in one packet; the middle one holds an end-of-packet byte that is data.
                device.Write(0x52, 0, 0x40, 0x00, 0x00, 1, 0x00, EndOfPacket, 0x00, 3, 0xc0, 0x00, 0x00, EndOfPacket);
                // A configuration acknowledge flagging channel 2.
                device.Write(0x4f, 0, 0, 0x00, 0x41, 0, 0, 0, 0, EndOfPacket);
                device.Read();

                // Three readings come from one packet, on channels 0, 1 and 3.
                CollectionAssert.AreEqual(new byte[] { 0, 1, 3 }, readings.Select(item => item.Channel));
                Assert.AreEqual(5.0, readings[0].Voltage, 1e-9);
                // The middle reading's expected voltage uses the same 20 / 0x1000000 volts per
                // step as the other two.
                Assert.AreEqual(2560 * 20.0 / 0x1000000, readings[1].Voltage, 1e-9);
                Assert.AreEqual(-5.0, readings[2].Voltage, 1e-9);
                // One acknowledge flag value yields two messages, each prefixed with the channel
                // it names.
                CollectionAssert.AreEqual(new[]
                {
                    "CH[2] PacketID [0x4F] - 0x0001 - Maximum voltage exceeded",
                    "CH[2] PacketID [0x4F] - 0x0040 - Bridge may be saturated"
                }, errors);
            }
        }

        [Test]
        public void AnAcknowledgeOneByteShortDoesNotBlockLaterPackets()
        {
            using (var device = new DeviceLoopback())
            using (var tensoamp = new TensoampControl())
            {
                var readings = new List<TensoampValueReceivedEventArgs>();
                var errors = new List<string>();
                tensoamp.ValueReceived += (sender, e) => readings.Add(e);
                tensoamp.ErrorReceived += (sender, e) => errors.AddRange(e.Message);
                Open(tensoamp, device, "Tensoamp 1.2");

                // This acknowledge is one byte short. It gives no error and must not absorb the
                // full acknowledge that follows.
                device.Write(0x43, 0x69, 0x00, EndOfPacket);
                device.Write(0x43, 0x66, 0x00, 0x01, EndOfPacket);
                // A reading whose value bytes hold end-of-packet bytes and a packet id.
                device.Write(0x52, 1, EndOfPacket, 0x52, EndOfPacket, EndOfPacket);
                device.Read();

                // Only the second acknowledge produces a message, and without a channel prefix.
                CollectionAssert.AreEqual(new[] { "PacketID [0x66] - 0x0001 - Maximum voltage exceeded" }, errors);
                // The reading's value bytes hold marker and packet-id bytes, yet it still yields
                // exactly one reading, on channel 1.
                CollectionAssert.AreEqual(new byte[] { 1 }, readings.Select(item => item.Channel));
            }
        }

        [Test]
        public void DigiGaugeSendsSamplesAndRefusesOtherDevices()
        {
            using (var device = new DeviceLoopback())
            using (var digiGauge = new DigiGaugeControl())
            {
                Open(digiGauge, device, "DigiGauge");

                digiGauge.SendSamples(new[] { new DigiGaugeSample { Channel = 0, NormalizedValue = 0.5, TimestampUs = 0x0102030405060708 } });
                CollectionAssert.AreEqual(new byte[] { 0x73, 1, 1, 2, 3, 4, 5, 6, 7, 8, 0x7f, 0xff, EndOfPacket }, device.Read());
                // The buffer size is clamped to one byte; each of the four channels gets an on or off byte.
                digiGauge.OutputStart(1000, 0x05);
                CollectionAssert.AreEqual(new byte[] { 0x6d, 0xff, 0x31, 0x30, 0x31, 0x30, EndOfPacket }, device.Read());
            }

            // A second loopback gives a fresh connection for opening with the wrong identity.
            using (var device = new DeviceLoopback())
            using (var digiGauge = new DigiGaugeControl())
            {
                // An identity that is not a DigiGauge makes OpenDevice throw, and the device is
                // left closed.
                Assert.Throws<NotSupportedException>(() => Open(digiGauge, device, "Tensoamp 1.2"));
                Assert.IsFalse(digiGauge.IsDeviceOpen);
            }
        }

        /// <summary>
        /// Opens the device, answering its identity request with the given identity.
        /// </summary>
        private static void Open(SobriInputOutputLib lib, DeviceLoopback device, string identity)
        {
            // OpenDevice runs on another task because it waits for the identity answer, which the
            // test writes only after reading the request.
            Task open = Task.Run(() => lib.OpenDevice(device.Parameters));
            CollectionAssert.AreEqual(new byte[] { 0x69, EndOfPacket }, device.Read());
            device.Write(new byte[] { 0x49 }.Concat(Encoding.UTF8.GetBytes(identity)).Concat(new[] { EndOfPacket }).ToArray());
            try
            {
                open.Wait();
            }
            catch (AggregateException e)
            {
                // Task.Wait wraps failures in AggregateException. Rethrowing the inner exception
                // lets callers such as Assert.Throws see the exception OpenDevice raised.
                throw e.InnerException;
            }
        }
    }
}
