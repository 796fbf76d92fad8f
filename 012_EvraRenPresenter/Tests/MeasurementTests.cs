using System;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows.Views;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class MeasurementTests : PresenterFixture
    {
        /// <summary>
        /// Behind the licence check: the main window's start of a measurement is refused without a licence
        /// (its licensed feature RunTest), so the domain records it from the fake camera, which replays a speckle
        /// image moved by 0, 3 and 6 px; the main window's measurement panel follows the test and stops it, the
        /// seek panel learns the recorded frames and seeks them, and the canvas shows the tracked point moved by
        /// the image's shift in each computed frame.
        /// </summary>
        [Test]
        public void MeasurementFromTheFakeCameraIsSeekedAndItsPointFollowsTheImage()
        {
            OpenLiveProject(SceneGroupConfigType.Mono, SaveImages(Speckle(), Speckle(3), Speckle(6)));
            var canvas = Views.Fake<IGLCanvasWithToolsView>(Views.CreatesOnce<GLCanvasWithToolsPresenter, GLCanvasWithToolsMonoPresenter>());
            Views.Define<IMonoSceneView>(() => new IView[] { Views.Fake<IMonoSceneView>() });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>(), canvas });
            var seek = Views.Fake<ISeekPanelView>(Views.Creates<SeekPanelPresenter>());
            var measurement = Views.Fake<IMeasurementView>(Views.Creates<MeasurementPresenter>());
            Views.Define<IApplicationMainWindowView>(() => new IView[] { Views.Fake<IApplicationMainWindowView>(), seek, measurement });
            Views.Load(Views.CreateStandaloneWindow<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IWindowView>()));
            Views.CreateGrouppedWindows(Id<IMonoSceneView>(), Id<ICameraView>());
            Views.Load(Views.GetWindowsByGroupId(0)[0]);
            var start = new DoublePoint(80, 60);
            Project.SceneStorages[0].CameraStorages[0].ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, start));

            Assert.That(ProjectServices.TestManager.StartLiveTest(false, false), Is.False);
            LiveProject.TestManager.StartLiveTest(false, false);
            // A frame that comes while the previous one is computed is recorded but not computed (the computation
            // buffer holds one frame), so the test runs until four frames are computed.
            var images = Project.SceneStorages[0].CameraStorages[0].ComputedImageData;
            WaitFor(() => Enumerable.Range(0, images.Count).Count(frame => images[frame] != null) >= 4);
            Assert.That(Views.Presenter<MeasurementPresenter>().LiveTestRunning, Is.True);
            Assert.That(ProjectServices.TestManager.StopLiveTest(false, false), Is.True);
            WaitFor(() => !ProjectServices.TestManager.LiveTestRunning);
            LiveProject.TestManager.WaitForLiveData();
            ProjectServices.TestManager.SaveBufferedFramesIfAny();
            measurement.Received().SetReferenceFrameLocked(Arg.Any<bool>());
            int count = Project.FrameStorage.Count;
            WaitFor(() => seek.ReceivedCalls().Any(c => c.GetMethodInfo().Name == "SetFrameSeekerLength" && (int)c.GetArguments()[0] == count));

            var shifts = Enumerable.Range(1, count - 1).Where(frame => images[frame] != null).Select(frame =>
            {
                ImageTrackedData shown = null;
                canvas.When(c => c.ShowDeformedTrackedData(Arg.Any<ImageTrackedData>(), Arg.Any<GraphFrameData>())).Do(c => shown = c.Arg<ImageTrackedData>());
                Views.Presenter<SeekPanelPresenter>().SeekToFrame(frame, true);
                seek.Received().SetFrameSeekerPosition(frame, false);
                Assert.That(shown, Is.Not.Null, "frame " + frame);
                return shown.GetRenderablePointProbes().Single().Position;
            }).Where(moved => moved.IsValid).Select(moved =>
            {
                // The frame whose computation the stop cancelled has its point untracked.
                Assert.That(moved.Y, Is.EqualTo(start.Y).Within(0.2));
                return moved.X - start.X;
            }).ToArray();
            // Each frame is one of the three images, the reference any of them.
            Assert.That(shifts.Select(s => Math.Abs(s / 3 - Math.Round(s / 3))), Has.All.LessThan(0.1), string.Join(", ", shifts));
            Assert.That(shifts.Select(s => Math.Round(s)).Distinct().Count(), Is.GreaterThan(1), string.Join(", ", shifts));

            // Stop after a pause goes back to the reference frame.
            var player = Views.Presenter<SeekPanelPresenter>();
            player.SeekToFrame(count - 1, true);
            player.PlayerPlayStart();
            player.PlayerPause();
            seek.ClearReceivedCalls();
            player.PlayerStopAndSeekToReference();
            WaitFor(() => seek.ReceivedCalls().Any(c => c.GetMethodInfo().Name == "SetFrameSeekerPosition" && (int)c.GetArguments()[0] == Project.ReferenceFrameIndexOrNegative));
        }
    }
}
