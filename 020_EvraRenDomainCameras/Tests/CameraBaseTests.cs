using System;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Tools;
using NUnit.Framework;

namespace EvraRen.Domain.Cameras.Tests
{
    [TestFixture]
    public class CameraBaseTests : FakeCameraFixture
    {
        /// <summary>
        /// The library's null camera delivers frames without image data, with rising ids.
        /// </summary>
        [Test]
        public void NullCameraDeliversEmptyFrames()
        {
            var library = CreateLibrary(ActiveCameraDeviceBrandType.None, new CameraParameters());
            library.AddNullCamera();
            var camera = library.Cameras.Single();
            Assert.That(camera.DeviceCameraInfo.IsNullCamera, Is.True);

            var frames = new Collector<CameraSingleFrameEventArgs>(3);
            camera.NewFrame += (sender, e) => frames.Add(e);
            camera.OpenCamera();
            camera.RequestStart();
            var received = frames.Wait();
            camera.RequestStop();

            Assert.That(received.Select(e => e.IsValid), Is.All.False);
            Assert.That(received.Select(e => e.Info.FrameId), Is.EqualTo(new[] { 1, 2, 3 }));
        }

        /// <summary>
        /// With an area of interest the camera delivers only that part of each frame, and auto
        /// shutter scales the exposure by 130 over the part's mean grey, at most once per half second.
        /// </summary>
        [Test]
        public void CameraCropsToAoiAndAutoShutterScalesExposure()
        {
            var library = CreateLibrary(ActiveCameraDeviceBrandType.RegularFake, FakeParameters(50, DrawImages(new[] { "a", "b" }, 42, 42)));
            var camera = library.Cameras.Single();
            camera.OpenCamera();
            camera.Aoi = new Rectangle(2, 1, 4, 3);
            camera.AutoShutterEnabled = true;
            double startShutterMs = (double)camera.ShutterMs.Value;

            var frames = new Collector<Tuple<Size, byte[], double>>(3);
            camera.NewFrame += (sender, e) => frames.Add(Tuple.Create(e.Data.Value.Size, Copy(e.Data), (double)camera.ShutterMs.Value));
            camera.RequestStart();
            var received = frames.Wait();
            camera.RequestStop();

            var expectedCrop = Enumerable.Range(1, 3).SelectMany(y => Enumerable.Range(2, 4).Select(x => (byte)(42 + x + 10 * y))).ToArray();
            Assert.That(received.Select(f => f.Item1), Is.All.EqualTo(new Size(4, 3)));
            Assert.That(received[0].Item2, Is.EqualTo(expectedCrop));
            double expectedShutterMs = startShutterMs * AutoExposureComputer.IdealIntensity / expectedCrop.Average(value => (double)value);
            Assert.That(received.Select(f => f.Item3), Is.All.EqualTo(expectedShutterMs).Within(1e-9));
        }

        /// <summary>
        /// A dark frame raises the exposure a hundredfold, capped at 1000 ms; a bright one lowers it;
        /// calls within half a second of the last accepted one give no recommendation.
        /// </summary>
        [Test]
        public void AutoExposureComputerCapsDarkFramesAndWaitsBetweenChanges()
        {
            var computer = new AutoExposureComputer(0.01, 5000);
            var frame = new CameraFrameData(4, 2);

            Array.Clear(frame.Data, 0, frame.Data.Length);
            Assert.That(computer.ComputeNewExposure(10, frame, null, 40), Is.EqualTo(1000));
            for (int i = 0; i < frame.Data.Length; i++)
                frame.Data[i] = 255;
            Assert.That(computer.ComputeNewExposure(10.4, frame, null, 40), Is.Null);
            Assert.That(computer.ComputeNewExposure(10.5, frame, null, 40), Is.EqualTo(40 * 130 / 255.0).Within(1e-9));
        }

        /// <summary>
        /// An auto-function area that lies outside the frame has no pixels to measure, so the
        /// current exposure is kept.
        /// </summary>
        [Test]
        public void AutoExposureComputerKeepsExposureForAreaOutsideFrame()
        {
            var computer = new AutoExposureComputer(0.01, 5000);
            var frame = new CameraFrameData(4, 2);

            Assert.That(computer.ComputeNewExposure(10, frame, new Rectangle(10, 10, 2, 2), 40), Is.EqualTo(40));
        }
    }
}
