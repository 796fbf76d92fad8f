using System;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using NUnit.Framework;

namespace EvraRen.Domain.Cameras.Tests
{
    [TestFixture]
    public class SynchronizationTests : FakeCameraFixture
    {
        /// <summary>
        /// The first timestamp passes as it is; later ones continue from the last corrected one
        /// by the mean time per frame since the first; a frame id not above the first one is refused.
        /// </summary>
        [Test]
        public void TimestampCorrectorInterpolatesFromTheFirstFrame()
        {
            var corrector = new CameraTimestampCorrector();

            Assert.That(corrector.GetNextCorrectedTimestamp(0, 5), Is.EqualTo(5));
            Assert.That(corrector.GetNextCorrectedTimestamp(2, 8), Is.EqualTo(8));
            Assert.That(corrector.GetNextCorrectedTimestamp(3, 20), Is.EqualTo(8 + 15 / 3.0));
            Assert.That(() => corrector.GetNextCorrectedTimestamp(0, 21), Throws.InvalidOperationException);

            corrector.ResetForFirstFrame();
            Assert.That(corrector.GetNextCorrectedTimestamp(0, 21), Is.EqualTo(21));
        }

        /// <summary>
        /// The synchronized set offers the modes all its cameras support, stops running cameras
        /// before it switches sync on or off, and reports the rate of its slowest camera.
        /// </summary>
        [Test]
        public void SyncedSetStopsCamerasBeforeSwitchingSyncAndReportsSlowestRate()
        {
            var names = new[] { "a", "b" };
            var library = CreateLibrary(ActiveCameraDeviceBrandType.RegularFake, FakeParameters(50, DrawImages(names, 0, 1), DrawImages(names, 2, 3)));
            var infos = library.GetConnectedCamerasInfo();
            var set = Track(OpenedCameraSet.CreateForSpecifiedCameras(library, infos.Select(info => new[] { info }).ToArray(), 4, true));
            set.PropertyCameras[1].Fps = new DecimalValueAndRange { Value = 5 };
            var synced = set.SyncedCameras;
            int stateChanges = 0;
            synced.SyncStateChanged += (sender, e) => stateChanges++;

            Assert.That(synced.AvailableSyncModes, Is.EqualTo(CameraSyncMode.FwBusSync | CameraSyncMode.ExternalTrigger | CameraSyncMode.MasterSlave));
            Assert.That(synced.GetCurrentFpsOfSlowestSyncCamera(), Is.EqualTo(5));

            set.StartAll();
            var syncParameters = new CameraSyncParameters { Mode = CameraSyncMode.MasterSlave, MasterCameraId = infos[1].CameraId };
            synced.SetCameraSynchronization(true, syncParameters, new MasterCameraTriggerParameters(), new SlaveCameraTriggerParameters());
            Assert.That(library.Cameras.Any(cam => cam.IsRunning), Is.False);
            Assert.That(synced.IsSyncActive, Is.True);
            Assert.That(synced.CurrentSyncParameters, Is.SameAs(syncParameters));

            synced.SetCameraSynchronization(false, null, null, null);
            Assert.That(synced.IsSyncActive, Is.False);
            Assert.That(stateChanges, Is.EqualTo(2));
        }
    }
}
