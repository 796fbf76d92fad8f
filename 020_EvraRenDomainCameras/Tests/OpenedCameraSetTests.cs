using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using NUnit.Framework;

namespace EvraRen.Domain.Cameras.Tests
{
    [TestFixture]
    public class OpenedCameraSetTests : FakeCameraFixture
    {
        /// <summary>
        /// A set opened for two fake cameras starts them, and the multi-frame source merges
        /// their frames taken at the same index into one multi-frame, in camera order; StopAll stops
        /// both.
        /// </summary>
        [Test]
        public void SetOpensStartsAndMergesFramesOfSeveralCameras()
        {
            var names = new[] { "a", "b", "c" };
            var parameters = FakeParameters(50, DrawImages(names, 0, 10, 20), DrawImages(names, 100, 110, 120));
            parameters.CameraFrameInputBufferSize = 8;
            var library = CreateLibrary(ActiveCameraDeviceBrandType.RegularFake, parameters);

            var set = Track(OpenedCameraSet.CreateForAllCameras(library, parameters));
            Assert.That(library.Cameras.All(cam => cam.IsOpen), Is.True);
            Assert.That(set.PropertyCameras.Single().Cameras.Count, Is.EqualTo(2));

            var frames = new Collector<byte[]>(4);
            set.MultiCamera.NewFrame += (sender, e) => frames.Add(e.MultiData.Select(data => data.Value.Data[0]).ToArray());
            set.StartAll();
            Assert.That(library.Cameras.All(cam => cam.IsRunning), Is.True);
            var received = frames.Wait();
            set.StopAll();

            Assert.That(library.Cameras.Any(cam => cam.IsRunning), Is.False);
            Assert.That(received.Select(pair => pair[1] - pair[0]), Is.All.EqualTo(100));
            Assert.That(received.Select(pair => (int)pair[0]).Distinct().Count(), Is.GreaterThan(1));
        }
    }
}
