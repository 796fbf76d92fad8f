/*
 * Checks, through fake views, that loading a project with one mono and one stereo scene group
 * builds a window set for each group and wires in its presenters. It then loads the same file
 * again to confirm those windows are kept rather than rebuilt.
 */
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class SceneTests : PresenterFixture
    {
        /// <summary>
        /// Opening a project of a mono and a stereo scene, the project manager opens a window group per scene
        /// (scene window, a camera window per camera, the stereo scene's 3D graph), docks and shows them, and their
        /// presenters show the scenes' state; opened again, the groups are reused.
        /// </summary>
        [Test]
        public void ProjectOfMonoAndStereoSceneOpensTheirWindowGroups()
        {
            // Each Define registers a factory that returns one fake view for the interface.
            // Creates attaches the listed presenters to that fake.
            Views.Define<IMonoSceneView>(() => new IView[] { Views.Fake<IMonoSceneView>(Views.Creates<MonoScenePresenter, MainScenePresenter>()) });
            Views.Define<IStereoSceneView>(() => new IView[] { Views.Fake<IStereoSceneView>(Views.Creates<StereoScenePresenter, MainScenePresenter>()) });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>(Views.CreatesOnce<MasterCameraPresenter>()) });
            Views.Define<IStereo3DGraphView>(() => new IView[] { Views.Fake<IStereo3DGraphView>() });
            var image = Image(40, 30, (x, y) => 6 * x + y);
            string path = WriteProject((SceneGroupConfigType.Mono, new[] { SaveImages(image) }),
                (SceneGroupConfigType.Stereo, new[] { SaveImages(image), SaveImages(image) }));

            // The collected Messages become the failure text, so a failed load shows why.
            Assert.That(Services.ProjectManager.LoadExistingProject(path), Is.True, string.Join("\n", Messages));
            var mono = Views.GetWindowsOfType<IMonoSceneView>().Single();
            var stereo = Views.GetWindowsOfType<IStereoSceneView>().Single();
            var cameras = Views.GetWindowsOfType<ICameraView>();
            // The mono group has one camera and the stereo group two, so the camera windows come
            // in group order: index 0 once, then index 1 twice.
            Assert.That(cameras.Select(c => c.Id.SceneGroupIndex), Is.EqualTo(new[] { 0, 1, 1 }));
            Assert.That(Views.GetWindowsOfType<IStereo3DGraphView>().Single().Id.SceneGroupIndex, Is.EqualTo(1));
            mono.Received().Show();
            stereo.Received().Show();
            // cameras[1] is the stereo group's first camera, so it must dock into the stereo scene
            // window.
            cameras[1].Received().ShowDocked(stereo);
            mono.Received().SetCameraCalibrationStatus(false, false);
            stereo.Received().SetStereoCameraCalibrated(false);
            // The single mono camera's title carries no trailing 0, while the stereo pair's second
            // camera ends in " 1".
            Assert.That(cameras[0].Text, Does.Not.EndWith("0"));
            Assert.That(cameras[2].Text, Does.EndWith(" 1"));

            // A second load of the same path must succeed and keep the same mono window and an
            // equal camera list.
            Assert.That(Services.ProjectManager.LoadExistingProject(path), Is.True);
            Assert.That(Views.GetWindowsOfType<IMonoSceneView>().Single(), Is.SameAs(mono));
            Assert.That(Views.GetWindowsOfType<ICameraView>(), Is.EqualTo(cameras));
        }
    }
}
