/*
 * Runs the live-test workflow against the fake camera, covering recording with computation,
 * recomputation, the keep-first-and-last run mode, and the fallback when a testing machine cannot
 * be reached. The first test depends on the order of its calls: cameras are started, the live test
 * is started and stopped, then live data is awaited and the buffered frames are saved before the
 * storage is checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// A live test records the fake camera's frames and computes them; a recomputation computes them again.
    /// </summary>
    [TestFixture]
    public class LiveTestTests : DomainFixture
    {
        [Test]
        public void LiveTestRecordsAndComputesTheFakeCamerasFramesAndRecomputesThem()
        {
            string images = SaveImages(Speckle(), Speckle(2), Speckle(4));
            var domain = StartDomain(10, images);
            var services = Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono));
            var reference = services.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData;
            // A point probe at (80, 60) gives the computation something to track, so computed
            // frames get non-null entries in ComputedData.
            reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] { new DoublePoint(80, 60) }));
            DomainTestManager tests = services.TestManager;
            tests.StartAllCameras();

            tests.StartLiveTest(false, false);
            Assert.That(tests.LiveTestRunning);
            // About 1.5 s of recording; the checks below only require at least three frames,
            // because the exact count varies.
            Thread.Sleep(1500);
            // Waits for TestStopped; the two calls after it let the remaining live data arrive and
            // save the buffered frames before anything is counted.
            WaitFor(tests, DomainTestState.TestStopped, () => tests.StopLiveTest(false, false));
            tests.WaitForLiveData();
            tests.SaveCurrentlyBufferedFrames();

            var storage = services.ProjectStorage;
            Assert.That(storage.FrameStorage.Count, Is.GreaterThanOrEqualTo(3));
            Assert.That(storage.SceneStorages[0].ComputedData.Count(item => item != null), Is.GreaterThanOrEqualTo(3));
            // The first recorded frame becomes the reference.
            Assert.That(storage.ReferenceFrameIndexOrNegative, Is.EqualTo(0));

            // Recomputation fills ComputedData for every saved frame, not only for those computed
            // live.
            WaitFor(tests, DomainTestState.RecomputeStopped, () => tests.StartRecomputation(false, false));
            Assert.That(storage.SceneStorages[0].ComputedData.Count(item => item != null), Is.EqualTo(storage.FrameStorage.Count));
        }

        [Test]
        public void KeepingTheFirstAndLastFrameGivesTheFirstFrameBackAsTheFirst()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(2), Speckle(4)));
            var services = Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono));
            var storage = services.ProjectStorage;
            storage.ReInitialize();
            // The run mode is a process-wide setting, so it is changed inside try and restored in
            // finally to leave other tests unaffected.
            var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
            var runMode = parameters.RunMode;
            parameters.RunMode = LiveTestRunMode.KeepFirstAndLastFrame;
            try
            {
                var frames = (FrameStorage)storage.FrameStorage;
                // Frame i is built from Speckle(4·i), so frame 0 uses Speckle(0) and frame 1 uses
                // Speckle(4); with KeepFirstAndLastFrame, frame 0 must still hold the first image
                // afterwards.
                for (int i = 0; i < 2; i++)
                    using (var frame = Frame(Speckle(4 * i)))
                        frames.TryAddFrameData(new MeasuredData(new CameraFrameInfo(i, DateTime.Now, i)), new[] { frame }, false);
                // Frames pass through a buffer; waiting for it to empty lets GetFrameData see the
                // stored frames.
                frames.WaitForBufferToEmpty();
                using (var first = frames.GetFrameData(0))
                using (var expected = Frame(Speckle()))
                    Assert.That(first[0].Value.Data, Is.EqualTo(expected.Value.Data));
            }
            finally
            {
                parameters.RunMode = runMode;
            }
        }

        [Test]
        public void AnUnreachableTestingMachineLeavesTheDomainWithTheNullMachine()
        {
            // The testing-machine program starts and opens its factory, but the named-pipe client cannot reach it
            // under Mono: the error is reported and the domain goes on without a machine.
            var errors = new DeferredErrorLogger();
            // The reported error is expected to name this machine type.
            var parameters = new TestingMachineParameters { ActiveTestingMachine = TestingMachineType.DigitalInput };
            using (var manager = new TestingMachineManager(TestersExe, parameters, new TensoampChannelConfigs(), errors))
            {
                // The manager falls back to NullTestingMachine, which is not connected and not
                // controllable; starting it and stopping it must still return without throwing.
                Assert.That(manager.TestingMachine, Is.TypeOf<NullTestingMachine>());
                Assert.That(manager.TestingMachine.GetIsConnected(), Is.False);
                Assert.That(manager.ControlableTestingMachineOrNull, Is.Null);
                Assert.That(errors.GetErrors().Single(), Does.Contain("DigitalInput"));
                manager.StartTestingMachine();
                manager.StopTestingMachineAndReturnToOrigin();
            }
        }
    }
}
