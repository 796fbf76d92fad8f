using System;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices;
using NUnit.Framework;

namespace EvraRen.Domain.Cameras.Tests
{
    [TestFixture]
    public class CameraFakeTests : FakeCameraFixture
    {
        /// <summary>
        /// With RegularFake active, the library creates a fake camera that replays the folder's
        /// images in name order, over and over, as frames with rising ids and times; a name "Nms" sets
        /// the shutter before its frame is raised.
        /// </summary>
        [Test]
        public void LibraryCreatesFakeThatReplaysImagesAsFrames()
        {
            string folder = DrawImages(new[] { "05ms", "10ms", "20ms" }, 0, 100, 200);
            var library = CreateLibrary(ActiveCameraDeviceBrandType.RegularFake, FakeParameters(50, folder));

            var camera = (CameraFake)library.Cameras.Single();
            Assert.That(camera.MaxFrameSize, Is.EqualTo(new System.Drawing.Size(Width, Height)));
            Assert.That(camera.DeviceCameraInfo.BrandType, Is.EqualTo(ActiveCameraDeviceBrandType.RegularFake));

            var frames = new Collector<Tuple<CameraFrameInfo, byte, decimal>>(5);
            camera.NewFrame += (sender, e) => frames.Add(Tuple.Create(e.Info, e.Data.Value.Data[0], camera.ShutterMs.Value));
            camera.OpenCamera();
            camera.RequestStart();
            var received = frames.Wait();
            camera.RequestStop();

            Assert.That(received.Select(f => f.Item1.FrameId), Is.EqualTo(new[] { 0, 1, 2, 3, 4 }));
            Assert.That(received.Select(f => f.Item2), Is.EqualTo(new byte[] { 0, 100, 200, 0, 100 }));
            Assert.That(received.Select(f => f.Item3), Is.EqualTo(new[] { 5m, 10m, 20m, 5m, 10m }));
            Assert.That(received.Select(f => f.Item1.ComputerClockTimeSeconds), Is.Ordered.Ascending);
        }
    }
}
