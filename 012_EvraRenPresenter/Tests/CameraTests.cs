/*
 * Drives the camera panel, both stereo canvases and the synchronization panel through fake views
 * that the Views factory wires to real presenters, over a live project from PresenterFixture. The
 * stereo scene window and its two camera windows form one group that shares a presenter locator,
 * while the main window holding the sync panel stands alone; loading each starts its presenters.
 * Calls go straight to the presenters, and their effects are checked both in the project storage
 * and in the calls the view substitutes received.
 */
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows.Views;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class CameraTests : PresenterFixture
    {
        /// <summary>
        /// In a stereo scene over two fake cameras, the canvases show the cameras' live frames, the camera
        /// panel shows and sets the cameras' frame rate and stops them, and the synchronization panel offers the
        /// cameras' sync modes and switches master/slave sync on.
        /// </summary>
        [Test]
        public void LiveViewFromTheFakeCamerasWithTheirSynchronization()
        {
            // Grey 6x + y is clamped by Image: at (39, 29) it gives 263, stored as 255.
            var image = Image(40, 30, (x, y) => 6 * x + y);
            OpenLiveProject(SceneGroupConfigType.Stereo, SaveImages(image, image), SaveImages(image, image));
            var camera = Views.Fake<ICameraPanelView>(Views.Creates<CameraPanelPresenter>());
            // CreatesOnce makes the stereo canvas presenter under the base type unless the group's
            // locator already has one.
            var canvases = new[] { 0, 1 }.Select(i =>
                Views.Fake<IGLCanvasWithToolsView>(Views.CreatesOnce<GLCanvasWithToolsPresenter, GLCanvasWithToolsStereoPresenter>())).ToArray();
            var sync = Views.Fake<ICameraSynchronizationView>(Views.Creates<CameraSynchronizationPresenter>());
            // Each call of the ICameraView maker takes the next canvas, so camera window 0 gets
            // canvases[0] and window 1 gets canvases[1].
            int nextCanvas = 0;
            Views.Define<IStereoSceneView>(() => new IView[] { Views.Fake<IStereoSceneView>(), camera, Views.Fake<IGraph3DPanelView>() });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>(), canvases[nextCanvas++] });
            Views.Define<IApplicationMainWindowView>(() => new IView[] { Views.Fake<IApplicationMainWindowView>(), sync });
            Views.CreateGrouppedWindows(Id<IStereoSceneView>(0, SceneGroupConfigType.Stereo),
                Id<ICameraView>(0, SceneGroupConfigType.Stereo), Id<ICameraView>(1, SceneGroupConfigType.Stereo));
            // The group shares one locator, so loading its first window starts the presenters of
            // all three windows.
            Views.Load(Views.GetWindowsByGroupId(0)[0]);
            Views.Load(Views.CreateStandaloneWindow<IApplicationMainWindowView>(WindowId.CreateDefaultByType<IWindowView>()));

            // Frames arrive only while window messages are pumped, so each canvas is waited on
            // until it has been handed a non-null image.
            WaitFor(() => canvases.All(c => c.ReceivedCalls().Any(call => call.GetMethodInfo().Name == "DisplaySceneImage" && call.GetArguments()[0] != null)));
            camera.Received().SetRunCameraButtonChecked(true);
            var panel = Views.Presenter<CameraPanelPresenter>();
            panel.SetFps(4);
            Assert.That(Project.CameraSet.PropertyCameras[0].Fps.Value, Is.EqualTo(4));
            camera.Received().SetCameraProperties(Arg.Is<CameraPropertiesDto>(p => p.Fps.Value == 4));
            panel.StopCamera();
            // The stop is waited for rather than asserted at once.
            WaitFor(() => !Project.CameraSet.IsRunning);
            camera.Received().SetRunCameraButtonChecked(false);

            sync.Received().PopulateMasterCameraIdsAndSyncFeatures(Arg.Any<DeviceCameraInfo[]>(), Arg.Is<CameraSyncMode>(m => m.HasFlag(CameraSyncMode.MasterSlave)));
            // The first camera of the first property camera becomes the master.
            var master = Project.CameraSet.PropertyCameras[0].Cameras[0].DeviceCameraInfo.CameraId;
            var parameters = new CameraSyncParameters { Mode = CameraSyncMode.MasterSlave, MasterCameraId = master };
            Assert.That(Views.Presenter<CameraSynchronizationPresenter>().SetCameraSync(true, parameters), Is.True);
            Assert.That(Project.CameraSet.SyncedCameras.IsSyncActive, Is.True);
            sync.Received().SetCameraSyncChecked(true);
        }
    }
}
